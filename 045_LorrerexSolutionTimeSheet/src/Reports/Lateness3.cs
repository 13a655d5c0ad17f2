/*
 * Builds the lateness data for this report variant. It fetches timesheet rows whose combined
 * lateness is above zero for the selected employees, dates, status and work group. For every
 * map-field grouping it adds a numbered set of code, description and label columns. It fills them
 * per row, looking descriptions up in a single code-table fetch for all grouping categories. The
 * output DataSet holds a copy of the table under the name "DATA".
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
    [Shared.Reports.Report("Lateness3")]
    public class Lateness3 : ReportItem
    {
        public override IControl GetControls<T>()
        {
            // Only the date range and status selectors are enabled on top of the base controls.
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
            // Set after GetParam so the query keeps only rows whose total lateness is greater than
            // 0.
            p.Query.GreaterAllLate = 0;

            var dt = mc.Get(p);

            // The report template binds to the table named "DATA".
            dt.TableName = "DATA";

            // Column suffixes start at 1 and go up by one per grouping, for example LINK_CODE1 and
            // then LINK_CODE2 for two groupings.
            var index = 1;

            var mappingItems = param.MapFieldGrouping;

            var mapFieldKeys = new List<string>();
            DataTable dmt = null;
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
            // With no groupings the lookup table is not fetched, dmt stays null and descriptions
            // stay empty.
            if (mapFieldKeys.Count > 0) dmt = cc.Get(cp);


            // The column order here must match the rIndex order in the row loop, because both walk
            // mappingItems from the start.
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
                    // Copies the trimmed code from the grouping's source column, which must exist
                    // in the query result.
                    dr["LINK_CODE" + rIndex] = dr[o.Field].ToString().Trim();
                    dr["LINK_LABEL" + rIndex] = o.Description.Trim();

                    var desc = "";
                    if (dmt != null && dmt.Rows.Count > 0)
                    {
                        // Code text goes into the filter with single quotes doubled so it matches
                        // literally.
                        var @select =
                            dmt.Select("CODE = '" + dr[o.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + o.Key.Replace("'", "''") + "'");
                        if (@select.Any())
                        {
                            // Only the first matching code row is used.
                            desc = @select[0]["DESC"].ToString().Trim();
                        }
                    }

                    // The description is an empty string when no code row matched.
                    dr["LINK_DESC" + rIndex] = desc;
                    rIndex++;
                }
                //end foreach								
            }

            // The returned DataSet gets a copy of the table, not the table itself.
            return new DataSet
            {
                Tables = { dt.Copy() }
            };
        }

    }
}
