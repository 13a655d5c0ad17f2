/*
 * Appends a timestamped message to a daily log file under the application base directory, creating
 * the folder first if it is missing. Errors while opening or writing the file are caught and
 * ignored, but folder creation runs outside that guard.
 */
using System;
using System.IO;

namespace Lorrerex.eSolution.eClaim.Business
{
    internal class EmailLog
    {

        public static void Log(string logMessage)
        {
            string LogFolder = AppDomain.CurrentDomain.BaseDirectory + "eClaim.New//EMAILLOG";

            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }

            try
            {

                // One file per day, named by yyMMdd. Each entry is followed by a blank line.
                string FileName = LogFolder + @"//eClaim.New_" + DateTime.Today.ToString("yyMMdd") + ".log";

                string LogAppName = DateTime.Now.ToString("yyyyMMddHHmmss");

                using (StreamWriter w = new System.IO.StreamWriter(FileName, true))
                {
                    w.WriteLine(LogAppName + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + logMessage);
                    w.WriteLine("");
                    w.Close();
                }

            }
            catch (Exception)
            {

            }

            return;
        }
    }
}
