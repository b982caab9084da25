/*
 * Describes one file offered by the update server. Each property is mapped to the JSON key named
 * in its JsonProperty attribute, so Newtonsoft.Json fills it when an UpdateVersion is deserialized
 * through its FileInfo property. A key missing from the reply leaves the matching string null, or
 * leaves Size at 0. Size is a long, so files larger than 2 GB can still be represented.
 */
using Newtonsoft.Json;

namespace JaldeLia.Update.Models
{
    public class UpdateFileInfo
    {
        /// <summary>
        /// 升级的产品
        /// </summary>
        [JsonProperty(PropertyName = "userCode")]
        public string UserCode { get; set; }

        /// <summary>
        /// 文件基础地址
        /// </summary>
        [JsonProperty(PropertyName = "basePath")]
        public string BasePath { get; set; }

        /// <summary>
        /// 文件相对路径
        /// </summary>
        [JsonProperty(PropertyName = "relativePath")]
        public string RelativePath { get; set; }

        /// <summary>
        /// 服务器组名
        /// </summary>
        [JsonProperty(PropertyName = "serverGroupName")]
        public string ServerGroupName { get; set; }

        /// <summary>
        /// 服务器文件路径
        /// </summary>
        [JsonProperty(PropertyName = "serverFilePath")]
        public string ServerFilePath { get; set; }

        /// <summary>
        /// 文件url信息Id
        /// </summary>
        [JsonProperty(PropertyName = "fileURLMappingId")]
        public string FileUrlMappingId { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// 文件描述
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty(PropertyName = "size")]
        public long Size { get; set; }
    }
}
