/*
 * Static process-wide state: the version fetched from the server and whether this run is
 * automatic.
 */
namespace JaldeLia.Update.Models
{
    public class LocalSettings
    {
        /// <summary>
        /// 从服务端获取的最新的版本对象
        /// </summary>
        public static UpdateVersion UpdateVersion { get; set; }

        /// <summary>
        /// 是否自动检查
        /// </summary>
        public static bool IsAutoUpdate { get; set; }
    }
}
