using System.Configuration;

namespace SolreVia.Common
{
    /// <summary>
    /// 云盘的对象存储，设置在 SolreVia.exe.config
    /// </summary>
    public static class OSSConfigure
    {
        /// <summary>
        /// 存储的主机名（不含 http:// 和存储空间名）
        /// </summary>
        public static string Endpoint = ConfigurationManager.AppSettings["OssEndpoint"];
        public static string AccessID = ConfigurationManager.AppSettings["OssAccessID"];
        public static string AccessKey = ConfigurationManager.AppSettings["OssAccessKey"];
        public static string BucketName = ConfigurationManager.AppSettings["OssBucketName"];
    }
}
