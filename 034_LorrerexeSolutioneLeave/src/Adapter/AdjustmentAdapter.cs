/*
 * Reads, inserts, updates and deletes rows of the EMPLIEU table, moving them in and out through
 * AdjustmentItem objects and a DbConnect supplied by the caller. The read methods pass a select
 * statement to DbConnect.OpenTable under the caller's table name. The write methods build a
 * parameter dictionary and call ExecuteNonQuery. Parameter keys are formed as
 * dbConnection.ParamSyntax plus a column name, the same text used for the placeholders in the SQL,
 * so the two must change together. Each method returns the connection's success flag and, on
 * failure, copies the connection's error text into ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Core.Adapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Shared;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public class AdjustmentAdapter
    {
        #region "Property"

        /// <summary>
        /// Backing field for ErrMsg; it is written only on failure and never cleared, so after a
        /// successful call it can still hold the text of an earlier failure.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        #endregion

        #region "Get"

        /// <summary>
        /// Loads the single EMPLIEU row whose ID equals iId; unlike the filtered query below, this
        /// column list leaves out EXPIRED_DATE and ADJU_TYPE.
        /// </summary>
        public bool GetAdjustmentItem(ref DbConnect dbConnection, string sTableName, int iId)
        {
            // The ID is appended as its integer text, and no parameter dictionary is passed for
            // this query.
            string SQL = "select ID,EMP_NO,LEAVE_CODE,LEAVE_DATE,LVDAY,LVHOUR,APPROVAL,TAKEN,BALANCE,REMARKS from EMPLIEU where ID=" + iId;
            bool bRst = dbConnection.OpenTable(SQL, sTableName);
            if (!bRst)
            {
                ErrMsg = dbConnection.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Filters only by employee number: the empty strings and DateTime.MinValue passed on turn
        /// off the other four filters, and an empty sEmpNo leaves no where clause at all.
        /// </summary>
        public bool GetAdjustmentTable(ref DbConnect dbConnection, string sTableName, string sEmpNo)
        {
            return GetAdjustmentTable(ref dbConnection, sTableName, sEmpNo, "", "", "", DateTime.MinValue);
        }

        /// <summary>
        /// Builds a where clause from whichever filters are set, joining them in the order
        /// employee, leave code, type, excluded type, leave date, and returns rows sorted by
        /// LEAVE_DATE. For example, sEmpNo "E1" and sNotType "X" with the rest unset give " where
        /// EMP_NO=pEMP_NO  and  ADJU_TYPE &lt;&gt; pNOTADJU_TYPE ", where p stands for ParamSyntax.
        /// </summary>
        public bool GetAdjustmentTable(ref DbConnect dbConnection, string sTableName,
            string sEmpNo, string sLeaveCode, string sType, string sNotType, DateTime dtLeaveDate)
        {
            Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
            string sWhere = string.Empty;

            if (!string.IsNullOrEmpty(sEmpNo))
            {
                dnParam.Add(dbConnection.ParamSyntax + "EMP_NO", sEmpNo);
                sWhere = " where EMP_NO=" + dbConnection.ParamSyntax + "EMP_NO ";
            }
            if (!string.IsNullOrEmpty(sLeaveCode))
            {
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_CODE", sLeaveCode);

                // The first filter that is set opens the clause with "where" and every later one
                // joins with "and", because sWhere stays empty only until a filter has been added.
                sWhere += (sWhere.Length > 0 ? " and " : " where ");
                sWhere += " LEAVE_CODE=" + dbConnection.ParamSyntax + "LEAVE_CODE ";
            }
            if (!string.IsNullOrEmpty(sType))
            {
                dnParam.Add(dbConnection.ParamSyntax + "ADJU_TYPE", sType);

                sWhere += (sWhere.Length > 0 ? " and " : " where ");
                sWhere += " ADJU_TYPE=" + dbConnection.ParamSyntax + "ADJU_TYPE ";
            }
            if (!string.IsNullOrEmpty(sNotType))
            {
                // The excluded type uses its own parameter name, so sType and sNotType can both be
                // given without adding the same dictionary key twice, which Dictionary.Add would
                // reject with an exception.
                dnParam.Add(dbConnection.ParamSyntax + "NOTADJU_TYPE", sNotType);

                sWhere += (sWhere.Length > 0 ? " and " : " where ");
                sWhere += " ADJU_TYPE <> " + dbConnection.ParamSyntax + "NOTADJU_TYPE ";
            }
            // DateTime.MinValue is the no-date marker; it is also the value of a new DateTime.
            if (dtLeaveDate != DateTime.MinValue)
            {
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_DATE", dtLeaveDate);

                sWhere += (sWhere.Length > 0 ? " and " : " where ");
                sWhere += " LEAVE_DATE=" + dbConnection.ParamSyntax + "LEAVE_DATE ";
            }

            string SQL = "select ID,EMP_NO,LEAVE_CODE,LEAVE_DATE,EXPIRED_DATE,LVDAY,LVHOUR,APPROVAL,TAKEN,BALANCE,REMARKS,ADJU_TYPE from EMPLIEU {0} ORDER BY LEAVE_DATE";
            // The where text fills the {0} slot; with no filters it is empty and every row of the
            // table is returned.
            SQL = string.Format(SQL, sWhere);

            bool bRst = dbConnection.OpenTable(SQL, sTableName, dnParam);
            if (!bRst)
            {
                ErrMsg = dbConnection.ErrMsg;
            }
            return bRst;
        }

        #endregion

        #region "Put"

        /// <summary>
        /// Adds one EMPLIEU row from itmAdjustment; ID and EtcLink are not sent, and isWithTrans is
        /// passed to ExecuteNonQuery unchanged.
        /// </summary>
        public bool InsertAdjustmentItem(ref DbConnect dbConnection, bool isWithTrans, AdjustmentItem itmAdjustment)
        {
            Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
            dnParam.Add(dbConnection.ParamSyntax + "EMP_NO", itmAdjustment.EmpNo);
            dnParam.Add(dbConnection.ParamSyntax + "LEAVE_CODE", itmAdjustment.LeaveCode);
            dnParam.Add(dbConnection.ParamSyntax + "ADJU_TYPE", itmAdjustment.Type);

            // A LeaveDate still at DateTime.MinValue, the value of an unset AdjustmentItem date,
            // is stored as NULL instead of as that date.
            if (itmAdjustment.LeaveDate != DateTime.MinValue)
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_DATE", itmAdjustment.LeaveDate);
            else
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_DATE", DBNull.Value);

            if (itmAdjustment.ExpiredDate != DateTime.MinValue)
                dnParam.Add(dbConnection.ParamSyntax + "EXPIRED_DATE", itmAdjustment.ExpiredDate);
            else
                dnParam.Add(dbConnection.ParamSyntax + "EXPIRED_DATE", DBNull.Value);

            dnParam.Add(dbConnection.ParamSyntax + "LVDAY", itmAdjustment.LvDay);
            dnParam.Add(dbConnection.ParamSyntax + "LVHOUR", itmAdjustment.LvHour);
            dnParam.Add(dbConnection.ParamSyntax + "APPROVAL", itmAdjustment.Approval);
            dnParam.Add(dbConnection.ParamSyntax + "TAKEN", itmAdjustment.Taken);
            dnParam.Add(dbConnection.ParamSyntax + "BALANCE", itmAdjustment.Balance);
            dnParam.Add(dbConnection.ParamSyntax + "REMARKS", itmAdjustment.Remarks);

            // Each placeholder here has a dictionary key built from the same ParamSyntax and name,
            // so adding a column means adding both.
            string SQL = "insert into EMPLIEU(EMP_NO,LEAVE_CODE,ADJU_TYPE,LEAVE_DATE,EXPIRED_DATE,LVDAY,LVHOUR,APPROVAL,TAKEN,BALANCE,REMARKS) values("
                + dbConnection.ParamSyntax + "EMP_NO,"
                + dbConnection.ParamSyntax + "LEAVE_CODE,"
                + dbConnection.ParamSyntax + "ADJU_TYPE,"
                + dbConnection.ParamSyntax + "LEAVE_DATE,"
                + dbConnection.ParamSyntax + "EXPIRED_DATE,"
                + dbConnection.ParamSyntax + "LVDAY,"
                + dbConnection.ParamSyntax + "LVHOUR,"
                + dbConnection.ParamSyntax + "APPROVAL,"
                + dbConnection.ParamSyntax + "TAKEN,"
                + dbConnection.ParamSyntax + "BALANCE,"
                + dbConnection.ParamSyntax + "REMARKS);";

            bool bRst = dbConnection.ExecuteNonQuery(SQL, isWithTrans, dnParam);
            if (!bRst)
            {
                ErrMsg = dbConnection.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Overwrites every column of the row whose ID equals itmAdjustment.ID, so fields left at
        /// their defaults replace stored data: an unset ExpiredDate becomes NULL and an empty
        /// Remarks becomes an empty string.
        /// </summary>
        public bool UpdateAdjustmentItem(ref DbConnect dbConnection, bool isWithTrans, AdjustmentItem itmAdjustment)
        {
            Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
            dnParam.Add(dbConnection.ParamSyntax + "EMP_NO", itmAdjustment.EmpNo);
            dnParam.Add(dbConnection.ParamSyntax + "LEAVE_CODE", itmAdjustment.LeaveCode);
            dnParam.Add(dbConnection.ParamSyntax + "ADJU_TYPE", itmAdjustment.Type);

            if (itmAdjustment.LeaveDate != DateTime.MinValue)
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_DATE", itmAdjustment.LeaveDate);
            else
                dnParam.Add(dbConnection.ParamSyntax + "LEAVE_DATE", DBNull.Value);

            if (itmAdjustment.ExpiredDate != DateTime.MinValue)
                dnParam.Add(dbConnection.ParamSyntax + "EXPIRED_DATE", itmAdjustment.ExpiredDate);
            else
                dnParam.Add(dbConnection.ParamSyntax + "EXPIRED_DATE", DBNull.Value);

            dnParam.Add(dbConnection.ParamSyntax + "LVDAY", itmAdjustment.LvDay);
            dnParam.Add(dbConnection.ParamSyntax + "LVHOUR", itmAdjustment.LvHour);
            dnParam.Add(dbConnection.ParamSyntax + "APPROVAL", itmAdjustment.Approval);
            dnParam.Add(dbConnection.ParamSyntax + "TAKEN", itmAdjustment.Taken);
            dnParam.Add(dbConnection.ParamSyntax + "BALANCE", itmAdjustment.Balance);
            dnParam.Add(dbConnection.ParamSyntax + "REMARKS", itmAdjustment.Remarks);
            // ID appears only in the where clause, so it picks the row and is never itself
            // changed.
            dnParam.Add(dbConnection.ParamSyntax + "ID", itmAdjustment.ID);

            string SQL = "update EMPLIEU set "
                + " EMP_NO=" + dbConnection.ParamSyntax + "EMP_NO,"
                + "LEAVE_CODE=" + dbConnection.ParamSyntax + "LEAVE_CODE,"
                + "ADJU_TYPE=" + dbConnection.ParamSyntax + "ADJU_TYPE,"
                + "LEAVE_DATE=" + dbConnection.ParamSyntax + "LEAVE_DATE,"
                + "EXPIRED_DATE=" + dbConnection.ParamSyntax + "EXPIRED_DATE,"
                + "LVDAY=" + dbConnection.ParamSyntax + "LVDAY,"
                + "LVHOUR=" + dbConnection.ParamSyntax + "LVHOUR,"
                + "APPROVAL=" + dbConnection.ParamSyntax + "APPROVAL,"
                + "TAKEN=" + dbConnection.ParamSyntax + "TAKEN,"
                + "BALANCE=" + dbConnection.ParamSyntax + "BALANCE,"
                + "REMARKS=" + dbConnection.ParamSyntax + "REMARKS"
                + " where ID=" + dbConnection.ParamSyntax + "ID";

            bool bRst = dbConnection.ExecuteNonQuery(SQL, isWithTrans, dnParam);
            if (!bRst)
            {
                ErrMsg = dbConnection.ErrMsg;
            }
            return bRst;
        }

        /// <summary>
        /// Removes the row with the given ID; unlike insert and update, it always passes false as
        /// the transaction flag.
        /// </summary>
        public bool DeleteAdjustmentItem(ref DbConnect dbConnection, int iId)
        {
            Dictionary<string, Object> dnParam = new Dictionary<string, Object>();
            dnParam.Add(dbConnection.ParamSyntax + "ID", iId);

            string SQL = "delete from EMPLIEU where ID=" + dbConnection.ParamSyntax + "ID";
            bool bRst = dbConnection.ExecuteNonQuery(SQL, false, dnParam);
            if (!bRst)
            {
                ErrMsg = dbConnection.ErrMsg;
            }
            return bRst;
        }

        #endregion
    }
}
