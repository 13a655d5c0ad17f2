/*
 * Builds and runs SQL against the EMPENT table from a YearlyEntitleItem whose properties are
 * compared with the empty string. Open and Delete share GenerateQueryOpen, which ANDs one
 * condition for each non-empty property. Update uses GenerateQueryUpdate for a comma-separated SET
 * list keyed on ID, and Insert uses GenerateQueryInsert for matching column and value lists. Text
 * properties are quoted after SqlText doubles their single quotes, and numeric ones go unquoted
 * after SqlNumber checks them. Each public method returns the DbConnect result and copies its
 * error text into ErrMsg on failure.
 */
using System;
using System.Data;
using System.Globalization;

using Lorrerex.DbUtil;

using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public class YearlyEntitleAdapter
    {
        /// <summary>
        /// Generator failures write this field directly; database failures reach it through the
        /// ErrMsg property.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Fills dtEmpEnt using the item's ViewTable as the select list and its OrderBy, when not
        /// empty, after ORDER BY. With every filter property empty the WHERE clause is dropped and
        /// all EMPENT rows are read. Any exception returns false and leaves ErrMsg unchanged.
        /// </summary>
        public bool Open(ref DbConnect dbConn, YearlyEntitleItem liEmpEntItem, ref DataTable dtEmpEnt)
        {
            try
            {
                string sQuery       = "";
                string sViewTable   = liEmpEntItem.ViewTable;
                string sCriteria    = "";
                string sOrderBy     = liEmpEntItem.OrderBy;

                if (!GenerateQueryOpen(liEmpEntItem, ref sCriteria))
                {
                    sErrMsg = "#error : GenerateQueryYearlyEntitle.";
                    return false;
                }
		
                if (sCriteria.Trim() != "")
                    sCriteria = " WHERE " + sCriteria + " ";

                if (sOrderBy != "")
                    sOrderBy = " ORDER BY " + sOrderBy;

                sQuery = "SELECT "+sViewTable+" FROM EMPENT " + sCriteria +" "+ sOrderBy;
                
                bool bResult = dbConn.OpenTable(sQuery, ref dtEmpEnt);
                if (!bResult)
                    ErrMsg = dbConn.ErrMsg;
                return bResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one row with only the non-empty properties, and never writes ID. For example, EmpNo
        /// "E1", LeaveCode "AL" and BF "2" give INSERT INTO EMPENT ( EMPCODE , LEAVE_CODE , BF )
        /// VALUES ( 'E1' , 'AL' , 2 ).
        /// </summary>
        public bool Insert(ref DbConnect dbConn, YearlyEntitleItem liEmpEntItem)
        {
            try
            {
                string sQuery = "";
                string sViewTable = "";
                string sCriteria = "";

                // sViewTable starts empty here because GenerateQueryInsert only resets it when
                // EmpNo is set; otherwise it appends.
                if (!GenerateQueryInsert(liEmpEntItem, ref sViewTable, ref sCriteria))
                {
                    sErrMsg = "#error : GenerateQueryInsertYearlyEntitle.";
                    return false;
                }

                if (sViewTable != "")
                    sViewTable = " ( " + sViewTable + " ) ";
                if(sCriteria != "")
                    sCriteria = " ( " + sCriteria + " ) ";

                sQuery = "INSERT INTO EMPENT " + sViewTable + " VALUES " + sCriteria;


                bool bResult = dbConn.ExecuteNonQuery(sQuery, false);
                if (!bResult)
                    ErrMsg = dbConn.ErrMsg;
                return bResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals the item's ID, setting every other non-empty property.
        /// If ID is empty or no column was given, no statement runs and true is returned. For
        /// example, EmpNo "E1", Avail "3.5" and ID "7" give UPDATE EMPENT SET EMPCODE='E1' ,
        /// AVAIL=3.5 WHERE ID=7.
        /// </summary>
        public bool Update(ref DbConnect dbConn, YearlyEntitleItem liEmpEntItem)
        {
            try
            {
                string sQuery = "";
                string sCriteria = "";
                string sOrderBy = "";

                if (!GenerateQueryUpdate(liEmpEntItem, ref sCriteria))
                {
                    sErrMsg = "#error : GenerateQueryUpdateYearlyEntitle.";
                    return false;
                }

                bool bResult = true;

                if (liEmpEntItem.ID != "" && sCriteria != "")
                {
                    // SqlNumber runs here outside the generator, so a non-numeric ID throws into
                    // the catch below and returns false with no message.
                    sOrderBy = " WHERE ID=" + SqlNumber(liEmpEntItem.ID);
                    sCriteria = " " + sCriteria + " ";

                    sQuery = "UPDATE EMPENT SET " + sCriteria + " " + sOrderBy;


                    bResult = dbConn.ExecuteNonQuery(sQuery, false);
                    if (!bResult)
                        ErrMsg = dbConn.ErrMsg;
                }
                return bResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every row matching the Open conditions, so a lone ID or a lone EmpNo removes the
        /// rows it matches.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, YearlyEntitleItem liEmpEntItem)
        {
            try
            {
                string sQuery = "";
                string sCriteria = "";

                if (!GenerateQueryOpen(liEmpEntItem, ref sCriteria))
                {
                    sErrMsg = "#error : GenerateQueryYearlyEntitle.";
                    return false;
                }

                bool bResult = true;

                // An item with every property empty returns true without running a statement, so
                // it never clears the table.
                if (sCriteria.Trim() == "") return true;
                if (sCriteria.Trim() != "")
                    sCriteria = " WHERE " + sCriteria + " ";

                sQuery = "DELETE FROM EMPENT " + sCriteria;

                
                bResult = dbConn.ExecuteNonQuery(sQuery, false);
                if (!bResult)
                    ErrMsg = dbConn.ErrMsg;
                return bResult;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted literal: it's becomes it''s.
        /// Null comes back as null and concatenates as nothing.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns the text unchanged if it is null, empty, or a decimal under the invariant
        /// culture with NumberStyles.Float, such as "2" or "-0.5". A value like "1,5" or "x" throws
        /// FormatException, which each generator turns into a false result.
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            decimal dValue;
            if (string.IsNullOrEmpty(sValue) || decimal.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                return sValue;
            throw new FormatException("Invalid numeric value.");
        }

        /// <summary>
        /// Maps EmpNo to EMPCODE, LeaveCode to LEAVE_CODE and Year to FIN_PERIOD, and the numeric
        /// ID, Full, BF, Current, Avail and ForfeitInit to their own columns. One equality per
        /// non-empty property is joined with AND. EMPCODE comes first and assigns, so it must stay
        /// ahead of the appending steps.
        /// </summary>
        private bool GenerateQueryOpen(YearlyEntitleItem liEmpEntItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liEmpEntItem.EmpNo != "")
                    sQuery = " EMPCODE = '" + SqlText(liEmpEntItem.EmpNo) + "'";
																		
                 if (liEmpEntItem.LeaveCode != "")
                     sQuery += (sQuery.Length > 0 ? " AND LEAVE_CODE='" + SqlText(liEmpEntItem.LeaveCode) + "' " : " LEAVE_CODE='" + SqlText(liEmpEntItem.LeaveCode) + "' ");

                if (liEmpEntItem.Year != "")
                    sQuery += (sQuery.Length > 0 ? " AND FIN_PERIOD = '" + SqlText(liEmpEntItem.Year) + "' " : " FIN_PERIOD = '" + SqlText(liEmpEntItem.Year) + "' ");

                if (liEmpEntItem.ID != "")
                    sQuery += (sQuery.Length > 0 ? " AND ID = " + SqlNumber(liEmpEntItem.ID) + " " : " ID = " + SqlNumber(liEmpEntItem.ID) + " ");

                // FULL and CURRENT are SQL keywords, so these column names are bracket-quoted here
                // and in the update and insert builders.
                if (liEmpEntItem.Full != "")
                    sQuery += (sQuery.Length > 0 ? " AND [FULL] = " + SqlNumber(liEmpEntItem.Full) + " " : " [FULL] = " + SqlNumber(liEmpEntItem.Full) + " ");

                if (liEmpEntItem.BF != "")
                    sQuery += (sQuery.Length > 0 ? " AND BF = " + SqlNumber(liEmpEntItem.BF) + " " : " BF = " + SqlNumber(liEmpEntItem.BF) + " ");

                if (liEmpEntItem.Current != "")
                    sQuery += (sQuery.Length > 0 ? " AND [CURRENT] = " + SqlNumber(liEmpEntItem.Current) + " " : " [CURRENT] = " + SqlNumber(liEmpEntItem.Current) + " ");

                if (liEmpEntItem.Avail != "")
                    sQuery += (sQuery.Length > 0 ? " AND AVAIL = " + SqlNumber(liEmpEntItem.Avail) + " " : " AVAIL = " + SqlNumber(liEmpEntItem.Avail) + " ");

                if (liEmpEntItem.ForfeitInit != "")
                    sQuery += (sQuery.Length > 0 ? " AND FORFEITINIT = " + SqlNumber(liEmpEntItem.ForfeitInit) + " " : " FORFEITINIT = " + SqlNumber(liEmpEntItem.ForfeitInit) + " ");

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same properties as the filter builder except ID, which Update places in its
        /// WHERE clause, and joins the assignments with commas into a SET list.
        /// </summary>
        private bool GenerateQueryUpdate(YearlyEntitleItem liEmpEntItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liEmpEntItem.EmpNo != "")
                    sQuery = "EMPCODE='" + SqlText(liEmpEntItem.EmpNo) + "'";

                if (liEmpEntItem.LeaveCode != "")
                    sQuery += (sQuery.Length > 0 ? " , LEAVE_CODE='" + SqlText(liEmpEntItem.LeaveCode) + "' " : " LEAVE_CODE='" + SqlText(liEmpEntItem.LeaveCode) + "' ");
                                
                     
                if (liEmpEntItem.Year != "")
                    sQuery += (sQuery.Length > 0 ? " , FIN_PERIOD='" + SqlText(liEmpEntItem.Year) + "' " : " FIN_PERIOD='" + SqlText(liEmpEntItem.Year) + "' ");

						
                if (liEmpEntItem.Full != "")
                    sQuery += (sQuery.Length > 0 ? " , [FULL]=" + SqlNumber(liEmpEntItem.Full) + " " : " [FULL]=" + SqlNumber(liEmpEntItem.Full) + " ");

                if (liEmpEntItem.BF != "")
                    sQuery += (sQuery.Length > 0 ? " , BF=" + SqlNumber(liEmpEntItem.BF) + " " : " BF=" + SqlNumber(liEmpEntItem.BF) + " ");

                if (liEmpEntItem.Avail != "")
                    sQuery += (sQuery.Length > 0 ? " , AVAIL=" + SqlNumber(liEmpEntItem.Avail) + " " : " AVAIL=" + SqlNumber(liEmpEntItem.Avail) + " ");

                if (liEmpEntItem.Current != "")
                    sQuery += (sQuery.Length > 0 ? " , [CURRENT]=" + SqlNumber(liEmpEntItem.Current) + " " : " [CURRENT]=" + SqlNumber(liEmpEntItem.Current) + " ");

                if (liEmpEntItem.ForfeitInit != "")
                    sQuery += (sQuery.Length > 0 ? " , FORFEITINIT=" + SqlNumber(liEmpEntItem.ForfeitInit) + " " : " FORFEITINIT=" + SqlNumber(liEmpEntItem.ForfeitInit) + " ");
                

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds two parallel lists, column names in sViewTable and literal values in sQuery,
        /// appended in the same order so the nth column matches the nth value. Only sQuery is reset
        /// here.
        /// </summary>
        private bool GenerateQueryInsert(YearlyEntitleItem liEmpEntItem, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";	

            try
            {
								
                if (liEmpEntItem.EmpNo != "")
                {
                    sViewTable = "EMPCODE";
                    sQuery = "'" + SqlText(liEmpEntItem.EmpNo) + "'";
                }
                     		
                                
                if (liEmpEntItem.LeaveCode != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery += (sQuery.Length > 0 ? " , '" + SqlText(liEmpEntItem.LeaveCode) + "' " : " '" + SqlText(liEmpEntItem.LeaveCode) + "' ");
                }
              
                     
                if (liEmpEntItem.Year != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , FIN_PERIOD " : " FIN_PERIOD ");
                    sQuery += (sQuery.Length > 0 ? " , '" + SqlText(liEmpEntItem.Year) + "' " : " '" + SqlText(liEmpEntItem.Year) + "' ");
                }
               

                // Numeric values go in unquoted after SqlNumber; a value that fails it aborts the
                // whole insert through the catch.
                if (liEmpEntItem.Full != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , [FULL] " : " [FULL] ");
                    sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(liEmpEntItem.Full) + " " : " " + SqlNumber(liEmpEntItem.Full) + " ");
                }
                            

                if (liEmpEntItem.BF != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , BF " : " BF ");
                    sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(liEmpEntItem.BF) + " " : " " + SqlNumber(liEmpEntItem.BF) + " ");
                }
                            

                if (liEmpEntItem.Current != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , [CURRENT] " : " [CURRENT] ");
                    sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(liEmpEntItem.Current) + " " : " " + SqlNumber(liEmpEntItem.Current) + " ");
                }
                            

                if (liEmpEntItem.Avail != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , AVAIL " : " AVAIL ");
                    sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(liEmpEntItem.Avail) + " " : " " + SqlNumber(liEmpEntItem.Avail) + " ");
                }
                            
							
                if (liEmpEntItem.ForfeitInit != "")
                {
                    sViewTable += (sViewTable.Length > 0 ? " , FORFEITINIT " : " FORFEITINIT ");
                    sQuery += (sQuery.Length > 0 ? " , " + SqlNumber(liEmpEntItem.ForfeitInit) + " " : " " + SqlNumber(liEmpEntItem.ForfeitInit) + " ");
                }


            }
            catch
            {
                // Returning false leads Insert to set its generic message and run no statement.
                return false;
            }

            return true;
        }
    }
}
