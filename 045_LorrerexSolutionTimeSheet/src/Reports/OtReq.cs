/*
 * Builds overtime request report data. It loads overtime request rows for the selected filters and
 * fetches each employee's progression history. It walks that history newest first to overwrite
 * department, cost centre, section and company codes with the values in effect on each row's date.
 * It then adds scheduled shift in and out times from the shift definitions, sorts the rows and
 * returns a copy named "DATA".
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using ShiftEntity = Lorrerex.Solution.TimeSheet.Entities.ShiftEntity;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("OtReq")]
    public class OtReq : ReportItem
    {
        public override IControl GetControls<T>()
        {
            var c = (ReportControl)base.GetControls<T>();

            // Enables the date range and the Status2 selector for this report.
            c.DateRange = true;
            c.Status2 = true;
            return c;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;


            var q = new QueryItem
            {
                Emp = new Shared.Items.EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var mc = new OtReqManager(CredentialToken);
            var p = mc.GetParam(q);

            var dt = mc.Get(p);

            // Distinct employee codes from the request rows drive both the progression query and
            // the per-employee loop.
            var empCodes = (dt.AsEnumerable().Select(row => row.Field<string>("EMP_NO")).Distinct()).ToList();
            var emProsParam = new Shared.Params.EmpProsParam
            {
                Field = Shared.Params.EmpProsParam.Fields.EmpNo,
                Query =
                {
                    InEmpCode = empCodes
                }
            };

            var dtPros = new Shared.Handlers.EmpProsHandler(CredentialToken).Get(emProsParam);


            foreach (var emp in empCodes)
            {
                // End date plus one day, so the strict less-than comparison below still includes
                // rows on the end date itself.
                var endDate = param.EndDate.AddDays(1);
                // Progressions with a date, newest first, with higher ID first on equal dates.
                var pros =
               dtPros.AsEnumerable()
                    .Where(row => row.Field<string>("EMP_CODE") == emp && row.Field<DateTime?>("PROGRESSION_DATE") != null)
                    .OrderByDescending(row => row.Field<DateTime?>("PROGRESSION_DATE"))
                    .ThenByDescending(row => row.Field<int>("ID"))
                    .Select(row => new
                    {
                        PDate = row.Field<DateTime?>("PROGRESSION_DATE"),
                            Department = row.Field<string>("DEPARTMENT"),
                            CostCentre = row.Field<string>("COST_CENTRE"),
                            Section = row.Field<string>("SECTION"),
                            Company = row.Field<string>("COMPANY"),
                    });
                // Each progression covers rows from its date up to the previous, newer
                // progression's date. With an end day of 31 and progressions on days 20 and 5,
                // rows on days 20 to 31 get the first record's codes and rows on days 5 to 19 get
                // the second.
                foreach (var pros1 in pros)
                {
                    foreach (var r in dt.AsEnumerable().Where(row =>
                        row.Field<string>("EMP_NO") == emp &&
                        row.Field<DateTime>("DATE") >= pros1.PDate &&
                        row.Field<DateTime>("DATE") < endDate)
                    )
                    {
                        r["DEPARTMENT_CODE"] = pros1.Department;
                        r["COST_CENTRE_CODE"] = pros1.CostCentre;
                        r["SECTION_CODE"] = pros1.Section;
                        r["COMPANY_CODE"] = pros1.Company;

                    }
                    // Moves the window's upper bound back to this progression's date for the next,
                    // older record.
                    endDate = pros1.PDate.Value;
                    // Stops once the window reaches the report start, because older progressions
                    // cannot affect rows in range.
                    if (endDate <= param.StartDate)
                        break;
                }
            }

            dt.Columns.Add("SHIFT_IN");
            dt.Columns.Add("SHIFT_OUT");
            var bh = new Handlers.BaseHandler(CredentialToken);
            var dtShift = bh.Get<ShiftEntity>(new ShiftParam());
            foreach(DataRow r in dt.Rows)
            {
                // Matches the shift definition by work group, shift and the first three letters of
                // the weekday name, for example "Mon".
                var shiftRows = dtShift.Select($"WORKGROUP='{r["WORKGROUP"].ToTrim()}' AND SHIFT='{r["SHIFT"].ToTrim()}' AND WDAY='{r["DATE"].ToDateTime().DayOfWeek.ToString().Substring(0,3)}'");
                // Falls back to a definition with a null or empty WDAY, which applies to any
                // weekday.
                if (!shiftRows.Any())
                    shiftRows = dtShift.Select($"WORKGROUP='{r["WORKGROUP"].ToTrim()}' AND SHIFT='{r["SHIFT"].ToTrim()}' AND ISNULL(WDAY,'')=''");
                if (shiftRows.Any())
                {
                    // Takes the first matching definition's in and out times.
                    r["SHIFT_IN"] = shiftRows[0]["TIMEIN"].ToTimeNull();
                    r["SHIFT_OUT"] = shiftRows[0]["TIMEOUT"].ToTimeNull();
                }
            }

            // Commits all the edits made above before the table is sorted and copied.
            dt.AcceptChanges();

            // ToTable builds a new table in the sort order department, employee, date and shift
            // for the report.
            var view = new DataView(dt) { Sort = "DEPARTMENT_CODE, EMP_NO, DATE, SHIFT" };
            var dtFinal = view.ToTable();

            dtFinal.TableName = "DATA";

            return new DataSet
            {
                Tables = { dtFinal.Copy() }
            };

        }
    }
}
