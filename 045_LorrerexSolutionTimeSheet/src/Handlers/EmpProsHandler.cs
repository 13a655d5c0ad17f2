/*
 * Overlays employee progression history onto a time sheet table. Merge first adds each layout
 * field marked with a leading $ as a column. Then, for each employee in a comma list, it walks
 * that employee's progression records newest first. Each record writes department, cost centre,
 * section, occupation and company codes into the time sheet rows dated from its progression date
 * up to the next newer one. Rows dated before the earliest record keep their existing values.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class EmpProsHandler : Shared.Handlers.EmpProsHandler
    {
        public EmpProsHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public void Merge(DataTable timesheet, string empNos, DateTime startDate, DateTime endDate, string type)
        {
            // An empty time sheet returns at once, so no layout columns are added either.
            if (timesheet.Rows.Count == 0) { return; }

            var layoutHander = new Shared.Handlers.LayoutHandler(CredentialToken);
            var layoutParam = new LayoutParam { Query = { Module = "TimeSheet", Type = type, Visible = "1" } };
            var dtLayout = layoutHander.Get(layoutParam);

            // Only visible TimeSheet layout fields of the given type are read. A field
            // "$DEPARTMENT_CODE" adds a DEPARTMENT_CODE column if it is missing, giving the code
            // writes below a place to land.
            foreach (DataRow dr in dtLayout.Rows)
            {
                if (dr["FIELD_NAME"].ToString().StartsWith("$"))
                {
                    var columnName = dr["FIELD_NAME"].ToTrim().Replace("$", "");
                    if (!timesheet.Columns.Contains(columnName))
                    {
                        timesheet.Columns.Add(columnName);
                    }
                }
            }

            var lstEmp = empNos.Split(',').ToList();

            var param = new EmpProsParam
            {
                Field = EmpProsParam.Fields.EmpCode,
                Query = { InEmpCode = lstEmp }
            };

            var handler = new Shared.Handlers.EmpProsHandler(CredentialToken);
            var dtPros = handler.Get(param);

            foreach (var emp in lstEmp)
            {
                // date is the exclusive upper bound for the current record. It starts one day past
                // endDate, so rows dated on endDate are included.
                var date = Convert.ToDateTime(endDate.AddDays(1));

                // Records without a PROGRESSION_DATE are skipped. Records on the same date are
                // taken by descending ID. The higher ID is applied first, and the next one on that
                // date then matches no rows because its range is empty.
                foreach (var pros in dtPros.AsEnumerable()
                    .Where(row => row.Field<string>("EMP_CODE").ToTrim() == emp.ToTrim() && row.Field<DateTime?>("PROGRESSION_DATE").HasValue)
                    .OrderByDescending(row => row.Field<DateTime?>("PROGRESSION_DATE"))
                    .ThenByDescending(row => row.Field<int>("ID"))
                    .Select(row => new
                    {
                        Date = row.Field<DateTime?>("PROGRESSION_DATE"),
                        Department = row.Field<string>("DEPARTMENT"),
                        CostCentre = row.Field<string>("COST_CENTRE"),
                        Section = row.Field<string>("SECTION"),
                        Occupation = row.Field<string>("OCCUPATION"),
                        Company = row.Field<string>("COMPANY")
                    })
                    )
                {
                    foreach (var row in timesheet.AsEnumerable()
                        .Where(r => r.Field<string>("EMP_NO").ToTrim() == emp.ToTrim() &&
                            r.Field<DateTime>("DATE") >= pros.Date &&
                            r.Field<DateTime>("DATE") < date)
                    )
                    {
                        // Each code column is written only if the time sheet has it.
                        if (timesheet.Columns.Contains("DEPARTMENT_CODE")) { row["DEPARTMENT_CODE"] = pros.Department; }
                        if (timesheet.Columns.Contains("COST_CENTRE_CODE")) { row["COST_CENTRE_CODE"] = pros.CostCentre; }
                        if (timesheet.Columns.Contains("SECTION_CODE")) { row["SECTION_CODE"] = pros.Section; }
                        if (timesheet.Columns.Contains("OCCUPATION_CODE")) { row["OCCUPATION_CODE"] = pros.Occupation; }
                        if (timesheet.Columns.Contains("COMPANY_CODE")) { row["COMPANY_CODE"] = pros.Company; }
                    }

                    // Each older record covers rows up to the previous record's date. Example:
                    // with endDate Jan 31, startDate Jan 1 and records on Jan 20 and Dec 15, the
                    // first record fills Jan 20 to Jan 31. The second fills Dec 15 to Jan 19, and
                    // because Dec 15 is on or before startDate, the loop stops.
                    date = pros.Date.Value;

                    if (date <= startDate)
                    {
                        break;
                    }
                }
            }
        }
    }
}
