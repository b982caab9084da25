/*
 * Carries the final FileUpdateStatus of an update together with a free-form string argument.
 */
using System;

namespace JaldeLia.Update.Models.FileUpdate
{
    public class FileUpdateCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 升级完成状态
        /// </summary>
        public FileUpdateStatus FileUpdateStatus { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Argment { get; set; }
    }
}
