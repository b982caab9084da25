namespace JaldeLia.Update.Models.Download
{
    /// <summary>
    /// 下载状态
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// IO异常
        /// </summary>
        IoException = 0,

        /// <summary>
        /// 文件不存在
        /// </summary>
        FileNotExists = 1,

        /// <summary>
        /// 中断下载
        /// </summary>
        CancelDownload = 2,

        /// <summary>
        /// 下载成功
        /// </summary>
        Success = 3,

        /// <summary>
        /// 下载失败
        /// </summary>
        Fail = 4
    }
}
