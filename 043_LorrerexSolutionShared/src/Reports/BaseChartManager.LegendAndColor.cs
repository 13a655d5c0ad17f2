/*
 * Turns flat chart rows into a legend table and a map from display names to colors for the chart
 * manager. GetLegend rounds the caller's VALUE cells first. If any row has an ITEM_NAME, it builds
 * a grid of items against elements; otherwise it lists one row per element with its value.
 * GetColor gives out ColorSchemes entries by position among distinct element pairs. It falls back
 * to distinct item pairs only when no element name got a color.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Lorrerex.Misc;
using Lorrerex.Shared;

using Lorrerex.Data;



namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseChartManager : BaseReportManager
    {
        #region GetLegend

        /// <summary>
        /// 범례
        /// </summary>
        public DataTable GetLegend(DataTable data)
        {
            // Builds the legend from chart rows; reads Rows[0] when DATA_NAME exists and a row is
            // present, and it writes back rounded VALUE cells into the caller's
            // table.
            var dt = new DataTable();
            // Only the first row's DATA_NAME counts, and every other row's DATA_NAME is ignored.
            var itemName = "";
            if (data.Columns.Contains("DATA_NAME") && data.Rows.Count > 0)
            {
                itemName = data.Rows[0]["DATA_NAME"].ToTrim();
            }
            if (string.IsNullOrEmpty(itemName))
                itemName = "NAME";
            dt.Columns.Add(itemName);

            // The grid layout is chosen as soon as one row has a non-blank ITEM_NAME, and all rows
            // then take that path.
            var isMulti = false;
            
            // Math.Round to two digits rounds half to even by default, so 10.456 becomes 10.46.
            // AcceptChanges then records these edits as original values in the caller's table.
            foreach (DataRow dr in data.Rows)
                dr["VALUE"] = Math.Round(dr["VALUE"].ToDouble(), 2);
            data.AcceptChanges();
            foreach (DataRow dr in data.Rows)
            {
                var item = dr["ITEM_NAME"].ToTrim();
                if (!string.IsNullOrEmpty(item))
                {
                    isMulti = true;
                    break;
                }
            }
            if (isMulti)
            {
                // Element columns follow the name column in the order their names first appear in
                // the rows.
                var elements = new List<string>();
                foreach (DataRow dr in data.Rows)
                {
                    var element = dr["ELEMENT_NAME"].ToTrim();
                    if (!string.IsNullOrEmpty(element) && !elements.Contain(element))
                        elements.Add(element);
                }
                foreach (var element in elements)
                    dt.Columns.Add(element);

                var items = new List<string>();
                foreach (DataRow dr in data.Rows)
                {
                    var item = dr["ITEM_NAME"].ToTrim();
                    if (!string.IsNullOrEmpty(item) && !items.Contain(item))
                        items.Add(item);
                }
                foreach (var item in items)
                {
                    DataRow row = dt.NewRow();
                    row[itemName] = item;
                    dt.Rows.Add(row);
                }

                // Each row with a non-blank ELEMENT writes its VALUE text into the cell at its
                // item's row and element's column, and ELEMENT stands in for a blank ELEMENT_NAME.
                // For example, rows (Q1, Sales, 10.46) and (Q2, Sales, 7) give Sales cells "10.46"
                // and "7". Rows with a blank ITEM_NAME match no legend row and are dropped. A
                // later row with the same item and element overwrites the earlier cell.
                foreach (DataRow dr in data.Rows)
                {
                    if (string.IsNullOrEmpty(dr["ELEMENT"].ToTrim())) continue;
                    var elementName = !string.IsNullOrEmpty(dr["ELEMENT_NAME"].ToTrim()) ? dr["ELEMENT_NAME"].ToTrim() : dr["ELEMENT"].ToTrim();
                    var item = dr["ITEM_NAME"].ToTrim();
                    var value = dr["VALUE"].ToTrim();
                    foreach (DataRow d in dt.Rows)
                    {
                        var name = d[itemName].ToTrim();
                        if (item == name)
                        {
                            d[elementName] = value;
                            break;
                        }
                    }
                }
            }
            else
            {
                // The COLOR column is created here but left empty.
                dt.Columns.Add("COLOR");
                var valueName = "";
                if (data.Columns.Contains("VALUE_NAME"))
                {
                    // The first row's VALUE_NAME names the value column.
                    valueName = data.Rows[0]["VALUE_NAME"].ToTrim();
                }
                if (string.IsNullOrEmpty(valueName))
                    valueName = "VALUE";
                dt.Columns.Add(valueName);

                var elements = new List<string>();
                foreach (DataRow dr in data.Rows)
                {
                    var element = dr["ELEMENT_NAME"].ToTrim();
                    if (!string.IsNullOrEmpty(element) && !elements.Contain(element))
                        elements.Add(element);
                }
                foreach (var element in elements)
                {
                    DataRow row = dt.NewRow();
                    row[itemName] = element;
                    dt.Rows.Add(row);
                }

                // Each element's legend row ends up holding the VALUE of the last source row with
                // that ELEMENT_NAME. Rows with a blank ELEMENT_NAME match no legend row.
                foreach (DataRow dr in data.Rows)
                {
                    var element = dr["ELEMENT_NAME"].ToTrim();
                    var item = dr["ITEM_NAME"].ToTrim();
                    var value = dr["VALUE"].ToTrim();
                    foreach (DataRow d in dt.Rows)
                    {
                        var name = d[itemName].ToTrim();
                        if (element == name)
                        {
                            d[valueName] = value;
                            break;
                        }
                    }
                }
            }
            return dt;
        }
        #endregion

        #region GetColor

        private Dictionary<string, string> GetColor(DataTable data)
        {
            var objs = new Dictionary<string, string>();
            if (data.Columns.Contains("ELEMENT"))
            {
                // ToTable with distinct set to true keeps one row per ELEMENT and ELEMENT_NAME
                // pair, in the order of first appearance.
                var dt = new DataView(data).ToTable(true, new string[] { "ELEMENT", "ELEMENT_NAME" });
                // The index counts every distinct pair, blank names included, so skipped pairs
                // still use up a color. For example, pairs (A, Sales), (B, blank), (C, Cost) give
                // Sales ColorSchemes[0] and Cost ColorSchemes[2]. A name shared by two ELEMENT
                // codes keeps the later color.
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var name = dt.Rows[i]["ELEMENT_NAME"].ToTrim();
                    if (!string.IsNullOrEmpty(name))
                        objs[name] = ColorSchemes[i];
                }
            }
            // Item colors are used only when no element name got a color, either because there is
            // no ELEMENT column or because all its names are blank.
            if (objs.Any()) return objs;
            if (data.Columns.Contains("ITEM"))
            {
                var dv = new DataView(data);
                // Items are sorted by ITEM before the distinct pass, so their colors follow ITEM
                // order rather than row order.
                dv.Sort = "ITEM";
                var dt = dv.ToTable(true, new string[] { "ITEM", "ITEM_NAME" });
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var name = dt.Rows[i]["ITEM_NAME"].ToTrim();
                    if (!string.IsNullOrEmpty(name))
                        objs[name] = ColorSchemes[i];
                }
            }
            return objs;
        }
        #endregion
    }
}
