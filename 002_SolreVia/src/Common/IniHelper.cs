namespace SolreVia.Common
{
    public class IniHelper
    {
        /// <summary>
        /// 读 ini 文件的值，没有时为空
        /// </summary>
        public static string ReadValue(string iniFilePath, string section, string key)
        {
            return OperateIniFile.ReadIniData(section, key, string.Empty, iniFilePath);
        }
    }
}
