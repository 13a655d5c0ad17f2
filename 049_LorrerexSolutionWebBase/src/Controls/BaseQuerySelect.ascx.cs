/*
 * Lets a user build a filter as grid rows, each choosing a category field, an In or Not In
 * operator and several values. Page_Load binds saved conditions from ControlInitializeItm on the
 * first request, and RowDataBound fills each row's lists: field choices come from the
 * ControlInitialize event, and value choices come from the employee table or the code table. New
 * and Delete commands rebuild the grid through BindData from the rows already on screen. Reading
 * Itms turns the grid into a flat, bracketed list of per-value conditions and then rebinds the
 * grid from that list.
 */
namespace Lorrerex.Solution.Web.Base.Controls
{
    using System;
    using System.Data;
    using System.Collections.Generic;

    using System.Web.UI;
    using System.Linq;
    using System.Web.UI.WebControls;

    using Lorrerex.Misc;
    using Lorrerex.Web.Controls;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Entities;
    using static Lorrerex.Solution.Shared.Resource;
    using Lorrerex.Solution.Web.Base.Controls.QuerySelect;

    public class BaseQuerySelect : BaseControl
    {
        /// <summary>
        /// Each row holds controls with the ids hidId, hidCode, ddlField, ddlOperator and ddlValue,
        /// and every method here finds them by those ids.
        /// </summary>
        protected GridView gvQuerySelect;

        /// <summary>
        /// Backing cache for Categories. It is only a plain field, so it lives only as long as this
        /// control instance.
        /// </summary>
        private Dictionary<String, String> _categories;

        /// <summary>
        /// Gets CodeCategories
        /// </summary>
        public Dictionary<String, String> CodeCategories
        {
            // Builds a new map on every read by reflecting over the public fields of CodeCategory
            // and reading them from a new instance. Each key is the field name and each value is
            // the field's value as text.
            get
            {
                // 取得CodeCategory所有欄位
                Dictionary<String, String> categories = new Dictionary<String, String>();
                CodeCategory code = new CodeCategory();
                System.Reflection.FieldInfo[] fields = typeof(CodeCategory).GetFields();
                foreach (var fld in fields)
                {
                    categories.Add(fld.Name, fld.GetValue(code).ToString());
                }

                return categories;
            }
        }

        /// <summary>
        /// Gets Categories
        /// </summary>
        public Dictionary<String, String> Categories
        {
            get
            {
                // Asks ControlInitialize for the field list on the first read and keeps the
                // answer. If no handler is attached, the property returns null and asks again on
                // the next read.
                if (this._categories == null)
                {
                    if (this.ControlInitialize != null)
                    {
                        Dictionary<string, string> categories = this.ControlInitialize();
                        this._categories = categories;
                    }
                }

                return this._categories;
            }
        }

