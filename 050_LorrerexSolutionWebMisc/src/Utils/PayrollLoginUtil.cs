/*
 * Keeps login IDs and their timestamps in a DataTable in ASP.NET application state, stored under
 * one fixed key. Update stamps a login with the current time, and UpdateTime moves an existing
 * login's time five minutes ahead. GetLogin reports whether the stored time is still at least one
 * whole minute in the future. Each of these first runs Refresh, which drops rows stamped 30 or
 * more minutes ago.
 */
using System;
using System.Data;
using System.Web;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class PayrollLoginUtil
    {
        private DataTable _table;
        public PayrollLoginUtil(string company)
        {
            TableName = "PAYROLL_LOGIN";
            if (HttpContext.Current.Application[TableName] == null) Init();
        }

        private string TableName { get; set; }

        private DataTable Table
        {
            get { return _table ?? (_table = HttpContext.Current.Application[TableName] as DataTable); }

        }

        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public void Init()
        {
            var dt = new DataTable(TableName);
            dt.Columns.Add("LoginId", typeof(string));
            dt.Columns.Add("Time", typeof(DateTime));
            HttpContext.Current.Application[TableName] = dt;
        }

        /// <summary>
        /// Adds the login with the current time or restamps the existing row. Afterwards GetLogin
        /// returns false for it, since the time is no longer in the future.
        /// </summary>
        public void Update(string loginId)
        {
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
                    var dr = dt.Select("LoginId='" + Escape(loginId) + "'");
                    if (dr.Length != 0)
                    {
                        dr[0]["Time"] = DateTime.Now;
                    }
                    else
                    {
                        var row = dt.NewRow();
                        row["LoginId"] = loginId;
                        row["Time"] = DateTime.Now;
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

        /// <summary>
        /// Walks the rows backwards so removals don't skip any. A row that UpdateTime moved into
        /// the future has a negative age and stays until it is 30 minutes past its stamp.
        /// </summary>
        private void Refresh(DataTable dt)
        {
            lock (dt)
            {
            for (var i = dt.Rows.Count - 1; i >= 0; i--)
            {
                var row = dt.Rows[i];
                if (row["Time"] != null && row["Time"] != DBNull.Value)
                {
                    int interval = 30;
                    if ((DateTime.Now - Convert.ToDateTime(row["Time"])).TotalMinutes >= interval) dt.Rows.Remove(row);
                }
            }
            dt.AcceptChanges();
            }
            HttpContext.Current.Application.Lock();
            HttpContext.Current.Application[TableName] = dt;
            HttpContext.Current.Application.UnLock();
        }

        public bool GetLogin(string loginId)
        {
            var dt = Table;
            if (dt == null) return false;

            Refresh(dt);

            DataRow[] rows;
            lock (dt)
            {
                rows = dt.Select("LoginId='" + Escape(loginId) + "'");
            }
            if (rows.Length != 0)
            {
                // TimeSpan.Minutes is the signed minutes part, truncated toward zero. Just after
                // UpdateTime the difference is about -4:59, so Minutes is -4 and the result is
                // true. With 30 seconds left it is 0 and the result is false.
                if ((DateTime.Now - Convert.ToDateTime(rows[0]["Time"])).Minutes < 0) return true;
                else return false;
            }
            else return false;
        }


        /// <summary>
        /// Changes only an existing row. An unknown login stays absent, so GetLogin keeps returning
        /// false for it.
        /// </summary>
        public void UpdateTime(string loginId)
        {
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
                    var dr = dt.Select("LoginId='" + Escape(loginId) + "'");
                    if (dr.Length != 0)
                    {
                        dr[0]["Time"] = DateTime.Now.AddMinutes(5);
                        dt.AcceptChanges();
                        HttpContext.Current.Application[TableName] = dt;
                    }
                }
            }
            finally
            {
            }
        }

    }
}
