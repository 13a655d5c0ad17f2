/*
 * Appends a timestamped message to a per-day log file. A subfolder under the base log path is
 * picked by log type, and the folder is created when it is missing. Log is static and keeps no
 * state; the constructor only passes the credential token to the base manager.
 */
using System;
using System.IO;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers {
    public class LogManager : BaseManager {
        public LogManager(CredentialToken credentialToken)
            : base(credentialToken) {
        }

        public static void Log(string message, LogType type = LogType.Exception) {
            string path = AppPathUtil.LogPath;

            // Mail, Report and Ledger each append their own subfolder. Exception, the default, and
            // any other value matched by no case keep the base log path.
            switch (type) {
                case LogType.Mail:
                    path += @"\Mail";
                    break;
                case LogType.Report:
                    path += @"\Report";
                    break;
                case LogType.Ledger:
                    path += @"\Ledger";
                    break;
            }

            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

            // Any exception while building the path or opening or writing the file is caught and
            // discarded here, so the caller gets no error from these steps.
            try {
                // The name uses a two-digit year, month and day, so every message logged on one
                // calendar day shares one file.
                string filePath = path + @"\Claim_" + DateTime.Today.ToString("yyMMdd") + ".log";
                string dateTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                // The true argument opens the file for appending. Each entry is a sortable
                // yyyyMMddHHmmss stamp, the culture-formatted short date and long time, the
                // message, then a blank separator line.
                using (var streamWriter = new System.IO.StreamWriter(filePath, true)) {
                    streamWriter.WriteLine(dateTime + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + message);
                    streamWriter.WriteLine("");
                    streamWriter.Close();
                }
            } catch {

            }
        }
    }
}
