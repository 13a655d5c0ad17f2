/*
 * Builds the late-arrival report data. It queries timesheet rows limited to late entries for the
 * chosen employees, date range, status and work group. For each map-field grouping it appends a
 * numbered trio of code, description and label columns and fills them on every row. Descriptions
 * come from one code-table fetch that covers all grouping categories. The result is a fresh
 * DataSet holding a copy of the table named "DATA".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using CodeHandler = Lorrerex.Solution.Shared.Handlers.CodeHandler;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("Lateness2")]
    public class Lateness2 : ReportItem
    {
        public override IControl GetControls<T>()
        {
            // Starts from the base report controls and switches on only the date range and status
            // selectors for this report.
            var c = (ReportControl)base.GetControls<T>();

            c.DateRange = true;
            c.Status = true;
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

            var mc = new TimeSheetManager(CredentialToken);
            var p = mc.GetParam(q);
            // GetParam builds the query parameter from q first, so the lateness flag has to be set
            // on its result afterwards to restrict the rows to late entries.
            p.Query.IsLate = true;

            var dt = mc.Get(p);

            // The report template looks the table up by the name "DATA".
            dt.TableName = "DATA";

            // Numbering starts at 1, so the first grouping gets LINK_CODE1, LINK_DESC1 and
            // LINK_LABEL1.
            var index = 1;

            var mappingItems = param.MapFieldGrouping;

            var mapFieldKeys = new List<string>();
            DataTable dmt = null;
            // Trimmed grouping keys become the category filter for the code lookup below.
            foreach (var o in mappingItems)
            {
                mapFieldKeys.Add(o.Key.Trim());
            }

            var cc = new CodeHandler(CredentialToken);
            var cp = new Shared.Params.CodeParam
            {
                Query =
                {
                    InCategory = mapFieldKeys
                }
            };
            // Codes are fetched only when there is at least one grouping; otherwise dmt stays null
            // and no description lookup happens.
            if (mapFieldKeys.Count > 0) dmt = cc.Get(cp);


            // Columns are added in the order of mappingItems, and the row loop relies on rIndex
            // following the same order to fill the right trio.
            foreach (var o in mappingItems)
            {
                dt.Columns.Add("LINK_CODE" + index);
                dt.Columns.Add("LINK_DESC" + index);
                dt.Columns.Add("LINK_LABEL" + index);
                index++;
            }


            foreach (DataRow dr in dt.Rows)
            {
                var rIndex = 1;
                foreach (var o in mappingItems)
                {
                    // The grouping's Field names a column of the query result that holds the raw
                    // code copied into LINK_CODE.
                    dr["LINK_CODE" + rIndex] = dr[o.Field].ToString().Trim();
                    dr["LINK_LABEL" + rIndex] = o.Description.Trim();

                    var desc = "";
                    if (dmt != null && dmt.Rows.Count > 0)
                    {
                        // Code text goes into the filter with single quotes doubled so it matches
                        // literally.
                        var @select =
                            dmt.Select("CODE = '" + dr[o.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + o.Key + "'");
                        if (@select.Any())
                        {
                            // When several code rows match, the first one returned supplies the
                            // description.
                            desc = @select[0]["DESC"].ToString().Trim();
                        }
                    }

                    // Rows with no matching code get an empty description rather than DBNull.
                    dr["LINK_DESC" + rIndex] = desc;

                    rIndex++;
                }
                //end foreach								
            }

            return new DataSet
            {
                Tables = { dt.Copy() }
            };
        }

    }
}
