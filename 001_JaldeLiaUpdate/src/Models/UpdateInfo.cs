/*
 * Server reply to a version query, holding a message, a status kept as text and the newest
 * version. UpdateStatus turns the status text into the enum each time it is read.
 */
using System;
using Newtonsoft.Json;

namespace JaldeLia.Update.Models
{
    public class UpdateInfo
    {
        /// <summary>
        /// 服务端刷新结果返回的消息
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Message { set; get; }

        [JsonProperty(PropertyName = "status")]
        public string Status { set; get; }

        public UpdateStatus UpdateStatus
        {
            get
            {
                var tempStatus = UpdateStatus.Error;

                try
                {
                    // Numeric text is cast directly, so "3" gives ServerError; text that is not a
                    // number throws, and the catch turns that into Error.
                    tempStatus = (UpdateStatus)Convert.ToInt32(Status);
                }
                catch
                {
                    tempStatus = UpdateStatus.Error;
                }

                return tempStatus;
            }
        }

        /// <summary>
        /// 服务端刷新结果返回的结果
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public  UpdateVersion VersionInfo { get; set; }
    }
}
