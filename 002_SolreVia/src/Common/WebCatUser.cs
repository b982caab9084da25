using System.Windows;
using SolreVia.Enum;

namespace SolreVia.Common
{
    /// <summary>
    /// 微信扫码登录的用户
    /// </summary>
    public class WebCatUser
    {
        public string UserId { get; set; }
        public string UnionId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// 下载到本地的头像
        /// </summary>
        public string HeadImagePath { get; set; }
        public Visibility HandImageVisbil { get; set; }
        public string FromBusinessPartyCode { get; set; }
        public Occupation UserOccupationType { get; set; }
    }
}
