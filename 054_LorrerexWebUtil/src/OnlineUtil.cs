/*
 * Keeps an application-wide DataTable of logged-in sessions under the "OnlineUser" application
 * key. It records employee number, session id, login time, last activity, last page and client IP.
 * CheckOnline and UpdateUser insert or refresh rows for a session. RemoveInActiveUser purges idle
 * rows, and RemoveUser drops rows for a user. IsOnline answers presence queries. Mutations are
 * serialized by locking the table object. The "OnlineUserOnUpdating" ("y"/"n") and
 * "OnlineUserLastUpdateTime" application entries are written under Application.Lock around
 * removals. Constructing an instance creates the table if the application has none yet.
 */
using System;
using System.Data;
using System.Web;
using System.Text;

namespace Lorrerex.WebUtil
{
    public class OnlineUtil
    {
        const string OnlineUserKey = "OnlineUser";

        /// <summary>
        /// The table is created only when the key is absent, so every instance after the first
        /// shares the existing rows.
        /// </summary>
        public OnlineUtil()
        {
            if (HttpContext.Current.Application[OnlineUserKey] == null)
                InitOnlineUserTable();
        }

        /// <summary>
        /// Runs only when the session holds a LoginToken. It then upserts the current session's
        /// row: an existing row gets a fresh EmpNo, time and page, and otherwise a full row is
        /// added. Without a stored table or a token of the right type it does nothing.
        /// </summary>
        public void CheckOnline()
        {
            if (HttpContext.Current.Session["LoginToken"] != null)
            {
                DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
                if (tblUser == null)
                    return;

                LoginToken login = HttpContext.Current.Session["LoginToken"] as LoginToken;
                if (login == null)
                    return;

                string sessionId = HttpContext.Current.Session.SessionID;
                lock (tblUser)
                {
                    DataRow[] rows = tblUser.Select("SessionId='" + sessionId + "'");
                    if (rows.Length > 0)
                    {
                        rows[0]["EmpNo"] = login.EmpNo;  // in case empno changed.
                        rows[0]["LastActiveTime"] = DateTime.Now;
                        rows[0]["LastActivePage"] = ActivePage; 
                    }
                    else
                    {
                        DataRow dr = tblUser.NewRow();
                        dr["SessionId"] = sessionId;
                        dr["EmpNo"] = login.EmpNo;
                        dr["LoginTime"] = DateTime.Now;
                        dr["LastActiveTime"] = DateTime.Now;
                        dr["LastActivePage"] = ActivePage;
                        dr["IPAddress"] = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]; 
                        tblUser.Rows.Add(dr);
                    }

                    // Commits the added or edited rows, so the table carries no pending row states
                    // between requests.
                    tblUser.AcceptChanges();
                }

                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application[OnlineUserKey] = tblUser;
                HttpContext.Current.Application.UnLock();
            }
        }

        /// <summary>
        /// Throws a NullReferenceException when the application has no value under sName.
        /// </summary>
        private string GetApplication(string sName)
        {
            return HttpContext.Current.Application[sName].ToString();
        }

        public void SetApplication(string sName,string sValue)
        {
            HttpContext.Current.Application[sName] = sValue;
        }

        /// <summary>
        /// Stamps the current time on the first row whose EmpNo matches. It returns 1 when one was
        /// found and 0 when there was none or no table.
        /// </summary>
        public int RefreshLastActiveTime(string sEmpNo)
        {
            DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
            if (tblUser == null)
                return 0;

            DataRow[] rows = tblUser.Select("EmpNo='" + EscapeFilter(sEmpNo) + "'");
            if (rows.Length > 0)
            {
                rows[0]["LastActiveTime"] = DateTime.Now;
                return 1; 
            }
            return 0;
        }

