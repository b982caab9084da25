using System;

namespace JaldeLia.Update.Models.Download
{
    /// <summary>
    /// 下载完成事件参数
    /// </summary>
    public class DownloadCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// 下载返回状态，0：IO异常，1：文件不存在，2：中断退出，3：下载成功，4：下载失败
        /// </summary>
        public DownloadStatus Status { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Hint { get; set; }
    }
}
