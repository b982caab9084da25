namespace SolreVia.Common
{
    /// <summary>
    /// /micro/resource/find/ 的返回：手机推送到板书的资源
    /// </summary>
    public class UserSourceResultJson
    {
        public UserSourceResult result { get; set; }
    }

    public class UserSourceResult
    {
        public SourcesJson[] result { get; set; }
    }

    public class SourcesJson
    {
        public string id { get; set; }
        /// <summary>
        /// 0：未下载
        /// </summary>
        public string downLoadStatus { get; set; }
        /// <summary>
        /// 1：图片，2：视频
        /// </summary>
        public string resourceType { get; set; }
        public string resourcePath { get; set; }
    }
}
