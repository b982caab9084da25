namespace SolreVia.Common
{
    /// <summary>
    /// /third/account/microlecturer/?code= 的返回
    /// </summary>
    public class UserLoginResultJson
    {
        public UserLoginInfo result { get; set; }
    }

    public class UserLoginInfo
    {
        public string userId { get; set; }
        public string unionid { get; set; }
        public string headimgurl { get; set; }
        public string nickname { get; set; }
        /// <summary>
        /// 1、2：教师
        /// </summary>
        public string roleType { get; set; }
        public string fromBusinessPartyCode { get; set; }
    }
}
