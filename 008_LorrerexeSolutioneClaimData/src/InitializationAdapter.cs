/*
 * Setup and helper routines for the eClaim data layer. IsPrimaryColumnsExist tells whether
 * PRIMARYCOLUMNS has any row, and InsertMedicalPrimaryCol seeds it with the key columns of four
 * tables. CheckEmailHeader fills EMAILHEADER and EMAILHEADERCOLUMN only when each is empty, taking
 * the column rows from PopulateEmailHeaderCol. GetEmpHelloWords builds a greeting from the server
 * clock, and GetBlockYearDateRange computes the block-year window that contains a claim date.
 */
using System;
using System.Data;
using System.Xml.Serialization;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class InitializationAdapter : BaseAdapter
    {
        public class Query
        {
            public string sId;
        }

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }

        /// <summary>
        /// Runs eight INSERTs as one batch. CODE is keyed by CODE and CATEGORY; the other three
        /// tables are keyed by TRANS_NO and REC_ID.
        /// </summary>
        public bool InsertMedicalPrimaryCol(ref DbUtil.DbConnect dbConn)
        {
            string sSql = "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('CODE','CODE');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('CATEGORY','CODE');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('TRANS_NO','MEDICAL');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('REC_ID','MEDICAL');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('TRANS_NO','CLM_TRAVEL_TRX');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('REC_ID','CLM_TRAVEL_TRX');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('TRANS_NO','CLM_TRAVEL_REQ_DETAIL');\r\n" +
                            "INSERT INTO PRIMARYCOLUMNS(NAME,PARENT)VALUES('REC_ID','CLM_TRAVEL_REQ_DETAIL');";

            return dbConn.ExecuteNonQuery(sSql, false);
        }

        public bool IsPrimaryColumnsExist(ref DbUtil.DbConnect dbConn)
        {
            double dCount = 0;
            string sSql = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END AS RESULT\r\n " +
                                  "FROM PRIMARYCOLUMNS ";

            // dCount starts at 0, so the method returns true only when the scalar written back is
            // positive.
            dbConn.ExecuteScalar(sSql, false, ref dCount);

            return dCount > 0;
        }

        public string GetEmpHelloWords(string sEmpName, string sApplication)
        {
            string sGreeting;
            string sAppName;

            // Hour 18 or later gives evening, hours 12 to 17 give afternoon, and anything earlier
            // gives morning; at 13:05 the text starts "Good Afternoon ".
            if ((DateTime.Now.TimeOfDay.Hours) >= 18) sGreeting = "Good Evening ";
            else if ((DateTime.Now.TimeOfDay.Hours) >= 12) sGreeting = "Good Afternoon ";
            else sGreeting = "Good Morning ";

            // Any application name other than eClaim, compared case-insensitively, is shown as
            // E-Travel.
            sAppName = sApplication.EqualsIgnoreCase("eClaim") ? "E-Claim" : "E-Travel";

            return sGreeting + sEmpName + ". Welcome to " + sAppName + " System.";
        }

        public void CheckEmailHeader(ref DbUtil.DbConnect dbConn)
        {
            double dCount = 0;
            string sSql = "";

            //----------- insert header master ------------------
            sSql = "SELECT COUNT(*) FROM EMAILHEADER ";
            dbConn.ExecuteScalar(sSql, false, ref dCount);
            // Each table is seeded only when its count is below 1, so existing rows are never
            // touched.
            if (dCount < 1)
            {
                sSql = "INSERT INTO EMAILHEADER (EMAIL_HEADER_NAME) VALUES('Email Header')";
                dbConn.ExecuteNonQuery(sSql, false);
            }

            //------------ insert header column setup ---------------
            sSql = "SELECT COUNT(*) FROM EMAILHEADERCOLUMN ";
            dCount = 0;
            dbConn.ExecuteScalar(sSql, false, ref dCount);
            if (dCount < 1)
            {
                DataTable dtPopulate = PopulateEmailHeaderCol(ref dbConn);
                if (dtPopulate != null)
                {
                    sSql = string.Empty;
                    for (int i = 0; i < dtPopulate.Rows.Count; i++)
                    {
                        DataRow dr = dtPopulate.Rows[i];

                        // The template is appended and then the whole string is formatted, so each
                        // pass fills the placeholders of the newly added INSERT. Earlier INSERTs
                        // already hold literal values. The batch runs once, after the loop.
                        sSql +=
                            "INSERT INTO EMAILHEADERCOLUMN (EMAIL_HEADER_COLUMN_FIELD,EMAIL_HEADER_COLUMN_TABLE,EMAIL_HEADER_COLUMN_DESC,\r\n" +
                                            "EMAIL_HEADER_ID) VALUES('{0}','{1}','{2}',{3});";

                        string sColF = dr["EMAIL_HEADER_COLUMN_FIELD"].ToString();
                        string sColT = dr["EMAIL_HEADER_COLUMN_TABLE"].ToString();
                        string sColD = dr["EMAIL_HEADER_COLUMN_DESC"].ToString();
                        Int32 iId = dr["EMAIL_HEADER_ID"].ToInt();

                        sSql = string.Format(sSql, sColF, sColT, sColD, iId);
                    }

                    dbConn.ExecuteNonQuery(sSql, false);
                }
            }
            
        }

        /// <summary>
        /// Returns a table with the EMAILHEADERCOLUMN schema and four default rows, all under
        /// header id 1: employee number and name from EMPLOYEE, and transaction number and status
        /// from MEDICAL.
        /// </summary>
        public DataTable PopulateEmailHeaderCol(ref DbUtil.DbConnect dbConn)
        {
            // TOP 0 fetches the column layout without any data.
            string sSql = "SELECT TOP 0 * FROM EMAILHEADERCOLUMN";

            if (!dbConn.OpenTable(sSql, false, "dtEmailHeader"))
            {
                return null;
            }
            else
            {
                // Clone copies only the structure, so the row count is always 0 here and the four
                // defaults are always added.
                DataTable dtEmailHeader = dbConn.dbDataSet.Tables["dtEmailHeader"].Clone();
                if (dtEmailHeader.Rows.Count == 0)
                {
                    DataRow rowEmpNo = dtEmailHeader.NewRow();
                    rowEmpNo["EMAIL_HEADER_COLUMN_FIELD"] = "EMP_NO";
                    rowEmpNo["EMAIL_HEADER_COLUMN_TABLE"] = "EMPLOYEE";
                    rowEmpNo["EMAIL_HEADER_COLUMN_DESC"] = "Employee No.";
                    rowEmpNo["EMAIL_HEADER_ID"] = "1";
                    dtEmailHeader.Rows.Add(rowEmpNo);

                    DataRow rowEmpName = dtEmailHeader.NewRow();
                    rowEmpName["EMAIL_HEADER_COLUMN_FIELD"] = "EMP_NAME";
                    rowEmpName["EMAIL_HEADER_COLUMN_TABLE"] = "EMPLOYEE";
                    rowEmpName["EMAIL_HEADER_COLUMN_DESC"] = "Employee Name";
                    rowEmpName["EMAIL_HEADER_ID"] = "1";
                    dtEmailHeader.Rows.Add(rowEmpName);

                    DataRow rowTransNo = dtEmailHeader.NewRow();
                    rowTransNo["EMAIL_HEADER_COLUMN_FIELD"] = "TRANS_NO";
                    rowTransNo["EMAIL_HEADER_COLUMN_TABLE"] = "MEDICAL";
                    rowTransNo["EMAIL_HEADER_COLUMN_DESC"] = "Transaction No.";
                    rowTransNo["EMAIL_HEADER_ID"] = "1";
                    dtEmailHeader.Rows.Add(rowTransNo);

                    DataRow rowStatus = dtEmailHeader.NewRow();
                    rowStatus["EMAIL_HEADER_COLUMN_FIELD"] = "STATUS";
                    rowStatus["EMAIL_HEADER_COLUMN_TABLE"] = "MEDICAL";
                    rowStatus["EMAIL_HEADER_COLUMN_DESC"] = "Status";
                    rowStatus["EMAIL_HEADER_ID"] = "1";
                    dtEmailHeader.Rows.Add(rowStatus);
                }

                return dtEmailHeader;
            }
        }

        /// <summary>
        /// Finds the window of iNumBlockYear years that contains dtMed, anchored on a date read
        /// according to sDateType. sDateType must have the form TABLE.FIELD, with TABLE being
        /// EMPLOYEE or MEDICAL. Nothing is changed when sEmpNo is empty.
        /// </summary>
        public void GetBlockYearDateRange(ref DbUtil.DbConnect dbConn, string sEmpNo, string sClaimCode, string sDateType, int iNumBlockYear,
                DateTime dtMed, ref DateTime dtStartDate, ref DateTime dtEndDate)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                ClmEmployeeAdapter clmEmpAdp = new ClmEmployeeAdapter();
                string[] str = sDateType.Split('.');

                DateTime dtVal = DateTime.MinValue;

                if (str[0].EqualsIgnoreCase("EMPLOYEE")) dtVal = clmEmpAdp.GetEmpDate(ref dbConn, sEmpNo, str[1]);
                else if (str[0].EqualsIgnoreCase("MEDICAL"))
                {
                    string s = clmEmpAdp.GetEmpMedicalField(ref dbConn, sEmpNo, sClaimCode, str[1]);
                    // A missing medical value anchors the window on the current time.
                    dtVal = string.IsNullOrEmpty(s) ? DateTime.Now : s.ToDateTime();
                }

                // With BlockYearByYear the window starts on 1 January of the anchor year;
                // otherwise it starts on the anchor date itself. The end is one day before the
                // start plus iNumBlockYear years.
                dtStartDate = (EClaimSession.BlockYearByYear) ? new DateTime(dtVal.Year,1,1) : dtVal;
                dtEndDate = dtStartDate.AddYears(iNumBlockYear).AddDays(-1);

                // The window moves by whole blocks toward dtMed until it contains it. With an
                // anchor in year Y and two-year blocks, the window starts as Y to Y+1. A dtMed in
                // year Y+4 shifts it to Y+2..Y+3, then to Y+4..Y+5, and the loop ends. A block
                // count of 0 or less skips the loop.
                while (iNumBlockYear > 0 && (dtMed.Date < dtStartDate.Date || dtMed.Date > dtEndDate.Date))
                {
                    dtStartDate = dtStartDate.AddYears(dtMed.Date < dtStartDate.Date ? -iNumBlockYear : iNumBlockYear);
                    dtEndDate = dtStartDate.AddYears(iNumBlockYear).AddDays(-1);
                }
            }
        }
    }
}
