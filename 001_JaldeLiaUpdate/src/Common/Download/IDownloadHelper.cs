using JaldeLia.Update.Models;
using JaldeLia.Update.Models.Download;

namespace JaldeLia.Update.Common.Download
{
    public delegate void DownloadCompletedHandel(object sender, DownloadCompletedEventArgs e);

    public delegate void DownloadProgressHandel(object sender, DownloadProgressEventArgs e);

    /// <summary>
    /// 下载帮助接口
    /// </summary>
    public interface IDownloadHelper
    {
        /// <summary>
        /// 开始下载
        /// </summary>
        /// <param name="fileName">本地下载文件</param>
        /// <param name="ipAddress">文件服务器地址</param>
        /// <param name="downloadPort">下载端口</param>
        /// <param name="fileInfo">下载文件信息</param>
        void StartDownload(string fileName, string ipAddress, int downloadPort,UpdateFileInfo fileInfo);

        /// <summary>
        /// 下载完成
        /// </summary>
        event DownloadCompletedHandel DownloadCompleted;

        /// <summary>
        /// 下载进度变化事件
        /// </summary>
        event DownloadProgressHandel DownloadProgress;

        /// <summary>
        /// 是否中断下载
        /// </summary>
        bool IsCancelDownload { get; set; }

        /// <summary>
        /// 是否暂停下载
        /// </summary>
        bool IsPauseDownload { get; set; }
    }
}
