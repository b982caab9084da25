using System;
using Microsoft.Win32;

namespace SolreVia.Common
{
    public class RegistryHelpers
    {
        /// <summary>
        /// 打开或关闭 Direct3D 加速（HKCU\Software\Microsoft\Direct3D 的 DisableD3D），板书覆盖窗口运行时关闭
        /// </summary>
        public static void EnableDX3D(bool enable)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Direct3D"))
            {
                key.SetValue("DisableD3D", enable ? 0 : 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// 打开 HKLM 下的键，64 位系统上也查 Wow6432Node；没有时为 null
        /// </summary>
        public static RegistryKey GetRegistryKey(string subKey)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey);
            if (key == null && subKey.StartsWith("SOFTWARE\\", StringComparison.OrdinalIgnoreCase))
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\" + subKey.Substring(9));
            }
            return key;
        }

        /// <summary>
        /// 是否为 Windows XP 或更早的系统
        /// </summary>
        public static bool isXPOS()
        {
            return Environment.OSVersion.Version.Major < 6;
        }
    }
}
