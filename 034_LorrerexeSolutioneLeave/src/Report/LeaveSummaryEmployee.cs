/*
 * Builds the per-employee leave summary for one period. It runs three queries in order on
 * dbConnect: leave transactions for the chosen year, month and leave codes; the employees still
 * employed at the start of the login period; and the descriptions of the chosen leave codes. Each
 * query runs only if the one before it succeeded. On a failure it stops, copies dbConnect.ErrMsg
 * into ErrMsg and leaves dataSet unchanged. On success it fills the name, department and
 * description columns of each transaction row, sorts the rows by employee name and adds the result
 * to dataSet as LEAVETAKEN.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveSummaryEmployee")]
    public class LeaveSummaryEmployee : IReport
    {
        /// <summary>
        /// Holds the error text behind ErrMsg. It stays empty until one of the queries fails.
        /// </summary>
        public string sErrMsg = "";

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        public void Report(ref DataSet dataSet, ref Lorrerex.DbUtil.DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Period_Year and Period_Month are inserted as quoted literals. LeaveCode is placed
            // inside IN (...) as it stands, so it must already be a comma-separated list of quoted
            // codes. The inner joins drop any row that has no month-12 row or no EMPENT row for
            // the same year; FULL takes TXTOTAL from that month-12 row. AVAIL and CURRENT become 0
            // when they are null. The shared employee filter is rewritten to point at
            // EMP_LVTX.EMPCODE.
            StringBuilder sbQuery = new StringBuilder(
                "SELECT EMP_LVTX.EMPCODE ,EMP_LVTX.LEAVE_CODE, EMP_LVTX.TXBF ,EMP_LVTX.TXTOTAL ,EMP_LVTX.TXENTITLE ,EMP_LVTX.TXTAKE ,EMP_LVTX.TXBALANCE, EMP_LVTX_2.TXTOTAL as [FULL], COALESCE(EMPENT.AVAIL,0) AS [AVAIL],COALESCE(EMPENT.[CURRENT],0) AS [CURRENT] " +
                "FROM EMP_LVTX " +
                "inner join EMP_LVTX EMP_LVTX_2 on EMP_LVTX_2.Month='12' and EMP_LVTX_2.LEAVE_CODE=EMP_LVTX.LEAVE_CODE AND EMP_LVTX_2.Year = '" + eLeaveToken.QueryParameter.Period_Year + "' and EMP_LVTX_2.EMPCODE=EMP_LVTX.EMPCODE " +
                "INNER JOIN EMPENT ON EMPENT.EMPCODE=EMP_LVTX.EMPCODE AND EMPENT.FIN_PERIOD='" + eLeaveToken.QueryParameter.Period_Year + "' AND EMPENT.LEAVE_CODE=EMP_LVTX.LEAVE_CODE " +
                "WHERE EMP_LVTX.YEAR='" + eLeaveToken.QueryParameter.Period_Year + "' AND EMP_LVTX.MONTH='" + eLeaveToken.QueryParameter.Period_Month + "' AND EMP_LVTX.LEAVE_CODE IN (" + eLeaveToken.QueryParameter.LeaveCode + ") " +
                ELeaveSession.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMP_LVTX.EMPCODE") + "");
            bool success;
            success = dbConnect.OpenTable(sbQuery.ToString(), false, "LEAVETAKEN");
            if (!success)
            {
                ErrMsg = dbConnect.ErrMsg;
            }
            else
            {
                DataTable ltable = dbConnect.dbDataSet.Tables["LEAVETAKEN"];
                // These columns start as DBNull. A row with no matching employee keeps null name
                // and department values.
                ltable.Columns.Add("Emp_Name");
                ltable.Columns.Add("DEPARTMENT_CODE");
                ltable.Columns.Add("DEPARTMENT_NAME");
                ltable.Columns.Add("DESCRIPTION");
                sbQuery = new StringBuilder(@"SELECT EMP_NO,EMP_NAME,DEPARTMENT_CODE, CODE.[DESC] FROM EMPLOYEE ");
                sbQuery.Append(" INNER JOIN CODE ON CODE.CODE=EMPLOYEE.DEPARTMENT_CODE AND CODE.CATEGORY='DEP' ");
                sbQuery.Append(" where ");
                // LoginPeriod must have at least six characters. The first four are read as the
                // year and the next two as the month, giving the first day of that month.
                // Employees with no termination date, or terminated on or after that day, are
                // kept.
                sbQuery.Append(" (TERMINATION_DATE is null or TERMINATION_DATE >= '" + eLeaveToken.QueryParameter.LoginPeriod.Substring(0, 4) + "-" + eLeaveToken.QueryParameter.LoginPeriod.Substring(4, 2) + "-01') ");
                // The same employee filter is pointed at EMPLOYEE.EMP_NO, so this query and the
                // transaction query select the same employees.
                sbQuery.Append(ELeaveSession.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMPLOYEE.EMP_NO") + "");
                success = dbConnect.OpenTable(sbQuery.ToString(), false, "EMPLOYEE");
                if (!success)
                {
                    ErrMsg = dbConnect.ErrMsg;
                }
                else
                {
                    DataTable etable = dbConnect.dbDataSet.Tables["EMPLOYEE"];

                    sbQuery = new StringBuilder(@"SELECT CODE, [DESC] FROM CODE ");
                    sbQuery.Append(" where CATEGORY='LEA' AND ");
                    // The same LeaveCode list limits the descriptions to the requested codes.
                    sbQuery.Append(" CODE IN(" + eLeaveToken.QueryParameter.LeaveCode + ") ");
                    success = dbConnect.OpenTable(sbQuery.ToString(), false, "CODE");
                    if (!success)
                    {
                        ErrMsg = dbConnect.ErrMsg;
                    }
                    else
                    {
                        DataTable ctable = dbConnect.dbDataSet.Tables["CODE"];
                        foreach (DataRow dr in ltable.Rows)
                        {
                            // Both sides are trimmed before comparing, so padding in the codes
                            // does not block a match. Only the first matching employee is used.
                            var erows = etable.AsEnumerable().Where(a => a["EMP_NO"].ToTrim() == dr["EMPCODE"].ToTrim()).ToList();
                            // CopyToDataTable throws on an empty sequence. Clone instead gives an
                            // empty table with the same columns, so the check below skips the row.
                            DataTable etable2 = erows.Count > 0 ? erows.CopyToDataTable() : etable.Clone();
                            if (etable2.Rows.Count > 0)
                            {
                                dr["Emp_Name"] = etable2.Rows[0]["Emp_Name"].ToTrim();
                                dr["DEPARTMENT_CODE"] = etable2.Rows[0]["DEPARTMENT_CODE"].ToTrim();
                                dr["DEPARTMENT_NAME"] = etable2.Rows[0]["DESC"].ToTrim();
                            }

                            // The leave code is matched on trimmed values. The DESC of the first
                            // matching CODE row becomes the row's DESCRIPTION.
                            DataTable ctable2 = ctable.AsEnumerable().Where(a => a["CODE"].ToTrim() == dr["LEAVE_CODE"].ToTrim()).CopyToDataTable();

                            dr["DESCRIPTION"] = ctable2.Rows[0]["DESC"].ToTrim();
                        }

                        // ToTable makes a new sorted table that can be added to the caller's
                        // dataSet. A DataTable can belong to only one DataSet, and ltable still
                        // belongs to dbConnect's dataset.
                        DataView dv = ltable.DefaultView;
                        dv.Sort = "Emp_Name";
                        DataTable sortedDT = dv.ToTable();
                        sortedDT.TableName = "LEAVETAKEN";
                        dataSet.Tables.Add(sortedDT);
                    }
                }
            }

        }
    }
}
