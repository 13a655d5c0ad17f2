/*
 * Builds the man-hour report as a data set with one table, "DATA". It first loads code
 * descriptions, projects, work orders and timesheets for the report's date range. It then fetches
 * job-sheet rows filtered by the report parameters and the caller's role. Each job-sheet row is
 * enriched in place with looked-up descriptions, the matching timesheet's clock times and
 * workgroup, a man-power ratio, a status text and a running serial number. The finished table goes
 * through the inherited Trim before it is returned.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.JobSheet.Base.Reports;
using Lorrerex.Solution.JobSheet.AlviVio.Handlers;
using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using ReportParam = Lorrerex.Solution.JobSheet.Base.Reports.ReportParam;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;
using JobSheetHandler = Lorrerex.Solution.JobSheet.AlviVio.Handlers.JobSheetHandler;
using JobSheetParam = Lorrerex.Solution.JobSheet.AlviVio.Params.JobSheetParam;

namespace Lorrerex.Solution.JobSheet.AlviVio.Reports;

[Report("ManHour")]
public class ManHour : ReportItem
{
    /// <summary>
    /// Switches on the project number, status, SAP status and date range filters on the control
    /// that the base class builds. The cast assumes the base returns a ReportControl.
    /// </summary>
    public override IControl GetControls<T>()
    {
        var token = (AlviVio.Tokens.JobSheetToken)Token;
        var control = (ReportControl)base.GetControls<T>();
        control.ProjectNos = true;
        control.Statuses = true;
        control.SapStatuses = true;
        control.DateRange = true;

        return control;
    }

    public override DataSet LoadData(IParam iparam)
    {
        var ds = new DataSet();
        var param = (ReportParam)iparam;
        var token = (AlviVio.Tokens.JobSheetToken)Token;

        var empParam = new Base.Params.EmpParam { Field = Shared.Params.EmpParam.Fields.Basic };
        var empHandler = new Base.Handlers.EmpHandler(CredentialToken);
        var empDt = empHandler.Get(empParam);

        // Only these six code categories are loaded, and each is matched against one code column
        // of a job-sheet row below; a code outside them leaves its description column empty.
        var codeParam = new CodeParam { Field = CodeParam.Fields.Basic, Query = { InCategory = new() { "COM", "DIV", "DEP", "SEC", "CST", "CAT" } } };
        var codeHandler = new Base.Handlers.CodeHandler(CredentialToken);
        var codeEnumerable = codeHandler.GetEntities(codeParam);

        var projectParam = new ProjectParam();
        var projectHandler = new ProjectHandler(CredentialToken);
        var projectDt = projectHandler.Get(projectParam);

        var workOrderParam = new WorkOrderParam();
        var workOrderHandler = new WorkOrderHandler(CredentialToken);
        var workOrderDt = workOrderHandler.Get(workOrderParam);

        var timeSheetHandler = new TimeSheetHandler(CredentialToken);
        // Timesheets are limited only by date and module here, not by employee, so the per-row
        // lookup below narrows them by EMP_NO and DATE.
        var timeSheetParam = new TimeSheetParam
        {
            Query = { GreaterEqualDate = param.StartDate, LesserEqualDate = param.EndDate },
            Base = { Module = CredentialToken.Module }
        };
        var timeSheetDt = timeSheetHandler.Get(timeSheetParam);

        var handler = new JobSheetHandler(CredentialToken);
        var jobSheetParam = new JobSheetParam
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
            },
            OrderBy = JobSheetParam.OrderBys.EmpNo_Date
        };
        // COMPANY_CODE is selected under the alias COMPANY, which is the value the project and
        // work-order lookups match on.
        jobSheetParam.Column.CustomField = "STATUS,EMP_NO,DATE,WDAY,COMPANY_CODE as COMPANY,PROJECT_NO,WBS_NO,ACTIVITY_NO,WORK_ORDER_NO,NETWORK_NO,WALKTHROUGH,TIMEIN,TIMEOUT,LV,PH,REMARK,WK_HRS,NM_HRS,_OT1,_OT2,_OT3,_OT4,_OT5,TOTAL_HRS,TOTAL_OT,APPROVED_BY,APPROVED_DATE,SUBMITTED_BY,SUBMITTED_DATE,STAGE,DISABLED,SAP_POSTED_DATE,SAP_DOC_DATE,SAP_RECEIVED_DATE,SAP_STATUS,SAP_DOC_NO,SAP_PROCESSED_DATE,SAP_MESSAGE";
        jobSheetParam.Field = JobSheetParam.Fields.Custom;
        // A comma-separated employee list becomes an IN filter, so "E01,E02" gives ["E01", "E02"];
        // entries are not trimmed, and an empty value adds no employee filter.
        if (!string.IsNullOrEmpty(param.EmpNo)) jobSheetParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();

        jobSheetParam.Emp = new EmpItem { MapFieldGrouping = param.MapFieldGrouping };

        // The role's query code and profile code for "jobsheet" restrict GetByRole to the rows
        // that role may see; the query is turned into an expression with the alias "E".
        var subQuery = Token.Role.GetRoleQueryCode(CredentialToken.Role, "jobsheet");
        var code = Token.Role.GetRoleProfileCode(CredentialToken.Role, "jobsheet");
        jobSheetParam.Base.Code = code;
        jobSheetParam.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(subQuery, "E");

        // A status of two or more characters is split into a status letter and a stage number, so
        // "P1" queries Status "P" with Stage 1; a one-character status keeps the value set in the
        // initializer.
        if (param.Status != null && param.Status.Length > 1)
        {
            jobSheetParam.Query.Status = param.Status[0].ToString();
            jobSheetParam.Query.Stage = param.Status[1].ToInt();
        }

        var dt = handler.GetByRole(jobSheetParam);

        // DataColumnCollection.Add(name) creates string columns, so SERIAL_NO and MAN_POWER hold
        // the text form of their numbers.
        dt.Columns.Add("SERIAL_NO");
        dt.Columns.Add("STATUS_TEXT");
        dt.Columns.Add("WORKGROUP");
        dt.Columns.Add("COMPANY_DESC");
        dt.Columns.Add("DIVISION_DESC");
        dt.Columns.Add("DEPARTMENT_DESC");
        dt.Columns.Add("SECTION_DESC");
        dt.Columns.Add("COST_CENTRE_DESC");
        dt.Columns.Add("CATEGORY_DESC");
        dt.Columns.Add("OTIMEIN");
        dt.Columns.Add("OTIMEOUT");
        dt.Columns.Add("PROJECT_DESC");
        dt.Columns.Add("WBS_DESC");
        dt.Columns.Add("ACTIVITY_DESC");
        dt.Columns.Add("WORK_ORDER_DESC");
        dt.Columns.Add("MAN_POWER");

        string empNo = string.Empty;
        DateTime? date = DateTime.MinValue;
        int serialNo = 1;
        string status = string.Empty;
        string stage = string.Empty;
        // Each row runs inside a try with an empty catch: an exception stops work on that row
        // only. Columns not yet filled stay empty, serialNo is not incremented, and the next row
        // receives the same serial number.
        foreach (DataRow row in dt.Rows)
        {
            try
            {
                empNo = row["EMP_NO"].ToTrim();
                status = row["STATUS"].ToTrim();
                stage = row["STAGE"].ToTrim();
                date = row["DATE"].ToDate();
                var companyCode = row["COMPANY_CODE"].ToTrim();
                var divisionCode = row["DIVISION_CODE"].ToTrim();
                var departmentCode = row["DEPARTMENT_CODE"].ToTrim();
                var sectionCode = row["SECTION_CODE"].ToTrim();
                var costCentreCode = row["COST_CENTRE_CODE"].ToTrim();
                var categoryCode = row["CATEGORY_CODE"].ToTrim();
                var company = row["COMPANY"].ToTrim();
                var projectNo = row["PROJECT_NO"].ToTrim();
                var wbsNo = row["WBS_NO"].ToTrim();
                var activityNo = row["ACTIVITY_NO"].ToTrim();
                var workOrderNo = row["WORK_ORDER_NO"].ToTrim();
                var nmHrs = row["NM_HRS"].ToDouble();
                var overtime1 = row["_OT1"].ToDouble();
                var overtime2 = row["_OT2"].ToDouble();
                var overtime3 = row["_OT3"].ToDouble();
                var overtime4 = row["_OT4"].ToDouble();
                var overtime5 = row["_OT5"].ToDouble();
                double manDay = 0;

                // Each description is found by scanning the loaded codes for the category and the
                // row's code. The first match wins, and with no match the column stays DBNull.
                var companies = codeEnumerable.Where(c => c.Category == "COM" && c.Code == companyCode);
                if (companies.Any()) row["COMPANY_DESC"] = companies.First().Description;

                var divisions = codeEnumerable.Where(c => c.Category == "DIV" && c.Code == divisionCode);
                if (divisions.Any()) row["DIVISION_DESC"] = divisions.First().Description;

                var departments = codeEnumerable.Where(c => c.Category == "DEP" && c.Code == departmentCode);
                if (departments.Any()) row["DEPARTMENT_DESC"] = departments.First().Description;

                var sections = codeEnumerable.Where(c => c.Category == "SEC" && c.Code == sectionCode);
                if (sections.Any()) row["SECTION_DESC"] = sections.First().Description;

                var costCentres = codeEnumerable.Where(c => c.Category == "CST" && c.Code == costCentreCode);
                if (costCentres.Any()) row["COST_CENTRE_DESC"] = costCentres.First().Description;

                var categories = codeEnumerable.Where(c => c.Category == "CAT" && c.Code == categoryCode);
                if (categories.Any()) row["CATEGORY_DESC"] = categories.First().Description;

                // The project description matches on company and project. The WBS lookup also
                // matches WBS_NO, and the activity lookup also matches ACTIVITY_NO, so each level
                // needs every key above it to match.
                var projects = projectDt.AsEnumerable().Where(p => p["COMPANY_CODE"].ToTrim() == company && p["PROJECT_NO"].ToTrim() == projectNo);
                if (projects.Any()) row["PROJECT_DESC"] = projects.First()["PROJECT_DESC"].ToTrim();

                var wbss = projectDt.AsEnumerable().Where(p => p["COMPANY_CODE"].ToTrim() == company && p["PROJECT_NO"].ToTrim() == projectNo && p["WBS_NO"].ToTrim() == wbsNo);
                if (wbss.Any()) row["WBS_DESC"] = wbss.First()["WBS_DESC"].ToTrim();

                var activities = projectDt.AsEnumerable().Where(p => p["COMPANY_CODE"].ToTrim() == company && p["PROJECT_NO"].ToTrim() == projectNo && p["WBS_NO"].ToTrim() == wbsNo && p["ACTIVITY_NO"].ToTrim() == activityNo);
                if (activities.Any()) row["ACTIVITY_DESC"] = activities.First()["ACTIVITY_DESC"].ToTrim();

                // Work orders are matched by company and work-order number only, independent of
                // the project.
                var workOrders = workOrderDt.AsEnumerable().Where(p => p["COMPANY_CODE"].ToTrim() == company && p["WORK_ORDER_NO"].ToTrim() == workOrderNo);
                if (workOrders.Any()) row["WORK_ORDER_DESC"] = workOrders.First()["WORK_ORDER_DESC"].ToTrim();

                // Finds the timesheet rows for the same employee and day as this job-sheet row.
                // Only the first match feeds the columns below.
                EnumerableRowCollection<DataRow> timeSheets = timeSheetDt.AsEnumerable().Where(t => t.Field<string>("EMP_NO").ToTrim() == empNo && t.Field<DateTime>("DATE") == date);

                if (timeSheets.Any())
                {
                    row["WORKGROUP"] = timeSheets.ElementAt(0)["WORKGROUP"].ToTrim();
                    // The clock-in value is the timesheet date at midnight plus the TIMEIN time of
                    // day; with TIMEIN 08:30 the result is "dd/MM/yyyy 08:30:00". An empty or
                    // DBNull TIMEIN converts to an empty string, so the column is skipped.
                    if (!string.IsNullOrEmpty(timeSheets.ElementAt(0)["TIMEIN"].ToString())) row["OTIMEIN"] = timeSheets.ElementAt(0)["DATE"].ToDateTime().Add(timeSheets.ElementAt(0)["TIMEIN"].ToTime()).ToString("dd/MM/yyyy HH:mm:ss");
                    if (!string.IsNullOrEmpty(timeSheets.ElementAt(0)["TIMEOUT"].ToString())) row["OTIMEOUT"] = timeSheets.ElementAt(0)["DATE"].ToDateTime().Add(timeSheets.ElementAt(0)["TIMEOUT"].ToTime()).ToString("dd/MM/yyyy HH:mm:ss");
                    // manDay is the timesheet's total hours for the day: normal hours plus
                    // OT1–OT3. OT4 and OT5 are added only when the timesheet table has those
                    // columns.
                    manDay += timeSheets.ElementAt(0)["NM_HRS"].ToDouble() + timeSheets.ElementAt(0)["_OT1"].ToDouble() + timeSheets.ElementAt(0)["_OT2"].ToDouble() + timeSheets.ElementAt(0)["_OT3"].ToDouble();
                    if (timeSheetDt.Columns.Contains("_OT4")) manDay += timeSheets.ElementAt(0)["_OT4"].ToDouble();
                    if (timeSheetDt.Columns.Contains("_OT5")) manDay += timeSheets.ElementAt(0)["_OT5"].ToDouble();
                }

                // MAN_POWER is the share of the day's timesheet hours booked to this job-sheet
                // row. For example, 4 job hours against an 8-hour timesheet gives 0.5. When either
                // side is 0, no division is done and the column stays empty.
                var totalHrs = nmHrs + overtime1 + overtime2 + overtime3 + overtime4 + overtime5;
                if (totalHrs > 0 && manDay > 0) row["MAN_POWER"] = Math.Round(totalHrs / manDay, 2);

                // The status code is translated through the approval status text resource. A
                // pending "P" row at stage "1" is then relabelled "Recommended".
                if (!string.IsNullOrEmpty(status)) row["STATUS_TEXT"] = Shared.Resource.ApprovalStatusText[status];
                if (status == "P" && stage == "1") row["STATUS_TEXT"] = "Recommended";

                row["SERIAL_NO"] = serialNo;
                // Pending rows have their APPROVED_DATE cleared, so the report shows no approval
                // date for them.
                if (status == "P") row["APPROVED_DATE"] = DBNull.Value;
                serialNo++;
            }
            catch (Exception) { }
        }

        // The enriched table is named "DATA" and added to the data set as a copy.
        dt.TableName = "DATA";
        ds.Tables.Add(dt.Copy());

        var result = Trim(ds);
        return result;
    }
}
