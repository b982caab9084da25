/*
 * Unpacks a downloaded update package over the program folder on a background thread and reports
 * the work through two events. StartUpdate returns at once. Update then walks the archive entries,
 * raising one progress event with -1 and the entry count, then one per entry with its 1-based
 * index and a status text, and finally one completed event carrying success or a failure message.
 * Both events are raised on the worker thread, so UI handlers have to marshal back to their own
 * thread.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using JaldeLia.Update.Models.FileUpdate;

namespace JaldeLia.Update.Common
{
    /// <summary>
    /// 把更新包解压到程序目录
    /// </summary>
    public class FileUpdate
    {
        public event EventHandler<FileUpdateProgressChangedEventArgs> FileUpdateProgressChanged;

        public event EventHandler<FileUpdateCompletedEventArgs> FileUpdateCompleted;

        public void StartUpdate(string zipFile)
        {
            // IsBackground lets the process exit without waiting for an unfinished unpack.
            new Thread(() => Update(zipFile, AppDomain.CurrentDomain.BaseDirectory)) { IsBackground = true }.Start();
        }

        private void Update(string zipFile, string targetFolder)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(zipFile))
                {
                    // The -1 call carries the entry count as an int instead of a text, so a
                    // listener can size its progress bar before the per-entry calls. For example,
                    // 3 entries give (-1, 3), then (1, text), (2, text) and (3, text).
                    OnProgressChanged(-1, archive.Entries.Count);
                    for (int i = 0; i < archive.Entries.Count; i++)
                    {
                        ZipArchiveEntry entry = archive.Entries[i];
                        OnProgressChanged(i + 1, "正在更新：" + entry.FullName);
                        string target = Path.GetFullPath(Path.Combine(targetFolder, entry.FullName));
                        // An entry whose name ends in a slash is a directory entry; it only
                        // creates the folder, because it has no content to extract as a file.
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }

                        // Parent folders are created first because ExtractToFile does not create
                        // them. Passing true lets the extraction replace the installed files.
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }

                // The package is deleted only after every entry has been extracted. On any
                // exception the zip is kept and the exception text is passed on with the failure
                // status.
                File.Delete(zipFile);
                OnCompleted(FileUpdateStatus.Success, null);
            }
            catch (Exception ex)
            {
                OnCompleted(FileUpdateStatus.Faild, "更新文件失败：" + ex.Message);
            }
        }

        private void OnProgressChanged(int process, object argument)
        {
            // With no subscribers the event is null and nothing is raised.
            if (FileUpdateProgressChanged != null)
            {
                FileUpdateProgressChanged(this, new FileUpdateProgressChangedEventArgs { Process = process, Argument = argument });
            }
        }

        private void OnCompleted(FileUpdateStatus status, string argment)
        {
            if (FileUpdateCompleted != null)
            {
                FileUpdateCompleted(this, new FileUpdateCompletedEventArgs { FileUpdateStatus = status, Argment = argment });
            }
        }
    }
}
