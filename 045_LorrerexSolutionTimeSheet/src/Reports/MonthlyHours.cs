/*
 * Produces a yearly per-employee report of hours and pay components. LoadData reads the visible
 * hour, overtime, allowance and amount fields from the TimeSheet layout. It then queries one year
 * of timesheet rows carrying those fields plus employee and grouping columns, and also a
 * split-sheet summary when the token's SplitShift is "1". It adds grouping code, description and
 * label columns and lists the component fields in their own table, returning TDATA, optional SDATA
 * and COMPONENT. AddObjectToFlexcell registers ByEmpComponent so the template can sum a component
 * per employee and month across both tables, using the same Year parameter that LoadData parsed.
 */
#region Libraries

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using CodeHandler = Lorrerex.Solution.Shared.Handlers.CodeHandler;

#endregion

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("MonthlyHours")]
    public class MonthlyHours : ReportItem
    {
        /// <summary>
        /// Table names shared by LoadData, which stores the tables, and AddObjectToFlexcell, which
        /// reads them back.
        /// </summary>
        public class DataSourceName
        {
            public static string TimeSheetData = "TDATA";
            public static string SplitSheetData = "SDATA";
            public static string ComponentData = "COMPONENT";
        }

        /// <summary>
        /// FlexCel user function called with three arguments (employee code, column name, month)
        /// that returns a double total. It returns 0.0 when any argument is null or empty, and
        /// whatever was summed before an exception when a later step throws.
        /// </summary>
        protected class ByEmpComponent : TFlexCelUserFunction
        {
            DataTable dt;
            DataTable dtSplitSheet;
            /// <summary>
            /// The current year is only a default; the constructor always replaces it with the
            /// report year.
            /// </summary>
            private int y = DateTime.Now.Year;

            public ByEmpComponent(DataTable dtParam, DataTable splitSheets, int filterYear)
            {
                dt = dtParam;
                dtSplitSheet = splitSheets;
                y = filterYear;
            }

            public override object Evaluate(object[] parameters)
            {
                var total = 0.0;

                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) &&
                    parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()) &&
                    parameters[2] != null && !string.IsNullOrEmpty(parameters[2].ToString())
                )
                {
                    var empCode = parameters[0].ToString().Trim();
                    var colName = parameters[1].ToString().Trim();
                    var month = parameters[2].ToString().Trim();

                    try
                    {
                        // The date is built from the text parts, so month "2" gives the first of
                        // February of year y. AddMonths(1).AddDays(-1) then gives the month's last
                        // day, 28 or 29.
                        var firstDayOfCurrMonth = DateTime.Parse(y + "-" + month + "-" + "01");
                        var lastDayOfCurrMonth = firstDayOfCurrMonth.AddMonths(1).AddDays(-1);

                        var dtStart = firstDayOfCurrMonth.ToString("yyyy-MM-dd");
                        var dtMax = lastDayOfCurrMonth.ToString("yyyy-MM-dd");

                        // Both bounds are inclusive and written as yyyy-MM-dd, so the filter spans
                        // the whole month for one employee.
                        var filter = "EMP_NO = '" + empCode + "' AND [DATE] >= '" + dtStart + "' AND [DATE] <= '" +
                                     dtMax + "' ";

                        var dRe = dt.Select(filter);
                        if (dRe.Any())
                        {
                            var dtSum = dRe.CopyToDataTable();
                            // Compute sums the column over the copied rows. An all-null column
                            // yields DBNull, whose empty text fails to parse, leaving the amount
                            // at 0.
                            var tmp =
                                dtSum
                                    .Compute("Sum(" + colName + ")", "")
                                    .ToString();

                            var amout = 0.0;
                            try
                            {
                                amout = double.Parse(tmp);
                            }
                            catch
                            {
                            }

                            total += amout;

                            dtSum.Dispose();
                        }

                        // The split-sheet table is added to the total only when it carries the
                        // same column name.
                        if (dtSplitSheet.Columns.Contains(colName))
                        {
                            dRe = dtSplitSheet.Select(filter);
                            if (dRe.Any())
                            {
                                var dtSum = dRe.CopyToDataTable();
                                var tmp = dtSum
                                    .Compute("Sum(" + colName + ")", "")
                                    .ToString();
                                var amout = 0.0;
                                try
                                {
                                    amout = double.Parse(tmp);
                                }
                                catch { }
                                total += amout;
                                dtSum.Dispose();
                            }
                        }
                    }
                    catch { }
                }

                return total;
            }
        }

        public override IControl GetControls<T>()
        {
            var c = (ReportControl)base.GetControls<T>();
            // This report asks for a single year instead of a date range.
            c.DateRange = false;
            c.Year = true;

            return c;
        }

        public override DataSet LoadData(IParam iparam)
        {
            List<MapFieldItem> mappingItems;
            var ds = new DataSet();
            var now = DateTime.Now;
            var year = now.Year;
            // Defaults to the current calendar year; replaced once p.Year parses.
            var firstDayOfCurrYear = DateTime.Parse(year + "-" + "01-01");
            var lastDayOfCurrYear = firstDayOfCurrYear.AddYears(1).AddDays(-1);
            var token = (TimeSheetToken)Token;


            var p = (ReportParam)iparam;

            // Returns null when the year is missing or not an integer, so no data is produced.
            if (string.IsNullOrEmpty(p.Year)) return null;
            try
            {
                year = int.Parse(p.Year);
            }
            catch
            {
                return null;
            }

            // Only years 1 to 9998 replace the default, and the range then runs from 1 January to
            // 31 December of that year.
            if (year > 0 && year < 9999)
            {
                firstDayOfCurrYear = new DateTime(year, 1, 1);
                lastDayOfCurrYear = firstDayOfCurrYear.AddYears(1).AddDays(-1);
            }


            //Get List Of Components
            var hl = new LayoutHandler(CredentialToken);
            // Reads the TimeSheet layout in ascending order to find which fields are visible and
            // what they are called.
            var pm = new LayoutParam();
            pm.Query.Module = "TimeSheet";
            pm.Query.Type = "TimeSheet".ToLower();
            pm.OrderBy = LayoutParam.OrderBys.Asc;
            var dtl = hl.Get(pm);
            var alw = new Dictionary<string, string>();
            if (dtl != null && dtl.Rows.Count > 0)
            {
                foreach (DataRow r in dtl.Rows)
                {
                    var visible = r["VISIBLE"].ToString().Trim().ToUpper();
                    var field = r["FIELD_NAME"].ToString().Trim().ToUpper();
                    var dispName = r["DISPLAY_NAME"].ToString().Trim();

                    // Visibility is accepted as "1" or "true" in any letter case because the value
                    // is upper-cased first.
                    if (visible.Equals("1") || visible.Equals("TRUE"))
                    {
                        // Keeps the hour fields by exact name and any field containing _OT, _DR,
                        // _ALW, _VAL or _AMT. Two layout rows with the same upper-cased field name
                        // make Add throw.
                        if (
                            field.Equals("WK_HRS")
                            || field.Equals("NM_HRS")
                            || field.Equals("LT_HRS")
                            || field.Equals("UT_HRS")
                            || field.Equals("LIEU_HRS")
                            || field.Contains("_OT")
                            || field.Contains("_DR")
                            || field.Contains("_ALW")
                            || field.Contains("_VAL")
                            || field.Contains("_AMT")
                        )
                            alw.Add(field, dispName);
                    }
                }
            }

            // Without any visible component field there is nothing to report, and null is
            // returned.
            if (alw.Count <= 0) return null;


            //Add to Dataset in this ReportItem : $ByEmpComponent : row = Emp Code, col = colName 
            var dtCom = new DataTable();
            dtCom.Columns.Add("FIELD_NAME");
            dtCom.Columns.Add("DISPLAY_NAME");

            mappingItems = p.MapFieldGrouping;

            var q = new QueryItem
            {
                Emp = new Shared.Items.EmpItem(),
                Employees = p.EmpNo,
                StartDate = firstDayOfCurrYear,
                EndDate = lastDayOfCurrYear,
                MapFieldGrouping = p.MapFieldGrouping
            };
            // The employee filter's termination date is set to the first day of the chosen year.
            q.Emp.TerminationDate = firstDayOfCurrYear;

            // cst is the custom column list: fixed employee columns and DATE, then each component
            // field, then each grouping field in brackets with ']' doubled. For example, a
            // grouping field SECTION_CODE adds ", E.[SECTION_CODE]".
            var cst = "E.EMP_NO, E.EMP_NAME, E.EMP_ALIAS, [DATE]";
            foreach (var o in alw)
            {
                cst += ", " + o.Key.Trim();
            }


            foreach (var o in mappingItems)
            {
                cst += ", E.[" + o.Field.Trim().Replace("]", "]]") + "]";
            }
            // With no groupings, DEPARTMENT_CODE is fetched so department can serve as the default
            // grouping.
            if (mappingItems.Count <= 0) //Default MapField (DEPT) - then add DEPARTMENT_CODE column
                cst += ", E.DEPARTMENT_CODE";


            var mc = new TimeSheetManager(CredentialToken);
            var qp = mc.GetParam(q);
            qp.Column.CustomField = cst;
            qp.Query.Type = "_Blank";
            var dt = mc.Get(qp);

            var index = 1;
            foreach (var o in mappingItems)
            {
                dt.Columns.Add("LINK_CODE" + index);
                dt.Columns.Add("LINK_DESC" + index);
                dt.Columns.Add("LINK_LABEL" + index);
                index++;
            }

            // The default department grouping takes the next suffix, which is 1 when mappingItems
            // is empty.
            if (mappingItems.Count <= 0)
            {
                dt.Columns.Add("LINK_CODE" + index);
                dt.Columns.Add("LINK_DESC" + index);
                dt.Columns.Add("LINK_LABEL" + index);
                index++;
            }


            DataTable dts = null;
            // The split-sheet summary is queried with the same filter and column list only when
            // SplitShift is "1"; otherwise dts stays null and no SDATA table is produced.
            if (token.SplitShift == "1")
            {
                var msm = new SumSheetManager(CredentialToken);
                var svp = msm.GetParam(q);
                svp.Column.CustomField = cst;
                dts = msm.Get(svp);
            }


            var mapFieldKeys = new List<string>();
            DataTable dmt = null;
            // "LEA" is always in the category list, so the list is never empty and the code lookup
            // always runs.
            mapFieldKeys.Add("LEA");
            foreach (var o in mappingItems)
            {
                mapFieldKeys.Add(o.Key.Trim());
            }
            // The default grouping needs department descriptions, so the "DEP" category is added.
            if (mappingItems.Count <= 0)
                mapFieldKeys.Add("DEP");
            var cc = new CodeHandler(CredentialToken);
            var cp = new Shared.Params.CodeParam
            {
                Query =
                {
                    InCategory = mapFieldKeys
                }
            };
            if (mapFieldKeys.Count > 0)
                dmt = cc.Get(cp);


            //Add data Component
            foreach (var o in alw)
            {
                var itStr = o.Key.Trim();
                var itStrDesp = o.Value.Trim();

                // A component is listed in COMPONENT only if the query actually returned its
                // column, so the template never asks ByEmpComponent for a missing column.
                if (dt.Columns.Contains(itStr))
                {
                    var rowCom = dtCom.NewRow();
                    rowCom["FIELD_NAME"] = itStr;
                    rowCom["DISPLAY_NAME"] = itStrDesp;

                    dtCom.Rows.Add(rowCom);
                }
            }

            foreach (DataRow dr in dt.Rows)
            {
                var rIndex = 1;
                foreach (var o in mappingItems)
                {
                    // Fills each grouping trio the same way as the column loop numbered it, with
                    // the code taken from the grouping's source column.
                    dr["LINK_CODE" + rIndex] = dr[o.Field].ToString().Trim();
                    dr["LINK_LABEL" + rIndex] = o.Description.Trim();

                    var desc = "";
                    if (dmt != null && dmt.Rows.Count > 0)
                    {
                        var dRe =
                            dmt.Select("CODE = '" + dr[o.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + o.Key + "'");
                        if (dRe.Any())
                        {
                            desc = dRe[0]["DESC"].ToString().Trim();
                        }
                    }

                    dr["LINK_DESC" + rIndex] = desc;

                    rIndex++;
                }

                // The default grouping fills its trio from DEPARTMENT_CODE with the fixed label
                // "Department" and the DEP category.
                if (mappingItems.Count <= 0)
                {
                    dr["LINK_CODE" + rIndex] = dr["DEPARTMENT_CODE"].ToString().Trim();
                    dr["LINK_LABEL" + rIndex] = "Department";

                    var desc = "";
                    if (dmt != null && dmt.Rows.Count > 0)
                    {
                        var dRe = dmt.Select("CODE = '" + dr["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = 'DEP'");
                        if (dRe.Any())
                        {
                            desc = dRe[0]["DESC"].ToString().Trim();
                        }
                    }
                    dr["LINK_DESC" + rIndex] = desc;

                    rIndex++;

                }
            }

            dt.TableName = DataSourceName.TimeSheetData;
            // Copies go into the DataSet so the originals can be disposed below.
            ds.Tables.Add(dt.Copy());

            if (dts != null)
            {
                dts.TableName = DataSourceName.SplitSheetData;
                ds.Tables.Add(dts.Copy());
                dts.Dispose();
            }

            dtCom.TableName = DataSourceName.ComponentData;
            ds.Tables.Add(dtCom.Copy());

            dmt.Dispose();
            dt.Dispose();
            dtCom.Dispose();

            return ds;
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam)iparam;

            // The base values are set first; Year is then added for the template.
            base.AddObjectToFlexcell(param, ref flexObj);
            flexObj.SetValue("Year", string.Format("{0}", param.Year));


            // Falls back to the current year if the parameter does not parse, while LoadData
            // returns null in that case.
            var filterYear = DateTime.Now.Year;
            try
            {
                filterYear = int.Parse(param.Year);
            }
            catch { }



            // The user function is registered only when timesheet data is present; dt stays null
            // when there is no split-sheet table.
            if (ds != null && ds.Tables.Contains(DataSourceName.TimeSheetData))
            {
                DataTable dt = null;
                if (ds.Tables.Contains(DataSourceName.SplitSheetData))
                {
                    dt = ds.Tables[DataSourceName.SplitSheetData];
                }

                flexObj.SetUserFunction("ByEmpComponent", new ByEmpComponent(ds.Tables[DataSourceName.TimeSheetData], dt, filterYear));

            }


        }
    }
}
