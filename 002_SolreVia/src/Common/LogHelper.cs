using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace SolreVia.Common
{
    /// <summary>
    /// 日志：写到 %AppData%\ElleTia\MicroLecturer\SolreVia\SolreVia.log（Log 目录存放使用日志）
    /// </summary>
    public class LogHelper
    {
        private static readonly ILog log = CreateLog();

        private static ILog CreateLog()
        {
            PatternLayout layout = new PatternLayout("%date [%thread] %-5level - %message%newline");
            layout.ActivateOptions();
            FileAppender appender = new FileAppender
            {
                File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElleTia", "MicroLecturer", "SolreVia", "SolreVia.log"),
                AppendToFile = true,
                Layout = layout
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogHelper).Assembly), appender);
            return LogManager.GetLogger(typeof(LogHelper));
        }

        public static void Info(string message)
        {
            log.Info(message);
        }
    }
}
