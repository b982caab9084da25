/*
 * Collects the browsers registered under StartMenuInternet in the machine hive and then the user
 * hive, each with a display name and the command from shell\open\command. Entries with the same
 * command are merged ignoring case, and the first one found is kept. On Windows 10 or later an
 * "edge" entry is added when no collected name contains "Edge".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace SolreVia
{
    /// <summary>
    /// 已安装的浏览器：名称和程序路径；exec 为 "edge" 时表示系统自带的 Edge
    /// </summary>
    public class Browser
    {
        /// <summary>
        /// The key's default value, or the key name when that value is missing.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// The open command's default value with quote characters trimmed from both ends, or "edge"
        /// for the added entry.
        /// </summary>
        public string exec { get; set; }
    }

    public static class BrowserFinder
    {
        /// <summary>
        /// 注册表 StartMenuInternet 中登记的浏览器；Windows 10 以上没有登记 Edge 时加上系统自带的 Edge
        /// </summary>
        public static List<Browser> find()
        {
            List<Browser> browsers = new List<Browser>();
            // LocalMachine comes first, so when both hives list the same command the machine entry
            // is the one kept.
            foreach (RegistryKey root in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (RegistryKey clients = root.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet"))
                {
                    if (clients == null)
                    {
                        continue;
                    }
                    foreach (string keyName in clients.GetSubKeyNames())
                    {
                        using (RegistryKey browserKey = clients.OpenSubKey(keyName))
                        using (RegistryKey command = clients.OpenSubKey(keyName + @"\shell\open\command"))
                        {
                            // Keys without an open command, or whose command has no default value,
                            // are skipped.
                            if (browserKey != null && command != null && command.GetValue(null) != null)
                            {
                                browsers.Add(new Browser { name = (browserKey.GetValue(null) ?? keyName).ToString(), exec = command.GetValue(null).ToString().Trim('"') });
                            }
                        }
                    }
                }
            }
            // For example, two entries whose commands differ only in letter case collapse to the
            // first one, and order of first appearance is kept.
            browsers = browsers.GroupBy(b => b.exec, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
            // The name check is case-sensitive, so only a name containing "Edge" with that exact
            // casing prevents the extra entry.
            if (Environment.OSVersion.Version.Major >= 10 && !browsers.Any(b => b.name.Contains("Edge")))
            {
                browsers.Add(new Browser { name = "Microsoft Edge", exec = "edge" });
            }
            return browsers;
        }
    }
}
