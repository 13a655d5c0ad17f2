/*
 * Builds a grid page whose columns are generated at run time from layout rows, then binds time
 * sheet rows to it. InitGridView turns the layout rows for one table name into an optional command
 * column plus template columns. GridViewRowBound then fills each data row's controls from the same
 * layout rows, including a hidden nested grid of job rows for the CHILDGV field. Because the
 * columns are created in code, Page_Load clears and rebuilds them on every request, before row
 * events and buttons read controls. The update, delete, confirm and save handlers gather keys or
 * entered text, show them in a prompt and rebind the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    /// <summary>
    /// Page with a grid whose columns come from layout rows for BRIRENEX_TRANS. Each row can hold a
    /// nested grid of BRIRENEX_TRANS_JOB rows linked by LINK_ID.
    /// </summary>
    public class BaseSample : BasePage
    {
        #region Fields
        /// <summary>
        /// Parent grid. Update and delete read its first DataKeys value as the row id, and save and
        /// selection read a data key named ID.
        /// </summary>
        protected BaseCustomGridView gvSample;

        #endregion

        #region Properties

        /// <summary>
        /// Layout rows that describe columns, using TABLE_NAME, FIELD_NAME, DISPLAY_NAME, SORT_NO,
        /// FIELD_SEQ, VISIBLE, EDITABLE and WIDTH. A ViewState copy is used when one exists;
        /// otherwise the sample layout is loaded through Handler.
        /// </summary>
        private DataTable LayoutTable
        {
            get
            {
                if (ViewState["LayoutTable"] == null)
                {
                    var param = new LayoutParam { Query = { Type = "sample" } };
                    return Handler.Get<LayoutEntity>(param, "Layout");
                }
                return (DataTable)ViewState["LayoutTable"];
            }
        }

        /// <summary>
        /// Job rows for every nested grid, which GridViewRowBound filters by LINK_ID for each
        /// parent row. When ViewState has no copy, they are loaded through Handler with a default
        /// param.
        /// </summary>
        private DataTable ChildTable
        {
            get
            {
                if (ViewState["ChildTable"] == null)
                {
                    return Handler.Get<Entities.JobSheetEntity>(new Params.JobSheetParam(), "JobSheet");
                }
                return (DataTable)ViewState["ChildTable"];
            }
        }

        #endregion
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
            }
            // Runs on postbacks too. Columns added in code are not restored from view state, so
            // they must exist again before row events and button clicks look up row controls.
            BindGridView();
        }

        #region gvSample

        protected void gvSample_RowCommand(object sender, GridViewCommandEventArgs e) { }

        protected void gvSample_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRowBound(e, "BRIRENEX_TRANS");
        }

        protected void gvSample_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding with EditIndex set lets GridViewRowBound see the Edit row state and put
            // text boxes in the EDITABLE 1 columns.
            gvSample.EditIndex = e.NewEditIndex;
            gvSample.DataBind();
        }

        protected void gvSample_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvSample.EditIndex = -1;
            gvSample.DataBind();
        }

        protected void gvSample_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int id = gvSample.DataKeys[e.RowIndex].Values[0].ToInt();

            string text = string.Empty;
            GridViewRow gvr = gvSample.Rows[e.RowIndex];
            // Takes only EDITABLE 1 columns, in FIELD_SEQ order, and finds a TextBox named after
            // each field. A column without one yields null and is skipped on the next line.
            var txts = new DataView(LayoutTable) { Sort = "FIELD_SEQ", RowFilter = "TABLE_NAME='BRIRENEX_TRANS' AND EDITABLE='1'" }.ToTable().Rows.Cast<DataRow>().Select(dr => gvr.FindControl(dr["FIELD_NAME"].ToTrim()) as TextBox);
            // Concatenates with no separator, starting from empty: text boxes holding A and B give
            // AB.
            text = txts.Where(txt => txt != null).Aggregate(text, (current, txt) => current + txt.Text);
            // The values are read before this reset because rebinding recreates the row controls.
            gvSample.EditIndex = -1;
            BindGridView();
            MsgBox.Prompt(Page, "Update Id:" + id.ToString() + " Text:" + text);
        }

        protected void gvSample_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The id is taken before the rebind, while the row index still refers to the row that
            // was clicked.
            int id = gvSample.DataKeys[e.RowIndex].Values[0].ToInt();
            gvSample.EditIndex = -1;
            BindGridView();
            MsgBox.Prompt(Page, "Delete:" + id.ToString());
        }
        #endregion
        #region Buttons

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            IEnumerable<string> ids = GetSelectedId(gvSample);

            var childIds = new List<string>();
            // Looks up the nested grid in every parent row and keeps only grids that have rows.
            // Parent rows without CHILDGV, or with no linked jobs, add no ids.
            foreach (var childGv in gvSample.Rows.Cast<GridViewRow>().Select(gvr => new { gvr, gv = gvr.FindControl("CHILDGV") as BaseCustomGridView }).Where(b => b.gv != null && b.gv.Rows.Count > 0).Select(b => b.gv).ToList())
            {
                childIds.AddRange(GetSelectedId(childGv));
            }
            MsgBox.Prompt(Page, "Ids:" + string.Join(",", ids) + " Link Ids:" + string.Join(",", childIds));
            BindGridView();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // EDITABLE 2 columns show a text box in every row. Each one is compared with a hidden
            // field named hid plus the field name.
            var item = new DataView(LayoutTable) { Sort = "SORT_NO", RowFilter = "TABLE_NAME='BRIRENEX_TRANS' AND EDITABLE='2'" }.ToTable();
            var dicModify = new Dictionary<string, string>();
            if (item.Rows.Count > 0)
            {
                foreach (GridViewRow o in gvSample.Rows)
                {
                    // This row's ID data key groups its changed values.
                    string method = ((IDictionary)gvSample.DataKeys[o.RowIndex].Values)["ID"].ToTrim();
                    foreach (DataRow dr in item.Rows)
                    {
                        var txtData = (TextBox)o.FindControl(dr["FIELD_NAME"].ToTrim());
                        var hidData = (HiddenField)o.FindControl("hid" + dr["FIELD_NAME"].ToTrim());
                        // A row's changed values are joined by commas: if row 5 has two changed
                        // fields holding x and y, its entry becomes 5=x,y. A row with no change
                        // gets no entry.
                        if (txtData != null && hidData != null && txtData.Text != hidData.Value) { dicModify[method] = dicModify.ContainsKey(method) ? dicModify[method] + "," + txtData.Text : txtData.Text; }
                    }
                }
            }
            // Entries are joined by "; ". With no changes the prompt text is empty.
            MsgBox.Prompt(Page, string.Join("; ", dicModify.Select(x => x.Key + "=" + x.Value).ToList()));
            BindGridView();
        }

        #endregion

        #endregion

        #region Methods

        private void BindData()
        {
            // The parent data is the time sheet rows for employee number 001.
            DataTable dt = Handler.Get<Entities.TimeSheetEntity>(new Params.TimeSheetParam { Query = { EmpNo = "001" } }, "TimeSheet");

            gvSample.DataSource = dt;
            gvSample.DataBind();
        }

        private void BindGridView()
        {
            // Clearing first keeps repeated calls within one request from adding the columns
            // twice.
            gvSample.Columns.Clear();
            InitGridView(gvSample, "BRIRENEX_TRANS");
            BindData();
        }

        private void InitControls()
        {
            SignInToken.Location = "Sample";
        }


        /// <summary>
        /// 初始化GridView
        /// </summary>
        ///<param name="gv">GridView</param>
        /// <param name="tableName">表名</param>
        private void InitGridView(GridView gv, string tableName)
        {
            // Only layout rows for tableName become columns, in SORT_NO order.
            DataTable dt = new DataView(LayoutTable) { Sort = "SORT_NO", RowFilter = "TABLE_NAME='" + tableName + "'" }.ToTable();

            #region 新增編輯刪除按鈕欄位
            //判斷若EDITABLE有"1"則加按鈕欄位
            if (dt.AsEnumerable().Any(row => row.Field<string>("EDITABLE").ToTrim() == "1"))
            {
                var cf = new CommandField { ShowEditButton = true, ShowDeleteButton = true };
                // The edit and delete column is added before the template columns, so it is always
                // first.
                gv.Columns.Add(cf);
            }
            #endregion

            #region 新增動態欄位
            for (int index = 0; index < dt.Rows.Count; index++)
            {
                var dr = dt.Rows[index];
                // Rows whose VISIBLE is not 1 get no column at all.
                if (!dr["VISIBLE"].ToTrim().Equals("1")) { continue; }

                var tf = new TemplateField();
                // The name is trimmed, upper-cased and stripped of $, so $childgv matches CHILDGV.
                // This same form is the control id that GridViewRowBound searches for.
                string field = dr["FIELD_NAME"].ToTrim().ToUpper().Replace("$", "");
                switch (field)
                {
                    case "IMAGEBTN":
                        tf.ItemTemplate = new GvImageButtonTemplate(field, false);
                        tf.ControlStyle.Width = dr["WIDTH"].ToInt();
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "CHECKBOX":
                        tf.ItemTemplate = new GvCheckBoxTemplate(field);
                        tf.ControlStyle.Width = dr["WIDTH"].ToInt();
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "CHILDGV":
                        // The nested grid column gets no header text or width.
                        tf.ItemTemplate = new GvChildTableTemplate(field, "ID");
                        break;
                    default:
                        tf.HeaderText = dr["DISPLAY_NAME"].ToTrim();
                        tf.ControlStyle.Width = dr["WIDTH"].ToInt();
                        // EDITABLE 1 uses a read-only item template and shows a text box only in
                        // edit mode. EDITABLE 2 shows a text box in every row. Any other value is
                        // read-only.
                        if (dr["EDITABLE"].ToTrim().Equals("1"))
                        {
                            tf.EditItemTemplate = new GvEditTemplate(field, false);
                        }

                        if (dr["EDITABLE"].ToTrim().Equals("2"))
                        {
                            tf.ItemTemplate = new GvEditTemplate(field, true);
                        }
                        else
                        {
                            tf.ItemTemplate = new GvItemTemplate(field);
                        }

                        break;
                }


                gv.Columns.Add(tf);
            }
            #endregion
        }

        /// <summary>
        /// 設定GridView資料列的控制項
        /// </summary>
        ///<param name="e">GridViewRow的EventArgs</param>
        /// <param name="tableName">表名</param>
        private void GridViewRowBound(GridViewRowEventArgs e, string tableName)
        {
            // Header, footer and other non-data rows are left untouched.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Uses the same filter and order as InitGridView, so each control found here
                // matches a column built there.
                DataTable dt = new DataView(LayoutTable) { Sort = "SORT_NO", RowFilter = "TABLE_NAME='" + tableName + "'" }.ToTable();
                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    var dr = dt.Rows[index];
                    if (!dr["VISIBLE"].ToTrim().Equals("1")) { continue; }
                    string field = dr["FIELD_NAME"].ToTrim().ToUpper().Replace("$", "");
                    switch (field)
                    {
                        case "IMAGEBTN":
                            var imageBtn = e.Row.FindControl(field) as ImageButton;
                            // A missing control ends the whole method, not just this field, so the
                            // row's later fields stay unfilled.
                            if (imageBtn == null) { return; }
                            imageBtn.Style.Add("width", "10px");
                            imageBtn.Style.Add("height", "10px");
                            imageBtn.Attributes.Add("alt", "show/hide");
                            imageBtn.Attributes.Add("src", "../Images/plus.png");
                            // The click calls a page script with the button's client id and
                            // returns false, so no postback happens.
                            imageBtn.OnClientClick = "showNestedGridView('" + imageBtn.ClientID + "');return false;";
                            break;
                        case "CHECKBOX":

                            if (e.Row.FindControl(field) as CheckBox == null) { return; }

                            break;
                        case "CHILDGV":
                            var gv = e.Row.FindControl(field) as BaseCustomGridView;
                            if (gv == null) { return; }
                            // The parent row's ID selects its job rows: ID 12 gives the filter
                            // LINK_ID=12.
                            int childModuleId = ((DataRowView)e.Row.DataItem).Row["ID"].ToInt();
                            // The child grid gets its columns from the BRIRENEX_TRANS_JOB layout rows,
                            // using the same rules as the parent.
                            InitGridView(gv, "BRIRENEX_TRANS_JOB");
                            var temp = new DataView(ChildTable) { RowFilter = "LINK_ID=" + childModuleId.ToString() };
                            gv.DataSource = temp.ToTable();
                            gv.DataBind();
                            // The nested grid starts hidden through the hide CSS class.
                            gv.CssClass = "hide";

                            var tableCell = e.Row.FindControl("td" + field) as TableCell;
                            if (tableCell == null) { return; }
                            // The cell named td plus the field name spans seven columns.
                            tableCell.Attributes.Add("colspan", "7");
                            break;
                        default:
                            // A text box is filled when the row is in edit state and the column is
                            // EDITABLE 1, or for any EDITABLE 2 column. Otherwise a label is
                            // filled.
                            if (((e.Row.RowState & DataControlRowState.Edit) > 0 && (dr["EDITABLE"].ToTrim() == "1")) || dr["EDITABLE"].ToTrim() == "2")
                            {
                                var txt = e.Row.FindControl(field) as TextBox;
                                if (txt == null) { return; }
                                txt.Text = GetText(e, field);
                            }
                            else
                            {
                                var label = e.Row.FindControl(field) as Label;
                                if (label == null) { return; }
                                label.Text = GetText(e, field);
                            }
                            break;
                    }
                }
            }
        }

        private static string GetText(GridViewRowEventArgs e, string field)
        {
            // Reads the bound row's column named field. DateTime values become day/month/year with
            // two-digit day and month; any other value becomes trimmed text.
            if (((DataRowView)e.Row.DataItem).Row[field] is DateTime)
            {
                return ((DataRowView)e.Row.DataItem).Row[field].ToDateTime().ToString("dd/MM/yyyy");
            }
            return ((DataRowView)e.Row.DataItem).Row[field].ToTrim();
        }

        private static IEnumerable<string> GetSelectedId(GridView gv)
        {
            // ToList fixes the ids as the checkbox states stand when this is called.
            return gv.Rows.Cast<GridViewRow>().Select(gvr => new { gvr, cb = gvr.FindControl("CHECKBOX") as CheckBox }).Where(b => b.cb != null && b.cb.Checked).Select(
                b => ((IDictionary)gv.DataKeys[b.gvr.RowIndex].Values)["ID"].ToTrim()).ToList();
        }
        #endregion
    }
}
