namespace JaldeLia.Update.Models.Download
{
    public class DownloadArg
    {
        /// <summary>
        /// 偏移量
        /// </summary>
        public long Offset { get; set; }

        /// <summary>
        /// 字节流
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public long Length { get; set; }
    }
}
