/*
 * Builds the LeaveBlockTable listing, one row per employee still employed at the login period,
 * showing annual leave entitlement and whether a block of leave was taken. The employee query runs
 * into the connection's own data set. For each employee, LeaveAdapter then supplies the
 * entitlement figures, the annual year's effective start and end, and the block leave found
 * between them. One adapter and one LeaveClass instance serve all employees of a run. If the
 * employee query fails, its message is kept in ErrMsg and no table is added.
 */
using System;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Misc = Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveBlock")]
    public class LeaveBlock : IReport
    {
        /// <summary>
        /// Holds the connection's message after a failed employee query; ErrMsg exposes it to
        /// callers.
        /// </summary>
        protected string sErrMsg;
        LeaveAdapter adpLeave = new LeaveAdapter();
        LeaveClass objLeaveClass = new LeaveClass();
        public LeaveBlock()
        { }
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }
        #region  IReport Members

        public void Report(ref System.Data.DataSet dataSet, ref Lorrerex.DbUtil.DbConnect DbConn, ELeaveToken eLeaveToken)
        {
            this.GenerateData(ref dataSet, ref DbConn, eLeaveToken);
        }
        #endregion


        public void GenerateData(ref System.Data.DataSet dataSet, ref Lorrerex.DbUtil.DbConnect DbConn, ELeaveToken eLeaveToken)
        {
            // Every column is a string, so figures and dates are stored as the text the adapter
            // calls return.
            System.Data.DataTable dtTable = new System.Data.DataTable();
            dtTable.Columns.Add("Emp_No", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Emp_Name", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Hired_Date", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Department_Code", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Entitlement", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Adjustment", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Total_Entitlement", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Taken_Required", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Taken", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Start_Date", System.Type.GetType("System.String"));
            dtTable.Columns.Add("End_Date", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Total_Day", System.Type.GetType("System.String"));
            dtTable.Columns.Add("Leave_Type", System.Type.GetType("System.String"));

            // BlockLvEntField names a column that is selected here, read back by that same name
            // for each row, and shown as Taken_Required.
            string strSQL = "select EMPLOYEE.EMP_NO,EMP_NAME,DEPARTMENT_CODE,HIRED_DATE," + ELeaveSession.BlockLvEntField + " from EMPLOYEE, EMPMISC";
            strSQL += " where EMPLOYEE.EMP_NO is not null and EMPLOYEE.EMP_NO = EMPMISC.EMP_NO";
            // The first four characters of LoginPeriod are read as the year and the next two as
            // the month. Only employees not terminated before the first day of that month are
            // kept. A LoginPeriod shorter than six characters makes Substring throw.
            strSQL = strSQL + " and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + SqlText(eLeaveToken.QueryParameter.LoginPeriod.Substring(0, 4))
                + "-" + SqlText(eLeaveToken.QueryParameter.LoginPeriod.Substring(4, 2)) + "-01')";
            // This query has no LEVCODE alias, so the shared employee filter is rewritten to test
            // EMPLOYEE.EMP_NO.
            if (!string.IsNullOrEmpty(eLeaveToken.QueryParameter.ConditionEmpFilter)) strSQL += eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMPLOYEE.EMP_NO");
            if (!string.IsNullOrEmpty(eLeaveToken.QueryParameter.ConditionByEmpName)) strSQL += eLeaveToken.QueryParameter.ConditionByEmpName;
            strSQL = strSQL + " order by DEPARTMENT_CODE,EMP_NAME";

            // The results go into DbConn.dbDataSet, not the caller's data set, which only receives
            // the built table.
            bool chk = DbConn.OpenTable(strSQL, false, "EMPLOYEE");
            if (!chk) ErrMsg = DbConn.ErrMsg;
            else
            {
                System.Data.DataTable dtEmp = DbConn.dbDataSet.Tables["EMPLOYEE"];
                if (dtEmp != null)
                {
                    foreach (System.Data.DataRow dr in dtEmp.Rows)
                    {
                        string EmployeeNo = dr["EMP_NO"].ToString().Trim();
                        string EmployeeBlockLeaveFilter = dr[ELeaveSession.BlockLvEntField].ToString().Trim();
                        string fy, fm, effectstart, effectend;
                        fy = fm = effectstart = effectend = string.Empty;
                        // Rows with a blank employee number are skipped before any adapter call.
                        if (string.IsNullOrEmpty(EmployeeNo)) continue;
                        // Item1, Item3 and Item6 of this tuple fill Entitlement, Total_Entitlement
                        // and Adjustment.
                        Tuple<string, string, string, string, string, string> empEntitle1 = adpLeave.GetEmpEntitleANNU(ref DbConn, EmployeeNo, eLeaveToken.QueryParameter.Year_);
                        // The effective date is the first day of the login month in the query
                        // year, formatted day first; both values must be numeric or
                        // Convert.ToInt32 throws.
                        string effetdate = new DateTime(Convert.ToInt32(eLeaveToken.QueryParameter.Year_), Convert.ToInt32(Lorrerex.WebUtil.LoginSession.Month), 01).ToString("dd/MM/yyyy");
                        // The out values are reset to empty above for each employee, and
                        // effectstart and effectend then bound the block leave search on the next
                        // line.
                        bool ok1 = adpLeave.GetAnnYearMonth(ref DbConn, "ANNU", effetdate, out fy, out fm, out effectstart, out effectend, objLeaveClass);
                        Tuple<string, string, string, string, string> blockLeave = adpLeave.GetBlockLeave(ref DbConn, EmployeeNo, effectstart, effectend, EmployeeBlockLeaveFilter, ELeaveSession.BlockLvFilter, objLeaveClass);
                        System.Data.DataRow dr_new = dtTable.NewRow();
                        dr_new["Emp_No"] = dr["EMP_NO"].ToString().Trim();
                        dr_new["Emp_Name"] = dr["EMP_NAME"].ToString().Trim();
                        dr_new["Hired_Date"] = Lorrerex.DataUtil.DateUtil.GetDateStr(dr["HIRED_DATE"].ToString().Trim());
                        dr_new["Department_Code"] = dr["DEPARTMENT_CODE"].ToString().Trim();
                        dr_new["Total_Entitlement"] = empEntitle1.Item3;
                        dr_new["Entitlement"] = empEntitle1.Item1;
                        dr_new["Adjustment"] = empEntitle1.Item6;
                        dr_new["Start_Date"] = blockLeave.Item2;
                        dr_new["End_Date"] = blockLeave.Item3;
                        dr_new["Total_Day"] = blockLeave.Item4;
                        dr_new["Leave_Type"] = blockLeave.Item5;
                        dr_new["Taken_Required"] = EmployeeBlockLeaveFilter;
                        // Taken is "Y" only when the block leave lookup returns a non-empty first
                        // item; otherwise it stays empty.
                        dr_new["Taken"] = (!string.IsNullOrEmpty(blockLeave.Item1)) ? "Y" : "";

                        dtTable.Rows.Add(dr_new);
                    }
                }

                // The table is still named and added when dtEmp is null, giving an empty listing.
                dtTable.TableName = "LeaveBlockTable";
                dataSet.Tables.Add(dtTable);
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal; null becomes an empty
        /// literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
