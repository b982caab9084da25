/*
 * Newest-version record returned by the server and bound by Newtonsoft.Json to the keys in its
 * JsonProperty attributes. Its two computed properties are marked JsonIgnore: IsMustUpdate
 * interprets the raw ForceFlag text, and FileName supplies a local archive name on demand.
 */
using Newtonsoft.Json;

namespace JaldeLia.Update.Models
{
    public class UpdateVersion
    {
        /// <summary>
        /// Backing store for FileName; it stays null until the getter first runs or a value is set.
        /// </summary>
        private string fileName;

        /// <summary>
        /// 产品展示版本
        /// </summary>
        [JsonProperty(PropertyName = "newesProVersionCode")]
        public string ShowVersion { get; set; }

        /// <summary>
        /// 升级次数
        /// </summary>
        [JsonProperty(PropertyName = "updateTimes")]
        public string UpdateTimes { get; set; }

        /// <summary>
        /// groupName:filename
        /// </summary>
        [JsonProperty(PropertyName = "attachmentId")]
        public string Token { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty(PropertyName = "publishTime")]
        public string PublishTime { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty(PropertyName = "fileSize")]
        public long FileSize { get; set; }

        /// <summary>
        /// 更新内容
        /// </summary>
        [JsonProperty(PropertyName = "changeNote")]
        public string Desc { get; set; }

        /// <summary>
        /// 是否是上次升级失败需要强制升级
        /// </summary>
        [JsonProperty(PropertyName = "isMustUpdate")]
        public string ForceFlag { get; set; }

        /// <summary>
        /// 组合信息
        /// </summary>
        [JsonProperty(PropertyName = "fileDataMetaTempVO")]
        public UpdateFileInfo FileInfo { get; set; }

        /// <summary>
        /// 是否是强制升级
        /// </summary>
        [JsonIgnore]
        public bool IsMustUpdate
        {
            // Only the exact text "1" counts; "true", " 1" or null all give false.
            get { return ForceFlag == "1"; }
        }


        [JsonIgnore]
        public string FileName
        {
            get
            {
                // A null or empty name is replaced by a new GUID with ".zip" appended and cached,
                // so later reads return the same name until the setter changes it; setting null or
                // empty makes the next read generate a fresh name.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = System.Guid.NewGuid() + ".zip";
                }

                return fileName;
            }
            set { fileName = value; }
        }
    }
}
