/*
 * Web Forms base page that gives derived pages database connections. OpenDB opens DbConn with the
 * DbToken stored in session, and CloseDB closes it while keeping the object for reuse. OpenCrossDB
 * builds a fresh DbToken for a named company from appSettings and opens CrossDbConn with it.
 * CloseCrossDB closes that connection and drops the reference, so the next OpenCrossDB creates a
 * new DbConnect. Each Open should be paired with its Close by the page.
 */
using System;
using System.Configuration;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Class
{
    public class mBasePage : System.Web.UI.Page
    {
        protected DbConnect DbConn = new DbConnect();

        protected DbConnect ADSDbConn = new DbConnect();

        protected DbConnect CrossDbConn = new DbConnect();

        protected override void OnPreInit(System.EventArgs e)
        {
            // Theme can only be assigned during PreInit, so this override is where the page's
            // theme name is cleared before the base handler runs.
            this.Theme = "";
            base.OnPreInit(e);
        }

        protected void OpenDB()
        {
            // The connection is recreated if a derived page set it to null.
            if (DbConn == null)
                DbConn = new DbConnect();
            
            // Session["DbToken"] must hold a DbToken. A missing entry passes null on, and a value
            // of another type makes the cast throw InvalidCastException.
            DbConn.OpenConnection((DbToken)Session["DbToken"]);

        }

        protected void CloseDB()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
        }
        

        public bool OpenCrossDB(string sOCompany)
        {
            DbToken dtk = new DbToken();
            // The debug settings are copied only when present; otherwise the token keeps its own
            // values.
            if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                dtk.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                dtk.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();


            string[] ssr = new string[] { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };

            if (System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null
                 && System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil au = new AccessUtil();
                ssr = au.GetAccessInfo(System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString());
            }

            // AdvDBRoot must exist in appSettings for every connection type, including SQL,
            // because ToString on a missing key throws NullReferenceException.
            string sAdvDBRoot = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            // A company-specific key overrides the root; for company ABC the key is
            // "ABC-AdvDBRoot".
            if (System.Configuration.ConfigurationManager.AppSettings[sOCompany + "-" + "AdvDBRoot"] != null)
                sAdvDBRoot = System.Configuration.ConfigurationManager.AppSettings[sOCompany + "-" + "AdvDBRoot"].ToString();


            // The value is trimmed but matched case-sensitively. Any other value leaves Server,
            // Database and credentials unset, yet the connection is still opened.
            switch (System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    dtk.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    // With root D:\Data and company ABC, this gives D:\Data\Company\ABC\ABC.add.
                    dtk.Database = sAdvDBRoot + @"\Company" + @"\" + sOCompany + @"\" + sOCompany + ".add";

                    dtk.User = "DB_USER_PLACEHOLDER";
                    dtk.Id = "DB_PASSWORD_PLACEHOLDER";
                    dtk.DbSource = 3;
                    break;
                case "ADSOLEDB":
                    dtk.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dtk.Database = sAdvDBRoot + @"\Company" + @"\" + sOCompany + @"\" + sOCompany + ".add";

                    dtk.User = "DB_USER_PLACEHOLDER";
                    dtk.Id = "DB_PASSWORD_PLACEHOLDER";
                    dtk.DbSource = 2; //ADSOLEDB
                    break;
                case "SQL":
                    dtk.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    // For SQL, the database name is the company code itself, and the server and
                    // credentials come from appSettings.
                    dtk.Database = sOCompany;

                    dtk.User = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    dtk.Id = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    dtk.DbSource = 1; //SQL
                    break;
            }

            if (CrossDbConn == null) CrossDbConn = new DbConnect();

            CrossDbConn.OpenConnection(dtk);

            // The result is true whenever no exception was thrown, so failures surface only as
            // exceptions.
            return true;
        }

        public void CloseCrossDB()
        {
            if (CrossDbConn != null) CrossDbConn.CloseConnection();
            // Nulling the field makes the next OpenCrossDB build a new DbConnect, unlike CloseDB,
            // which keeps DbConn.
            CrossDbConn = null;
        }

        

    }
}
