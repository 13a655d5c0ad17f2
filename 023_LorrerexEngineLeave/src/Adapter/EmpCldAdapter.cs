/*
 * Reads and maintains EMP_CLD rows, each row holding an employee number, a date and a WORKCODE.
 * Open comes in two overloads: one manages its own connection and returns a DataTable. The other
 * fills a named table on a connection the caller has opened. Insert, Update and Delete each open
 * and close their own connection. All of them pass a Parameter to GenerateQuery, which turns
 * filled Query fields into conditions, SET items or insert columns. In OPEN mode it also adds an
 * inclusive date range.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class EmpCldAdapter : EngineLeavePage
    {

        #region Enum

        /// <summary>
        /// Date is an alias of DateWordcode and selects "[DATE],WORKCODE". The default, All,
        /// selects "*".
        /// </summary>
        public enum Field
        {
            All,
            WORKCODE,
            DateWordcode,
            Date = DateWordcode
        }

        /// <summary>
        /// Starting at 1 means a default OrderBy of 0 adds no sort. DateAsc is an alias for the
        /// ascending [DATE] sort.
        /// </summary>
        public enum OrderBy
        {
            Date = 1,
            DateAsc = Date
        }
        #endregion

        #region Structure

        public class Query
        {
            #region Query


            /// <summary>
            /// Used as an exact-match filter in OPEN mode, and by Update as the key of the single
            /// row to change.
            /// </summary>
            public int Id = 0;

            public string EmpNo = string.Empty;
            public string Date = string.Empty;

            /// <summary>
            /// GreaterEqual
            /// </summary>
            public string geDate = string.Empty;

            /// <summary>
            /// LessEqual
            /// </summary>
            public string leDate = string.Empty;

            public string WorkCode = string.Empty;

            #endregion Query
        }


        #endregion

        #region Parameter

        public class Parameter
        {
            #region Parameter
            public EmpCldAdapter.Field Field;
            public EmpCldAdapter.OrderBy OrderBy;
            public Query Query = new Query();
            #endregion Parameter
        }

        #endregion



        #region Open
        public bool Open(ref DataTable dtEmpCld, EmpCldAdapter.Parameter prmEmpCld)
        {
            OpenDB();

            // The table name given here must match the one read back from DbConn.dbDataSet below.
            if (!Open(ref DbConn,"dtEmpCldAdp",prmEmpCld))
            {
                CloseDB();
                return false;
            }

            dtEmpCld = DbConn.dbDataSet.Tables["dtEmpCldAdp"];
            CloseDB();
            return true;
        }

        /// <summary>
        /// Works on a connection the caller owns and neither opens nor closes it. The result goes
        /// into CrossDbConn's data set as sTableName.
        /// </summary>
        public bool Open(ref DbConnect CrossDbConn, string sTableName, EmpCldAdapter.Parameter prmEmpCld)
        {
            try
            {
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                
                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(CrossDbConn, prmEmpCld, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmpCld0058";
                    return false;
                }

                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sField = "*";

                if (prmEmpCld.Field != EmpCldAdapter.Field.All)
                {
                    switch (prmEmpCld.Field)
                    {
                        case EmpCldAdapter.Field.WORKCODE:
                            sField = "WORKCODE";
                            break;
                        // The square brackets quote the DATE column name in T-SQL. They are used
                        // the same way in the ORDER BY and range conditions.
                        case EmpCldAdapter.Field.DateWordcode:
                            sField = "[DATE],WORKCODE";
                            break;
                    }
                }

                string sOR_sOR_sORDER_BY = " ";

                if (prmEmpCld.OrderBy == EmpCldAdapter.OrderBy.Date)
                    sOR_sOR_sORDER_BY = " order by [DATE] ";

                string sCommandText = @"select {0} from {1} {2} {3}";

                sCommandText = string.Format(sCommandText, sField, sTable, sQuery, sOR_sOR_sORDER_BY);
                bool Result = CrossDbConn.OpenTable(sCommandText, sTableName, dnParam);

                if (!Result)
                    ErrMsg = "error : " + CrossDbConn.ErrMsg + ".#AdpEmpCld0095";



                return Result;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCld0102";
                return false;
            }
        }
        #endregion

        #region Insert

        /// <summary>
        /// Inserts one row from the set Query fields. GenerateQuery returns the column list through
        /// the sViewTable slot and the values through sQuery, and each is wrapped in parentheses
        /// below.
        /// </summary>
        public bool Insert(EmpCldAdapter.Parameter prmEmpCld)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sColumn = "";
                string sValue = "";

                if (!GenerateQuery(DbConn, prmEmpCld, "INSERT", ref sColumn, ref sValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpEmpCld0122";
                    CloseDB();
                    return false;
                }

                if (sColumn != "")
                    sColumn = " ( " + sColumn + " ) ";
                if (sValue != "")
                    sValue = " ( " + sValue + " ) ";
                string sQuery = "INSERT INTO {0} {1} VALUES {2}";
                sQuery = string.Format(sQuery, sTable, sColumn, sValue);
                bool bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!bReturn)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCld0139";

                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCld0147";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region Update

        public bool Update(EmpCldAdapter.Parameter prmEmpCld)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sQuery;
                string sValue = "";
                string sConValue;
                string sViewTable = "";

                if (!GenerateQuery(DbConn, prmEmpCld, "UPDATE", ref sViewTable, ref sValue, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Update " + sTable + ".#AdpEmpCld0147";
                    CloseDB();
                    return false;
                }

                bool bReturn = true;
                // Only runs when Id is non-zero and at least one field produced a SET item;
                // otherwise true is returned without touching the table.
                if (prmEmpCld.Query.Id != 0 && sValue != "")
                {
                    sConValue = " WHERE ID=" + prmEmpCld.Query.Id.ToString();
                    sValue = " " + sValue + " ";
                    sQuery = "UPDATE {0} SET {1} {2}";
                    sQuery = string.Format(sQuery, sTable, sValue, sConValue);
                    bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);

                    if(!bReturn)
                        ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCld0185";
                }
                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCld0193";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region Delete

        public bool Delete(EmpCldAdapter.Parameter prmEmpCld)
        {
            try
            {
                OpenDB();
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();

                string sQuery;
                string sValue = "";
                string sViewTable = "";
                // "OPEN" mode is used so the criteria, including ID and the geDate/leDate range,
                // come back as WHERE conditions.
                if (!GenerateQuery(DbConn, prmEmpCld, "OPEN", ref sViewTable, ref sValue, ref dnParam))
                {
                    ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpEmpCld0185";
                    CloseDB();
                    return false;
                }

                bool bReturn = true;
                // With no criteria set, the DELETE carries no WHERE clause and applies to every
                // row in EMP_CLD.
                if (sValue.Trim() != "")
                    sValue = " WHERE " + sValue + " ";
                sQuery = "DELETE FROM {0} {1}";
                sQuery = string.Format(sQuery, sTable, sValue);
                bReturn = DbConn.ExecuteNonQuery(sQuery, false, dnParam);

                if (!bReturn)
                    ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpEmpCld0227";

                CloseDB();
                return bReturn;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCld0235";
                CloseDB();
                return false;
            }
        }
        #endregion

        #region GenerateQuery

        private bool GenerateQuery(DbConnect DbConn, EmpCldAdapter.Parameter prmEmpCld, string sProcess, ref string sViewTable, ref string sQuery, ref System.Collections.Generic.Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {

                // ID never becomes an insert column or SET item, only a filter.
                if (prmEmpCld.Query.Id != 0)
                {
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmEmpCld.Query.Id, sProcess);
                }
                if (!string.IsNullOrEmpty(prmEmpCld.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmEmpCld.Query.EmpNo, sProcess);
                // This call uses the overload with two names: the bracketed column "[DATE]" and
                // the plain "DATE".
                if (!string.IsNullOrEmpty(prmEmpCld.Query.Date))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "[DATE]", "DATE", prmEmpCld.Query.Date, sProcess);
                if (!string.IsNullOrEmpty(prmEmpCld.Query.WorkCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "WORKCODE", prmEmpCld.Query.WorkCode, sProcess);
                // geDate and leDate act only when reading, and are written into the text as quoted
                // literals with single quotes doubled. Setting both gives an inclusive range, for
                // example " [DATE] >= 'a' AND  [DATE] <= 'b' " for bounds a and b.
                if (!string.IsNullOrEmpty(prmEmpCld.Query.geDate))
                {
                    if (sProcess == "OPEN")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " [DATE] >= '" + prmEmpCld.Query.geDate.Replace("'", "''") + "'";
                    }
                        
                }
                // The leading " AND " is added only when an earlier condition exists, so leDate
                // alone still yields a valid single condition.
                if (!string.IsNullOrEmpty(prmEmpCld.Query.leDate))
                {
                    if (sProcess == "OPEN")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += " [DATE] <= '" + prmEmpCld.Query.leDate.Replace("'", "''") + "' ";
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Constant
        /// <summary>
        /// The target of every SELECT, INSERT, UPDATE and DELETE this adapter builds.
        /// </summary>
        private string sTable = "EMP_CLD";
        #endregion
    }
}
