/*
 * Builds the leave entitlement report: per-employee entitlement rows for a chosen month, flattened
 * with employee, department, section and service details. EMPENT rows are joined to EMP_LVTX
 * twice: once for the chosen period's balances and once for month 12 of the same year. The rows
 * are trimmed in memory by a category mapping, then related to an EMPLOYEE table loaded for the
 * filtered employees. The last step hands both tables to DataSetHelper.SelectJoinInto through
 * relation ENTEMP. Both tables must already be loaded under these names before the relation is
 * added.
 */
namespace Lorrerex.eSolution.eLeave.Report
{
    using FlexCel.Core;
    using FlexCel.Report;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Text.RegularExpressions;
    using Lorrerex.DataUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.eLeave.Adapter;

    [CReport("EntitleReport")]
    public class LeaveEntitleReport : IReport
    {
        public LeaveEntitleReport()
        {
        }

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string strPeriod = string.Empty;
            // An empty period month or year falls back to the logged-in session's month or year.
            // The pair is turned into the value matched against EMP_LVTX.[DESC].
            string strMon = ELeaveSession.QueryParameter.Period_Month == "" ? LoginSession.Month : ELeaveSession.QueryParameter.Period_Month;
            string strYear = ELeaveSession.QueryParameter.Period_Year == "" ? LoginSession.Year : ELeaveSession.QueryParameter.Period_Year;

            strPeriod = LeaveAdapter.GetMonthYearEmpLvtx(strMon, strYear);


            // CATMAPFIELD is whichever employee column eLeaveToken.CatMapField names. By default
            // it is the employee's CATEGORY_CODE.
            string strSort = "CATEGORY_CODE";
            if(eLeaveToken.CatMapField!="")
                strSort = eLeaveToken.CatMapField;

            string _strSQL = "SELECT LEVCODE.EMPCODE,LEVCODE.LEAVE_CODE,LEVCODE.[FULL],LEVCODE.BF,LEVCODE.[CURRENT],EMP_LVTX.TXENTITLE as AENTITLE,EMP_LVTX.TXTAKE as TAKEN,EMP_LVTX.TXBALANCE as BALANCE,EMP_LVTX.TXTOTAL as TOTAL,LVTX2.TXTOTAL,COALESCE(LEVCODE.AVAIL,0) AS AVAIL,CODE.[DESC] DESCRIPTION, CODE.CATEGORY_CODE, EMPLOYEE." + strSort + " AS CATMAPFIELD " +
                             " FROM EMPENT AS LEVCODE INNER JOIN EMP_LVTX ON LEVCODE.LEAVE_CODE = EMP_LVTX.LEAVE_CODE AND LEVCODE.EMPCODE = EMP_LVTX.EMPCODE " +
                             " AND EMP_LVTX.[DESC] = '" + Convert.ToString(strPeriod).Replace("'", "''") + "' INNER JOIN EMP_LVTX LVTX2 ON LEVCODE.LEAVE_CODE = LVTX2.LEAVE_CODE AND LEVCODE.EMPCODE = LVTX2.EMPCODE " +
                             " AND LVTX2.[YEAR] = EMP_LVTX.[YEAR] AND LVTX2.[MONTH]='12'  INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=LEVCODE.EMPCODE Left join code on LEVCODE.leave_code=code.code and CODE.CATEGORY = 'LEA' and (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " +
                             " WHERE LEVCODE.FIN_PERIOD = EMP_LVTX.YEAR  " + eLeaveToken.QueryParameter.ConditionByLeaveCode + eLeaveToken.QueryParameter.ConditionEmpFilter +
                             " AND (LVTX2.ENTITLE_DAY > 0 OR LVTX2.TXTOTAL > 0 OR LVTX2.TXENTITLE > 0 OR LVTX2.TXBALANCE > 0) " +
                             " order by LEVCODE.LEAVE_CODE ";
           

            dbConnect.OpenTable(_strSQL, "EMPENT", ref dataSet);
            foreach (DataRow row in dataSet.Tables["EMPENT"].Rows)
            {
                // A row is dropped when its leave code's CATEGORY_CODE list does not contain the
                // employee's CATMAPFIELD value. Rows with either value blank are always kept.
                if (!string.IsNullOrEmpty(row["CATEGORY_CODE"].ToString().Trim()) && !string.IsNullOrEmpty(row["CATMAPFIELD"].ToString().Trim()))
                {  
                    if (!Str.Contains(row["CATEGORY_CODE"].ToString().Trim(), row["CATMAPFIELD"].ToString().Trim(), ','))
                    {
                        row.Delete();
                    }   
                }
            }

