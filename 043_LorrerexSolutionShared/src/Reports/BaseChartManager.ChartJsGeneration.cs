/*
 * Turns a flat DataTable of GROUPING, ITEM, ELEMENT and VALUE rows into chart HTML and chart
 * script by filling placeholder templates passed in through the ref parameters. It first gathers
 * the distinct groups, items and elements into dictionaries of ChartItem labels and colors, along
 * with code/description table rows. The chart type then picks one of four layouts: one dataset per
 * item, one dataset per element, or either of these repeated once per group. The script template
 * is split on angle brackets into a prefix, a per-dataset part and a suffix, so each dataset fills
 * the middle part and the results are joined between the other two. Labels are HtmlEncoded for the
 * HTML and passed through ScriptString for script literals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseChartManager : BaseReportManager
    {
        #region Common

        /// <summary>
        /// Reads html and script as templates and overwrites both with the generated output. The
        /// type value selects the layout, and grouping types emit one HTML block and one script
        /// block per group, in group order.
        /// </summary>
        private void GenerateChartJs(DataTable dt, string type, ref string html, ref string script)
        {
            // With no data, both outputs are cleared so the caller renders nothing rather than
            // unfilled placeholders.
            if (dt == null || dt.Rows.Count == 0)
            {
                html = "";
                script = "";
                return;
            }

            // When the template asks for a code table, chart labels use raw codes instead of
            // names, and that table maps each code to its description.
            bool isGROUP = html.Contains("@GROUP");
            bool isITEM = html.Contains("@ITEM");
            bool isELEMENT = html.Contains("@ELEMENT");
            List<string> rowsGROUP = new List<string>();
            List<string> rowsITEM = new List<string>();
            List<string> rowsELEMENT = new List<string>();
            Dictionary<string, ChartItem> groups = new Dictionary<string, ChartItem>();
            Dictionary<string, ChartItem> series = new Dictionary<string, ChartItem>();
            Dictionary<string, ChartItem> legends = new Dictionary<string, ChartItem>();
            // Rows are distinct on the code and name pair. Groups are sorted by name, so a group's
            // position, and later its @INDEX, follows name order. Items are sorted by code, and
            // elements keep the order in which they first appear in dt.
            DataTable dtGROUP = dt.Columns.Contains("GROUPING") ? new DataView(dt) { Sort = "GROUPING_NAME" }.ToTable(true, "GROUPING", "GROUPING_NAME") : null;
            DataTable dtITEM = dt.Columns.Contains("ITEM") ? new DataView(dt) { Sort = "ITEM" }.ToTable(true, "ITEM", "ITEM_NAME") : null;
            DataTable dtELEMENT = dt.Columns.Contains("ELEMENT") ? new DataView(dt).ToTable(true, "ELEMENT", "ELEMENT_NAME") : null;

            if (dtGROUP != null && dtGROUP.Rows.Count > 0)
            {
                int colorIndex = 0;
                for (int rowIndex = 0; rowIndex < dtGROUP.Rows.Count; rowIndex++)
                {
                    DataRow dr = dtGROUP.Rows[rowIndex];
                    // Each GROUPING code must come with a single GROUPING_NAME. A code paired with
                    // two names gives two distinct rows, and Dictionary.Add throws on the repeated
                    // key.
                    groups.Add(dr["GROUPING"].ToTrim(), new ChartItem() { Index = rowIndex, Label = isGROUP ? dr["GROUPING"].ToTrim() : dr["GROUPING_NAME"].ToTrim() });
                    rowsGROUP.Add($"<tr><td>{WebUtility.HtmlEncode(dr["GROUPING"].ToTrim())}</td><td>{WebUtility.HtmlEncode(dr["GROUPING_NAME"].ToTrim())}</td></tr>");
                    colorIndex = colorIndex < ColorSchemes.Count - 1 ? colorIndex + 1 : 0;
                }
            }

            if (dtITEM != null && dtITEM.Rows.Count > 0)
            {
                int colorIndex = 0;
                for (int rowIndex = 0; rowIndex < dtITEM.Rows.Count; rowIndex++)
                {
                    DataRow dr = dtITEM.Rows[rowIndex];
                    // Colors cycle through ColorSchemes. With three colors, five items get colors
                    // 0, 1, 2, 0, 1. As with groups, a repeated ITEM code under a different name
                    // makes Add throw.
                    series.Add(dr["ITEM"].ToTrim(), new ChartItem() { Index = rowIndex, Label = isITEM ? dr["ITEM"].ToTrim() : dr["ITEM_NAME"].ToTrim(), Color = ColorSchemes[colorIndex] });
                    rowsITEM.Add($"<tr><td>{WebUtility.HtmlEncode(dr["ITEM"].ToTrim())}</td><td>{WebUtility.HtmlEncode(dr["ITEM_NAME"].ToTrim())}</td></tr>");
                    colorIndex = colorIndex < ColorSchemes.Count - 1 ? colorIndex + 1 : 0;
                }
            }

            if (dtELEMENT != null && dtELEMENT.Rows.Count > 0)
            {
                int colorIndex = 0;
                for (int rowIndex = 0; rowIndex < dtELEMENT.Rows.Count; rowIndex++)
                {
                    DataRow dr = dtELEMENT.Rows[rowIndex];
                    // A repeated ELEMENT code keeps its first label and color, but still adds a
                    // code-table row. Index is the row position, so a skipped duplicate leaves a
                    // gap in the indexes.
                    if (!legends.ContainsKey(dr["ELEMENT"].ToTrim())) legends.Add(dr["ELEMENT"].ToTrim(), new ChartItem() { Index = rowIndex, Label = isELEMENT ? dr["ELEMENT"].ToTrim() : dr["ELEMENT_NAME"].ToTrim(), Color = ColorSchemes[colorIndex], Value = 0 });
                    rowsELEMENT.Add($"<tr><td>{WebUtility.HtmlEncode(dr["ELEMENT"].ToTrim())}</td><td>{WebUtility.HtmlEncode(dr["ELEMENT_NAME"].ToTrim())}</td></tr>");
                    colorIndex = colorIndex < ColorSchemes.Count - 1 ? colorIndex + 1 : 0;
                }
            }

            StringBuilder reportHtml = new StringBuilder();
            StringBuilder reportScript = new StringBuilder();

            string tempHtml = html;
            string tempScript = script;
            // The script template must look like prefix<dataset>suffix: index 0 is the prefix,
            // index 1 is repeated per dataset, and index 2 is the suffix. With fewer than two
            // angle brackets, templates[1] or templates[2] does not exist. Any further parts are
            // dropped.
            string[] templates = tempScript.Split('<', '>');
            List<string> datasets = new List<string>();
            List<string> rows = new List<string>();
            List<string> newRows = new List<string>();

            // Every layout's output, including per-group blocks, goes inside one script element.
            // An unmatched type adds nothing between the tags.
            reportScript.Append("<script>");
            switch (type)
            {
                // Pie-style layout: one dataset per item (series), with one value per element
                // (legend).
                case "pie":
                case "doughnut":
                case "polarArea":
                    {
                        foreach (KeyValuePair<string, ChartItem> serie in series)
                        {
                            // index counts entries so the last one can be detected. remain holds
                            // the sum of the rounded percentages given out so far.
                            int index = 1;
                            double total = 0;
                            double remain = 0;
                            string template = templates[1];
                            // Starts every element at zero so elements absent from this item still
                            // hold a position. The values line up by position with the colors and
                            // labels that are later taken from legends.
                            Dictionary<string, double> data = legends.Keys.ToDictionary(key => key, key => (double)0);
                            // Single quotes are doubled because the key sits inside a quoted
                            // RowFilter literal. For example, O'Neil becomes 'O''Neil'.
                            DataTable dtSeries = new DataView(dt) { RowFilter = $"ITEM='{serie.Key.Replace("'", "''")}'" }.ToTable();

                            foreach (DataRow dr in dtSeries.Rows)
                            {
                                data[dr["ELEMENT"].ToTrim()] += (dr["VALUE"].ToDouble());
                                total += (dr["VALUE"].ToDouble());
                            }

                            foreach (KeyValuePair<string, double> legend in data)
                            {
                                double percent = 0;
                                // The last entry takes 100 minus the earlier rounded percentages,
                                // so the column sums to exactly 100. For example, values 1, 1, 1
                                // give 33.33, 33.33 and then 100 - 66.66 = 33.34.
                                if (index == data.Count)
                                {
                                    percent = Math.Round(100 - remain, 2, MidpointRounding.AwayFromZero);
                                }
                                else
                                {
                                    index++;
                                    percent = Math.Round(legend.Value / total * 100, 2, MidpointRounding.AwayFromZero);
                                    remain += percent;
                                }

                                // One table row per item and element pair. The item cell is left
                                // out when the item label is empty, and labels are HtmlEncoded
                                // while numbers and colors are inserted as they are.
                                string newRow = $@"<tr>" +
                                            $"{(!string.IsNullOrEmpty(serie.Value.Label) ? $"<td>{WebUtility.HtmlEncode(serie.Value.Label)}</td>" : "")}" +
                                            $"<td style='background-color:{legends[legend.Key].Color};'></td>" +
                                            $"<td>{WebUtility.HtmlEncode(legends[legend.Key].Label)}</td>" +
                                            $"<td style='text-align:right;'>{legend.Value}</td>" +
                                            $"<td style='text-align:right;'>{percent}</td>" +
                                            $"</tr>";
                                newRows.Add(newRow);
                            }

                            // Each pie dataset is titled with its item's label, escaped for a
                            // script string literal.
                            template = template.Replace("@TITLE", ScriptString(serie.Value.Label));
                            template = template.Replace("@VALUES", string.Join(", ", data.Values));
                            // Colors come from legends in the same key order as data, so each
                            // value gets its element's color.
                            template = template.Replace("@COLORS", string.Join(", ", legends.Select(o => $"\"{o.Value.Color}\"").ToList()));
                            datasets.Add(template);
                        }

                        // Only one chart is produced here, so its index is fixed at 1.
                        tempHtml = tempHtml.Replace("@INDEX", "1");
                        tempHtml = tempHtml.Replace("@ROW", $"<tbody>{string.Join("", newRows)}</tbody>");
                        // The @ROW, @GROUP, @ITEM and @ELEMENT replacements are no-ops when the
                        // template lacks them. Each code table lists code and description pairs in
                        // the order gathered above.
                        tempHtml = tempHtml.Replace("@GROUP", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsGROUP)}</tbody>"}</table>");
                        tempHtml = tempHtml.Replace("@ITEM", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsITEM)}</tbody>"}</table>");
                        tempHtml = tempHtml.Replace("@ELEMENT", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsELEMENT)}</tbody>"}</table>");

                        // The angle brackets are dropped, and the datasets are joined with commas
                        // between the prefix and suffix.
                        tempScript = templates[0] + string.Join(",", datasets) + templates[2];
                        tempScript = tempScript.Replace("@INDEX", "1");
                        // The element labels form the shared label list. They are quoted and
                        // escaped because they become script string literals.
                        tempScript = tempScript.Replace("@LABELS", string.Join(", ", legends.Select(o => $"\"{ScriptString(o.Value.Label)}\"").ToList()));

                        reportHtml.Append(tempHtml);
                        reportScript.Append(tempScript);
                    }
                    break;
                // Bar-style layout, transposed from the pie case: one dataset per element, with
                // one value per item.
                case "bar":
                case "line":
                case "radar":
                    {
                        foreach (KeyValuePair<string, ChartItem> legend in legends)
                        {
                            string template = templates[1];
                            // Every item starts at zero, so each dataset has exactly series.Count
                            // values in series order, matching @LABELS below.
                            Dictionary<string, double> data = series.Keys.ToDictionary(key => key, key => (double)0);
                            DataTable dtElement = new DataView(dt) { RowFilter = $"ELEMENT='{legend.Key.Replace("'", "''")}'" }.ToTable();

                            foreach (DataRow dr in dtElement.Rows)
                            {
                                data[dr["ITEM"].ToTrim()] += (dr["VALUE"].ToDouble());
                            }

                            template = template.Replace("@VALUES", string.Join(", ", data.Values));
                            // @COLORS repeats this element's single color once per item, so every
                            // bar in the dataset shares it. It must be replaced before @COLOR,
                            // because @COLOR is a prefix of @COLORS and would otherwise leave a
                            // stray S.
                            template = template.Replace("@COLORS", string.Join(", ", series.Select(s => $"\"{legend.Value.Color}\"").ToList()));
                            template = template.Replace("@COLOR", legend.Value.Color);
                            template = template.Replace("@TITLE", ScriptString(legend.Value.Label));
                            datasets.Add(template);

                            // Long-form rows, one per item for this element, feed @ROW. rows below
                            // instead builds a pivoted row of color, label and then one value per
                            // item, which feeds @TABLE.
                            newRows.AddRange(data.Select(item => $@"<tr>" +
                                            $"{(!string.IsNullOrEmpty(series[item.Key].Label) ? $"<td>{WebUtility.HtmlEncode(series[item.Key].Label)}</td>" : "")}" +
                                            $"<td style='background-color:{legend.Value.Color};'></td>" +
                                            $"<td>{WebUtility.HtmlEncode(legend.Value.Label)}</td>" +
                                            $"<td style='text-align:right;'>{item.Value}</td>" +
                                            $"</tr>"));

                            List<string> temps = new List<string> { $"<td style='background-color:{legend.Value.Color};'></td>", $"<td>{WebUtility.HtmlEncode(legend.Value.Label)}</td>" };
                            temps.AddRange(data.Select(item => $@"<td style='text-align:right;'>{item.Value}</td>"));
                            rows.Add($"<tr>{string.Join("", temps)}</tr>");

                        }

                        List<string> headers = new List<string> { "<th>Color</th>", "<th>Type</th>" };
                        // The header has Color and Type columns, then one column per item label,
                        // matching the cells added to each pivot row.
                        if (series.Count > 0) headers.AddRange(series.Select(seri => $"<th>{WebUtility.HtmlEncode(seri.Value.Label)}</th>").ToList()); else headers.Add("");
                        string temp = $"<thead><tr>{string.Join("", headers)}</tr></thead>";
                        tempHtml = tempHtml.Replace("@INDEX", "1");
                        tempHtml = tempHtml.Replace("@ROW", $"<tbody>{string.Join("", newRows)}</tbody>");
                        tempHtml = tempHtml.Replace("@TABLE", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'>{temp}{$"<tbody>{string.Join("", rows)}</tbody>"}</table>");
                        tempHtml = tempHtml.Replace("@GROUP", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsGROUP)}</tbody>"}</table>");
                        tempHtml = tempHtml.Replace("@ITEM", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsITEM)}</tbody>"}</table>");
                        tempHtml = tempHtml.Replace("@ELEMENT", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsELEMENT)}</tbody>"}</table>");

                        tempScript = templates[0] + string.Join(",", datasets) + templates[2];
                        tempScript = tempScript.Replace("@INDEX", "1");
                        // Here the labels are the item labels, because items form the category
                        // axis in this layout.
                        tempScript = tempScript.Replace("@LABELS", string.Join(", ", series.Select(o => $"\"{ScriptString(o.Value.Label)}\"").ToList()));

                        reportHtml.Append(tempHtml);
                        reportScript.Append(tempScript);
                    }
                    break;
                // Same pie layout as above, repeated per group with only the rows of that group.
                // Each group resets the HTML template, datasets and rows, so the blocks stay
                // independent.
                case "grouping-pie":
                case "grouping-doughnut":
                case "grouping-polarArea":
                    {
                        foreach (KeyValuePair<string, ChartItem> group in groups)
                        {
                            tempHtml = html;
                            datasets = new List<string>();
                            newRows = new List<string>();

                            // Distinct elements present in this group. temp copies their legend
                            // label, color and index, so a group's chart shows only its own
                            // elements, while colors stay the same across groups.
                            DataTable dtSeries = new DataView(dt) { RowFilter = $"GROUPING='{group.Key.Replace("'", "''")}'" }.ToTable(true, "ELEMENT");
                            Dictionary<string, ChartItem> temp = dtSeries.Rows.Cast<DataRow>().ToDictionary(dr => dr["ELEMENT"].ToTrim(), dr => new ChartItem() { Index = legends[dr["ELEMENT"].ToTrim()].Index, Label = legends[dr["ELEMENT"].ToTrim()].Label, Color = legends[dr["ELEMENT"].ToTrim()].Color });


                            foreach (KeyValuePair<string, ChartItem> serie in series)
                            {
                                int index = 1;
                                double total = 0;
                                double remain = 0;
                                string template = templates[1];
                                // A fresh copy with Value set to 0 for each item, because the sums
                                // below are written into the ChartItem objects and would otherwise
                                // accumulate across items.
                                Dictionary<string, ChartItem> data = temp.ToDictionary(o => o.Key, o => new ChartItem() { Index = o.Value.Index, Label = o.Value.Label, Color = o.Value.Color, Value = 0 });
                                dtSeries = new DataView(dt) { RowFilter = $"GROUPING='{group.Key.Replace("'", "''")}' AND ITEM='{serie.Key.Replace("'", "''")}'" }.ToTable();
                                // Items with no rows in this group get no dataset and no table
                                // rows.
                                if (dtSeries.Rows.Count == 0) continue;

                                foreach (DataRow dr in dtSeries.Rows)
                                {
                                    // Every ELEMENT in these rows is a key of data, since temp was
                                    // built from the same group's rows.
                                    data[dr["ELEMENT"].ToTrim()].Value += (dr["VALUE"].ToDouble());
                                    total += (dr["VALUE"].ToDouble());
                                }

                                foreach (KeyValuePair<string, ChartItem> legend in data)
                                {
                                    double percent = 0;
                                    if (index == data.Count)
                                    {
                                        percent = Math.Round(100 - remain, 2, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        index++;
                                        // Same rounding scheme as the ungrouped pie: every entry
                                        // but the last is rounded to two places, and the last
                                        // takes the remainder of 100.
                                        percent = Math.Round(legend.Value.Value / total * 100, 2, MidpointRounding.AwayFromZero);
                                        remain += percent;
                                    }

                                    string newRow = $@"<tr>" +
                                                $"{(!string.IsNullOrEmpty(serie.Value.Label) ? $"<td>{WebUtility.HtmlEncode(serie.Value.Label)}</td>" : "")}" +
                                                $"<td style='background-color:{legends[legend.Key].Color};'></td>" +
                                                $"<td>{WebUtility.HtmlEncode(legends[legend.Key].Label)}</td>" +
                                                $"<td style='text-align:right;'>{legend.Value.Value}</td>" +
                                                $"<td style='text-align:right;'>{percent}</td>" +
                                                $"</tr>";
                                    newRows.Add(newRow);
                                }

                                template = template.Replace("@VALUES", string.Join(", ", data.Select(o => o.Value.Value).ToList()));
                                // Colors come from temp, the group's own elements, so they match
                                // the values in data by position.
                                template = template.Replace("@COLORS", string.Join(", ", temp.Select(o => $"\"{o.Value.Color}\"").ToList()));
                                datasets.Add(template);
                            }

                            // Groups are numbered from 1 by their sorted position, so each
                            // repeated block gets a distinct @INDEX in both the HTML and the
                            // script.
                            tempHtml = tempHtml.Replace("@INDEX", $"{group.Value.Index + 1 }");
                            tempHtml = tempHtml.Replace("@ROW", $"<tbody>{string.Join("", newRows)}</tbody>");
                            tempHtml = tempHtml.Replace("@GROUP", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsGROUP)}</tbody>"}</table>");
                            tempHtml = tempHtml.Replace("@ITEM", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsITEM)}</tbody>"}</table>");
                            tempHtml = tempHtml.Replace("@ELEMENT", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsELEMENT)}</tbody>"}</table>");

                            tempScript = templates[0] + string.Join(",", datasets) + templates[2];
                            // In grouping layouts, @TITLE is filled once per block with the group
                            // label, not once per dataset.
                            tempScript = tempScript.Replace("@TITLE", ScriptString(group.Value.Label));
                            tempScript = tempScript.Replace("@INDEX", $"{group.Value.Index + 1 }");
                            tempScript = tempScript.Replace("@LABELS", string.Join(", ", temp.Select(o => $"\"{ScriptString(o.Value.Label)}\"").ToList()));

                            // Each group's filled templates are appended, so the output holds one
                            // chart block per group in group order.
                            reportHtml.Append(tempHtml);
                            reportScript.Append(tempScript);
                        }
                    }
                    break;
                // Bar layout repeated per group. Every element gets a dataset, with values only
                // for the items present in the group, and elements absent from the group give
                // all-zero datasets.
                case "grouping-bar":
                case "grouping-line":
                case "grouping-radar":
                    {
                        foreach (KeyValuePair<string, ChartItem> group in groups)
                        {
                            tempHtml = html;
                            datasets = new List<string>();
                            newRows = new List<string>();
                            rows = new List<string>();

                            // Distinct items in this group, with the series labels, colors and
                            // indexes, so the category axis lists only this group's items.
                            DataTable dtElement = new DataView(dt) { RowFilter = $"GROUPING='{group.Key.Replace("'", "''")}'" }.ToTable(true, "ITEM");
                            Dictionary<string, ChartItem> temp = dtElement.Rows.Cast<DataRow>().ToDictionary(dr => dr["ITEM"].ToTrim(), dr => new ChartItem() { Index = series[dr["ITEM"].ToTrim()].Index, Label = series[dr["ITEM"].ToTrim()].Label, Color = series[dr["ITEM"].ToTrim()].Color });

                            foreach (KeyValuePair<string, ChartItem> legend in legends)
                            {
                                string template = templates[1];
                                // A per-element copy with Value set to 0, so sums for one element
                                // do not carry into the next element's dataset.
                                Dictionary<string, ChartItem> data = temp.ToDictionary(o => o.Key, o => new ChartItem() { Index = o.Value.Index, Label = o.Value.Label, Color = o.Value.Color, Value = 0 });
                                dtElement = new DataView(dt) { RowFilter = $"GROUPING='{group.Key.Replace("'", "''")}' AND ELEMENT='{legend.Key.Replace("'", "''")}'" }.ToTable();

                                foreach (DataRow dr in dtElement.Rows)
                                {
                                    data[dr["ITEM"].ToTrim()].Value += (dr["VALUE"].ToDouble());
                                }

                                template = template.Replace("@VALUES", string.Join(", ", data.Select(o => o.Value.Value).ToList()));
                                // Repeats the element color once per entry in series, the full
                                // item list, not once per item in this group.
                                template = template.Replace("@COLORS", string.Join(", ", series.Select(s => $"\"{legend.Value.Color}\"").ToList()));
                                template = template.Replace("@COLOR", legend.Value.Color);
                                // This layout fills @LABEL in each dataset with the element label,
                                // while @TITLE is left for the block-level group label.
                                template = template.Replace("@LABEL", ScriptString(legend.Value.Label));
                                datasets.Add(template);

                                newRows.AddRange(data.Select(item => $@"<tr>" +
                                            $"{(!string.IsNullOrEmpty(series[item.Key].Label) ? $"<td>{WebUtility.HtmlEncode(series[item.Key].Label)}</td>" : "")}" +
                                            $"<td style='background-color:{legend.Value.Color};'></td>" +
                                            $"<td>{WebUtility.HtmlEncode(legend.Value.Label)}</td>" +
                                            $"<td style='text-align:right;'>{item.Value.Value}</td>" +
                                            $"</tr>"));

                                List<string> temps = new List<string> { $"<td style='background-color:{legend.Value.Color};'></td>", $"<td>{WebUtility.HtmlEncode(legend.Value.Label)}</td>" };
                                temps.AddRange(data.Select(item => $@"<td style='text-align:right;'>{item.Value.Value}</td>"));
                                rows.Add($"<tr>{string.Join("", temps)}</tr>");

                            }

                            List<string> headers = new List<string> { "<th>Color</th>", "<th>Type</th>" };
                            // The pivot header lists this group's items, matching the data cells
                            // added to each row.
                            if (temp.Count > 0) headers.AddRange(temp.Select(element => $"<th>{WebUtility.HtmlEncode(element.Value.Label)}</th>").ToList()); else headers.Add("");
                            string t = $"<thead><tr>{string.Join("", headers)}</tr></thead>";
                            tempHtml = tempHtml.Replace("@INDEX", $"{group.Value.Index + 1 }");
                            tempHtml = tempHtml.Replace("@ROW", $"<tbody>{string.Join("", newRows)}</tbody>");
                            tempHtml = tempHtml.Replace("@TABLE", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'>{t}{$"<tbody>{string.Join("", rows)}</tbody>"}</table>");
                            tempHtml = tempHtml.Replace("@GROUP", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsGROUP)}</tbody>"}</table>");
                            tempHtml = tempHtml.Replace("@ITEM", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsITEM)}</tbody>"}</table>");
                            tempHtml = tempHtml.Replace("@ELEMENT", $"<table border='1' cellpadding='3' cellspacing='0' style='margin-left:auto; margin-right:auto; margin-top:10px;'><thead><tr><th>Code</th><th>Description</th></tr></thead>{$"<tbody>{string.Join("", rowsELEMENT)}</tbody>"}</table>");

                            tempScript = templates[0] + string.Join(",", datasets) + templates[2];
                            // The group label titles the chart, and @LABELS lists this group's
                            // items as the axis categories.
                            tempScript = tempScript.Replace("@TITLE", ScriptString(group.Value.Label));
                            tempScript = tempScript.Replace("@INDEX", $"{group.Value.Index + 1 }");
                            tempScript = tempScript.Replace("@LABELS", string.Join(", ", temp.Select(o => $"\"{ScriptString(o.Value.Label)}\"").ToList()));

                            reportHtml.Append(tempHtml);
                            reportScript.Append(tempScript);
                        }
                    }
                    break;
            }
            reportScript.Append("</script>");

            // The combined blocks replace the caller's templates through the ref parameters.
            html = reportHtml.ToTrim();
            script = reportScript.ToTrim();
        }

        /// <summary>
        /// Escapes text for use inside a quoted script string literal. For example, He said "hi"
        /// becomes He said \"hi\".
        /// </summary>
        private static string ScriptString(string value)
        {
            // Null and empty input are returned unchanged. An interpolated null later becomes an
            // empty string between quotes.
            if (string.IsNullOrEmpty(value)) return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default:
                        if (c < ' ' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029') sb.Append($"\\u{(int)c:x4}");
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
