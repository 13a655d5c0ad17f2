/*
 * Reads and writes rows of the STDATE table, whose columns are ID, STATE_CODE, DATE, WORKCODE and
 * RACE_CODE. Every method except GetStateCalendarItem passes its values as named parameters built
 * from the connection's ParamSyntax prefix. Each method returns the DbConnect result and copies
 * the connection's error text into ErrMsg on failure. No method catches exceptions, so any thrown
 * by DbConnect reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.DbUtil;

using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public class StateCalendarAdapter
    {
        /// <summary>
        /// Holds the last failure message; no method here clears it on success.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Passes sTableName to OpenTable with a query for the one row having this ID. The int is
        /// joined into the SQL text directly, so only digits and a minus sign can appear there.
        /// </summary>
        public bool GetStateCalendarItem(ref DbConnect dbConnection, string sTableName, int iId)
        {
            string sQuery = "select ID,STATE_CODE,DATE,WORKCODE,RACE_CODE from STDATE where ID=" + iId;

            bool bResult = dbConnection.OpenTable(sQuery, sTableName);
            if (!bResult)
            {
                ErrMsg = dbConnection.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Delegates with DateTime.MinValue, which the overload below reads as no date filter.
        /// </summary>
        public bool GetStateCalendarTable(ref DbConnect dbConnection, string sTableName, string sStateCode)
        {
            return GetStateCalendarTable(ref dbConnection, sTableName, sStateCode, DateTime.MinValue);
        }

        /// <summary>
        /// Filters STDATE by state and by date, each optional: sStateCode "ALL" skips the state
        /// condition and DateTime.MinValue skips the date one. For example, "ALL" with a real date
        /// yields a single where DATE= condition on the DATE parameter. With both set, the two
        /// conditions are joined by and.
        /// </summary>
        public bool GetStateCalendarTable(ref DbConnect dbConnection, string sTableName, string sStateCode, DateTime dtDate)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();

            string sCriteria = string.Empty;

            if (sStateCode != "ALL")
            {
                dictParam.Add(dbConnection.ParamSyntax + "STATE_CODE", sStateCode);
                sCriteria = " where STATE_CODE=" + dbConnection.ParamSyntax + "STATE_CODE ";
            }

            if (dtDate != DateTime.MinValue)
            {
                dictParam.Add(dbConnection.ParamSyntax + "DATE", dtDate);
                // Chooses where or and depending on whether the state condition was already added.
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += " DATE=" + dbConnection.ParamSyntax + "DATE ";
            }

            string sQuery = "select ID,STATE_CODE,DATE,WORKCODE,RACE_CODE from STDATE {0}";

            sQuery = string.Format(sQuery, sCriteria);

            bool bResult = dbConnection.OpenTable(sQuery, sTableName, dictParam);
            if (!bResult)
            {
                ErrMsg = dbConnection.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Adds one STDATE row from itmStateCalendar; ID is not in the column list. A Date equal to
        /// DateTime.MinValue is stored as DBNull.Value, and isWithTrans is passed straight to
        /// ExecuteNonQuery.
        /// </summary>
        public bool InsertAdjustmentItem(ref DbConnect dbConnection, bool isWithTrans, StateCalendarItem itmStateCalendar)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(dbConnection.ParamSyntax + "STATE_CODE", itmStateCalendar.StateCode);
            if (itmStateCalendar.Date != DateTime.MinValue)
                dictParam.Add(dbConnection.ParamSyntax + "DATE", itmStateCalendar.Date);
            else
                dictParam.Add(dbConnection.ParamSyntax + "DATE", DBNull.Value);
            dictParam.Add(dbConnection.ParamSyntax + "WORKCODE", itmStateCalendar.WorkCode);
            dictParam.Add(dbConnection.ParamSyntax + "RACE_CODE", itmStateCalendar.RaceCode);

            string sQuery = "insert into STDATE(STATE_CODE,DATE,WORKCODE,RACE_CODE) values(" + dbConnection.ParamSyntax + "STATE_CODE" +
                "," + dbConnection.ParamSyntax + "DATE" +
                "," + dbConnection.ParamSyntax + "WORKCODE" +
                "," + dbConnection.ParamSyntax + "RACE_CODE);";

            bool bResult = dbConnection.ExecuteNonQuery(sQuery, isWithTrans, dictParam);
            if (!bResult)
            {
                ErrMsg = dbConnection.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Overwrites all four data columns of the row whose ID matches itmStateCalendar.ID. Date
        /// follows the same MinValue-to-DBNull rule as InsertAdjustmentItem.
        /// </summary>
        public bool UpdateStateCalendarItem(ref DbConnect dbConnection, bool isWithTrans, StateCalendarItem itmStateCalendar)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(dbConnection.ParamSyntax + "STATE_CODE", itmStateCalendar.StateCode);
            if (itmStateCalendar.Date != DateTime.MinValue)
                dictParam.Add(dbConnection.ParamSyntax + "DATE", itmStateCalendar.Date);
            else
                dictParam.Add(dbConnection.ParamSyntax + "DATE", DBNull.Value);
            dictParam.Add(dbConnection.ParamSyntax + "WORKCODE", itmStateCalendar.WorkCode);
            dictParam.Add(dbConnection.ParamSyntax + "RACE_CODE", itmStateCalendar.RaceCode);
            dictParam.Add(dbConnection.ParamSyntax + "ID", itmStateCalendar.ID);

            string sQuery = "update STDATE set " +
                "STATE_CODE=" + dbConnection.ParamSyntax + "STATE_CODE" +
                ",DATE=" + dbConnection.ParamSyntax + "DATE" +
                ",WORKCODE=" + dbConnection.ParamSyntax + "WORKCODE" +
                ",RACE_CODE=" + dbConnection.ParamSyntax + "RACE_CODE" +
                " where ID=" + dbConnection.ParamSyntax + "ID";

            bool bResult = dbConnection.ExecuteNonQuery(sQuery, isWithTrans, dictParam);
            if (!bResult)
            {
                ErrMsg = dbConnection.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Removes the row with the given ID; unlike the insert and update, it always passes false
        /// for the transaction flag.
        /// </summary>
        public bool DeleteStateCalendarItem(ref DbConnect dbConnection, int iId)
        {
            Dictionary<string, object> dictParam = new Dictionary<string, object>();
            dictParam.Add(dbConnection.ParamSyntax + "ID", iId);

            string sQuery = "delete from STDATE where ID=" + dbConnection.ParamSyntax + "ID";


            bool bResult = dbConnection.ExecuteNonQuery(sQuery, false, dictParam);
            if (!bResult)
            {
                ErrMsg = dbConnection.ErrMsg;
            }

            return bResult;
        }
    }
}
