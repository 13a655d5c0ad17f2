using System;
using System.IO;
using System.Configuration;

namespace Lorrerex.Misc.Utils
{
    public static class LogUtil
    {
        /// <summary>
        /// Appends a time-stamped line to the day's log file in the LogFilePath folder (the
        /// application's Log folder when not set).
        /// </summary>
        public static void WriteLog(string message)
        {
            var folder = ConfigUtil.Key("LogFilePath");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
