/*
 * Small static helpers for the updater's start-up. They choose automatic or manual mode from the
 * command-line arguments, format the displayed version, probe whether a folder can be written, and
 * place a download inside an Update subfolder that is created on demand.
 */
using System;
using System.IO;

namespace JaldeLia.Update.Common
{
    public class UpdateHelper
    {
        /// <summary>
        /// 是否自动检查更新：带启动参数（由主程序或计划任务启动）即为自动检查，否则为手动检查
        /// </summary>
        public static bool GetIsAutoRefresh(string[] args)
        {
            // Any argument counts, whatever its value; a null or empty array means a manual check.
            return args != null && args.Length > 0;
        }

        /// <summary>
        /// 取得显示用的版本号
        /// </summary>
        public static string GetShowVersion(string version)
        {
            // For example, "1.2.0" becomes "V1.2.0", while a null or empty version stays empty
            // instead of becoming a bare "V".
            return string.IsNullOrEmpty(version) ? string.Empty : "V" + version;
        }

        /// <summary>
        /// 检查文件夹是否可以写入
        /// </summary>
        public static bool CheckWriteFileAuthority(string folder)
        {
            try
            {
                // A random file name keeps the probe away from existing files. A failure either in
                // writing or in deleting reports the folder as not writable.
                string testFile = Path.Combine(folder, Guid.NewGuid() + ".tmp");
                File.WriteAllText(testFile, string.Empty);
                File.Delete(testFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 取得更新包的下载位置（程序目录下的 Update 文件夹）
        /// </summary>
        public static string GetUpdateFullFileName(string folder, string fileName)
        {
            string updateFolder = Path.Combine(folder, "Update");
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(updateFolder);
            return Path.Combine(updateFolder, fileName);
        }
    }
}
