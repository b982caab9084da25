using System.Collections.Generic;
using System.Management;

namespace SolreVia.Common
{
    public class SysMediaDriverCheck
    {
        /// <summary>
        /// 本机的视频采集设备（摄像头）名称
        /// </summary>
        public static List<string> GetVideoDrivers()
        {
            List<string> drivers = new List<string>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE PNPClass = 'Camera' OR PNPClass = 'Image'"))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    drivers.Add(device["Name"] as string);
                }
            }
            return drivers;
        }
    }
}
