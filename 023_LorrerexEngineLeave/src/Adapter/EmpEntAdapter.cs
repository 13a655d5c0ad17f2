/*
 * Reads and writes rows of the EMPENT table through the connection that OpenDB sets up on the base
 * page. Each public method passes a Parameter to GenerateQuery, which turns every set Query value
 * into SQL text plus entries in a parameter dictionary. The method then wraps that text into a
 * SELECT, INSERT, UPDATE or DELETE, runs it on DbConn and calls CloseDB before returning. Failures
 * return false and leave a message in ErrMsg with a distinct tag for the spot that failed. Query
 * values still at their unset markers (0, empty string, -999.999) are left out of the statement.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using System.Collections.Generic;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class EmpEntAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name formatted into every statement; the column names used in Open and
        /// GenerateQuery must exist in it.
        /// </summary>
        private string sTable = "EMPENT";

        public EmpEntAdapter()
        {
        }

        /// <summary>
        /// Chooses the column list that Open selects; All, the default value 0, selects every
        /// column.
        /// </summary>
        public enum Field
        {
            All = 0,
            EMPNO = 1,
            ID = 2,
            AvailCurrent = 3,
            Bf = 4,
            // AVAIL and CURRENT, by the names the leave view uses.
            Query4 = AvailCurrent,
            /// <summary>
            /// GROUP_ALL and Query4 share the value 3 with AvailCurrent, so Open's switch handles
            /// all three as the same case.
            /// </summary>
            GROUP_ALL = AvailCurrent
        }

        /// <summary>
        /// Only EmpNo adds an ORDER BY; a Parameter left at the default value 0 gets no ordering.
        /// </summary>
        public enum OrderBy
        {
            EmpNo = 1
        }

        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public OrderBy OrderBy;
        }

        /// <summary>
        /// Each member starts at its unset value, and GenerateQuery skips members still at that
        /// value. For the doubles, zero is therefore a real value that is written or filtered on,
        /// while -999.999 itself can never be.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// Id acts as a filter for Open and Delete and as the row key for Update; Insert and
            /// Update never write it as a column.
            /// </summary>
            public int Id = 0;
            public string EmpNo = string.Empty;
            public string FinPeriod = string.Empty;
            public string LeaveCode = string.Empty;
            public double Full = -999.999;
            public double BF = -999.999;
            public double Current = -999.999;
            public double AEntitle = -999.999;
            public double Taken = -999.999;
            public double Avail = -999.999;
            public double ForfeitInit = -999.999;
        }

        /// <summary>
        /// Returns true with dtEmpEnt filled by DbConn.OpenTable, or false with ErrMsg set.
        /// </summary>
        public bool Open(ref DataTable dtEmpEnt, Parameter prmEmpEnt)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sViewTable = "";
                string sQuery = "";
                // The two strings are passed swapped. GenerateQuery's sQuery output, which is the
                // filter text, lands in this method's sViewTable and becomes the WHERE clause
                // below.
                if (!GenerateQuery(DbConn, prmEmpEnt, "OPEN", ref sQuery, ref sViewTable, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmpEnt0064";
                    CloseDB();
                    return false;
                }


                // With no criteria set, the WHERE is omitted and every row is returned.
                if (sViewTable.Trim() != "")
                    sViewTable = " WHERE " + sViewTable + " ";

                // Any Field value not matched below keeps "*". CURRENT is bracketed because it is
                // a T-SQL reserved word.
                string sField = "*";
                if (prmEmpEnt.Field != Field.All)
                {
                    switch (prmEmpEnt.Field)
                    {
                        case Field.EMPNO:
                            sField = "EMPCODE";
                            break;
                        case Field.ID:
                            sField = "ID";
                            break;
                        case Field.AvailCurrent:
                            sField = "AVAIL,[CURRENT]";
                            break;
                        case Field.Bf:
                            sField = "BF,ID";
                            break;
                    }
                }

                string sOrderBy = " ";
                if (prmEmpEnt.OrderBy == OrderBy.EmpNo)
                    sOrderBy = " order by EmpCode ";

                // Example: Field.Bf with OrderBy.EmpNo gives "select BF,ID from EMPENT  WHERE
                // <criteria>   order by EmpCode ".
                string sSql = "select {0} from {1} {2} {3}";
                sSql = string.Format(sSql, sField, sTable, sViewTable, sOrderBy);
                // dnParam goes along with the statement so the values collected by GenerateQuery
                // reach OpenTable.
                bool bResult = DbConn.OpenTable(sSql, ref dtEmpEnt, dnParam);
                if (bResult == false)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpEnt0104";

                // Every exit, including the failure return above and the catch, calls CloseDB; a
                // new return path must do the same.
                CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                ErrMsg = "error : " + exc.Message + ".#AdpEmpEnt0111";
                CloseDB();
                return false;
            }
        }

        public bool Insert(Parameter prmEmpEnt)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sFieldInsert = "";
                string sFieldValue = "";
                // For INSERT, GenerateQuery's sViewTable argument is sFieldInsert and its sQuery
                // output is sFieldValue. Id is only handled for OPEN, so it never appears in the
                // column list.
                if (!GenerateQuery(DbConn, prmEmpEnt, "INSERT", ref sFieldInsert, ref sFieldValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpEmpEnt0130";
                    CloseDB();
                    return false;
                }

                // The column and value lists are each wrapped in parentheses, giving INSERT INTO
                // EMPENT ( <columns> ) VALUES ( <values> ).
                if (sFieldInsert != "")
                    sFieldInsert = " ( " + sFieldInsert + " ) ";
                if (sFieldValue != "")
                    sFieldValue = " ( " + sFieldValue + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = string.Format(sSql, sTable, sFieldInsert, sFieldValue);
                bool bResult = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (bResult == false)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpEnt0147";

                CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                ErrMsg = "error : " + exc.Message + ".#AdpEmpEnt0155";
                CloseDB();
                return false;
            }
        }

        public bool Update(Parameter prmEmpEnt)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sSql = "";

                string sQuery = "";
                string sFieldUpdate = "";
                string sViewTable = "";
                // Here GenerateQuery's sQuery output goes into sFieldUpdate, the SET list. Id is
                // skipped for UPDATE and is used only in the WHERE below.
                if (!GenerateQuery(DbConn, prmEmpEnt, "UPDATE", ref sViewTable, ref sFieldUpdate, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpEmpEnt0175";
                    CloseDB();
                    return false;
                }

                bool bResult = true;
                // Without a nonzero Id or any field to set, nothing runs and bResult stays true.
                if ((prmEmpEnt.Query.Id != 0) && sFieldUpdate != "")
                {
                    // Id is an int, so its text is appended directly; for example, Id 42 gives
                    // "UPDATE EMPENT SET  <list>   WHERE ID=42".
                    sQuery = " WHERE ID=" + prmEmpEnt.Query.Id.ToString();

                    sFieldUpdate = " " + sFieldUpdate + " ";

                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sFieldUpdate, sQuery);
                    bResult = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                    if (bResult == false)
                        ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpEnt0192";
                }

                CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                ErrMsg = "error : " + exc.Message + ".#AdpEmpEnt0200";
                CloseDB();
                return false;
            }
        }

        public bool Delete(Parameter prmEmpEnt)
        {
            try
            {
                OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();

                string sSql = "";

                string sQuery = "";
                string sViewTable = "";
                // Delete passes "OPEN", so the Query values, Id included, are built as filter
                // criteria the same way Open builds them; sQuery receives that filter text.
                if (!GenerateQuery(DbConn, prmEmpEnt, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpEmpEnt0220";
                    CloseDB();
                    return false;
                }

                bool bResult = true;
                // With no criteria set, the statement has no WHERE clause and removes every row of
                // EMPENT.
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sQuery);
                bResult = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (bResult == false)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpEnt0234";

                CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                ErrMsg = "error : " + exc.Message + ".#AdpEmpEnt0242";
                CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Calls GetQueryToGenerate once for each set Query member, in a fixed order; each call
        /// adds to sQuery, sViewTable and dnParam, and what it writes depends on sProcess.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmpEnt,
            string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            // Only sQuery is cleared here; sViewTable keeps what the caller passed in, which is
            // empty for every caller in this file.
            sQuery = "";
            try
            {
                // Id is added only for OPEN; INSERT and UPDATE ignore it.
                if (prmEmpEnt.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                            "ID", prmEmpEnt.Query.Id, sProcess);
                }

                if (!string.IsNullOrEmpty(prmEmpEnt.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "EMPCODE", prmEmpEnt.Query.EmpNo, sProcess);

                if (!string.IsNullOrEmpty(prmEmpEnt.Query.LeaveCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "LEAVE_CODE", prmEmpEnt.Query.LeaveCode, sProcess);

                if (!string.IsNullOrEmpty(prmEmpEnt.Query.FinPeriod))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "FIN_PERIOD", prmEmpEnt.Query.FinPeriod, sProcess);

                // The doubles are compared exactly against the same literal their defaults use, so
                // an untouched member always matches. FULL and CURRENT are reserved words, so
                // these two calls pass a bracketed column name plus an unbracketed name, using a
                // longer argument list.
                if (prmEmpEnt.Query.Full != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "[FULL]", "FULL", prmEmpEnt.Query.Full, sProcess);

                if (prmEmpEnt.Query.BF != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "BF", prmEmpEnt.Query.BF, sProcess);

                if (prmEmpEnt.Query.Current != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "[CURRENT]", "CURRENT", prmEmpEnt.Query.Current, sProcess);

                if (prmEmpEnt.Query.AEntitle != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "AENTITLE", prmEmpEnt.Query.AEntitle, sProcess);

                if (prmEmpEnt.Query.Taken != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "TAKEN", prmEmpEnt.Query.Taken, sProcess);

                if (prmEmpEnt.Query.Avail != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "AVAIL", prmEmpEnt.Query.Avail, sProcess);

                if (prmEmpEnt.Query.ForfeitInit != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable,
                        "FORFEITINIT", prmEmpEnt.Query.ForfeitInit, sProcess);
            }
            catch
            {
                // Any exception raised while building ends generation here, and the caller then
                // reports a Generate Query error.
                return false;
            }
            return true;
        }
    }
}
