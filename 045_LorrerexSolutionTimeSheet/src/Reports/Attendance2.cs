/*
 * Builds the detailed attendance data from the base report, then adds payroll and code-description
 * columns to it. LoadData first takes the base DataSet and fetches payroll transactions for the
 * chosen year-month and cycle. Merge copies those transactions into both the DATA and DATA2
 * tables, matching on employee number. LoadData then loads code descriptions for the grouping
 * categories plus cost centre, section, occupation, nationality and category, and writes each
 * description beside its code in DATA. AddObjectToFlexcell adds a MIN_DATE value for the template.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("Attendance2")]
    public class Attendance2 : AttendanceInDetails
    {
        /// <summary>
        /// Turns on the cycle and year-month inputs on top of the base controls; LoadData reads
        /// them back as param.Cycle, param.Year and param.Month.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctrl = (ReportControl) base.GetControls<T>();
            ctrl.Cycle = true;
            ctrl.YearMonth = true;
            return ctrl;
        }

        /// <summary>
        /// Rows from the base load are kept and only columns are added, so a payroll or code lookup
        /// that finds nothing leaves the new cells empty.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            var pays = new List<string>();
            var ds = base.LoadData(iparam);
            var param = (ReportParam)iparam;
            var payParam = new PayTransactionParam
            {
                Field = PayTransactionParam.Fields.All,
                Query = {
                    Period = param.Year + param.Month,
                    Cycle = param.Cycle
                },
                OrderBy = PayTransactionParam.OrderBys.EmpCode,
            };

            var paydt = new PayTransactionHandler(CredentialToken).Get(payParam);
            // Every payroll column, EMPCODE included, gets a PAYROLL_ prefix so it can sit beside
            // the attendance columns without a name clash; Merge strips the prefix again to read
            // the source value.
            foreach (DataColumn col in paydt.Columns)
            {
                pays.Add("PAYROLL_"+col.ColumnName);
            }

            Merge(ds, paydt, "DATA", pays);

            Merge(ds, paydt, "DATA2", pays);

            // The category list always holds CST, SEC, OCU, NAT and CAT, so keys.Count is at least
            // five and the code lookup always runs. Grouping keys can add further categories, such
            // as DEP, whose descriptions are not otherwise loaded.
            var keys = new List<string>();
            DataTable dt = null;
            foreach (var field in param.MapFieldGrouping)
            {
                keys.Add(field.Key.Trim());
            }
            if (!keys.Contains("CST"))
                keys.Add("CST");
            if (!keys.Contains("SEC"))
                keys.Add("SEC");
            keys.Add("OCU");
            keys.Add("NAT");
            keys.Add("CAT");

            var compParam = new CodeParam
            {
                Query =
                {
                    InCategory = keys,
                }
            };
            if (keys.Count > 0)
                dt = new CodeHandler(CredentialToken).Get(compParam);
            var dtData = ds.Tables["DATA"];
            dtData.Columns.Add("DEPARTMENT_DESC");
            dtData.Columns.Add("SECTION_DESC");
            dtData.Columns.Add("COST_CENTRE_DESC");
            dtData.Columns.Add("OCCUPATION_DESC");
            dtData.Columns.Add("NATIONALITY_DESC");
            dtData.Columns.Add("CATEGORY_DESC");

            var codes = new List<Tuple<string, string, string>>();

            // Each code becomes a trimmed (code, category, description) triple, so the row loop
            // below compares plain strings.
            foreach (DataRow dr in dt.Rows)
            {
                codes.Add(new Tuple<string, string, string>(dr["CODE"].ToTrim(), dr["CATEGORY"].ToTrim(), dr["DESC"].ToTrim()));
            }

            foreach (DataRow dr in dtData.Rows)
            {
                var dept = dr["DEPARTMENT_CODE"].ToString().Trim();
                var sect = dr["SECTION_CODE"].ToString().Trim();
                var cstc = dr["COST_CENTRE_CODE"].ToString().Trim();
                var ocu = dr["OCCUPATION_CODE"].ToString().Trim();
                var nat = dr["NATIONAL_CODE"].ToString().Trim();
                var cat = dr["CATEGORY_CODE"].ToString().Trim();

                // Every code is tested against all six codes of the row. The category test uses
                // Contains, so a category that merely includes the tag also matches, and when
                // several codes match, the last one in the list wins.
                foreach (var code in codes)
                {
                    if (code.Item1.Equals(dept.ToTrim()) && code.Item2.Contains("DEP"))
                        dr["DEPARTMENT_DESC"] = code.Item3;
                    if (code.Item1.Equals(sect.ToTrim()) && code.Item2.Contains("SEC"))
                        dr["SECTION_DESC"] = code.Item3;
                    if (code.Item1.Equals(cstc.ToTrim()) && code.Item2.Contains("CST"))
                        dr["COST_CENTRE_DESC"] = code.Item3;
                    if (code.Item1.Equals(ocu.ToTrim()) && code.Item2.Contains("OCU"))
                        dr["OCCUPATION_DESC"] = code.Item3;
                    if (code.Item1.Equals(nat.ToTrim()) && code.Item2.Contains("NAT"))
                        dr["NATIONALITY_DESC"] = code.Item3;
                    if (code.Item1.Equals(cat.ToTrim()) && code.Item2.Contains("CAT"))
                        dr["CATEGORY_DESC"] = code.Item3;
                }
            }

            return ds;
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam) iparam;
            
            base.AddObjectToFlexcell(param, ref flexObj);
            // Passes DateTime.MinValue to the template as MIN_DATE.
            flexObj.SetValue("MIN_DATE", DateTime.MinValue);
        }

        /// <summary>
        /// Adds the given PAYROLL_ columns to the named table and fills them from the payroll row
        /// whose EMPCODE equals the trimmed EMP_NO; rows with no payroll match keep empty cells.
        /// </summary>
        public void Merge(DataSet ds, DataTable dtPay, string tableName, List<string> columns)
        {
            var dt = ds.Tables[tableName];
            foreach (var column in columns)
            {
                // Hourly-rate columns are typed double; all others take the DataTable default
                // type, string.
                if (column.Contains("HOURLY_RATE"))
                    dt.Columns.Add(column, typeof(double));
                else
                    dt.Columns.Add(column);
            }
            // Making EMPCODE the primary key lets Rows.Find look each employee up by key. This
            // requires EMPCODE to be unique and non-null in the payroll table, or the assignment
            // throws.
            dtPay.PrimaryKey = new[] { dtPay.Columns["EMPCODE"] };
            foreach (DataRow row in dt.Rows)
            {
                var keyVal = row["EMP_NO"].ToTrim();
                var d = dtPay.Rows.Find(keyVal);
                if (d != null)
                {
                    foreach (var column in columns)
                    {
                        row[column] = d[column.Replace("PAYROLL_","")].ToTrim();
                    }
                }
            }
        }
    }
}
