/*
 * Defines four status codes with explicit values 0 to 3, declared out of numeric order.
 */
using log4net;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace SolreVia.Common
{
    public enum UpdateStatus
    {
        Success = 0,
        ServerError = 3,
        /// <summary>
        /// 禁止升级
        /// </summary>
        NoRefresh = 2,
        Error = 1,
    }
}
