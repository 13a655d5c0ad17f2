/*
 * Tracks signed-in sessions in a DataTable kept in ASP.NET Application state, with one table per
 * company or per company group, so every request in the application sees the same rows. The
 * constructor resolves the table key and creates the table if it is absent. CheckOnline adds or
 * refreshes a session row, IsOnline and ExceedLicenseCount read the table, and RemoveUser drops
 * rows. RemoveInactive purges rows whose LastActiveTime is at least ActiveInterval minutes old,
 * and CheckOnline and IsOnline both run it first. Writers lock on the shared DataTable instance
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Globalization;
using System.Data;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class OnlineUserUtil
    {
        #region Declaration

        /// <summary>
        /// Cached reference to the shared table, filled on the first read of Table.
        /// </summary>
        DataTable _table;

        #endregion

        #region Public

        /// <summary>
        /// Reads Application state only once per instance. If InitTable later stores a new table
        /// under the same key, this instance keeps the old one.
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (_table == null)
                {
                    _table = HttpContext.Current.Application[TableName] as DataTable;
                }
                return _table;
            }
        }

        #endregion

        #region Private

        private string TableName { get; set; }

        /// <summary>
        /// The url server variable of the current request, which is the path of the page being
        /// served. It is stored in the LastActivePage column.
        /// </summary>
        private string LastActivePage
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(HttpContext.Current.Request.ServerVariables["url"]);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Idle timeout in minutes, held as text. RemoveInactive parses it each time it is used.
        /// </summary>
        private string ActiveInterval { get; set; }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal of a DataTable.Select
        /// filter. For example a'b becomes a''b. Null stays null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region Constructor

        /// <summary>
        /// If a "&lt;company&gt;-Group" config key has a value, that value replaces company as the
        /// table key, so companies in one group share one table. An empty activeInterval means 20
        /// minutes.
        /// </summary>
        public OnlineUserUtil(string company, string activeInterval = "")
        {
            if (!string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key(company + "-Group")))
                company = Lorrerex.Misc.Utils.ConfigUtil.Key(company + "-Group");
            TableName = company;
            ActiveInterval = !string.IsNullOrEmpty(activeInterval) ? activeInterval : "20";
            // A table is created only when none exists under the key, so an existing table keeps
            // its rows.
            if (HttpContext.Current.Application[TableName] == null) InitTable();
        }

        #endregion

        #region Data

        /// <summary>
        /// 此method 不能改成async await的形式，因為會拿到settings的狀態while lock的時候會dead lock
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="empNo"></param>
        /// <param name="empName"></param>
        /// <param name="signInMethod"></param>
        public void CheckOnline(string loginId, string empNo, string empName, string company, string signInMethod, string sId, string remoteAddress)
        {
            // A blank loginId is ignored.
            if (string.IsNullOrEmpty(loginId)) return;
            try
            {
                var dt = Table;
                if (dt == null)
                {
                    return;
                }
                // Idle rows are purged before this session is looked up. An expired session is
                // therefore added again as a new row with a fresh LoginTime rather than updated.
                RemoveInactive(dt);
                lock (dt)
                {
                    // The row key is sId when given, otherwise the current ASP.NET session id.
                    // SystemId identifies a row.
                    string id = !string.IsNullOrEmpty(sId) ? sId : HttpContext.Current.Session.SessionID;
                    DataRow[] drs = dt.Select("SystemId='" + EscapeFilterValue(id) + "'");
                    // An existing row keeps its LoginTime, LoginMethod, IPAddress and Company.
                    // Only the identity fields, the activity time and the page are refreshed.
                    if (drs.Length > 0)
                    {
                        drs[0]["LoginId"] = loginId;
                        drs[0]["EmpNo"] = empNo;
                        drs[0]["EmpName"] = empName;
                        drs[0]["LastActiveTime"] = DateTime.Now;
                        drs[0]["LastActivePage"] = LastActivePage;
                    }
                    else
                    {
                        DataRow dr = dt.NewRow();
                        dr["SystemId"] = id;
                        dr["LoginId"] = loginId;
                        dr["EmpNo"] = empNo;
                        dr["EmpName"] = empName;
                        dr["LoginMethod"] = signInMethod;
                        dr["LoginTime"] = DateTime.Now;
                        dr["LastActiveTime"] = DateTime.Now;
                        dr["LastActivePage"] = LastActivePage;
                        dr["IPAddress"] = remoteAddress;
                        dr["Company"] = company;
                        dt.Rows.Add(dr);
                    }
                    // AcceptChanges commits the edits, so the rows carry no pending Added or
                    // Modified state.
                    dt.AcceptChanges();
                    HttpContext.Current.Application[TableName] = dt;
                }
            }
            finally { }
        }

        public void SetApplication(string name, string value)
        {
            HttpContext.Current.Application[name] = value;
        }

        /// <summary>
        /// Creates an empty table with the column schema every other method relies on and stores it
        /// under TableName. It also resets the OnlineUserLastUpdateTime and OnlineUserOnUpdating
        /// entries. Calling it again replaces any existing table and discards its rows.
        /// </summary>
        public void InitTable()
        {
            DataTable dt = new DataTable(TableName);
            dt.Columns.Add("LoginId", typeof(string));
            dt.Columns.Add("EmpNo", typeof(string));
            dt.Columns.Add("EmpName", typeof(string));
            dt.Columns.Add("SystemId", typeof(string));
            dt.Columns.Add("LoginMethod", typeof(string));
            dt.Columns.Add("LoginTime", typeof(DateTime));
            dt.Columns.Add("LastActiveTime", typeof(DateTime));
            dt.Columns.Add("LastActivePage", typeof(string));
            dt.Columns.Add("IPAddress", typeof(string));
            dt.Columns.Add("Company", typeof(string));
            HttpContext.Current.Application[TableName] = dt;
            HttpContext.Current.Application["OnlineUserLastUpdateTime"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            HttpContext.Current.Application["OnlineUserOnUpdating"] = "n";
        }

        /// <summary>
        /// Walks the rows from last to first, so removing a row does not shift the indices still to
        /// be visited. With ActiveInterval "20", a row last active 20 or more minutes ago is
        /// removed and one active 19.5 minutes ago stays. Rows without a LastActiveTime are never
        /// removed here.
        /// </summary>
        private void RemoveInactive(DataTable dt)
        {
            lock (dt)
            {
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dt.Rows[i];
                    if (dr["LastActiveTime"] != null && dr["LastActiveTime"] != DBNull.Value)
                    {
                        // A non-numeric ActiveInterval makes int.Parse throw FormatException, but
                        // only once a row that has a LastActiveTime exists.
                        int intActiveInterval = int.Parse(ActiveInterval);
                        if ((DateTime.Now - (Convert.ToDateTime(dr["LastActiveTime"]))).TotalMinutes >= intActiveInterval)
                            dt.Rows.Remove(dr);
                    }
                }
                dt.AcceptChanges();
                // Application.Lock serialises the timestamp and table writes with other
                // Application-state writers. It is taken while lock(dt) is held, so the two locks
                // are always acquired in that order.
                HttpContext.Current.Application.Lock();
                SetApplication("OnlineUserLastUpdateTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
                HttpContext.Current.Application[TableName] = dt;
                HttpContext.Current.Application.UnLock();
            }
        }

        /// <summary>
        /// With a sessionId, removes only the row matching both the login and the session. With a
        /// null or empty sessionId, removes every row for that login, across all of its sessions.
        /// </summary>
        public void RemoveUser(string loginId, string sessionId)
        {
            var dt = Table;
            if (dt == null) return;
            lock (dt)
            {
                string condition = string.Format("LoginId='{0}' and SystemId='{1}'", EscapeFilterValue(loginId), EscapeFilterValue(sessionId));
                if (string.IsNullOrEmpty(sessionId))
                    condition = string.Format("LoginId='{0}'", EscapeFilterValue(loginId));
                DataRow[] drs = dt.Select(condition);
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                        dt.Rows.Remove(dr);
                }
                dt.AcceptChanges();
                HttpContext.Current.Application.Lock();
                SetApplication("OnlineUserLastUpdateTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
                HttpContext.Current.Application[TableName] = dt;
                HttpContext.Current.Application.UnLock();
            }
        }

        /// <summary>
        /// Updates only the first row matching loginId and takes no lock. Returns -1 when there is
        /// no table, 1 when a row was refreshed, and 0 when the login has no row.
        /// </summary>
        public int RefreshLastActiveTime(string loginId)
        {
            var dt = Table;
            if (dt == null) return -1;
            DataRow[] drs = dt.Select(string.Format("LoginId='{0}'", EscapeFilterValue(loginId)));
            if (drs.Length > 0)
            {
                drs[0]["LastActiveTime"] = DateTime.Now;
                return 1;
            }
            else return 0;
        }

        /// <summary>
        /// Returns true when any remaining row matches both loginId and company. Otherwise the row
        /// for this session key (sId or the session id) is removed, so a session now held under
        /// another login or company leaves the table, and false is returned.
        /// </summary>
        public bool IsOnline(string company, string loginId, string sId = "")
        {
            var dt = Table;
            if (dt == null) return false;

            RemoveInactive(dt);
            lock (dt)
            {
                DataRow[] drs = dt.Select("LoginId='" + EscapeFilterValue(loginId) + "' and Company='" + EscapeFilterValue(company) + "'");
                if (drs.Length > 0) return true;
                else
                {
                    string id = !string.IsNullOrEmpty(sId) ? sId : HttpContext.Current.Session.SessionID;
                    drs = dt.Select("SystemId='" + EscapeFilterValue(id) + "'");
                    if (drs.Length > 0)
                    {
                        dt.Rows.Remove(drs[0]);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Counts only rows whose LoginMethod is PayrollLogin, skipping any LoginId equal to
        /// SUPPORT in any letter case. Idle rows are not purged first. The result is true only when
        /// the count is strictly above licenseCount: 5 users with licenseCount 5 gives false, and 6
        /// gives true.
        /// </summary>
        public bool ExceedLicenseCount(int licenseCount)
        {
            var dt = Table;
            if (dt == null) return false;

            //Exclude LoginId = Support
            //System will exclude supporting account （SUPPORT）

            DataRow[] drs = dt.Select("LoginMethod='PayrollLogin'");
            int countNormalUser = 0;
            foreach (DataRow row in drs)
            {
                if (row["LoginId"].ToString().ToUpper() == "SUPPORT") continue;
                countNormalUser++;
            }
            if (countNormalUser > licenseCount)
            {
                return true;
            }
            else return false;
        }
        #endregion
    }
}