        public List<BaseQuerySelectItem> Itms
        {
            get
            {
                List<BaseQuerySelectItem> items = new List<BaseQuerySelectItem>();

                // Every item is given type "A". The next variables carry state from one value to
                // the next inside the loops below.
                string typ = "A";
                string op = string.Empty;
                string status = string.Empty;
                string status2 = string.Empty;
                string relNext = string.Empty;
                // Rows whose multi-select has no values are skipped here, so they produce no items
                // and disappear when the grid is rebound at the end.
                var rows = gvQuerySelect.Rows.Cast<GridViewRow>().Where(row => (((BaseUiMultiSelect)row.FindControl("ddlValue")).Values != null && ((BaseUiMultiSelect)row.FindControl("ddlValue")).Values != ""));
                for (int i = 0; i < rows.Count(); i++)
                {
                    HiddenField hidIds = (HiddenField)rows.ElementAt(i).FindControl("hidId");
                    HiddenField hidCode = (HiddenField)rows.ElementAt(i).FindControl("hidCode");
                    DropDownList ddlFields = (DropDownList)rows.ElementAt(i).FindControl("ddlField");
                    DropDownList ddlOps = (DropDownList)rows.ElementAt(i).FindControl("ddlOperator");
                    BaseUiMultiSelect ddlValues = (BaseUiMultiSelect)rows.ElementAt(i).FindControl("ddlValue");
                    var queryValue = ddlValues.Values.Split(',');
                    for (int j = 0; j < queryValue.Length; j++)
                    {
                        // "In" (value "=") joins a row's values with OR, and "Not In" (value "<>")
                        // joins them with AND.
                        if (ddlOps.SelectedValue.ToString() == "=")
                        {                            
                            relNext = "OR";
                            op = "=";
                        }
                        else
                        {                            
                            relNext = "AND";
                            op = "<>";
                        }

                        // Wraps each row's values in brackets. Example: row 1 is In with values
                        // A,B and row 2 is Not In with value C. This gives (A OR, B) AND, (C with
                        // no relation, which reads as (f1=A OR f1=B) AND (f2<>C).
                        if (j == 0) status = "("; else status = string.Empty;
                        // The last value of a row closes its bracket and always links to the next
                        // row with AND, whatever the operator.
                        if (j == queryValue.Length - 1) { status2 = ")"; relNext = "AND"; } else status2 = string.Empty;

                        // The very last value of the last row gets an empty relation, so the chain
                        // ends cleanly.
                        if (i == rows.Count() - 1 && j == queryValue.Length - 1)
                        { relNext = string.Empty; }

                        items.Add(new BaseQuerySelectItem
                        {
                            Id = hidIds.Value.ToInt(),
                            Code = hidCode.Value.ToTrim(),
                            Field = ddlFields.SelectedValue,
                            Value = queryValue[j],
                            Type = typ,
                            Op = op,
                            Relation = relNext,
                            Status = status,
                            Status2 = status2,
                        });
                    }
                }

                // Reading this property has a side effect: the grid is rebound from the items,
                // which merges rows that share the same field.
                this.BindData(items);
                return items;
            }
        }

        /// <summary>
        /// Supplies the field choices as key to display text; it is read through Categories.
        /// </summary>
        public event DateSelectPageHandler<Dictionary<String, String>> ControlInitialize;

        /// <summary>
        /// Supplies the saved conditions that Page_Load binds on the first request.
        /// </summary>
        public event DateSelectPageHandler<List<BaseQuerySelectItem>> ControlInitializeItm;

        /// <summary>
        /// Handler with no arguments that returns a value, so the events above act as data
        /// providers rather than notifications.
        /// </summary>
        public delegate T DateSelectPageHandler<out T>();
        

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; on postbacks the grid keeps its rows from view
            // state. If the handler is missing or returns nothing, BindData shows one blank row.
            if (!this.IsPostBack)
            {
                if (this.ControlInitializeItm != null)
                {
                    List<BaseQuerySelectItem> items = this.ControlInitializeItm();
                    this.BindData(items);
                }
            }
        }

        protected void gvQuerySelect_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlField = e.Row.FindControl("ddlField") as DropDownList;
                DropDownList ddlOp = e.Row.FindControl("ddlOperator") as DropDownList;
                BaseUiMultiSelect ddlValue = e.Row.FindControl("ddlValue") as BaseUiMultiSelect;

