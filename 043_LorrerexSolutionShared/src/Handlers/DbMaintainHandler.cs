/*
 * Runs a database script under a maintenance login and appends a timestamped outcome line to a log
 * file, and can also list databases through DbMaintainAdapter. RunDbScripts first picks
 * credentials, then executes the script, then writes the log. Its return value reflects only
 * whether the script ran.
 */
using System;
using System.Data;
using System.IO;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Language;

using Lorrerex.Misc;
using System.Configuration;
using Lorrerex.Data.Utils;
namespace Lorrerex.Solution.Shared.Handlers
{
    public class DbMaintainHandler : BaseHandler
    {
        public DbMaintainHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public bool RunDbScripts(string script, string fullLogFilePath, string tableName)
        {
            // dbPointer is the handler's own DbPointer, so the credential changes below stay on
            // this handler after the call.
            var dbPointer = this.DbPointer;
            dbPointer.DbUser = "ADSSYS";
            dbPointer.DbPassword = this.GetCorrectPassword(dbPointer.Company);
            string dbType = ConfigurationManager.AppSettings["ConnectionType"];
            // With ConnectionType "SQL" and both DBUserFilePath and DBUser configured, the values
            // read through AccessUtil replace the defaults set above: the first array element
            // becomes the user and the second the password.
            if (dbType == "SQL" && ConfigurationManager.AppSettings["DBUserFilePath"] != null 
                && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil accessUtil = new AccessUtil();
                string[] access = accessUtil.GetAccess(ConfigurationManager.AppSettings["DBUserFilePath"], ConfigurationManager.AppSettings["DBUser"]);
                dbPointer.DbUser = access[0];
                dbPointer.DbPassword = access[1];
            }
            var adapter = new DbMaintainAdapter(dbPointer);
            bool blnTrue = true;
            string strStatus = tableName + " Run Successfully on " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " \r";

            try
            {
                adapter.RunDbScripts(script);
            }
            catch (Exception exc)
            {
                base.ErrMsg = exc.Message;
                // On failure the log receives the full exception text, while ErrMsg carries only
                // the message.
                strStatus = exc.ToString() + " \r";
                blnTrue = false;
            }

            // Errors while writing the log are caught here, so they never change the returned
            // result.
            try
            {
                string path = Path.GetDirectoryName(fullLogFilePath);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // If the file is absent it is created empty first; the status line is then
                // appended, so repeated runs accumulate lines.
                if (!File.Exists(fullLogFilePath))
                    File.CreateText(fullLogFilePath).Close();
                File.AppendAllText(fullLogFilePath, (strStatus));
            }
            catch (Exception)
            {
            }
            return blnTrue;
        }

        public DataTable GetAllMssqlDbs()
        {
            DbMaintainAdapter adapter = new DbMaintainAdapter(this.DbPointer);
            return adapter.GetAllMssqlDbs();
        }
    }
}
