/*
 * Base class for services that hold one DbConnect per instance, configured from application
 * settings, and read employees through it. OpenDB must run before any query and CloseDB after it;
 * GetEmpTable can do both itself when asked. The connection token is assembled from appSettings
 * when needed, and JSON input is converted with JavaScriptSerializer.
 */
using System;
using System.Configuration;
using Lorrerex.DbUtil;
using System.Web.Script.Serialization;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
    public class BaseService
    {
        public DbConnect DbConn = new DbConnect();
        private static DbToken dbToken = null;

        /// <summary>
        /// Recreates DbConn if it was set to null, and does nothing further when no token can be
        /// built.
        /// </summary>
        public void OpenDB()
        {
            if (DbConn == null) DbConn = new DbConnect();

            DbToken dbToken = GetDbToken;

            if (dbToken == null) return;

            DbConn.OpenConnection(dbToken);
        }

        public void CloseDB()
        {
            if (DbConn != null) DbConn.CloseConnection();
        } 

        /// <summary>
        /// Returns the static dbToken when it is set. Otherwise it builds a new token from
        /// appSettings on each call and does not store it. AdvServerMode and AdvDBRoot are read
        /// directly, so a missing key throws NullReferenceException rather than yielding an empty
        /// string.
        /// </summary>
        public static DbToken GetDbToken
        {
            get
            {
                if (dbToken != null) return dbToken;
                string defaultCompany = GetAppSettingValue("DefaultCompany");
                string dbType = GetAppSettingValue("ConnectionType");

                DbToken newDbToken = new DbToken()
                {
                    Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString(),
                    Database = ConfigurationManager.AppSettings["AdvDBRoot"].ToString(),
                    User = "DB_USER",
                    Id = "DB_PASSWORD"
                };

                // Any other ConnectionType value leaves DbSource at its default.
                if (dbType == "ADS") newDbToken.DbSource = DbSourceType.ADS;
                else if (dbType == "ADSOLEDB") newDbToken.DbSource = DbSourceType.ADSOLEDB;

                if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null) newDbToken.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                if (ConfigurationManager.AppSettings["DebugFilePath"] != null) newDbToken.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

                newDbToken.ParamSyntax = ":";
                // Points at the default company's file; for example, root D:\Data and company ABC
                // give D:\Data\Company\ABC\ABC.add. An unset DefaultCompany yields a path ending
                // in \Company\\.add.
                newDbToken.Database = newDbToken.Database + "\\Company\\" + defaultCompany + "\\" + defaultCompany + ".add";
                return newDbToken;
            }
        }

        protected static string GetAppSettingValue(string sKey)
        {
            if (ConfigurationManager.AppSettings[sKey] != null)
            {
                return ConfigurationManager.AppSettings[sKey].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// function to convert to json to object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sSource"></param>
        /// <returns></returns>
        protected T GetDeserializeItem<T>(string sSource)
        {
            if (string.IsNullOrEmpty(sSource))
            {
                return default(T);
            }
            JavaScriptSerializer jsonTool = new JavaScriptSerializer();
            // Any deserialization exception is swallowed, so malformed JSON and empty input both
            // give default(T), for example null for a class or 0 for int.
            try
            {
                return jsonTool.Deserialize<T>(sSource);
            }
            catch (Exception) { }
            return default(T);

        }

        /// <summary>
        /// function to fetch table EMPLOYEE
        /// </summary>
        /// <param name="bNeedOpenDB"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        protected DataTable GetEmpTable(bool bNeedOpenDB, string sEmpNo)
        {
            // When bNeedOpenDB is true, the connection is opened and closed around the query, and
            // the table is then read from DbConn.dbDataSet after CloseDB. When it is false, the
            // caller must already have opened DbConn.
            if (bNeedOpenDB) OpenDB();
            EmpAdapter.Parameter prmEmp = new EmpAdapter.Parameter();
            prmEmp.Query.EmpNo = sEmpNo;
            string sTable = "dtEmp";
            bool ret = Singleton<EmpAdapter>.Instance.Open(ref DbConn, sTable, prmEmp);
            if (bNeedOpenDB) CloseDB();
            if (!ret)
            {
                return null;
            }
            // A missing table and a table with zero rows both give null, so callers never receive
            // an empty table.
            if (DbConn.dbDataSet.Tables[sTable] == null ||
                DbConn.dbDataSet.Tables[sTable].Rows.Count == 0)
            {
                return null;
            }
            return DbConn.dbDataSet.Tables[sTable];
        }

        /// <summary>
        /// function to fetch EMPLOYEE item
        /// </summary>
        /// <param name="bNeedOpenDB"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>

        protected MEmpItem GetEmpItem(bool bNeedOpenDB, string sEmpNo)
        {
            // Only the first row is used and only EmpNo is filled; null means no employee was
            // found or the query failed.
            DataTable dtEmp = GetEmpTable(bNeedOpenDB, sEmpNo);
            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                DataRow drEmp = dtEmp.Rows[0];
                MEmpItem empItem = new MEmpItem();
                empItem.EmpNo = drEmp["EMP_NO"].ToString().Trim();
                return empItem;
            }
            return null;
        }
    }
}
