/*
 * Builds the Weekly report. It loads casual-labour rows for the chosen dates and filters, adds
 * each employee's CHAR1 value from the employee misc table, then folds the rows into a recap with
 * one row per employee and normal hours under MON to SUN. The recap is added as table DATA to the
 * base report DataSet. Only sup users are narrowed to their profile cost centres here. A null
 * table from the handler makes the method return null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.CasualLabour.Reports
{
    [Report("Weekly")]
    public class Weekly : ReportItem
    {
        /// <summary>
        /// Shows the week, status and employee type inputs and hides the employee picker.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctl = (ReportControl)base.GetControls<T>();

            ctl.Week = true;
            ctl.Status = true;
            ctl.EmpType = true;
            ctl.Employee = false;

            return ctl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var p = (ReportParam)iparam;
            var casHandler = new CasualLabourHandler(base.CredentialToken);
            var casParams = new CasualLabourParam();

            casParams.Base.Module = "CasualLabour";
            casParams.Base.FlowType = "casualLabour";
            casParams.Query.Status = p.Status;
            casParams.Query.GreaterEqualDate = p.StartDate;
            casParams.Query.LesserEqualDate = p.EndDate;
            casParams.Query.Department = p.Department;
            casParams.Query.CostCentre = p.CostCentre;
            casParams.Query.EmpType = p.EmpType;
            // The field grouping goes on the Emp item here, not on Query as in Comparison.
            casParams.Emp = new EmpItem()
            {
                MapFieldGrouping = p.MapFieldGrouping
            };
            // Asks the handler to also bring the CL_EVENT row whose ID matches each record's
            // EVENT_ID.
            casParams.Child = new ChildItem() { TableName = "CL_EVENT", ParentField = "EVENT_ID", ChildField = "ID" };

            if (base.CredentialToken.Role == "sup")
            {
                // A comma list such as 'A,B' limits rows to cost centres A and B; an empty code
                // leaves them unlimited.
                var roleCode = base.Token.Role.GetRoleProfileCode("sup", "casualLabour");
                if (!string.IsNullOrEmpty(roleCode))
                    casParams.Query.InCostCentre = roleCode.Split(',').ToList();
            }

            var table = casHandler.Get(casParams);
            if (table == null)
                return null;

            var miscHandler = new EmpMiscHandler(base.CredentialToken);
            var miscParam = new EmpMiscParam() { Field = EmpMiscParam.Fields.Custom };
            // Fetches only employee number and CHAR1, which are the key and the value the merge
            // below needs.
            miscParam.Column.CustomField = "EMP_NO, CHAR1";
           
            var miscTable = miscHandler.Get(miscParam);
            // Maps EMP_NO in the casual table to EMP_NO in the misc table as the merge key.
            var maps = new Dictionary<string, string>()
            {
                {"EMP_NO","EMP_NO"}
            };

            table = table.MergeTable(miscTable, maps, true);

            if (DateUtil.IsMonday(p.StartDate.Value))
            { }

            // Distinct rows over these four columns form the recap, so an employee whose name, IC
            // or CHAR1 differs between rows gets more than one recap row.
            var recap = new System.Data.DataView(table).ToTable(true, "EMP_NO", "EMP_NAME","NEW_IC", "CHAR1");

            // The day columns are typed double so hours stay numeric; a day with no parsable value
            // stays DBNull.
            var mon = new DataColumn() { ColumnName = "MON", DataType = typeof(double) };
            var tue = new DataColumn() { ColumnName = "TUE", DataType = typeof(double) };
            var wed = new DataColumn() { ColumnName = "WED", DataType = typeof(double) };
            var thu = new DataColumn() { ColumnName = "THU", DataType = typeof(double) };
            var fri = new DataColumn() { ColumnName = "FRI", DataType = typeof(double) };
            var sat = new DataColumn() { ColumnName = "SAT", DataType = typeof(double) };
            var sun = new DataColumn() { ColumnName = "SUN", DataType = typeof(double) };

            recap.Columns.Add(mon);
            recap.Columns.Add(tue);
            recap.Columns.Add(wed);
            recap.Columns.Add(thu);
            recap.Columns.Add(fri);
            recap.Columns.Add(sat);
            recap.Columns.Add(sun);

            recap.Columns.Add("REMARK");

            foreach (DataRow dr in recap.Rows)
            {
                var empNo = dr["EMP_NO"].ToTrim();
                // Single quotes are doubled for the Select filter, so O'B becomes 'O''B'; a null
                // number matches an empty EMP_NO.
                var rows = table.Select("EMP_NO = '" + (empNo ?? string.Empty).Replace("'", "''") + "'");
                if (rows.Any())
                {
                    foreach (var dr2 in rows)
                    {
                        var dt = dr2["DATE"].ToDateTime();
                        var nmHrs = dr2["NM_HRS"].ToString();
                        double? nmHrValue = null;
                        // Uses double.Parse with the current culture. Text that does not parse,
                        // including an empty value from DBNull, leaves nmHrValue null and the day
                        // cell untouched.
                        try { nmHrValue = double.Parse(nmHrs); }
                        catch { }

                        // Each row's date picks one weekday column. A later row on the same
                        // weekday overwrites an earlier one, so Monday rows of 4 and 3 hours leave
                        // MON at 3, not 7.
                        if (DateUtil.IsMonday(dt)) { if (nmHrValue != null) dr["MON"] = nmHrValue; }
                        else if (DateUtil.IsTuesday(dt)) { if (nmHrValue != null) dr["TUE"] = nmHrValue; }
                        else if (DateUtil.IsWednesday(dt)) { if (nmHrValue != null) dr["WED"] = nmHrValue; }
                        else if (DateUtil.IsThursday(dt)) { if (nmHrValue != null) dr["THU"] = nmHrValue; }
                        else if (DateUtil.IsFriday(dt)) { if (nmHrValue != null) dr["FRI"] = nmHrValue; }
                        else if (DateUtil.IsSaturday(dt)) { if (nmHrValue != null) dr["SAT"] = nmHrValue; }
                        else if (DateUtil.IsSunday(dt)) { if (nmHrValue != null) dr["SUN"] = nmHrValue; }
                    }
                }
            }
            recap.TableName = "DATA";
            // The base DataSet is fetched only after the recap is built and gets a copy of it;
            // both working tables are then disposed.
            var result = base.LoadData(iparam);
            result.Tables.Add(recap.Copy());
            table.Dispose();
            recap.Dispose();

            return result;
        }
    }
}
