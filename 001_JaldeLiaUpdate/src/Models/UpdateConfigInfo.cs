/*
 * Loads the updater's INI-style settings once into a list of raw lines and exposes them as
 * properties. The constructor reads every line and then fills each property by section and key.
 * Missing keys read as empty strings, and ports or flags that do not parse become 0 or false.
 * SaveUpdateConfig edits the kept lines in place and rewrites the whole file, so the order, blank
 * lines and unknown keys survive. Changes to any other property stay in memory only.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace JaldeLia.Update.Models
{
    /// <summary>
    /// 升级配置，保存在程序目录下的 Update\UpdateConfig.ini
    /// </summary>
    public class UpdateConfigInfo
    {
        /// <summary>
        /// Created lazily on the first read of Instance and then shared by every caller for the
        /// life of the process.
        /// </summary>
        private static UpdateConfigInfo instance;

        private readonly string configFile;

        /// <summary>
        /// The file's raw lines are kept, so writing back reproduces the layout rather than
        /// regenerating the file.
        /// </summary>
        private readonly List<string> lines = new List<string>();

        public static UpdateConfigInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    // The path is resolved against the application base directory, not the current
                    // working directory.
                    instance = new UpdateConfigInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update", "UpdateConfig.ini"));
                }

                return instance;
            }
        }

        private UpdateConfigInfo(string configFile)
        {
            this.configFile = configFile;
            // A missing file leaves the list empty, so every property takes its default and the
            // first save creates a file holding only the Remind section.
            if (File.Exists(configFile))
            {
                lines.AddRange(File.ReadAllLines(configFile));
            }

            ProductCode = ReadValue("PreUpdateInfo", "ProductCode");
            ShowVersion = ReadValue("PreUpdateInfo", "ShowVersion");
            StartupProgram = ReadValue("PreUpdateInfo", "StartupProgram");
            Address = ReadValue("UpdateServer", "Address");
            FileAddress = ReadValue("UpdateServer", "FileAddress");
            int port;
            // TryParse sets port to 0 when it fails, so a missing or non-numeric port becomes 0
            // instead of throwing.
            int.TryParse(ReadValue("UpdateServer", "Port"), out port);
            Port = port;
            int.TryParse(ReadValue("UpdateServer", "DownloadPort"), out port);
            DownloadPort = port;
            bool isRemine;
            // bool.TryParse accepts True or False in any letter case; any other value leaves the
            // flag false.
            bool.TryParse(ReadValue("Remind", "IsRemine"), out isRemine);
            IsRemine = isRemine;
            RemineVersion = ReadValue("Remind", "RemineVersion");
        }

        /// <summary>
        /// 升级服务器地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 升级服务器端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// 当前显示版本
        /// </summary>
        public string ShowVersion { get; set; }

        /// <summary>
        /// 是否推迟升级（以后提醒）
        /// </summary>
        public bool IsRemine { get; set; }

        /// <summary>
        /// 推迟升级的版本
        /// </summary>
        public string RemineVersion { get; set; }

        /// <summary>
        /// 升级完成后启动的主程序
        /// </summary>
        public string StartupProgram { get; set; }

        /// <summary>
        /// 文件服务器地址
        /// </summary>
        public string FileAddress { get; set; }

        /// <summary>
        /// 文件下载端口
        /// </summary>
        public int DownloadPort { get; set; }

        /// <summary>
        /// 保存推迟升级的选择
        /// </summary>
        public void SaveUpdateConfig(bool isRemine, string remineVersion)
        {
            IsRemine = isRemine;
            RemineVersion = remineVersion;
            WriteValue("Remind", "IsRemine", isRemine.ToString());
            WriteValue("Remind", "RemineVersion", remineVersion);
            File.WriteAllLines(configFile, lines);
        }

        /// <summary>
        /// Scans the lines once, tracking whether the current line lies inside [section]. It
        /// returns the first line in that section whose text before '=', trimmed, equals key with
        /// case-sensitive comparison, or -1 if there is none. sectionEnd is the index just past the
        /// section's last non-blank line, counting the header, and is -1 if the section is absent.
        /// For example, with lines "[Remind]", "IsRemine=False", "" and "[X]", sectionEnd is 2 for
        /// Remind.
        /// </summary>
        private int FindKey(string section, string key, out int sectionEnd)
        {
            bool inSection = false;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    inSection = line == "[" + section + "]";
                }
                else if (inSection && line.Split('=')[0].Trim() == key)
                {
                    return i;
                }

                if (inSection && line.Length > 0)
                {
                    sectionEnd = i + 1;
                }
            }

            return -1;
        }

        private string ReadValue(string section, string key)
        {
            int sectionEnd;
            int index = FindKey(section, key, out sectionEnd);
            // The value is everything after the first '=', trimmed, so "Port = 8080" yields "8080"
            // and any later '=' stays part of the value.
            return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        private void WriteValue(string section, string key, string value)
        {
            int sectionEnd;
            int index = FindKey(section, key, out sectionEnd);
            if (index >= 0)
            {
                // The whole line is rewritten as key=value, which drops any spaces around '=' from
                // the old line.
                lines[index] = key + "=" + value;
            }
            else if (sectionEnd >= 0)
            {
                // Inserting at sectionEnd keeps the new key inside its section, ahead of trailing
                // blank lines and the next header.
                lines.Insert(sectionEnd, key + "=" + value);
            }
            else
            {
                // When the section does not exist, its header and the key are appended at the end
                // of the file.
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
        }
    }
}
