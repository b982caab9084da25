using System.Runtime.Serialization;

namespace SolreVia.Common
{
    /// <summary>
    /// 软件使用日志（提交到 /comms/software/record/save，提交失败时保存到本地）
    /// </summary>
    [DataContract]
    public class UserLogJson
    {
        [DataMember]
        public string userId { get; set; }
        [DataMember]
        public string macAddress { get; set; }
        [DataMember]
        public string ipAddress { get; set; }
        [DataMember]
        public string hardwareNumber { get; set; }
        [DataMember]
        public string systemLog { get; set; }
        [DataMember]
        public string signOutType { get; set; }
        [DataMember]
        public string startTime { get; set; }
        [DataMember]
        public string closeTime { get; set; }
        [DataMember]
        public string useLongTime { get; set; }
        [DataMember]
        public bool isUpload { get; set; }
    }
}
