namespace JaldeLia.Update.Models.FileUpdate
{
    /// <summary>
    /// Zip解压完成状态
    /// </summary>
    public enum FileUpdateStatus
    {
        Success=0,      //更新成功
        Faild=1,        //更新失败
        Exit=2          //更新退出
    }
}
