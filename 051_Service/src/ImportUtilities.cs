/*
 * Appends error text to per-database log files under the web app's Log folder, and looks up a
 * client's licence and authorised companies in the client-info database named by the ClientInfoDB
 * app setting. Both lookups build a CredentialToken whose Company is that setting and query an
 * ImportDataHandler on the CLIENT_LICENSE or CLIENT_COMPANY table, filtered by CLIENT_ID. Lookup
 * failures come back through the ref errorMsg parameter rather than as exceptions, so callers
 * check it after the call. The table-name and folder fields are public static, and the error-log
 * page reads the folder path as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Configuration;
using System.Data;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Encryption;

public class ImportUtilities
{
    public static string ClientCompanies = "CLIENT_COMPANY";
    public static string ClientLicenses = "CLIENT_LICENSE";
    public static string ClientLogs = "CLIENT_LOG";
    /// <summary>
    /// Virtual root of the logs, with one subfolder per database: dbName "ABC" and fileName " x "
    /// give ~/Log/ABC/x.txt.
    /// </summary>
    public static string LogFolderPath = "~/Log/";

    /// <summary>
    /// Appends errorMsg as one line, creating the folder and the file first if they are missing.
    /// Any exception is swallowed, so logging never fails the caller, and a null or empty MapPath
    /// result writes nothing.
    /// </summary>
    public void ErrorLog(string dbName, string fileName, string errorMsg)
    {
        string strLogFolder = LogFolderPath + dbName + "/";
        string strLogFile = strLogFolder + fileName.Trim() + ".txt";
        string mFile = HostingEnvironment.MapPath(strLogFile);
        string strDirectory = HostingEnvironment.MapPath(strLogFolder);

        try
        {
            if (!string.IsNullOrEmpty(mFile))
            {
                if (!string.IsNullOrEmpty(strDirectory))
                {
                    if (!Directory.Exists(strDirectory))
                    {
                        Directory.CreateDirectory(strDirectory);
                    }
                }
                if (!File.Exists(mFile))
                {
                    // File.Create returns an open stream, so it is disposed at once, before the
                    // StreamWriter opens the same path.
                    using (FileStream fs = File.Create(mFile))
                    {
                        fs.Close();
                    }
                }
                
                // append: true keeps the earlier entries of the same file.
                using (StreamWriter sw = new StreamWriter(mFile, true))
                {
                    sw.WriteLine(errorMsg);
                    sw.Close();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns true when any CLIENT_LICENSE row for ent.ClientId, after
    /// AesEncryption.EncryptString, equals the trimmed ent.License. A null ent returns false. A
    /// failed lookup puts the handler's ErrMsg in errorMsg and returns false, while an empty result
    /// returns false and leaves errorMsg untouched.
    /// </summary>
    public bool CheckLicense(Lorrerex.Solution.Shared.Items.Service.SecurityItem ent, ref string errorMsg)
    {
        bool check = false;
        string info_db= "";
        try
        {
            // A missing ClientInfoDB setting throws here. The message is kept in errorMsg and the
            // lookup goes on with an empty company name.
            info_db = ConfigurationManager.AppSettings["ClientInfoDB"].Trim();
        }
        catch (Exception ex)
        {
            errorMsg = ex.ToString().Trim();
        }

        CredentialToken tokenClientInfo = new CredentialToken()
        {
            Company = info_db
        };

        DataTable dtLicenses = new DataTable();
        Dictionary<string, object> dicLicensesCondition = new Dictionary<string, object>();
        if (ent == null)
            return false;

        dicLicensesCondition.Add("CLIENT_ID", ent.ClientId);
        ImportDataHandler importLicenseCheck = new ImportDataHandler(tokenClientInfo) { TableName = ClientLicenses };
        if (importLicenseCheck.Get(ref dtLicenses, dicLicensesCondition))
        {
            if (dtLicenses != null && dtLicenses.Rows.Count > 0)
            {
                foreach (DataRow drsDB in dtLicenses.Rows)
                {
                    string dbLicense = drsDB["LICENSE"].ToString().Trim();
                    AesEncryption aesEncryption = new AesEncryption();
                    
                    // The stored value is encrypted before the ordinal, case-sensitive comparison,
                    // so a match needs ent.License to equal the encrypted form.
                    if (ent.License.Trim().Equals(aesEncryption.EncryptString(dbLicense)))
                    {
                        check = true;
                        break;
                    }
                }
            }
        }
        else
        {
            errorMsg = importLicenseCheck.ErrMsg;
        }
        return check;
    }

    /// <summary>
    /// Returns the CLIENT_COMPANY rows for ent.ClientId, or null for a null ent. On a lookup
    /// failure errorMsg gets the handler's message, and the table, possibly empty, is still
    /// returned. Unlike CheckLicense, a missing ClientInfoDB setting throws out of this method.
    /// </summary>
    public DataTable GetAuthorizedDatabases(Lorrerex.Solution.Shared.Items.Service.SecurityItem ent, ref string errorMsg)
    {
        DataTable dt = new DataTable();

        string info_db = ConfigurationManager.AppSettings["ClientInfoDB"].Trim();

        Dictionary<string, object> dicConditionCompany = new Dictionary<string, object>();
        CredentialToken tokenClientInfo = new CredentialToken()
        {
            Company = info_db
        };
        ImportDataHandler importClientInfo = new ImportDataHandler(tokenClientInfo) { TableName = ClientCompanies };

        if (ent == null)
            return null;
        dicConditionCompany.Add("CLIENT_ID", ent.ClientId);

        if (!importClientInfo.Get(ref dt, dicConditionCompany))
        {
            errorMsg = importClientInfo.ErrMsg;
        }
        return dt;
    }

    public bool LogTransaction(string mode, Lorrerex.Solution.Shared.Items.Service.ReceiverItem ent, string dbName, string logFileName, string keys, string keyValues,
        Dictionary<string, object> oldValues, Dictionary<string, object> newValues)
    {
        return true;
    }
}
