using System;

namespace JaldeLia.Update.Models.Download
{
    /// <summary>
    /// 下载进度事件参数
    /// </summary>
    public class DownloadProgressEventArgs : EventArgs
    {
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 文件大小字符串
        /// </summary>
        public string FileSizeStr { get; set; }

        /// <summary>
        /// 下载大小
        /// </summary>
        public long DownloadSize { get; set; }

        /// <summary>
        /// 下载大小字符串
        /// </summary>
        public string DownloadSizeStr { get; set; }

        /// <summary>
        /// 下载完成百分比
        /// </summary>
        public int DownloadPercent { get; set; }

        /// <summary>
        /// 下载速度字符串
        /// </summary>
        public string DownloadSpeed { get; set; }

        /// <summary>
        /// 下载时间（秒）
        /// </summary>
        public long DownloadTime { get; set; }

        /// <summary>
        /// 下载时间字符串
        /// </summary>
        public string DownloadTimeStr { get; set; }

        /// <summary>
        /// 下载总时间（秒）
        /// </summary>
        public long TotalTime { get; set; }

        /// <summary>
        /// 下载总时间字符串
        /// </summary>
        public string TotalTimeStr { get; set; }

        /// <summary>
        /// 剩余时间
        /// </summary>
        public long RemainTime { get; set; }

        /// <summary>
        /// 剩余时间字符串
        /// </summary>
        public string RemainTimeStr { get; set; }
    }
}
