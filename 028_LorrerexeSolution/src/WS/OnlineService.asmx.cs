/*
 * Answers a client's periodic status poll with 0 or 2, and refreshes an employee's last-active
 * time. ReturnEmpActiveStatus first checks a stop flag read from E_SETUP0, then the idle time
 * recorded in the Application-wide "OnlineUser" table. The table is shared by all sessions. OpenDB
 * must precede each query and CloseDB follow it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Configuration;
using System.Web.Services.Protocols;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.WS
{
    /// <summary>
    /// Summary description for OnlineService
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class OnlineService : System.Web.Services.WebService
    {
        /// <summary>
        /// Per-instance connection; OpenDB recreates it if it is null.
        /// </summary>
        protected DbConnect DbConn = new DbConnect();

        /// <summary>
        /// Passing true enables session state, which the Session lookup and the LoginSession values
        /// read below rely on.
        /// </summary>
        [WebMethod(true)] 
        public int ReturnEmpActiveStatus(string employeeNo)
        {
            string sessiontime = string.Empty;
            string stopmaintain = string.Empty;
            // Without a LoginToken both flags stay empty, so both checks are skipped and 2 is
            // returned.
            if (Session["LoginToken"] != null)
            {
                sessiontime = LoginSession.TimeoutLogout;
                stopmaintain = LoginSession.StopLogout;
            }

            if (stopmaintain == "1")
            {
                string result = string.Empty;
                OpenDB();
                string stop_sql = "select VALUE from E_SETUP0 where PARAM = 'stop_app' and CATEGORY = 'System'";
                // The scalar comes back through the ref argument; a false return sends 2 without
                // reading it.
                bool stopResult = DbConn.ExecuteScalar(stop_sql, false, ref result);

                CloseDB();
                if (!stopResult)
                {
                    return 2;
                }
                else
                {
                    if(result.Trim() == "1")
                    {
                        // ADMIN and ADMINISTRATOR, compared case-insensitively, are exempt from
                        // the stop flag.
                        if (!LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) && !LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                        {
                            return 0;
                        }
                    }
                }
            }

            if (sessiontime == "1")
            {
                if (HttpContext.Current.Application["OnlineUser"] != null)
                {
                    DataTable dtOnlineUser = (DataTable)HttpContext.Current.Application["OnlineUser"];
                    // Single quotes are doubled so the employee number stays a literal inside the
                    // Select filter expression; null becomes an empty string.
                    DataRow[] drs = dtOnlineUser.Select("EmpNo='" + (employeeNo ?? string.Empty).Replace("'", "''") + "'");
                    if (drs != null && drs.Length > 0)
                    {
                        // Only the first matching row is used.
                        DateTime dt = Convert.ToDateTime(drs[0]["LastActiveTime"].ToString());

                        TimeSpan span = DateTime.Now - dt;
                        int mincount = int.Parse(LoginSession.TimeoutMin);
                        // Example: a TimeoutMin of 20 gives 1200 seconds, so 0 is returned once
                        // the user has been idle for 1140 seconds or more.
                        if (mincount * 60 - span.TotalSeconds <= 60)
                        {
                            return 0;
                        }
                        else
                        {
                            return 2;
                        }
                    }
                }
            }
            return 2;
        }

        [WebMethod]
        public int RefreshEmpLastActiveTime(string employeeNo)
        {
            OnlineUtil onlineUtil = new OnlineUtil();
            int result = onlineUtil.RefreshLastActiveTime(employeeNo);

            return result;
        }

        [WebMethod]
        public int RefreshEmpSession(string emp_no)
        {
            // Always returns 1, whatever emp_no is given.
            return 1;
        }

        #region Private Function Block
        /// <summary>
        /// Opens the database.
        /// </summary>
        protected void OpenDB()
        {
            if (DbConn == null)
                DbConn = new DbConnect();

            // Reached only after the session's LoginToken was found non-null; "eTimeClock" selects
            // the CrossDbToken instead of the DbToken.
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]).CrossEApplication.Contains("eTimeClock"))
                DbConn.OpenConnection((DbToken)HttpContext.Current.Session["CrossDbToken"]);
            else
                DbConn.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);
        }

        /// <summary>
        /// Closes the database.
        /// </summary>
        protected void CloseDB()
        {
            // Guards against a null connection, since OpenDB is the only place it is recreated.
            if (DbConn != null)
                DbConn.CloseConnection();
        }

        #endregion
    }



}
