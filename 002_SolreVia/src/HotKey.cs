/*
 * Registers a system-wide Win32 hot key for a WPF window and raises OnHotKey when that window
 * receives WM_HOTKEY for it. The constructor turns the WPF key into a WinForms virtual-key code,
 * derives an id, registers the key, hooks the window's message loop once per handle, and records
 * the instance in a static table keyed by id. The shared static hook finds the instance by the id
 * that arrives in wParam and invokes its event. The window must already have a handle when the
 * constructor runs.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;

namespace SolreVia
{
    public class HotKey
    {
        /// <summary>
        /// Values are the Win32 modifier flags passed straight to RegisterHotKey and can be
        /// combined with bitwise OR.
        /// </summary>
        public enum KeyFlags
        {
            MOD_ALT = 0x1,
            MOD_CONTROL = 0x2,
            MOD_SHIFT = 0x4,
            MOD_WIN = 0x8,
            MOD_NONE = 0x0
        }

        private const int WM_HOTKEY = 0x0312;
        public int KeyId = 0;
        public IntPtr Handle = IntPtr.Zero;
        public Window Window = null;
        public uint ControlKey;
        public uint Key;

        /// <summary>
        /// control carries the modifier flags and key the virtual-key code of the registered
        /// combination.
        /// </summary>
        public delegate void OnHotKeyEventHandler(object hot, uint control, uint key);
        public event OnHotKeyEventHandler OnHotKey = null;

        [DllImport("user32", EntryPoint = "RegisterHotKey")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint controlKey, uint virtualKey);

        [DllImport("user32", EntryPoint = "UnregisterHotKey")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Shared by every instance; maps each registered id to its HotKey so the static hook can
        /// dispatch to it.
        /// </summary>
        private static Hashtable KeyPair = new Hashtable();
        /// <summary>
        /// Window handles that already carry the hook, so a second hot key on the same window does
        /// not add a second hook and fire twice.
        /// </summary>
        private static ArrayList HookedHandles = new ArrayList();

        public HotKey(Window win, KeyFlags control, System.Windows.Input.Key key)
        {
            Handle = new WindowInteropHelper(win).Handle;
            Window = win;
            ControlKey = (uint)control;
            System.Windows.Input.KeyConverter kc = new System.Windows.Input.KeyConverter();
            // Round-trips through the key's name to get the WinForms Keys value, whose number is
            // the virtual-key code.
            string vkey = kc.ConvertToString(key);
            var keysConverter = new KeysConverter();
            System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)keysConverter.ConvertFromString(vkey);
            Key = (uint)keys;
            // Modifiers fit in the low four bits, so each combination gets its own id, e.g. Ctrl
            // (2) with F1 (112) gives 2 + 112 * 16 = 1794.
            KeyId = (int)ControlKey + (int)Key * 16;

            // A combination already registered by this process throws before any Win32 call is
            // made.
            if (KeyPair.ContainsKey(KeyId))
            {
                throw new Exception("热键已经被注册!");
            }

            // RegisterHotKey returns false when the combination cannot be taken, for example when
            // another program already holds it.
            if (!RegisterHotKey(Handle, KeyId, ControlKey, Key))
            {
                throw new Exception("热键注册失败!");
            }


            if (!HookedHandles.Contains(Handle))
            {
                if (!InstallHotKeyHook(this))
                {
                    throw new Exception("消息挂钩连接失败!");
                }
                HookedHandles.Add(Handle);
            }

            // Added only after registration and hooking succeeded, so the table never holds an
            // unregistered key.
            KeyPair.Add(KeyId, this);
        }
        ~HotKey()
        {
            UnregisterHotKey(Handle, KeyId);
        }
        //释放热键
        public void removeHotHey()
        {
            // Dropping the table entry lets the same combination be constructed again later.
            KeyPair.Remove(KeyId);
            UnregisterHotKey(Handle, KeyId);
        }


        private static bool InstallHotKeyHook(HotKey hk)
        {
            // The handle is zero until the window's source exists, and then no hook can be
            // attached.
            if ((hk.Window != null) && (hk.Handle != IntPtr.Zero))
            {
                System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(hk.Handle);
                if (source != null)
                {
                    source.AddHook(HotKeyHook);
                    return true;
                }
            }
            return false;
        }

        private static IntPtr HotKeyHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY)
            {
                // wParam holds the id given to RegisterHotKey, which is the KeyPair key.
                HotKey hk = (HotKey)KeyPair[(int)wParam];
                if (hk.OnHotKey != null)
                {
                    hk.OnHotKey(hk, hk.ControlKey, hk.Key);
                }
            }

            // handled is left untouched, so other hooks and the window still see the message.
            return IntPtr.Zero;
        }
    }
}
