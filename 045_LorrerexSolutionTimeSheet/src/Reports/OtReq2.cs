/*
 * Builds the data for the OtReq2 report. It fetches rows for the chosen employees, dates, status
 * and grouping. It then restamps each row's department, cost centre, section and company codes
 * from the employee's progression history, so each date shows the organisation in force on that
 * day. Finally it adds scheduled shift in and out times, turns status codes into text, and returns
 * the rows sorted in one table named DATA.
 */
using Lorrerex.Solution.Shared.Reports;
using System;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Attributes;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using System.Linq;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("OtReq2")]
    public class OtReq2 : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            control.Status = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;

            var filter = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };
            var wparam = new OtReq2Manager(this.CredentialToken).GetParam(filter);
            var data = new OtReq2Handler(this.CredentialToken).GetByRole(wparam);

            // The distinct employee numbers in the result drive both the progression lookup and
            // the per-employee loop below.
            var emps = data.AsEnumerable().Select(row => row.Field<string>("EMP_NO")).Distinct().ToList();

            var progressionParam = new EmpProsParam { Field = EmpProsParam.Fields.EmpJoinDate, Query = { InEmpCode = emps } };
            var progression = new EmpProsHandler(this.CredentialToken).Get(progressionParam);

            foreach (var emp in emps)
            {
                // The upper bound is exclusive, so one day past EndDate keeps rows dated on
                // EndDate itself.
                var endDate = param.EndDate.AddDays(1);
                // Progressions are walked newest first, with ties broken by the highest ID. Each
                // one covers the dates from its own date up to the next, later progression.
                var pros = from row in progression.AsEnumerable()
                           where (row.Field<string>("EMP_CODE") == emp && row.Field<DateTime?>("PROGRESSION_DATE") != null)
                           orderby row.Field<DateTime?>("PROGRESSION_DATE") descending, row.Field<int>("ID") descending
                           select new
                           {
                               PDate = row.Field<DateTime?>("PROGRESSION_DATE"),
                               Department = row.Field<string>("DEPARTMENT"),
                               CostCentre = row.Field<string>("COST_CENTRE"),
                               Section = row.Field<string>("SECTION"),
                               Company = row.Field<string>("COMPANY")
                           };

                foreach (var pro in pros)
                {
                    var items = from row in data.AsEnumerable()
                                where (row.Field<string>("EMP_NO") == emp && row.Field<DateTime>("DATE") >= pro.PDate && row.Field<DateTime>("DATE") < endDate)
                                select row;

                    foreach (var item in items)
                    {
                        item["DEPARTMENT_CODE"] = pro.Department;
                        item["COST_CENTRE_CODE"] = pro.CostCentre;
                        item["SECTION_CODE"] = pro.Section;
                        item["COMPANY_CODE"] = pro.Company;
                    }

                    // Example: with a range of 1 Jan–31 Mar and progressions on 10 Mar and 1 Jan,
                    // rows for 10–31 Mar take the 10 Mar codes and endDate becomes 10 Mar. Rows
                    // for 1 Jan–9 Mar then take the 1 Jan codes, and the loop stops because 1 Jan
                    // is not after StartDate. Rows dated before the earliest progression keep
                    // their original codes.
                    endDate = pro.PDate.Value;
                    if (endDate <= param.StartDate)
                        break;
                }
            }

            data.Columns.Add("SHIFT_IN");
            data.Columns.Add("SHIFT_OUT");
            var shiftData = new BaseHandler(this.CredentialToken).Get<ShiftEntity>(new ShiftParam(), null);

            foreach (DataRow row in data.Rows)
            {
                // Single quotes are doubled so the values can sit inside the DataTable.Select
                // filter strings.
                var workGroup = row["WORKGROUP"].ToTrim().Replace("'", "''");
                var shiftCode = row["SHIFT"].ToTrim().Replace("'", "''");
                // The first attempt looks for a shift defined for this weekday, matched by the
                // abbreviated day name of DATE under the current culture.
                var shift = shiftData.Select(string.Format("WORKGROUP='{0}' AND SHIFT='{1}' AND WDAY='{2}'", workGroup, shiftCode, row["DATE"].ToDateTime().ToString("ddd")));
                if (!shift.Any())
                {
                    // If no weekday entry exists, this falls back to the shift entry that has no
                    // weekday set.
                    shift = shiftData.Select(string.Format("WORKGROUP='{0}' AND SHIFT='{1}' AND ISNULL(WDAY,'')=''", workGroup, shiftCode));
                }

                if (shift.Any())
                {
                    // Only the first match is used when several entries fit.
                    row["SHIFT_IN"] = shift[0]["TIMEIN"].ToTimeNull();
                    row["SHIFT_OUT"] = shift[0]["TIMEOUT"].ToTimeNull();
                }

                string status = row["STATUS"].ToTrim();
                row["STATUS"] = Lorrerex.Solution.Shared.Resource.ApprovalStatusText[status];

                if (status == "P")
                {
                    // Pending rows also show the next stage. For example, STAGE 0 appends "(1)"
                    // after the status text.
                    row["STATUS"] = String.Format("{0} ({1})", row["STATUS"], row["STAGE"].ToInt() + 1);
                }
            }
            // Marks all edited rows as unchanged before the sorted copy is taken.
            data.AcceptChanges();

            DataTable dt = new DataView(data)
            {
                Sort = "DEPARTMENT_CODE, EMP_NO, DATE, SHIFT"
            }
            .ToTable();
            dt.TableName = "DATA";
            DataSet ds = new DataSet { Tables = { dt.Copy() } };
            return ds;
        }
    }
}
