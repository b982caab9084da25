namespace SolreVia.Common
{
    /// <summary>
    /// 提交日志、积分的返回
    /// </summary>
    public class UserLogPostResult
    {
        public string code { get; set; }
        /// <summary>
        /// ok：成功
        /// </summary>
        public string msg { get; set; }
    }

    /// <summary>
    /// /micro/user/update/address 的返回
    /// </summary>
    public class LoginoutResultJson
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
}
