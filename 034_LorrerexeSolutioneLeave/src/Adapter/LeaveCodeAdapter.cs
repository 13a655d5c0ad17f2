/*
 * Builds SQL text to read, insert, update and delete rows of the CODE table, and runs it through
 * DbConnect. Every public method passes the caller's Parameter to GenerateQuery with a mode
 * string. GenerateQuery returns a column list and a value list for INSERT, a comma-separated SET
 * list for UPDATE, or an AND-joined condition for OPEN, which Delete also uses. The calling method
 * wraps that text into a full statement. Values are inlined as quoted literals after SqlText
 * doubles their single quotes. Every method reports failure as false, with the reason put in
 * ErrMsg when it is known.
 */
using System;
using System.Data;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// Holds the last error text in sErrMsg, exposed through ErrMsg. It is never cleared on
    /// success, so it only means something right after a call has returned false.
    /// </summary>
    public class LeaveCodeAdapter : ELeaveBasePage
    {

        protected String sErrMsg;

        public String ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        #region Custom Leave Code Class
        public class Parameter
        {
            /// <summary>
            /// Open inserts this text unchanged as the SELECT column list; the default selects all
            /// columns.
            /// </summary>
            public String Field = "*";
            public Query Query = new Query();
            public String GroupBy = String.Empty;
            /// <summary>
            /// Open appends a non-empty OrderBy after ORDER BY as raw text.
            /// </summary>
            public String OrderBy = String.Empty;
        }

        /// <summary>
        /// An empty string leaves that column out of the condition, the SET list or the insert
        /// lists. Id is written without quotes, so it must be numeric text. LeaveScheme and
        /// CompanyCode equal to the text NULL get marker handling in GenerateQuery.
        /// </summary>
        public class Query
        {
            public String Id = "";
            public String Code = "";
            public String Category = "";
            public String LeaveScheme = "";
            public String CompanyCode = "";
            public String Method = "";
            public String Sup1 = "";
        }
        #endregion

        #region LeaveCode Method

        /// <summary>
        /// With no criteria the WHERE is dropped and every CODE row is read into dtCode. Example:
        /// Code "AL" and Category "X" give "SELECT * FROM CODE  WHERE   [CODE] = 'AL' AND
        /// CATEGORY='X'  ".
        /// </summary>
        public bool Open(ref DbConnect dbConn, Parameter prmCode, ref DataTable dtCode)
        {
            try
            {
                String sSQL = "";
                String sViewTable = prmCode.Field;
                String sQuery = "";
                String sQuery2 = "";
                String sOrderBy = "";

                // GenerateQuery returns false only when it throws; Open then sets its own message
                // because the exception text is lost. sQuery2 only receives INSERT column lists,
                // so in OPEN mode it stays empty and is discarded.
                if (!GenerateQuery(prmCode, "OPEN", ref sQuery2, ref sQuery))
                {
                    sErrMsg = "#error : Generate Query Open Code.";
                    return false;
                }

                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                if (prmCode.OrderBy != "")
                    sOrderBy = " ORDER BY " + prmCode.OrderBy;

                sSQL = "SELECT " + sViewTable + " FROM CODE " + sQuery + " " + sOrderBy;

                bool blnReturn = dbConn.OpenTable(sSQL, ref dtCode);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;
                return blnReturn;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// The column names and values come back in the same order, so position n in one list
        /// matches position n in the other. Example: Code "AL" and Category "X" give INSERT INTO
        /// CODE ( [CODE] , CATEGORY ) VALUES ( 'AL' , 'X' ). When every field is empty, both lists
        /// stay empty and no parentheses are added.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                String sSQL = "";
                String sViewTable = "";
                String sQuery = "";

                if (!GenerateQuery(prmCode, "INSERT", ref sViewTable, ref sQuery))
                {
                    sErrMsg = "#error : Generate Query Insert Code.";
                    return false;
                }

                if (sViewTable != "")
                    sViewTable = " ( " + sViewTable + " ) ";

                if (sQuery != "")
                    sQuery = " ( " + sQuery + " ) ";

                sSQL = "INSERT INTO CODE " + sViewTable + " VALUES " + sQuery;

                bool blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;
                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        public bool Update(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                string sSQL = "";
                string sQuery = "";
                string sQuery2 = "";
                string sViewTable = "";

                if (!GenerateQuery(prmCode, "UPDATE", ref sViewTable, ref sQuery))
                {
                    sErrMsg = "#error : Generate Query Update Code.";
                    return false;
                }

                bool blnReturn = true;

                // The update runs only when Id is given and the SET list is not empty; otherwise
                // nothing is executed and true is returned. GenerateQuery adds ID to the SET list
                // whenever Id is set, so the matched row is rewritten with the same ID. Example:
                // Id "5" and Code "AL" give UPDATE CODE SET [CODE]='AL' ,ID=5 WHERE ID=5.
                if (prmCode.Query.Id != "" && sQuery != "")
                {
                    sQuery2 = " WHERE ID=" + prmCode.Query.Id;
                    sQuery = " " + sQuery + " ";

                    sSQL = "UPDATE CODE SET " + sQuery + " " + sQuery2;

                    blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                    if (!blnReturn)
                        ErrMsg = dbConn.ErrMsg;
                }

                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        public bool Delete(ref DbConnect dbConn, Parameter prmCode)
        {
            try
            {
                string sSQL = "";
                string sQuery = "";
                string sViewTable = "";

                // OPEN mode is reused so that the criteria come back as an AND-joined condition
                // for the WHERE.
                if (!GenerateQuery(prmCode, "OPEN", ref sViewTable, ref sQuery))
                {
                    sErrMsg = "#error : Generate Query Delete Code.";
                    return false;
                }

                bool blnReturn = true;

                // With no criteria nothing is deleted and true is returned, so an empty Query
                // never clears the whole table.
                if (sQuery.Trim() == "") return true;
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSQL = "DELETE FROM CODE " + sQuery;

                blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;

                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside its quoted literal (it's becomes
        /// it''s). Null is returned as null.
        /// </summary>
        private static String SqlText(String sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Checks the fields in a fixed order: Code, Id, Category, Method, Sup1, LeaveScheme,
        /// CompanyCode. Each non-empty field adds a piece, joined with AND for OPEN, with a comma
        /// for UPDATE, and with a comma in both lists for INSERT. Any other sProcess adds nothing.
        /// sQuery is cleared on entry but sViewTable is not, so callers must pass it empty. Returns
        /// false only if an exception occurs.
        /// </summary>
        private bool GenerateQuery(Parameter prmCode, String sProcess, ref String sViewTable, ref string sQuery)
        {
            sQuery = "";

            //10/5/2011(1.0.0.1)
            /****** Code Start ******/
            try
            {
                // The escaped copy goes into a new Parameter, so the caller's object is never
                // changed. Id is copied unescaped because it is inlined without quotes.
                Query qInput = prmCode.Query;
                prmCode = new Parameter();
                prmCode.Query.Id = qInput.Id;
                prmCode.Query.Code = SqlText(qInput.Code);
                prmCode.Query.Category = SqlText(qInput.Category);
                prmCode.Query.LeaveScheme = SqlText(qInput.LeaveScheme);
                prmCode.Query.CompanyCode = SqlText(qInput.CompanyCode);
                prmCode.Query.Method = SqlText(qInput.Method);
                prmCode.Query.Sup1 = SqlText(qInput.Sup1);

                // Code is checked first, so it can assign sQuery outright. Every later field
                // appends, and picks its separator by whether sQuery is already non-empty.
                if (prmCode.Query.Code != "")
                {
                    if (sProcess == "OPEN")
                        sQuery = " [CODE] = '" + prmCode.Query.Code + "'";
                    else if (sProcess == "UPDATE")
                        sQuery = "[CODE]='" + prmCode.Query.Code + "'";
                    else if (sProcess == "INSERT")
                    {
                        sViewTable = "[CODE]";
                        sQuery = "'" + prmCode.Query.Code + "'";
                    }
                }

                if (prmCode.Query.Id != "")
                {
                    if (sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND ID=" + prmCode.Query.Id + " " : " ID=" + prmCode.Query.Id + " ");
                    else if (sProcess == "UPDATE")
                        sQuery = sQuery + (sQuery.Length > 0 ? " ,ID=" + prmCode.Query.Id + " " : " ID=" + prmCode.Query.Id + " ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable = sViewTable +
                                     (sViewTable.Length > 0 ? " , ID " : " ID ");
                        sQuery = sQuery + (sQuery.Length > 0 ? " , " + prmCode.Query.Id + " " : " " + prmCode.Query.Id + " ");
                    }
                }

                if (prmCode.Query.Category != "")
                {
                    if (sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND CATEGORY='" + prmCode.Query.Category + "' " : " CATEGORY='" + prmCode.Query.Category + "' ");
                    else if (sProcess == "UPDATE")
                        sQuery = sQuery + (sQuery.Length > 0 ? " ,CATEGORY= '" + prmCode.Query.Category + "' " : " CATEGORY='" + prmCode.Query.Category + "' ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable = sViewTable +
                                     (sViewTable.Length > 0 ? " , CATEGORY " : " CATEGORY ");
                        sQuery = sQuery + (sQuery.Length > 0 ? " , '" + prmCode.Query.Category + "' " : " '" + prmCode.Query.Category + "' ");
                    }
                }

                if (prmCode.Query.Method != "")
                {
                    if (sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND METHOD='" + prmCode.Query.Method + "' " : " METHOD='" + prmCode.Query.Method + "' ");
                    else if (sProcess == "UPDATE")
                        sQuery = sQuery + (sQuery.Length > 0 ? " ,METHOD= '" + prmCode.Query.Method + "' " : " METHOD='" + prmCode.Query.Method + "' ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable = sViewTable +
                                     (sViewTable.Length > 0 ? " , METHOD " : " METHOD ");
                        sQuery = sQuery + (sQuery.Length > 0 ? " , '" + prmCode.Query.Method + "' " : " '" + prmCode.Query.Method + "' ");
                    }
                }

                if (prmCode.Query.Sup1 != "")
                {
                    if (sProcess == "OPEN")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND SUP1='" + prmCode.Query.Sup1 + "' " : " SUP1='" + prmCode.Query.Sup1 + "' ");
                    else if (sProcess == "UPDATE")
                        sQuery = sQuery + (sQuery.Length > 0 ? " ,SUP1= '" + prmCode.Query.Sup1 + "' " : " SUP1='" + prmCode.Query.Sup1 + "' ");
                    else if (sProcess == "INSERT")
                    {
                        sViewTable = sViewTable +
                                     (sViewTable.Length > 0 ? " , SUP1 " : " SUP1 ");
                        sQuery = sQuery + (sQuery.Length > 0 ? " , '" + prmCode.Query.Sup1 + "' " : " '" + prmCode.Query.Sup1 + "' ");
                    }
                }

                if (prmCode.Query.LeaveScheme != "")
                {
                    // The text NULL is a marker. OPEN matches LEAVE_SCHEME that is empty or NULL,
                    // while UPDATE and INSERT store an empty string, not a database NULL.
                    if (prmCode.Query.LeaveScheme == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) " : " (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_SCHEME= '' " : " LEAVE_SCHEME='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable = sViewTable +
                                         (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                            sQuery = sQuery + (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_SCHEME='" + prmCode.Query.LeaveScheme + "' " : " LEAVE_SCHEME='" + prmCode.Query.LeaveScheme + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_SCHEME= '" + prmCode.Query.LeaveScheme + "' " : " LEAVE_SCHEME='" + prmCode.Query.LeaveScheme + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable = sViewTable +
                                         (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                            sQuery = sQuery + (sQuery.Length > 0 ? " , '" + prmCode.Query.LeaveScheme + "' " : " '" + prmCode.Query.LeaveScheme + "' ");
                        }
                    }
                }


                if (prmCode.Query.CompanyCode != "")
                {
                    // Uses the same NULL marker handling as LeaveScheme, applied to COMPANY_CODE.
                    if (prmCode.Query.CompanyCode == "NULL")
                    {
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " : " (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ");
                        else if (sProcess == "UPDATE")
                            sQuery = sQuery + (sQuery.Length > 0 ? " ,COMPANY_CODE= '' " : " COMPANY_CODE='' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable = sViewTable +
                                         (sViewTable.Length > 0 ? " , COMPANY_CODE " : " COMPANY_CODE ");
                            sQuery = sQuery + (sQuery.Length > 0 ? " , '' " : " '' ");
                        }
                    }
                    else
                    {
                        if (sProcess == "OPEN")
                            sQuery = sQuery + (sQuery.Length > 0 ? " AND COMPANY_CODE='" + prmCode.Query.CompanyCode + "' " : " COMPANY_CODE='" + prmCode.Query.CompanyCode + "' ");
                        else if (sProcess == "UPDATE")
                            sQuery = sQuery + (sQuery.Length > 0 ? " ,COMPANY_CODE= '" + prmCode.Query.CompanyCode + "' " : " COMPANY_CODE='" + prmCode.Query.CompanyCode + "' ");
                        else if (sProcess == "INSERT")
                        {
                            sViewTable = sViewTable +
                                         (sViewTable.Length > 0 ? " , COMPANY_CODE " : " COMPANY_CODE ");
                            sQuery = sQuery + (sQuery.Length > 0 ? " , '" + prmCode.Query.CompanyCode + "' " : " '" + prmCode.Query.CompanyCode + "' ");
                        }
                    }
                }

            }
            catch
            {
                return false;
            }
            return true;
            /****** Code End ******/
        }

        #endregion
    }
}
