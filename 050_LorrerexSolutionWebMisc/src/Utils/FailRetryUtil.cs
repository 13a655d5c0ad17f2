/*
 * Counts failed logins per login ID and IP address in a DataTable held in ASP.NET application
 * state, so all requests share one table for each company key. The constructor creates the table
 * the first time that key is missing. Update adds a row with count 1 or raises the count on the
 * existing row, and stores the lock flag and the time. Get and IsLock read that row, and Remove
 * deletes rows for a login. Update, Get and IsLock first run Refresh, which drops rows whose last
 * activity is at least FailRetryInterval minutes old, so a count starts over after that quiet
 * period.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class FailRetryUtil
    {
        private DataTable _table;
        /// <summary>
        /// Empty arguments fall back to "3" and "20". The interval must parse as an integer because
        /// Refresh calls int.Parse on it.
        /// </summary>
        public FailRetryUtil(string company, string failRetryMax = "", string failRetryInterval = "")
        {
            TableName = company + "_FAIL_RETRY";
            FailRetryMax = !string.IsNullOrEmpty(failRetryMax) ? failRetryMax : "3";
            FailRetryInterval = !string.IsNullOrEmpty(failRetryInterval) ? failRetryInterval : "20";

            if (HttpContext.Current.Application[TableName] == null) Init();
        }

        private string TableName { get; set; }

        private DataTable Table
        {
            // The table is read from application state once per instance and then cached, so this
            // instance won't see a later replacement of that entry.
            get { return _table ?? (_table = HttpContext.Current.Application[TableName] as DataTable); }

        }

        private string FailRetryMax { get; set; }

        private string FailRetryInterval { get; set; }

        /// <summary>
        /// Doubles single quotes so values sit inside the quoted literals of the DataTable.Select
        /// filters.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Init()
        {
            var dt = new DataTable(TableName);
            dt.Columns.Add("FailRetry", typeof(string));
            dt.Columns.Add("LoginId", typeof(string));
            dt.Columns.Add("IPAddress", typeof(string));
            dt.Columns.Add("IsLock", typeof(bool));
            dt.Columns.Add("ActiveTime", typeof(DateTime));
            HttpContext.Current.Application[TableName] = dt;
        }

        public void Update(string loginId, string ipAddress, bool isLock)
        {
            if (string.IsNullOrEmpty(ipAddress)) return;
            try
            {
                var dt = Table;
                if (dt == null)
                {
                    return;
                }
                Refresh(dt);
                lock (dt)
                {
                    // The match needs both login ID and IP, so one login from two addresses keeps
                    // two separate counts.
                    var dr = dt.Select("LoginId='" + Escape(loginId) + "' and IPAddress='" + Escape(ipAddress) + "'");
                    if (dr.Length != 0)
                    {
                        // The count column holds strings: "2" is read as 2, gets one added, and is
                        // stored as "3".
                        dr[0]["FailRetry"] = Extensions.ToInt(dr[0]["FailRetry"]) + 1;
                        dr[0]["IsLock"] = isLock;
                        dr[0]["ActiveTime"] = DateTime.Now;
                    }
                    else
                    {
                        // A new row gets a count of 1 and a time but no IsLock value, so that
                        // column stays DBNull until a second failure updates the row.
                        var row = dt.NewRow();
                        row["LoginId"] = loginId;
                        row["IPAddress"] = ipAddress;
                        row["FailRetry"] = 1;
                        row["ActiveTime"] = DateTime.Now;
                        dt.Rows.Add(row);
                    }
                    dt.AcceptChanges();
                    HttpContext.Current.Application[TableName] = dt;
                }
            }
            finally
            {
            }
        }
        public string Get(string loginId, string ipAddress)
        {
            var dt = Table;
            if (dt == null) return string.Empty;

            lock (dt)
            {
                Refresh(dt);

                var rows = dt.Select("LoginId='" + Escape(loginId) + "' and IPAddress='" + Escape(ipAddress) + "'");
                if (rows.Length != 0) return rows[0]["FailRetry"].ToString();
                else return string.Empty;
            }
        }
        public void Remove(string loginId, string ipAddress, bool unlockPassword = false)
        {
            var dt = Table;
            if (dt == null) return;
            lock (dt)
            {
                // With unlockPassword, every row for the login is removed whatever its IP.
                // Otherwise only the row for that login and IP is removed.
                var dr = unlockPassword ? dt.Select("LoginId='" + Escape(loginId) + "'") : dt.Select("LoginId='" + Escape(loginId) + "' and IPAddress='" + Escape(ipAddress) + "'");
                if (dr.Length != 0)
                {
                    foreach (var r in dr) dt.Rows.Remove(r);
                }
                dt.AcceptChanges();
                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application[TableName] = dt;
                HttpContext.Current.Application.UnLock();
            }
        }
        /// <summary>
        /// Walks the rows from last to first, so removing a row doesn't shift the indexes still to
        /// be visited. With an interval of 20, a row last active 25 minutes ago is removed and one
        /// active 19 minutes ago stays. A caller's lock on the same table is re-entered here
        /// without blocking.
        /// </summary>
        private void Refresh(DataTable dt)
        {
            lock (dt)
            {
                for (var i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    var row = dt.Rows[i];
                    if (row["ActiveTime"] != null && row["ActiveTime"] != DBNull.Value)
                    {
                        var interval = int.Parse(FailRetryInterval);
                        if ((DateTime.Now - Convert.ToDateTime(row["ActiveTime"])).TotalMinutes >= interval) dt.Rows.Remove(row);
                    }
                }
                dt.AcceptChanges();
                HttpContext.Current.Application.Lock();
                HttpContext.Current.Application[TableName] = dt;
                HttpContext.Current.Application.UnLock();
            }
        }
        /// <summary>
        /// Returns false when no row matches, including when Refresh has just expired it.
        /// </summary>
        public bool IsLock(string loginId, string ipAddress)
        {
            var dt = Table;
            if (dt == null) return false;

            lock (dt)
            {
                Refresh(dt);

                var rows = dt.Select("LoginId='" + Escape(loginId) + "' and IPAddress='" + Escape(ipAddress) + "'");
                if (rows.Length != 0) return Extensions.ToBoolean(rows[0]["IsLock"]);
                else return false;
            }
        }
    }
}
