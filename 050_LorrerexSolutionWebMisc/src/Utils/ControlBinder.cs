/*
 * Fills WebForms drop-down lists from a DataTable of code rows or from a dictionary, and can put a
 * placeholder item first. The credential overloads fetch rows for one category through CodeHandler
 * and pass them to the DataTable binder. That binder filters by a CATEGORY column when one exists,
 * sorts by the text column and trims each text and value. "Input" variants put an empty item first
 * and "Filter" variants a "- ALL -" item, both with an empty value.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public static class ControlBinder
    {
        public static void BindCodeDdlForInput(CredentialToken credential, DropDownList ddl, string cateogry)
        {
            BindCodeDdl(credential, ddl, cateogry);
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        public static void BindCodeDdlForFilter(CredentialToken credential, DropDownList ddl, string cateogry)
        {
            BindCodeDdl(credential, ddl, cateogry);
            ddl.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// Builds a query with only the category set. An empty category skips the query and leaves
        /// the list's items unchanged.
        /// </summary>
        private static void BindCodeDdl(CredentialToken credential, DropDownList ddl, string cateogry)
        {
            if (ddl == null || string.IsNullOrEmpty(cateogry)) return;
            var handler = new CodeHandler(credential);
            var q = new CodeParam();
            q.Query.Category = cateogry;
            var dt = handler.Get(q);
            BindCodeDdl(ddl, cateogry, dt);
        }

        public static void BindCodeDdlForInput(DropDownList ddl, string cateogry, DataTable dt, string textCol = null, string valueCol = null)
        {
            ddl.Items.Clear();
            BindCodeDdl(ddl, cateogry, dt, textCol, valueCol);
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        public static void BindCodeDdlForFilter(DropDownList ddl, string cateogry, DataTable dt)
        {
            BindCodeDdl(ddl, cateogry, dt);
            ddl.Items.Insert(0, new ListItem("- ALL -", ""));
        }
        /// <summary>
        /// Text defaults to the DESC column and value to CODE. The list stays empty if either
        /// column is missing. A row with CATEGORY 'STATUS', CODE 'A ' and DESC ' Active' becomes
        /// text "Active" and value "A".
        /// </summary>
        private static void BindCodeDdl(DropDownList ddl, string cateogry, DataTable dt, string textCol = null, string valueCol = null)
        {
            var txtCol = string.IsNullOrEmpty(textCol) ? ("DESC") : textCol;
            var vCol = string.IsNullOrEmpty(valueCol) ? ("CODE") : valueCol;
            ddl.Items.Clear();
            if (ddl == null || dt == null || string.IsNullOrEmpty(cateogry)) return;
            if (!dt.Columns.Contains(vCol) || !dt.Columns.Contains(txtCol)) return;
            ddl.Items.Clear();
            if (dt.Columns.Contains("CATEGORY"))
            {
                // Doubling quotes keeps a category such as O'Neil a single literal in the
                // RowFilter expression.
                var dv = new DataView(dt) { RowFilter = "CATEGORY = '" + cateogry.Replace("'", "''") + "'", Sort = txtCol + " asc" };
                dt = dv.ToTable();
            }
            foreach (DataRow dr in dt.Rows) { ddl.Items.Add(new ListItem(dr[txtCol].ToString().Trim(), dr[vCol].ToString().Trim())); }
        }

        public static void BindDdlForInput(DropDownList ddl, DataTable dt, string textColName, string valueColName)
        {
            BindDdl(ddl, dt, textColName, valueColName);
            ddl.Items.Insert(0, new ListItem("", ""));
        }

        public static void BindDdlForFilter(DropDownList ddl, DataTable dt, string textColName, string valueColName)
        {
            BindDdl(ddl, dt, textColName, valueColName);
            ddl.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// No column check is made here, so a wrong column name throws from the DataRow indexer.
        /// </summary>
        private static void BindDdl(DropDownList ddl, DataTable dt, string textColName, string valueColName)
        {
            ddl.Items.Clear();
            foreach (DataRow dr in dt.Rows) { ddl.Items.Add(new ListItem(dr[textColName].ToString().Trim(), dr[valueColName].ToString().Trim())); }
        }

        /// <summary>
        /// Item text comes from each value and item value from each key, in the dictionary's
        /// enumeration order, with no placeholder.
        /// </summary>
        public static void BindDdl(DropDownList ddl, Dictionary<string, string> list)
        {
            ddl.Items.Clear();
            foreach (var item in list) { ddl.Items.Add(new ListItem(item.Value, item.Key)); }
        }

    }
}
