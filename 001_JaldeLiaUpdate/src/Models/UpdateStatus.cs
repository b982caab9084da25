namespace JaldeLia.Update.Models
{
    /// <summary>
    /// 升级状态
    /// </summary>
    public enum UpdateStatus
    {
        Success=0,      //升级成功  
        Error =1,       //升级失败
        NoRefresh=2,    //没有升级
        ServerError=3   //服务端异常
    }
}
