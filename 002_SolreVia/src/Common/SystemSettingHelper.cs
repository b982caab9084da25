using System.Diagnostics;
using System.Security.Principal;
using Microsoft.Win32;

namespace SolreVia.Common
{
    /// <summary>
    /// 开机启动（HKLM\...\Run 下的 SolreVia）
    /// </summary>
    public class SystemSettingHelper
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string RunName = "SolreVia";

        /// <summary>
        /// 是否已设置为开机启动该程序
        /// </summary>
        public bool IsStart(string exePath)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RunKey))
            {
                return key != null && string.Equals(key.GetValue(RunName) as string, exePath, System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// 本程序的完整路径
        /// </summary>
        public string GetSystemEXTPath()
        {
            return Process.GetCurrentProcess().MainModule.FileName;
        }

        public bool IsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// 设置或取消开机启动
        /// </summary>
        public void RunWhenStart(bool started, string exePath)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                if (started)
                {
                    key.SetValue(RunName, exePath);
                }
                else if (key.GetValue(RunName) != null)
                {
                    key.DeleteValue(RunName);
                }
            }
        }
    }
}
