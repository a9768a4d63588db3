/*
 * Wraps log4net by loading an XML config file or building a default console and size-rolling file
 * setup, then logs through loggers named per call; Debug output also depends on a static flag.
 */
using System.IO;
using System.Security.Policy;

using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Layout;

namespace Common.Util
{
    public class LogHelper
    {
        /// <summary>
        /// Starts true, so Debug writes unless ConfigDefault was passed false; Config leaves it
        /// unchanged.
        /// </summary>
        static bool bDebug = true;

        /// <summary>
        /// 初始化log4net. 
        /// </summary>
        /// <param name="configFile">config file</param>
        public static void Config(string configFile)
        {
            FileInfo fi = new FileInfo(configFile);
            XmlConfigurator.Configure(fi);
        }
        /// <summary>
        /// 初始化log4net. 
        /// </summary>
        /// <param name="logPath">log path</param>
        public static void ConfigDefault(string logPath, bool bDebug)
        {
            BasicConfigurator.Configure(new ConsoleAppender(new PatternLayout("%date [%thread] %-5level %logger [%ndc] <%property{auth}> - %message%newline")));

            RollingFileAppender myAppender = new RollingFileAppender();
            myAppender.AppendToFile = true;
            myAppender.File = logPath;
            // Rolls by size only: at 2MB the live file becomes a numbered backup, and at most 100
            // backups are kept, so about 200MB plus the live file.
            myAppender.MaxSizeRollBackups = 100;
            myAppender.MaximumFileSize = "2MB"; 
            myAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
            myAppender.StaticLogFileName = true;
            myAppender.Layout = new PatternLayout("%-5p %d [%c] %m%n");
            // Applies the settings above, so it must run after them and before the appender is
            // attached.
            myAppender.ActivateOptions();


            // A second BasicConfigurator call adds this appender alongside the console one, so
            // both receive output.
            BasicConfigurator.Configure(myAppender);

            LogHelper.bDebug = bDebug;

        }

        public static void Info(string appName, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(appName);
            log.Info(msg);
        }
        public static void Debug(string appName, string msg)
        {
            if (!bDebug)
                return;
            ILog log = log4net.LogManager.GetLogger(appName);
            log.Debug(msg);
        }
        public static void Error(string appName, string msg)
        {
            ILog log = log4net.LogManager.GetLogger(appName);
            log.Error(msg);
        }
    }
}
