namespace SolreVia.PPTControlListener
{
    /// <summary>
    /// Http应答
    /// </summary>
    public class HttpResponse
    {
        /// <summary>
        /// 状态行中的状态
        /// </summary>
        public string StatusText { get; set; } = "200 OK";
        /// <summary>
        /// 内容类型
        /// </summary>
        public string ContentType { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public byte[] Data { get; set; }
    }
}
