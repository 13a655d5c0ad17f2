/*
 * Reads and appends rows of the MAILLOG table. Open selects rows filtered by any non-empty Query
 * value, and Insert writes one row from the same values. Both open the database, let GenerateQuery
 * build clause text and bound values through GetQueryToGenerate, run one statement and close the
 * database. Failures return false and put a tagged message in ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LvMailLogAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name formatted into both statements and their error messages.
        /// </summary>
        private string sTable = "MAILLOG";

        /// <summary>
        /// Each non-empty string, and any Id other than 0, becomes a filter in Open or a column in
        /// Insert. No marker values exist here, so every set value is passed to GetQueryToGenerate
        /// as it is, and an empty string can be neither filtered on nor written.
        /// </summary>
        public class Query
        {
                public string  TheDate = "";
                public string  EmpNo = "";
                public string  LeaveCode = "";
                public string  Period = "";
                public string  StartDate = "";
                /// <summary>
                /// Added in every mode, so Insert also sends a non-zero Id as the ID column.
                /// </summary>
                public int     Id = 0;
                public string  FromAddr = "";
                public string  ToAddr = "";
                public string  CcAddr = "";
                public string  TheAction = "";
                public string  Trans = "";
                /// <summary>
                /// Maps to the _CANCEL column.
                /// </summary>
                public string  Cancel = "";
                public string  ErrorMsg = "";
                public string  CType = "";
                public string TheTime = "";
                public string Category = "";
                public string IP = "";
                public string UserId = "";
                /// <summary>
                /// A string filter on the FIELD column. It is separate from Parameter.Field, which
                /// picks the returned columns.
                /// </summary>
                public string Field = "";
        }

        /// <summary>
        /// The default Field is All, giving *. The default OrderBy is 0, which gives no order by
        /// clause.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// EmpNo returns only the EMP_NO column; any other value returns *.
        /// </summary>
        public enum Field
        {
            All,
            EmpNo
        }

        /// <summary>
        /// Values start at 1, so the default of 0 leaves Open without a sort. Open maps Code, From
        /// and ID to [CODE], [FROM] and [ID].
        /// </summary>
        public enum OrderBy
        {
            Code = 1,
            From,
            ID
        }

        /// <summary>
        /// Selects MAILLOG rows into dtMailLog. Example: EmpNo set, Field.EmpNo and OrderBy.ID give
        /// select EMP_NO from MAILLOG  WHERE &lt;EMP_NO condition&gt;  order by [ID], with the
        /// value bound through parameter. The database is closed on every return path.
        /// </summary>
        public bool Open(ref DataTable dtMailLog, Parameter prmMailLog)
        {
            try
            {
                // database connection
                OpenDB();

                Dictionary<string, object> parameter = new Dictionary<string,object>();

                string sWhere = "";
                string sViewTable = "";

                // query generation
                if (!GenerateQuery(DbConn, prmMailLog, "OPEN", ref sViewTable, ref sWhere, ref parameter))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpMailLog0076";
                    CloseDB();
                    return false;
                }

                // WHERE is added only when some filter was set; otherwise all rows are read.
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";

                string sField = "*";

                if (prmMailLog.Field > Field.All)
                    switch (prmMailLog.Field)
                    {
                        case Field.EmpNo:
                            sField = "EMP_NO";
                            break;
                    }

                string sOrderBy = " ";

                if (prmMailLog.OrderBy == OrderBy.Code)
                    sOrderBy = " order by [CODE] ";
                else if (prmMailLog.OrderBy == OrderBy.From)
                    sOrderBy = " order by [FROM] ";
                else if (prmMailLog.OrderBy == OrderBy.ID)
                    sOrderBy = " order by [ID] ";

                string sSql = "select {0} from {1} {2} {3}";
                sSql = String.Format(sSql, sField, sTable, sWhere, sOrderBy);
                bool bResult = DbConn.OpenTable(sSql, ref dtMailLog, parameter);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMailLog0113";

                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMailLog0121";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Adds one row built from the set Query values. GenerateQuery returns the columns in its
        /// sViewTable slot (sViewField here) and the values in sQuery (sViewValue), with the values
        /// themselves held in dnParam.
        /// </summary>
        public bool Insert(Parameter prmMailLog)
        {
            try
            {
                // database connection
                OpenDB();

                // initiation, vatiable definition
                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sViewField = "";
                string sViewValue = "";

                // generation Query
                if (!GenerateQuery(DbConn, prmMailLog, "INSERT", ref sViewField, ref sViewValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpMailLog0141";
                    CloseDB();
                    return false;
                }

                // Query setting
                if (sViewField != "") sViewField = " ( " + sViewField + " ) ";
                // Parentheses go around each list only when it has content.
                if (sViewValue != "") sViewValue = " ( " + sViewValue + " ) ";

                // Query Execution, store to dbase
                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = String.Format(sSql, sTable, sViewField, sViewValue);
                // The bound values in dnParam are handed to the database call together with the
                // formatted statement.
                bool bResult = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bResult) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpMailLog0158";

                // database disconnection
                CloseDB();

                return bResult;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpMailLog0166";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Hands every set Query value to GetQueryToGenerate with its column name and sProcess, so
        /// the same calls serve Open conditions and Insert column and value lists. The order of the
        /// columns in the built text follows the order of these checks, not the order of the Query
        /// fields. Any exception is swallowed and reported only as false.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmMailLog, string sProcess,
                              ref string sViewTable, ref string sQuery,
                              ref Dictionary<string, object> dnParam)
        {
            sQuery = "";
            try
            {
                // Query Generation for all Parameter
                if (prmMailLog.Query.Id != 0) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmMailLog.Query.Id, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.EmpNo)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmMailLog.Query.EmpNo, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.LeaveCode)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmMailLog.Query.LeaveCode, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.StartDate)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "START_DATE", prmMailLog.Query.StartDate, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.TheDate)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "THEDATE", prmMailLog.Query.TheDate, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.Period)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PERIOD", prmMailLog.Query.Period, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.FromAddr)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FROM_ADDR", prmMailLog.Query.FromAddr, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.ToAddr)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TO_ADDR", prmMailLog.Query.ToAddr, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.CcAddr)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CC_ADDR", prmMailLog.Query.CcAddr, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.TheAction)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "THEACTION", prmMailLog.Query.TheAction, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.Trans)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TRANS", prmMailLog.Query.Trans, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.Cancel)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "_CANCEL", prmMailLog.Query.Cancel, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.ErrorMsg)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ERRORMSG", prmMailLog.Query.ErrorMsg, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.CType)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CTYPE", prmMailLog.Query.CType, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.TheTime)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "THETIME", prmMailLog.Query.TheTime, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.Category)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CATEGORY", prmMailLog.Query.Category, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.IP)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "IP", prmMailLog.Query.IP, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.UserId)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "USER_ID", prmMailLog.Query.UserId, sProcess);
                if (!String.IsNullOrEmpty(prmMailLog.Query.Field)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "FIELD", prmMailLog.Query.Field, sProcess);
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
