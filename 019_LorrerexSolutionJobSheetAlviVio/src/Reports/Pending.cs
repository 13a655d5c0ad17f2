/*
 * Builds the Pending report, a per-department count of pending job sheets for each day of the
 * month with head-of-department and headcount columns. LoadData first loads employees, level-1
 * approvals and department codes, then fetches pending job sheets filtered by the report
 * parameters and the caller's role. Each fetched row is folded into its department's DATA row,
 * which is created the first time that department is seen. Afterwards, active employees, totals
 * and serial numbers are filled in, and the table is copied into a DataSet that goes through Trim.
 */
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;
using Lorrerex.Misc;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.JobSheet.Base.Reports;
using Lorrerex.Solution.JobSheet.Base.Params;
using Lorrerex.Solution.JobSheet.Base.Handlers;
using SHARED = Lorrerex.Solution.Shared.Params;
using SHARED_HANDLER = Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.JobSheet.AlviVio.Handlers;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.JobSheet.AlviVio.Reports
{
    [Report("Pending")]
    public class Pending : ReportItem
    {
        /// <summary>
        /// Starts from the base report controls and switches on the project, status, SAP status and
        /// date range filters for this report.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var token = (JobSheetToken)this.Token;
            var control = (ReportControl)base.GetControls<T>();
            control.ProjectNos = true;
            control.Statuses = true;
            control.SapStatuses = true;
            control.DateRange = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var dataSet = new DataSet();
            var param = (ReportParam)iparam;
            var token = (JobSheetToken)this.Token;

            // Employees are read up front so that, after the main loop, each one whose department
            // matches a DATA row adds one to that row's ACTIVE_EMP.
            EmpParam empParam = new EmpParam() { Field = SHARED.EmpParam.Fields.Custom };
            EmpHandler empHandler = new EmpHandler(CredentialToken);
            DataTable dataEmps = empHandler.Get(empParam);

            var approvalParam = new SHARED.ApprovalParam();
            // Level-1 approval rows supply SUP_NO, which becomes a department's HOD when its DATA
            // row is created.
            approvalParam.Query.Level = 1;
            SHARED_HANDLER.ApprovalHandler approvalHandler = new SHARED_HANDLER.ApprovalHandler(CredentialToken);
            DataTable dataApprovals = approvalHandler.Get(approvalParam);

            var deptParam = new SHARED.CodeParam() { Field = SHARED.CodeParam.Fields.Custom };
            // Department codes supply DEPARTMENT_DESC; a department with no matching code leaves
            // that column unset.
            deptParam.Query.Category = "DEP";
            SHARED_HANDLER.CodeHandler deptHandler = new CodeHandler(CredentialToken);
            IEnumerable<CodeEntity> deptEntities = deptHandler.GetEntities(deptParam);

            JobSheetHandler handler = new JobSheetHandler(CredentialToken);

            var headParam = new JobSheetParam()
            {
                Query =
                {
                    GreaterEqualDate = param.StartDate,
                    LesserEqualDate = param.EndDate,
                    Status = param.Status,
                    SAPStatus = param.SAPStatus,
                    ProjectNo = param.ProjectNo,
                    WorkOrderNo = param.WorkOrderNo
                },
                Base =
                {
                    Module = CredentialToken.Module,
                    FlowType = CredentialToken.Module.ToLower()
                }
            };

            // A comma-separated list such as "E1,E2" becomes InEmpNo ["E1", "E2"], with entries
            // left untrimmed.
            if (!string.IsNullOrEmpty(param.EmpNo))
                headParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();


            headParam.Emp = new EmpItem() { MapFieldGrouping = param.MapFieldGrouping };

            // Overrides the status copied from param.Status above, so only rows with status "P"
            // are fetched.
            headParam.Query.Status = "P";
            //Role
            var roleQueryCode = token.Role.GetRoleQueryCode(CredentialToken.Role, "jobsheet");
            var roleProfileCode = token.Role.GetRoleProfileCode(CredentialToken.Role, "jobsheet");
            headParam.Base.Code = roleProfileCode;
            // The caller's role for the jobsheet module selects a profile code and a sub-query
            // expression, and both are passed to GetByRole along with the filters.
            headParam.Base.SubQuery = new Lorrerex.Solution.Shared.Managers.QueryManager(CredentialToken).GetExpression(roleQueryCode, "E");

            DataTable dataHeads = handler.GetByRole(headParam);
            DataTable dataHeadTable = new DataTable() { TableName = "DATA" };

            dataHeadTable.Columns.Add("SERIAL_NO");
            dataHeadTable.Columns.Add("DEPARTMENT");
            dataHeadTable.Columns.Add("DEPARTMENT_DESC");
            dataHeadTable.Columns.Add("HOD");
            dataHeadTable.Columns.Add("HOD_NAME");
            dataHeadTable.Columns.Add("TOTAL_PENDING");
            dataHeadTable.Columns.Add("ACTIVE_EMP");

            // Each day of the month gets two columns: DAY counts distinct employee-days and D
            // counts every pending row. Only the day number picks the column, so the 5th of
            // different months in the range both land in DAY5 and D5.
            for (int index = 1; index <= 31; index++)
            {
                dataHeadTable.Columns.Add($"DAY{index}");
                dataHeadTable.Columns.Add($"D{index}");
            }


            List<string> countedEmpNos = new List<string>();
            foreach (DataRow dataRow in dataHeads.Rows)
            {
                string empNo = dataRow["EMP_NO"].ToTrim();

                var headDate = dataRow["DATE"].ToDate();
                // Keys of the form EMPNO_yyyyMMdd identify one employee on one date, so repeated
                // rows for that key add to D but not to DAY.
                var headKey = dataRow["EMP_NO"].ToTrim() + "_" + dataRow["DATE"].ToDateTime().ToString("yyyyMMdd");

                var isAdded = false;
                foreach (DataRow dataHeadRow in dataHeadTable.Rows)
                {
                    if (dataRow["DEPARTMENT_CODE"].ToTrim() == dataHeadRow["DEPARTMENT"].ToTrim())
                    {
                        // Example: an employee with two pending rows on the 5th sets DAY5 = 1 and
                        // D5 = 1 on the first row and only raises D5 to 2 on the second.
                        if (!countedEmpNos.Contains(headKey))
                            dataHeadRow[$"DAY{headDate.Value.Day}"] = dataHeadRow[$"DAY{headDate.Value.Day}"].ToInt() + 1;

                        dataHeadRow[$"D{headDate.Value.Day}"] = dataHeadRow[$"D{headDate.Value.Day}"].ToInt() + 1;

                        isAdded = true;
                        break;
                    }
                }
                // The first row seen for a department creates its DATA row with every day column
                // zeroed, so later ToInt increments start from 0.
                if (!isAdded)
                {
                    var dataHeadRow = dataHeadTable.NewRow();
                    dataHeadRow["ACTIVE_EMP"] = 0;

                    var department = dataRow["DEPARTMENT_CODE"].ToTrim();
                    dataHeadRow["DEPARTMENT"] = department;

                    IEnumerable<CodeEntity> codeEntities = deptEntities.Where(c => c.Code == department);
                    if (codeEntities.Any())
                        dataHeadRow["DEPARTMENT_DESC"] = codeEntities.First().Description;

                    for (int index = 1; index <= 31; index++)
                    {
                        dataHeadRow[$"DAY{index}"] = 0;
                        dataHeadRow[$"D{index}"] = 0;
                    }

                    var dataView = dataApprovals.AsDataView();
                    // Single quotes in the employee number are doubled to keep the RowFilter
                    // expression valid, and the first matching approval gives the HOD for the
                    // employee who created the row.
                    dataView.RowFilter = "EMP_NO='" + (empNo ?? string.Empty).Replace("'", "''") + "'";
                    if (dataView.Count > 0)
                    {
                        var hodNo = dataView[0]["SUP_NO"].ToTrim();
                        dataHeadRow["HOD"] = hodNo;
                        dataHeadRow["HOD_NAME"] = base.Emp[hodNo].EmpName;
                    }

                    dataHeadRow[$"DAY{headDate.Value.Day}"] = 1;
                    dataHeadRow[$"D{headDate.Value.Day}"] = 1;
                    dataHeadTable.Rows.Add(dataHeadRow);
                }

                // The key is recorded only after the department update, so the first row for a key
                // raises DAY and later rows for it do not.
                if (!countedEmpNos.Contains(headKey))
                    countedEmpNos.Add(headKey);
            }

            // Only departments that already have pending rows get a headcount; employees of other
            // departments are skipped.
            foreach (DataRow dataEmpRow in dataEmps.Rows)
            {
                foreach (DataRow dataheadRow in dataHeadTable.Rows)
                {
                    if (dataEmpRow["DEPARTMENT_CODE"].ToTrim() == dataheadRow["DEPARTMENT"].ToTrim())
                    {
                        dataheadRow["ACTIVE_EMP"] = dataheadRow["ACTIVE_EMP"].ToInt() + 1;
                    }
                }
            }

            var count = 1;
            // TOTAL_PENDING sums the D columns, so it counts every pending row rather than
            // distinct employee-days, and SERIAL_NO numbers the rows from 1 in creation order.
            foreach (DataRow dataHeadRow in dataHeadTable.Rows)
            {
                var allCount = 0;
                for (int day = 1; day <= 31; day++)
                {
                    allCount += dataHeadRow[$"D{day}"].ToInt();
                }

                dataHeadRow["TOTAL_PENDING"] = allCount;
                dataHeadRow["SERIAL_NO"] = count;

                count++;
            }
            //Bind Dataset
            dataSet.Tables.Add(dataHeadTable.Copy());

            var trimmedDataSet = this.Trim(dataSet);
            return trimmedDataSet;
        }
    }
}