        /// <summary>
        /// The requested URL, plus "?" and the query when the query string is not empty. For
        /// example, "/emp.aspx" with "id=7" gives "/emp.aspx?id=7".
        /// </summary>
        private string ActivePage
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(HttpContext.Current.Request.ServerVariables["url"]);
                if (HttpContext.Current.Request.ServerVariables["QUERY_STRING"] != string.Empty)
                {
                    sb.Append("?");
                    sb.Append(HttpContext.Current.Request.ServerVariables["QUERY_STRING"]);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Doubles apostrophes so a value can sit inside a quoted DataTable.Select literal, for
        /// example O'Neil becomes O''Neil. Null is returned as null, and concatenation then turns
        /// it into an empty literal.
        /// </summary>
        private static string EscapeFilter(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Defines the six columns that every other method reads and writes by name. It also resets
        /// the update flag to "n" and the last-update time to now.
        /// </summary>
        public void InitOnlineUserTable()
        {
            DataTable tblUser = new DataTable(OnlineUserKey);
            tblUser.Columns.Add("EmpNo", typeof(string));
            tblUser.Columns.Add("SessionId", typeof(string));
            tblUser.Columns.Add("LoginTime", typeof(DateTime));
            tblUser.Columns.Add("LastActiveTime", typeof(DateTime));
            tblUser.Columns.Add("LastActivePage", typeof(string));
            tblUser.Columns.Add("IPAddress", typeof(string));

            HttpContext.Current.Application[OnlineUserKey] = tblUser;
            HttpContext.Current.Application["OnlineUserLastUpdateTime"] = DateTime.Now.ToString();
            HttpContext.Current.Application["OnlineUserOnUpdating"] = "n";
        }

        /// <summary>
        /// sUserAliveTime is a count of minutes parsed with Convert.ToInt16, so it must be numeric
        /// text within Int16 range.
        /// </summary>
        public void RemoveInActiveUser(string sUserAliveTime)
        {
            DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
            if (tblUser == null)
                return;

            HttpContext.Current.Application.Lock();
            SetApplication("OnlineUserOnUpdating", "y");
            HttpContext.Current.Application.UnLock();

            lock (tblUser)
            {
                // Walks backwards so that removing row i does not shift the rows still to be
                // visited.
                for (int i = tblUser.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = tblUser.Rows[i];
                    if (dr["LastActiveTime"] != null && dr["LastActiveTime"] != DBNull.Value)
                    {
                        // Example: with sUserAliveTime "20", a row last active at 10:00 is removed
                        // at 10:20 or later, and kept at 10:19. Rows with no LastActiveTime are
                        // never removed here.
                        TimeSpan span = DateTime.Now - Convert.ToDateTime(dr["LastActiveTime"]);
                        if (span.TotalMinutes >= Convert.ToInt16(sUserAliveTime)) 
                            tblUser.Rows.Remove(dr);
                    }
                }

                HttpContext.Current.Application.Lock();
                SetApplication("OnlineUserOnUpdating", "n");
                SetApplication("OnlineUserLastUpdateTime", DateTime.Now.ToString());
                HttpContext.Current.Application.UnLock();

                tblUser.AcceptChanges();
            }

            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[OnlineUserKey] = tblUser; 
            HttpContext.Current.Application.UnLock();
        }

        /// <summary>
        /// Looks up by both employee id and session id. A match refreshes time and page; otherwise
        /// a new row is added with the id upper-cased.
        /// </summary>
        public void UpdateUser(string sLoginUserId, string sSessionId)
        {
            DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
            if (tblUser == null)
                return;

            lock (tblUser)
            {
                DataRow[] rows = tblUser.Select("EmpNo='" + EscapeFilter(sLoginUserId) + "' and SessionId='" + EscapeFilter(sSessionId) + "'");
                if (rows.Length > 0)
                {
                    rows[0]["LastActiveTime"] = DateTime.Now;
                    rows[0]["LastActivePage"] = ActivePage;
                }
                else
                {
                    DataRow dr = tblUser.NewRow();
                    dr["EmpNo"] = sLoginUserId.ToUpper();
                    dr["SessionId"] = sSessionId;
                    dr["LoginTime"] = DateTime.Now;
                    dr["LastActiveTime"] = DateTime.Now;
                    dr["LastActivePage"] = ActivePage;
                    dr["IPAddress"] = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"]; 
                    tblUser.Rows.Add(dr);
                }

                tblUser.AcceptChanges();
            }

            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[OnlineUserKey] = tblUser;
            HttpContext.Current.Application.UnLock();
        }

        /// <summary>
        /// Removes every row matching the user and session.
        /// </summary>
        public void RemoveUser(string sLoginUserId, string sSessionId)
        {
            DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
            if (tblUser == null)
                return;

            HttpContext.Current.Application.Lock();
            SetApplication("OnlineUserOnUpdating", "y");
            HttpContext.Current.Application.UnLock();

            string sVariable = "EmpNo='" + EscapeFilter(sLoginUserId) + "' and SessionId='" + EscapeFilter(sSessionId) + "'";
            // With a null or empty session id the filter drops the session clause, so all of that
            // user's rows are removed.
            if (string.IsNullOrEmpty(sSessionId))
                sVariable = "EmpNo='" + EscapeFilter(sLoginUserId) + "'";

            lock (tblUser)
            {
                DataRow[] rows = tblUser.Select(sVariable);
                if (rows.Length > 0)
                {
                    foreach(DataRow r in rows)
                        tblUser.Rows.Remove(r);
                 }

                HttpContext.Current.Application.Lock();
                SetApplication("OnlineUserOnUpdating", "n");
                SetApplication("OnlineUserLastUpdateTime", DateTime.Now.ToString());
                HttpContext.Current.Application.UnLock();

                tblUser.AcceptChanges();
            }

            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[OnlineUserKey] = tblUser;
            HttpContext.Current.Application.UnLock();
        }

        /// <summary>
        /// Returns true when any row carries sEmpNo.
        /// </summary>
        public bool IsOnline(string sEmpNo)
        {
            DataTable tblUser = HttpContext.Current.Application[OnlineUserKey] as DataTable;
            if (tblUser == null)
                return false;

            lock (tblUser)
            {
                DataRow[] rows = tblUser.Select("EmpNo='" + EscapeFilter(sEmpNo) + "'");
                if (rows.Length > 0)
                {
                    return true;
                }
                else
                {
                    // When the employee has no row, any row for the current session is removed
                    // before returning false.
                    string sessionId = HttpContext.Current.Session.SessionID;
                    DataRow[] row = tblUser.Select("SessionId='" + sessionId + "'");
                    if (row.Length > 0)
                        tblUser.Rows.Remove(row[0]);
            
                    return false;
                }
            }
        }
    }
}
