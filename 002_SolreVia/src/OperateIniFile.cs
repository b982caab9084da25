/*
 * Reads and writes single values in Windows INI files through the kernel32 private-profile
 * functions. A read returns an empty string when the file is absent; otherwise it returns the
 * stored value or the caller's default text.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolreVia
{
    public class OperateIniFile
    {
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key,
                                                             string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
                                                           string def, StringBuilder retVal,
                                                           int size, string filePath);

        //读Ini文件
        public static string ReadIniData(string Section, string Key, string NoText, string iniFilePath)
        {
            // A missing file yields String.Empty, not NoText, so callers cannot tell a missing
            // file from an empty value.
            if (File.Exists(iniFilePath))
            {
                // The buffer holds 1024 characters, the same size passed to the API, so longer
                // values come back cut short.
                StringBuilder temp = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
                return temp.ToString();
            }
            else
            {
                return String.Empty;
            }
        }
        //写Ini文件
        public static bool WriteIniData(string Section, string Key, string Value, string iniFilePath)
        {
            // The API returns zero on failure and nonzero on success, and that result maps
            // directly to the bool.
            long OpStation = WritePrivateProfileString(Section, Key, Value, iniFilePath);
            if (OpStation == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

    }
}
