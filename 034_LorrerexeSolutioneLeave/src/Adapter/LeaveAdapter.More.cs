using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;

    /// <summary>
    /// Members of LeaveAdapter that its pages and pieces use and no piece declares.
    /// </summary>
    public partial class LeaveAdapter
    {
        protected ParameterAdapter adpParameter = new ParameterAdapter();

        /// <summary>
        /// Run before the calendar's statements. No caller or setting names a limit to set, so the statements
        /// run unlimited.
        /// </summary>
        public void SetStatementLimit(ref DbConnect DbConn)
        {
        }

        /// <summary>Query numbers of OpenTableLeaveSet by what they list.</summary>
        public enum LeaveSetCol { LeaveYear = 4 }

        /// <summary>One leave code of a page's cached list.</summary>
        public class LeaveItem
        {
            public string Code = "", Desc = "", VarBudget = "", Method = "", NoStinIn = "";
        }

        public class LeaveItemList : ArrayList
        {
            public void AddItem(string sCode, string sDesc, string sVarBudget, string sMethod)
            {
                Add(new LeaveItem { Code = sCode, Desc = sDesc, VarBudget = sVarBudget, Method = sMethod });
            }
        }

        /// <summary>
        /// The date service counts from: the hire date, or the scheme change date for ANNU (unless
        /// UseEffAnnu is "2"), for every code when UseEffAnnu is "1" or "3", and under "2" when there
        /// is no old scheme. With no hire date it is today.
        /// </summary>
        public DateTime GetEffectiveHiredDate(string sLeaveCode, string sOldScheme, string sHiredDate, string sChangeDate)
        {
            DateTime dtHired = Misc.IsDateTime(sHiredDate) ? Convert.ToDateTime(sHiredDate) : DateTime.Now;
            if (((sLeaveCode == "ANNU" && ELeaveSession.UseEffAnnu != "2") || ELeaveSession.UseEffAnnu == "1" ||
                (ELeaveSession.UseEffAnnu == "2" && string.IsNullOrEmpty(sOldScheme)) || ELeaveSession.UseEffAnnu == "3") && Misc.IsDateTime(sChangeDate))
                dtHired = Convert.ToDateTime(sChangeDate);
            return dtHired;
        }

        /// <summary>Half days of this leave code the employee has applied for or taken between the dates (rejected and cancelled ones aside).</summary>
        public int CountHalfDay(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, DateTime dtStart, DateTime dtEnd)
        {
            string p = DbConn.ParamSyntax;
            int iCount = 0;
            DbConn.ExecuteScalar("select count(*) from LEAV_TRX where EMPCODE = " + p + "EMP and LEAVE_CODE = " + p + "CODE and DAY = 0.5 and [DATE] >= " + p + "START and [DATE] <= " + p + "END and (APPROVED is null or APPROVED not in ('N','Z'))",
                false, ref iCount, new Dictionary<string, object> { { p + "EMP", sEmpNo }, { p + "CODE", sLeaveCode }, { p + "START", dtStart.ToString("yyyy-MM-dd") }, { p + "END", dtEnd.ToString("yyyy-MM-dd") } });
            return iCount;
        }

        /// <summary>Appends the message to the DebugFilePath file when that setting is given.</summary>
        public void TrackLog(string sErrMsg, string sSQL)
        {
            string sDebugPath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"];
            if (!string.IsNullOrEmpty(sDebugPath))
                try { File.AppendAllText(sDebugPath, DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + sErrMsg + " >> " + sSQL + Environment.NewLine); }
                catch (IOException) { }
        }
    }
}
