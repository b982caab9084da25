/*
 * The static constructor loads the tablet driver SDK library once. It looks for the library in a
 * folder named after the SDK version read from an uninstall registry entry, so the DllImport
 * declarations can bind to that copy. Native pen events arrive at CallbackResult_Fun, which passes
 * codes 0, 1 and 4 to 9 unchanged to M_Action_Progress. Codes 2, 3 and unknown codes are dropped.
 */
using System;
using System.Runtime.InteropServices;
using SolreVia.Common;
using System.IO;

namespace SolreVia.Server
{
    public class GraphicsTabletCheckServer
    {        
        public Action<uint> M_Action_Progress;
        /// <summary>
        /// 数位板SDK回调的消息号（CallbackResult_Fun 转发的 0、1、4~9；2、3 为设备插入、拔出，不转发）
        /// </summary>
        public enum SdkReturnResult : uint
        {
            sucess = 0,
            registerCallbackFail = 1,
            noDevice = 2,
            lostDevice = 3,
            reportRate = 4,
            eraserStateClean = 5,
            isNotElnoVan = 6,
            cursorStateChange = 7,
            penBtnDown = 8,
            eraserBtnDown = 9
        }

        /// <summary>
        /// Runs once, before the first use of the class. Constant.dllLoadSuccess is set only on the
        /// path that calls LoadLibrary. A missing key, a missing file and any exception all leave
        /// the state silent.
        /// </summary>
        static GraphicsTabletCheckServer()
        {
            try
            {
                string path = string.Empty; ;
                // Example: DisplayVersion "2.1" gives <current
                // directory>\TabletDriverSDK\2.1\OEM07sdk.dll. A missing value gives the folder
                // "Nothing", which fails File.Exists. A missing key leaves path empty, which also
                // fails File.Exists.
                Microsoft.Win32.RegistryKey key = RegistryHelpers.GetRegistryKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{39089688-F09E-4DAD-8C80-647D3DF68630}_is1");
                if (key != null)
                {
                    string sdkVersion = key.GetValue("DisplayVersion", "Nothing").ToString();
                    Constant.sdkVersionStr = sdkVersion;

                    path = Path.Combine(Environment.CurrentDirectory, "TabletDriverSDK");
                    path = Path.Combine(path, sdkVersion);
                    path = Path.Combine(path, "OEM07sdk.dll");
                }
                

                if (File.Exists(path))
                {
                    // Loading the module by this name first means the later "OEM07sdk.dll" imports
                    // can bind to the module already loaded, instead of searching the default
                    // paths.
                    WinAPILoadLibrary(path);
                    Constant.dllLoadSuccess = true;
                }
            }
            catch
            {

            }
            
        }

        /// <summary>
        /// Cdecl matches the SDK's exports. The uint is the event code that CallbackResult_Fun
        /// switches on.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallBackDelegate(uint message);

        [DllImport("OEM07sdk.dll", EntryPoint = "oem07_registerCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int oem07_registerCallback(CallBackDelegate callback);

        [DllImport("OEM07sdk.dll", EntryPoint = "oem07_unregisterCallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void oem07_unregisterCallback();

        /// <summary>
        /// A delegate passed to native code must stay referenced for as long as it is registered;
        /// otherwise the garbage collector may free it while the driver still calls it.
        /// </summary>
        public CallBackDelegate callback;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr WinAPILoadLibrary([MarshalAs(UnmanagedType.LPStr)] string dllname);

        /// <summary>
        /// Subscribers receive the same number as the driver sent. M_Action_Progress must be set
        /// before the first forwarded code arrives, because a null delegate throws here.
        /// </summary>
        public void CallbackResult_Fun(uint message)
        {
            switch(message)
            {
                case 7:
                    M_Action_Progress(7); //Stop  停笔事件                                         
                    break;

                case 6:
                    M_Action_Progress(6); //OEM07Driver_ON_RIGHT_CLICK         
                    break;
                case 5:
                    M_Action_Progress(5);//OEM07Driver_ON_ERASE
                    break;
                case 4:
                    M_Action_Progress(4);//OEM07Driver_ON_WRITE
                    break;
                case 0:
                    M_Action_Progress(0);//PEN DOWN 落笔事件
                    break;
                case 1:
                    M_Action_Progress(1);//PEN UP 笔掉起的事件                
                    break;
                case 8:
                    M_Action_Progress(8);//OEM07Driver_KEY_FORWARD   按键1 事件
                    break;
                case 9:
                    M_Action_Progress(9);//OEM07Driver_KEY_BACKWARD  按键2 事件
                    break;
                case 2: //OEM07Driver_DEVICE_ON_ATTACH      
                case 3: //OEM07Driver_DEVICE_ON_DETACH      
                default:
                    break;
            }
        }

    }
}
