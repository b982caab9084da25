using System.Runtime.Serialization;

namespace SolreVia.Model
{
    /// <summary>
    /// 云盘中的文件（后台接口的数据，字段名即 JSON 名）
    /// </summary>
    [DataContract]
    public class CloudDiskFile
    {
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string fileName { get; set; }
        [DataMember]
        public string fileMd5 { get; set; }
        /// <summary>
        /// 文件在对象存储中的地址
        /// </summary>
        [DataMember]
        public string filePath { get; set; }
        [DataMember]
        public string coverImage { get; set; }
        /// <summary>
        /// 扩展名（不带点）
        /// </summary>
        [DataMember]
        public string fileSuffix { get; set; }
        [DataMember]
        public long fileSize { get; set; }
        /// <summary>
        /// 1 视频、2 图片、3 其它、4 音频、5 文本
        /// </summary>
        [DataMember]
        public int resourceType { get; set; }
        [DataMember]
        public string uploadUserId { get; set; }
        /// <summary>
        /// yyyy-MM-dd HH:mm:ss
        /// </summary>
        [DataMember]
        public string uploadTime { get; set; }
    }

    /// <summary>
    /// /third/cloudDisk/find/ 的返回
    /// </summary>
    public class CloudDiskFileResultJson
    {
        public CloudDiskFile[] result { get; set; }
    }

    /// <summary>
    /// 上传检查点的记录（UploadPEFilesDir 下的任务文件）
    /// </summary>
    public class PEModel
    {
    }
}