                if (ddlField != null)
                {
                    // The field list is filled only once per dropdown: a blank first entry, then
                    // one entry per category, with the key as the value.
                    if (ddlField.Items.Count == 0)
                    {
                        ddlField.Items.Add(new ListItem { Text = "", Value = "" });
                        foreach (var category in this.Categories)
                        {
                            ddlField.Items.Add(new ListItem { Text = category.Value, Value = category.Key });
                        }
                        ddlField.DataBind();
                    }

                    if (ddlField != null)
                    {
                        // Selects the saved FIELD of the data item when there is one. Rows added
                        // by New carry an empty FIELD and stay on the blank entry.
                        if (ddlField.Items.Count > 0 && !string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "FIELD").ToString()))
                            ddlField.Items.FindByValue(DataBinder.Eval(e.Row.DataItem, "FIELD").ToString()).Selected = true;
                    }
                }

                if (ddlOp != null)
                {
                    // Itms compares the selected value "=" or "<>", not the text shown to the
                    // user.
                    ddlOp.Items.Add(new ListItem { Text = "In", Value = "=" });
                    ddlOp.Items.Add(new ListItem { Text = "Not In", Value = "<>" });

                    if (ddlOp != null)
                    {
                        if (ddlOp.Items.Count > 0 && !string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "OP").ToTrim()))
                            ddlOp.Items.FindByValue(DataBinder.Eval(e.Row.DataItem, "OP").ToTrim()).Selected = true;
                    }
                }

                // Value choices are loaded only once a field is chosen, so blank rows get an empty
                // value list.
                if (ddlValue != null && !string.IsNullOrEmpty(ddlField.SelectedValue.ToTrim()))
                {
                    ddlValue.Items.Clear();
                    // The "Emp" field lists employees, showing the alias when one is set and
                    // otherwise the name, with the employee number as the value. All other fields
                    // list the codes of the category named by the field key.
                    if (ddlField.SelectedValue.ToTrim() == "Emp")
                    {
                        BaseQueryItem item = new BaseQueryItem();
                        DataTable dtEmp = new EmpManager(this.Credential).Get(item);

                        foreach (DataRow drEmp in dtEmp.Rows)
                        {
                            ddlValue.Items.Add(new ListItem
                            {
                                Text = string.IsNullOrEmpty(drEmp["EMP_ALIAS"].ToTrim()) ? drEmp["EMP_NAME"].ToTrim() : drEmp["EMP_ALIAS"].ToTrim(),
                                Value = drEmp["EMP_NO"].ToTrim()
                            });
                        }

                        // VALUE is the comma-joined string that BindData builds, and it is handed
                        // to the multi-select as one string.
                        if (ddlValue.Items.Count > 0 && !string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "VALUE").ToString()))
                            ddlValue.Values = DataBinder.Eval(e.Row.DataItem, "VALUE").ToString();
                    }
                    else
                    {
                        CodeHandler handler = new CodeHandler(this.Credential);
                        var dt =
                             handler.Get<CodeEntity>
                             (
                                 new CodeParam
                                 {
                                     Query = { Category = ddlField.SelectedValue.ToTrim() }
                                 }
                             );

                        foreach (DataRow drt in dt.Rows)
                        {
                            ddlValue.Items.Add(new ListItem
                            {
                                Text = drt["DESC"].ToTrim(),
                                Value = drt["CODE"].ToTrim()
                            });
                        }

                        if (ddlValue.Items.Count > 0 && !string.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "VALUE").ToString()))
                            ddlValue.Values = DataBinder.Eval(e.Row.DataItem, "VALUE").ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Left empty on purpose: the grid's built-in Delete command also raises RowDeleting, and
        /// GridView throws if that event has no handler. The actual removal happens in RowCommand.
        /// </summary>
        protected void gvQuerySelect_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void gvQuerySelect_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // CommandArgument is expected to hold the row position, which Delete parses as an int.
            string id = e.CommandArgument.ToTrim();

            switch (e.CommandName.ToString())
            {
                case "New":
                    // A null list makes BindData copy the current rows and append one blank row.
                    this.BindData(null);
                    break;
                case "Delete":
                    // Drops the row at that position, counted in gvQuerySelect.Rows order, and
                    // appends no blank row.
                    this.BindData(null, int.Parse(id));
                    break;
            }
        }

        protected void ddlField_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList field = sender as DropDownList;
            // The dropdown sits inside a grid row, so its NamingContainer is that row and gives
            // access to the matching ddlValue.
            GridViewRow row = (GridViewRow)field.NamingContainer;
            string ftext = field.SelectedValue.ToTrim();

            BaseUiMultiSelect ddlValue = row.FindControl("ddlValue") as BaseUiMultiSelect;
            // Clears the old choices first. When the field is set back to blank, the value list
            // stays empty.
            ddlValue.Items.Clear();
            if (ftext == "Emp")
            {
                BaseQueryItem item = new BaseQueryItem();
                DataTable dtEmp = new EmpManager(this.Credential).Get(item);

                foreach (DataRow drEmp in dtEmp.Rows)
                {
                    ddlValue.Items.Add(new ListItem
                    {
                        Text = string.IsNullOrEmpty(drEmp["EMP_ALIAS"].ToTrim()) ? drEmp["EMP_NAME"].ToTrim() : drEmp["EMP_ALIAS"].ToTrim(),
                        Value = drEmp["EMP_NO"].ToTrim()
                    });
                }
            }
            else if (!string.IsNullOrEmpty(ftext))
            {
                CodeHandler handler = new CodeHandler(this.Credential);
                var tab =
                     handler.Get<CodeEntity>
                     (
                         new CodeParam
                         {
                             Query = { Category = ftext }
                         }
                     );

                // DataBind runs only in the code-table branch and only when the category has
                // codes.
                if (tab.Rows.Count > 0)
                {
                    if (ddlValue != null)
                    {
                        foreach (DataRow drt in tab.Rows)
                        {
                            ddlValue.Items.Add(new ListItem
                            {
                                Text = drt["DESC"].ToTrim(),
                                Value = drt["CODE"].ToTrim()
                            });
                        }

                        ddlValue.DataBind();
                    }
                }
            }            
        }

        /// <summary>
        /// With items, builds one grid row per distinct Field. Without items, copies the current
        /// grid rows, skips the row at rowId, and appends a blank row when rowId is not given.
        /// </summary>
        private void BindData(List<BaseQuerySelectItem> itms, int? rowId = null)
        {
            DataTable dt = new DataTable();
            if (!dt.Columns.Contains("ID")) 
            {
                dt.Columns.Add("ID");
            }
            if (!dt.Columns.Contains("CODE"))
            {
                dt.Columns.Add("CODE");
            }
            if (!dt.Columns.Contains("FIELD"))
            {
                dt.Columns.Add("FIELD");
            }
            if (!dt.Columns.Contains("VALUE"))
            {
                dt.Columns.Add("VALUE");
            }
            if (!dt.Columns.Contains("RELATION"))
            {
                dt.Columns.Add("RELATION");
            }
            if (!dt.Columns.Contains("OP"))
            {
                dt.Columns.Add("OP");
            }

            if (itms != null && itms.Count > 0)
            {
                // Groups by field: items f1=A and f1=B become a single row with VALUE "A,B". ID,
                // CODE, RELATION and OP come from the first item of that field.
                var groupItems = itms.GroupBy(u => u.Field).Select(e => e.First());
                foreach (var groupItem in groupItems)
                {
                    var item = itms.Where(o => o.Field == groupItem.Field).First();
                    List<string> strValues = itms.Where(o => o.Field == groupItem.Field).Select(e => e.Value.ToTrim()).ToList();
                    String values = String.Join(",", strValues.ToArray());
                    DataRow drT = dt.NewRow();
                    drT["ID"] = item.Id;
                    drT["CODE"] = item.Code;
                    drT["FIELD"] = item.Field.ToTrim();
                    drT["VALUE"] = values;
                    drT["RELATION"] = item.Relation.ToTrim();
                    drT["OP"] = item.Op;
                    dt.Rows.Add(drT);
                }
            }
            else
            {
                // Copy branch: reads each row's current selections back into the table so that
                // user edits survive the rebind.
                dt.Clear();
                int rowCount = 0;
                foreach (GridViewRow row in this.gvQuerySelect.Rows)
                {
                    DropDownList ddlField = (DropDownList)row.FindControl("ddlField");
                    BaseUiMultiSelect ddlValue = (BaseUiMultiSelect)row.FindControl("ddlValue");
                    DropDownList ddl2 = (DropDownList)row.FindControl("ddlOperator");
                    HiddenField hidIds = (HiddenField)row.FindControl("hidId");
                    HiddenField hidCode = (HiddenField)row.FindControl("hidCode");                    

                    DataRow dr = dt.NewRow();
                    // ID stays DBNull for rows that have no stored id, such as rows added by New.
                    if (!string.IsNullOrEmpty( hidIds.Value.Trim()))
                    {
                        dr["ID"] = int.Parse(hidIds.Value.Trim());
                    }
                    dr["CODE"] = hidCode.Value.Trim();
                    dr["FIELD"] = ddlField.SelectedValue.Trim();
                    dr["VALUE"] = ddlValue.Values;
                    dr["OP"] = ddl2.SelectedValue.Trim();
                    bool isValidRowId = true;
                    if (rowId.HasValue)
                    {
                        // Skips the row whose position matches rowId. For example, rowId 1 with
                        // three rows keeps rows 0 and 2.
                        if (rowId == rowCount)
                        {
                            isValidRowId = false;
                        }
                    }

                    if (isValidRowId)
                    {
                        dt.Rows.Add(dr);
                    }
                    rowCount++;
                }

                // Appends an empty row for New, and for the first bind when no saved items exist.
                if (!rowId.HasValue)
                {
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                }
            }

            this.gvQuerySelect.DataSource = dt;
            this.gvQuerySelect.DataBind();            
        }
    }
}