            string strDescription1 = "DEPARTMENT_CODE";
            string strDescription2 = "SECTION_CODE";
            string strDescKey1 = "DEP";
            string strDescKey2 = "SEC";

            // Under the new-report setting, filter 1 replaces the department column and its code
            // category only when all three filter-1 settings are set. Filter 2 is considered only
            // after filter 1 has been applied.
            if (ELeaveSession.NewReport == "1")
            {
                if (ELeaveSession.RptFilter1 != "" && ELeaveSession.RptFilter1Key != "" && ELeaveSession.RptFilter1Des != "")
                {
                    strDescription1 = ELeaveSession.RptFilter1;
                    strDescKey1 = ELeaveSession.RptFilter1Key;

                    if (ELeaveSession.RptFilter2 != "" && ELeaveSession.RptFilter2Key != "" && ELeaveSession.RptFilter2Des != "")
                    {
                        strDescription2 = ELeaveSession.RptFilter2;
                        strDescKey2 = ELeaveSession.RptFilter2Key;
                    }
                }
            }
     
            string Period = "";
            string Provider = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            // The service-period condition is added only for the SQL connection type. Otherwise
            // every MASTER service row of the employee is joined.
            if (Provider == "SQL")
                Period = " and EMPSERV.PERIOD ='" + (strYear + strMon).Replace("'", "''") + "' ";
                            
            _strSQL = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE." + strDescription1 + " as DEPARTMENT_CODE,C1.[DESC] AS DEPARTMENT_NAME,EMPLOYEE." + strDescription2 + " AS SECTION_CODE,C2.[DESC] AS SECTION_NAME,EMPLOYEE.HIRED_DATE,EMPSERV.LEN_OF_SVS_YRS FROM EMPLOYEE" +
                      " LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.USERID = 'MASTER' " + Period +
                      " LEFT JOIN CODE C1 ON EMPLOYEE." + strDescription1 + "=C1.CODE AND C1.CATEGORY='" + strDescKey1 + "' " +
                       " LEFT JOIN CODE C2 ON EMPLOYEE." + strDescription2 + "=C2.CODE AND C2.CATEGORY='" + strDescKey2 + "'" +
                       " WHERE EMPLOYEE.EMP_NO IN (" + eLeaveToken.QueryParameter.Emp_Filter + ") ";

            // The requested sort column is used only if it looks like a single identifier. Any
            // other value sorts by employee name.
            if (eLeaveToken.QueryParameter.ReportSortBy != "" && Regex.IsMatch(eLeaveToken.QueryParameter.ReportSortBy, "^[A-Za-z_][A-Za-z0-9_]*$"))
                _strSQL += " ORDER BY EMPLOYEE." + eLeaveToken.QueryParameter.ReportSortBy;
            else
                _strSQL += " ORDER BY EMPLOYEE.EMP_NAME";


            dbConnect.OpenTable(_strSQL, "EMPLOYEE", ref dataSet);

            // By default this relation also creates a unique constraint on EMPLOYEE.EMP_NO and a
            // foreign key on EMPENT.EMPCODE. Duplicate employee rows, or an entitlement row with
            // no matching employee, can make Add throw.
            dataSet.Relations.Add("ENTEMP",
                            dataSet.Tables["EMPLOYEE"].Columns["EMP_NO"],
                            dataSet.Tables["EMPENT"].Columns["EMPCODE"]);

            DataSetHelper newDataSet = new DataSetHelper(ref dataSet);

            // The field list mixes EMPENT columns with ENTEMP-prefixed names, which refer through
            // the relation to the parent EMPLOYEE columns.
            newDataSet.SelectJoinInto("ENTEMP", dataSet.Tables["EMPENT"], "EMPCODE,LEAVE_CODE,FULL,BF,CURRENT,AENTITLE,TAKEN,BALANCE,AVAIL,TOTAL,TXTOTAL,DESCRIPTION,ENTEMP.EMP_NAME,ENTEMP.DEPARTMENT_CODE,ENTEMP.DEPARTMENT_NAME,ENTEMP.SECTION_CODE,ENTEMP.SECTION_NAME,ENTEMP.HIRED_DATE,ENTEMP.LEN_OF_SVS_YRS", "", "");
        }
    }
}
