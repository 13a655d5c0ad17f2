/*
 * Reads and writes audit rows through a DbConnect. Open builds a filtered select over MAILLOG and
 * loads the result into a named table in the connection. Insert and the obsolete AuditLog
 * overloads add MAILLOG rows, and AuditMain adds one field-change row to AUDITMAIN. Each statement
 * names its values as parameters prefixed with DbConn.ParamSyntax instead of putting them in the
 * SQL text. bWithTrans is passed straight to ExecuteNonQuery, and on failure DbConn.ErrMsg is
 * copied into ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class AuditAdapter
        : BaseAdapter
    {
        /// <summary>
        /// Options for Open. Only Query is read by Open; Field, GroupBy and OrderBy do not change
        /// the statement it builds.
        /// </summary>
        public class Parameter
        {
            public Field Field = Field.Default;
            public Query Query;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Because this is a struct, unset string fields are null and TheDate is DateTime.MinValue,
        /// and Open treats both as "no filter". Status, Page, Action, IP and Period are not read by
        /// Open.
        /// </summary>
        public struct Query
        {
            public string EmpNo;
            public string Status;
            public DateTime TheDate;
            public string Page;
            public string Category;
            public string Action;
            public string IP;
            public string Period;
        }

        public enum Field
        {
            Default,
        }

        public bool Open(ref DbConnect DbConn, string sTableName, Parameter prmAuditLog)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            string sCondition = string.Empty;

            // Each filter adds a parameter and a condition, starting with " where " and joining
            // later ones with " and ". For example, EmpNo and Category both set give " where
            // EMP_NO=<prefix>EMP_NO and  CATEGORY=<prefix>CATEGORY".
            if (!string.IsNullOrEmpty(prmAuditLog.Query.EmpNo))
            {
                param.Add("EMP_NO", prmAuditLog.Query.EmpNo);
                sCondition += (sCondition.Length > 0 ? " and " : " where ");
                sCondition += " EMP_NO=" + DbConn.ParamSyntax + "EMP_NO";
            }
            if (!string.IsNullOrEmpty(prmAuditLog.Query.Category))
            {
                param.Add("CATEGORY", prmAuditLog.Query.Category);
                sCondition += (sCondition.Length > 0 ? " and " : " where ");
                sCondition += " CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
            }
            // An unset TheDate is DateTime.MinValue and adds no condition. A set date must equal
            // THEDATE exactly.
            if (prmAuditLog.Query.TheDate != DateTime.MinValue)
            {
                param.Add("THEDATE", prmAuditLog.Query.TheDate);
                sCondition += (sCondition.Length > 0 ? " and " : " where ");
                sCondition += " THEDATE=" + DbConn.ParamSyntax + "THEDATE";
            }

            // With no filters, {0} becomes an empty string and every MAILLOG row is selected. Only
            // parameter names are placed in the text, never the values.
            string strSQL = "select CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,THEACTION,TRANS,IP,LEAVE_CODE,CC_ADDR,FROM_ADDR,TO_ADDR,ERRORMSG from MAILLOG {0}";
            strSQL = string.Format(strSQL, sCondition);
            // The rows land in the connection's table named sTableName, where the caller reads
            // them.
            bool bResult = DbConn.OpenTable(strSQL, sTableName, param);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Writes one full MAILLOG row from itmAudit. THEDATE and THETIME come from the local clock
        /// at call time, not from the item, and CTYPE takes the item's Status.
        /// </summary>
        public bool Insert(ref DbConnect DbConn, bool bWithTrans, AuditItem itmAudit)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ID", itmAudit.Id);
            param.Add("CATEGORY", itmAudit.Category);
            param.Add("CTYPE", itmAudit.Status);
            // The date part is stored as a DateTime and the time as a short-time string in the
            // current culture. The clock is read twice, so a call that crosses midnight pairs the
            // earlier day with a time just after 00:00.
            param.Add("THEDATE", DateTime.Now.Date);
            param.Add("THETIME", DateTime.Now.ToShortTimeString());
            param.Add("EMP_NO", itmAudit.EmpNo);
            param.Add("THEACTION", itmAudit.TheAction);
            param.Add("TRANS", itmAudit.Trans);
            param.Add("IP", itmAudit.IP);
            param.Add("LEAVE_CODE", itmAudit.LeaveCode);
            param.Add("CC_ADDR", itmAudit.CCAddr);
            param.Add("FROM_ADDR", itmAudit.FromAddr);
            param.Add("TO_ADDR", itmAudit.ToAddr);
            param.Add("ERRORMSG", itmAudit.ErrorMsg);
            param.Add("_CANCEL", itmAudit.Cancel);
            param.Add("USER_ID", itmAudit.UserId);


            // The column list, the parameter names and the dictionary keys above must stay matched
            // one for one. A key with no placeholder, or a placeholder with no key, breaks the
            // insert.
            string strSQL = "insert into MAILLOG (ID,CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,THEACTION,TRANS,IP,LEAVE_CODE,CC_ADDR,FROM_ADDR,TO_ADDR,ERRORMSG,_CANCEL,USER_ID) " +
                "values (" + DbConn.ParamSyntax + "ID," + DbConn.ParamSyntax + "CATEGORY," + DbConn.ParamSyntax + "CTYPE," + DbConn.ParamSyntax + "THEDATE," + DbConn.ParamSyntax + "THETIME," + DbConn.ParamSyntax + "EMP_NO," + DbConn.ParamSyntax + "THEACTION," + DbConn.ParamSyntax + "TRANS," + DbConn.ParamSyntax + "IP," + DbConn.ParamSyntax + "LEAVE_CODE," + DbConn.ParamSyntax + "CC_ADDR," + DbConn.ParamSyntax + "FROM_ADDR," + DbConn.ParamSyntax + "TO_ADDR," + DbConn.ParamSyntax + "ERRORMSG," + DbConn.ParamSyntax + "_CANCEL," + DbConn.ParamSyntax + "USER_ID)";

            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }
        /// <summary>
        /// Same as the nine-argument overload with an empty period.
        /// </summary>
        [Obsolete("The recommended alternative is Insert(ref DbConnect DbConn, bool bWithTrans, AuditItem itmAudit).")]
        public bool AuditLog(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sStatus, string sCategory,
            string sPage, string sAction, string sIP)
        {
            return AuditLog(ref DbConn, bWithTrans, sEmpNo, sStatus, sCategory, sPage, sAction, sIP, String.Empty);
        }
        [Obsolete("The recommended alternative is Insert(ref DbConnect DbConn, bool bWithTrans, AuditItem itmAudit).")]
        public bool AuditLog(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sStatus, string sCategory,
					string sPage, string sAction, string sIP, string sPeriod)
        {
            // Writes only nine columns, so ID, the address columns, ERRORMSG, _CANCEL and USER_ID
            // are left to the table's defaults. The page goes into THEACTION, the action into
            // TRANS and the period into LEAVE_CODE.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("CATEGORY", sCategory);
            param.Add("CTYPE", sStatus);
            // Unlike Insert, THEDATE is built by passing today's culture-formatted short date
            // string through DateUtil.GetAdsDate instead of passing a DateTime.
            param.Add("THEDATE", DateUtil.GetAdsDate(DateTime.Now.ToShortDateString().ToString()));
            param.Add("THETIME", DateTime.Now.ToShortTimeString());
            param.Add("EMP_NO", sEmpNo);
            param.Add("THEACTION", sPage);
            param.Add("TRANS", sAction);
            param.Add("IP", sIP);
            param.Add("LEAVE_CODE", sPeriod);

            string strSQL = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,THEACTION,TRANS,IP,LEAVE_CODE) " +
                   "values (" + DbConn.ParamSyntax + "CATEGORY," + DbConn.ParamSyntax + "CTYPE," + DbConn.ParamSyntax + "THEDATE," + DbConn.ParamSyntax + "THETIME," +
                   DbConn.ParamSyntax + "EMP_NO," + DbConn.ParamSyntax + "THEACTION," + DbConn.ParamSyntax + "TRANS," + DbConn.ParamSyntax + "IP," + DbConn.ParamSyntax + "LEAVE_CODE)";

       
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records one changed field as a row with its table, field, new and old values, operator
        /// and period.
        /// </summary>
        public bool AuditMain(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sFieldName, string sNewValue, string sOldValue, DateTime dTranStamp,
                             string sEmpNo, string sUserID, string sOP, string sOPDesc, string sPeriod, string sCycle)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TABLENAME", sTableName);
            param.Add("FIELDNAME", sFieldName);
            param.Add("NEW_VALUE", sNewValue);
            param.Add("OLD_VALUE", sOldValue);
            // TRANSTAMP is stored as text in 12-hour form with an AM/PM designator from the
            // current culture. For example, 14:05:09 becomes "02:05:09 PM" after the
            // month-day-year part.
            param.Add("TRANSTAMP", dTranStamp.ToString("MM-dd-yyyy hh:mm:ss tt"));
            param.Add("EMP_NO", sEmpNo);
            param.Add("USERID", sUserID);
            param.Add("OP", sOP);
            param.Add("OP_DESC", sOPDesc);
            param.Add("PERIOD", sPeriod);
            param.Add("CYCLE", sCycle);

            string strSQL = "INSERT INTO AUDITMAIN (TABLENAME, FIELDNAME, NEW_VALUE, OLD_VALUE, TRANSTAMP, EMP_NO, USERID, OP, OP_DESC, PERIOD, CYCLE) " +
                   "VALUES (" + DbConn.ParamSyntax + "TABLENAME," + DbConn.ParamSyntax + "FIELDNAME," + DbConn.ParamSyntax + "NEW_VALUE," + DbConn.ParamSyntax + "OLD_VALUE," + DbConn.ParamSyntax + "TRANSTAMP," +
                   DbConn.ParamSyntax + "EMP_NO," + DbConn.ParamSyntax + "USERID," + DbConn.ParamSyntax + "OP," + DbConn.ParamSyntax + "OP_DESC," + DbConn.ParamSyntax + "PERIOD," + DbConn.ParamSyntax + "CYCLE)";
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
