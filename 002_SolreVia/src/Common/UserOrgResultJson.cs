namespace SolreVia.Common
{
    /// <summary>
    /// /comms/zbktHardware/userOrgInfo 的返回：用户所属的机构
    /// </summary>
    public class UserOrgResultJson
    {
        public UserOrgInfo[] result { get; set; }
    }

    public class UserOrgInfo
    {
        public string id { get; set; }
        public string name { get; set; }
    }
}
