/*
 * Builds the entitlement report as three tables added to the caller's DataSet: EMPLOYEE with one
 * row per distinct employee, EMPENT with the entitlement rows that pass a category check, and
 * ENTEMP with every entitlement row joined to its employee's details. One query fetches the
 * entitlement rows for the period picked by the token's month and year. The loop then walks those
 * rows in employee order, looking up each new employee once and reusing that lookup for the rows
 * that follow. If any query fails, the method returns before adding tables, so the DataSet is left
 * as it was.
 */
using System;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Adapter;
namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("Entitle_Report")]
    public class LeaveEntitle_Report : IReport
    {
        public LeaveEntitle_Report()
        {
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s; Convert.ToString turns a null object into an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Rows.Add(object[]) fills columns by position, so the object arrays added to this
            // table below must follow this column order exactly.
            DataTable dataTable1 = new DataTable("ENTEMP");
            DataColumn dataColumn1 = dataTable1.Columns.Add("EMPCODE", Type.GetType("System.String"));
            DataColumn dataColumn2 = dataTable1.Columns.Add("LEAVE_CODE", Type.GetType("System.String"));
            DataColumn dataColumn3 = dataTable1.Columns.Add("DESCRIPTION", Type.GetType("System.String"));
            DataColumn dataColumn4 = dataTable1.Columns.Add("EMP_NAME", Type.GetType("System.String"));
            DataColumn dataColumn5 = dataTable1.Columns.Add("FULL", Type.GetType("System.Double"));
            DataColumn dataColumn6 = dataTable1.Columns.Add("BF", Type.GetType("System.Double"));
            DataColumn dataColumn7 = dataTable1.Columns.Add("CURRENT", Type.GetType("System.Double"));
            DataColumn dataColumn8 = dataTable1.Columns.Add("AENTITLE", Type.GetType("System.Double"));
            DataColumn dataColumn9 = dataTable1.Columns.Add("TAKEN", Type.GetType("System.Double"));
            DataColumn dataColumn10 = dataTable1.Columns.Add("BALANCE", Type.GetType("System.Double"));
            DataColumn dataColumn11 = dataTable1.Columns.Add("AVAIL", Type.GetType("System.Double"));
            DataColumn dataColumn12 = dataTable1.Columns.Add("DEPARTMENT_CODE", Type.GetType("System.String"));
            DataColumn dataColumn13 = dataTable1.Columns.Add("DEPARTMENT_NAME", Type.GetType("System.String"));
            DataColumn dataColumn14 = dataTable1.Columns.Add("SECTION_CODE", Type.GetType("System.String"));
            DataColumn dataColumn15 = dataTable1.Columns.Add("SECTION_NAME", Type.GetType("System.String"));
            DataColumn dataColumn16 = dataTable1.Columns.Add("HIRED_DATE", Type.GetType("System.DateTime"));
            DataColumn dataColumn17 = dataTable1.Columns.Add("LEN_OF_SVS_YRS", Type.GetType("System.Double"));
            //Table to store Leave Entitlement Records for all Employee
            DataTable dataTable2 = new DataTable("EMPENT");
            // Holds the entitlement figures only, with no employee fields; the same column-order
            // rule applies to its Rows.Add call.
            DataColumn dataColumn18 = dataTable2.Columns.Add("EMPCODE", Type.GetType("System.String"));
            DataColumn dataColumn19 = dataTable2.Columns.Add("LEAVE_CODE", Type.GetType("System.String"));
            DataColumn dataColumn20 = dataTable2.Columns.Add("DESCRIPTION", Type.GetType("System.String"));
            DataColumn dataColumn21 = dataTable2.Columns.Add("FULL", Type.GetType("System.Double"));
            DataColumn dataColumn22 = dataTable2.Columns.Add("BF", Type.GetType("System.Double"));
            DataColumn dataColumn23 = dataTable2.Columns.Add("CURRENT", Type.GetType("System.Double"));
            DataColumn dataColumn24 = dataTable2.Columns.Add("AENTITLE", Type.GetType("System.Double"));
            DataColumn dataColumn25 = dataTable2.Columns.Add("TAKEN", Type.GetType("System.Double"));
            DataColumn dataColumn26 = dataTable2.Columns.Add("BALANCE", Type.GetType("System.Double"));
            DataColumn dataColumn27 = dataTable2.Columns.Add("AVAIL", Type.GetType("System.Double"));
            // Gets one row per employee; HIRED_DATE and LEN_OF_SVS_YRS may hold DBNull.
            DataTable dataTable3 = new DataTable("EMPLOYEE");
            DataColumn dataColumn28 = dataTable3.Columns.Add("EMP_NO", Type.GetType("System.String"));
            DataColumn dataColumn29 = dataTable3.Columns.Add("EMP_NAME", Type.GetType("System.String"));
            DataColumn dataColumn30 = dataTable3.Columns.Add("DEPARTMENT_CODE", Type.GetType("System.String"));
            DataColumn dataColumn31 = dataTable3.Columns.Add("DEPARTMENT_NAME", Type.GetType("System.String"));
            DataColumn dataColumn32 = dataTable3.Columns.Add("SECTION_CODE", Type.GetType("System.String"));
            DataColumn dataColumn33 = dataTable3.Columns.Add("SECTION_NAME", Type.GetType("System.String"));
            DataColumn dataColumn34 = dataTable3.Columns.Add("HIRED_DATE", Type.GetType("System.DateTime"));
            DataColumn dataColumn35 = dataTable3.Columns.Add("LEN_OF_SVS_YRS", Type.GetType("System.Double"));
            string monthYear = string.Empty;
            string yr = eLeaveToken.QueryParameter.Month;
            // The token's Month and Year are turned into the text that both parts of the main
            // query match against EMP_LVTX.[DESC].
            monthYear = LeaveAdapter.GetMonthYearEmpLvtx(yr, eLeaveToken.QueryParameter.Year);
            //New query: Get all Leave Entitlement Records.
            string txtCategoryFieldName = "CATEGORY_CODE";
            // An empty CatMapField keeps CATEGORY_CODE as the EMPLOYEE column returned as
            // CATMAPFIELD; the chosen name goes into the SQL as a bare column name.
            if (eLeaveToken.CatMapField != "")
                txtCategoryFieldName = eLeaveToken.CatMapField;

            // The inner join keeps only entitlements that have an EMP_LVTX row with the matching
            // [DESC] and YEAR equal to FIN_PERIOD. The subquery takes the first YEAR in ascending
            // order for that employee, leave code and [DESC], so only the earliest such period
            // survives. CODE is left-joined, so DESCRIPTION and CATEGORY_CODE can be null. The
            // EMPCODE ordering is what the per-employee lookup below relies on.
            string SQLCmd = "SELECT LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE,LEVCODE.[FULL],COALESCE(LEVCODE.BF,0) as BF,COALESCE(LEVCODE.[CURRENT],0) as CURRENT,EMP_LVTX.YEAR as YEAR,EMP_LVTX.TXENTITLE as AENTITLE,EMP_LVTX.TXTAKE as TAKEN,EMP_LVTX.TXBALANCE as BALANCE,COALESCE(LEVCODE.AVAIL,0) AS AVAIL,CODE.[DESC] DESCRIPTION, CODE.CATEGORY_CODE, EMPLOYEE." + txtCategoryFieldName + " AS CATMAPFIELD FROM EMPENT AS LEVCODE INNER JOIN EMP_LVTX ON LEVCODE.LEAVE_CODE = EMP_LVTX.LEAVE_CODE AND LEVCODE.EMPCODE = EMP_LVTX.EMPCODE AND EMP_LVTX.YEAR=LEVCODE.FIN_PERIOD AND EMP_LVTX.[DESC] = '" + SqlText(monthYear) + "' " +
                "INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=LEVCODE.EMPCODE Left join code on LEVCODE.leave_code=code.code and CODE.CATEGORY = 'LEA' and (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " +
                "WHERE LEVCODE.FIN_PERIOD = (SELECT top 1 EX1.YEAR FROM EMP_LVTX EX1 WHERE EX1.LEAVE_CODE = LEVCODE.LEAVE_CODE AND EX1.EMPCODE=LEVCODE.EMPCODE AND EX1.[DESC]='" + SqlText(monthYear) + "' order by Year)  " + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionEmpFilter + " order by LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE ";

            DataTable dataTable4 = new DataTable();
            // A failed query returns here, before any table has been added to the DataSet.
            if (!dbConnect.OpenTable(SQLCmd, ref dataTable4))
                return;

            // Code of the employee whose details are in dataTable5; it starts empty so the first
            // row with a non-empty code triggers a lookup.
            string lastEmpCode = "";
            // Defaults for the EMPLOYEE columns used as department and section, and for the CODE
            // categories used to look up their names.
            string dept = "DEPARTMENT_CODE";
            string sect = "SECTION_CODE";
            string catdept = "DEP";
            string catsect = "SEC";
            // Determine the value of dept, sect, catdept and catsect
            if (ELeaveSession.NewReport == "1")
            {
                // Filter 2 is only considered after filter 1 has been applied, so a complete
                // filter 2 with an incomplete filter 1 changes nothing.
                if (ELeaveSession.RptFilter1 != "" && ELeaveSession.RptFilter1Key != "" && ELeaveSession.RptFilter1Des != "")
                {
                    dept = ELeaveSession.RptFilter1;
                    catdept = ELeaveSession.RptFilter1Key;
                    if (ELeaveSession.RptFilter2 != "" && ELeaveSession.RptFilter2Key != "" && ELeaveSession.RptFilter2Des != "")
                    {
                        sect = ELeaveSession.RptFilter2;
                        catsect = ELeaveSession.RptFilter2Key;
                    }
                }
            }

            // Kept across loop passes, so later rows of the same employee reuse the last lookup
            // without a new query.
            DataTable dataTable5 = new DataTable();
            //New traverse: Traverse all Leave Entitlement Records
            foreach (DataRow dr1 in dataTable4.Rows)
            {               
                // Keep the entitlement record only when the category code matches the category mapping field
                if (!String.IsNullOrEmpty(dr1["CATEGORY_CODE"].ToString().Trim()) && !String.IsNullOrEmpty(dr1["CATMAPFIELD"].ToString().Trim()))
                {
                    // The test is delegated to Str.Contains with ',' as its separator argument. A
                    // row that fails it is still added to ENTEMP below.
                    if (Str.Contains(dr1["CATEGORY_CODE"].ToString().Trim(), dr1["CATMAPFIELD"].ToString().Trim(), ','))
                    {
                        dataTable2.Rows.Add(new object[]
				        {
					        dr1["EMPCODE"].ToStringTrim(), 
					        dr1["LEAVE_CODE"].ToStringTrim(), 
					        dr1["DESCRIPTION"].ToStringTrim(), 
                            Convert.ToDouble(dr1["FULL"]), 
                            Convert.ToDouble(dr1["BF"]), 
                            Convert.ToDouble(dr1["CURRENT"]), 
                            Convert.ToDouble(dr1["AENTITLE"]),
					        Convert.ToDouble(dr1["TAKEN"]), 
                            Convert.ToDouble(dr1["BALANCE"]), 
                            Convert.ToDouble(dr1["AVAIL"])
				        });
                    }
                }

                // Collect employee info from record
                if (lastEmpCode != dr1["EMPCODE"].ToStringTrim())
                {
                    // Because rows arrive ordered by EMPCODE, codes A, A, B cause two lookups, and
                    // the second A row reuses the first result.
                    lastEmpCode = dr1["EMPCODE"].ToStringTrim();
                    // Department and section columns are pasted in as column names, and their
                    // names are looked up in CODE under catdept and catsect. EMPSERV contributes
                    // only its 'MASTER' rows. All joins are LEFT, so a missing code or service
                    // record gives nulls rather than dropping the employee.
                    SQLCmd = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE." + dept + " as DEPARTMENT_CODE,C1.[DESC] AS DEPARTMENT_NAME,EMPLOYEE." + sect + " AS SECTION_CODE,C2.[DESC] AS SECTION_NAME,EMPLOYEE.HIRED_DATE,EMPSERV.LEN_OF_SVS_YRS " +
                        "FROM EMPLOYEE LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.USERID = 'MASTER' " +
                        " LEFT JOIN CODE C1 ON EMPLOYEE." + dept + "=C1.CODE AND C1.CATEGORY='" + SqlText(catdept) + "' " +
                        " LEFT JOIN CODE C2 ON EMPLOYEE." + sect + "=C2.CODE AND C2.CATEGORY='" + SqlText(catsect) + "' " +
                        "WHERE EMPLOYEE.EMP_NO ='" + SqlText(lastEmpCode) + "' ";

                    // Cleared first so that an employee who is not found leaves an empty table,
                    // not the previous employee's details.
                    dataTable5.Clear();
                    if (!dbConnect.OpenTable(SQLCmd, ref dataTable5))

                        return;
                    // Only the first returned row is used; an employee missing from EMPLOYEE gets
                    // no row here.
                    if (dataTable5.Rows.Count > 0)
                    {
                        DataRow dr = dataTable5.Rows[0];
                        dataTable3.Rows.Add(new object[] { dr["EMP_NO"].ToStringTrim(),
                                                           dr["EMP_NAME"].ToStringTrim(),
                                                           dr["DEPARTMENT_CODE"].ToStringTrim(),
                                                           dr["DEPARTMENT_NAME"].ToStringTrim(),
                                                           dr["SECTION_CODE"].ToStringTrim(),
                                                           dr["SECTION_NAME"].ToStringTrim(),
                                                           dr["HIRED_DATE"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(dr["HIRED_DATE"]),
                                                           dr["LEN_OF_SVS_YRS"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDouble(dr["LEN_OF_SVS_YRS"])});
                    }
                }
                // Checked for every entitlement row; when the lookup returned nothing, all of that
                // employee's rows are left out of ENTEMP.
                if ((dataTable5.Rows.Count) > 0)
                {
                    DataRow dr2 = dataTable5.Rows[0];
                    dataTable1.Rows.Add(new object[]
				    {
					    dr1["EMPCODE"].ToStringTrim(), 
					    dr1["LEAVE_CODE"].ToStringTrim(), 
					    dr1["DESCRIPTION"].ToStringTrim(),
                        dr2["EMP_NAME"].ToStringTrim(), 
                        Convert.ToDouble(dr1["FULL"]), 
                        Convert.ToDouble(dr1["BF"]),
                        Convert.ToDouble(dr1["CURRENT"]),
                        Convert.ToDouble(dr1["AENTITLE"]),
					    Convert.ToDouble(dr1["TAKEN"]), 
                        Convert.ToDouble(dr1["BALANCE"]),
                        Convert.ToDouble(dr1["AVAIL"]),
                        dr2["DEPARTMENT_CODE"].ToStringTrim(),
                        dr2["DEPARTMENT_NAME"].ToStringTrim(),
                        dr2["SECTION_CODE"].ToStringTrim(),
                        dr2["SECTION_NAME"].ToStringTrim(),
                        dr2["HIRED_DATE"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDateTime(dr2["HIRED_DATE"]),
                        dr2["LEN_OF_SVS_YRS"] == DBNull.Value ? (object)DBNull.Value : Convert.ToDouble(dr2["LEN_OF_SVS_YRS"])
				    });
                }


            }
            // Added only after the whole loop succeeds, in the order EMPLOYEE, EMPENT, ENTEMP.
            // DataSet.Tables.Add throws if the DataSet already holds a table with the same name.
            dataSet.Tables.Add(dataTable3);
            dataSet.Tables.Add(dataTable2);
            dataSet.Tables.Add(dataTable1);
            
        }
        #endregion
    }
}
