/*
 * Shows and edits the employees assigned to one shift of a casual-labour event on one date. The
 * event and shift come from request keys. The date list, shift header and company are filled on
 * the first load, and the requisition grid is rebuilt on every request from layout rows stored for
 * the CL_REQUISITION table. Those layout rows decide which columns appear and which cells become
 * text boxes or drop-downs, and the update handler reads the same rows to know which cell controls
 * to read back. Buttons add employees picked in a search dialog, write edited cells, and delete or
 * mail checked rows; adds and deletes recalculate the shift before the grid is rebound.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using EncryptUtil = Lorrerex.Misc.Utils.EncryptUtil;
using LayoutParam = Lorrerex.Solution.Shared.Params.LayoutParam;
using Messages = Lorrerex.Shared.Resource.Messages;
using MsgBox = Lorrerex.Web.Misc.MsgBoxs.MsgBox;

#endregion

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    [Role("hr,entry,sup")]
    public class BaseInputEventEmp : Core.BasePage
    {
        protected struct Column
        {
            public const int Control = 0;
            public const int EmpNo = 1;
            public const int EmpName = 2;
            public const int EmpType = 3;
            public const int SkillType = 4;
            public const int Rate = 5;
            public const int Cost = 6;
            public const int CardNo = 7;
        }

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Label lblShift;
        protected DropDownList ddlDate;
        protected TextBox txtEmpNo;
        protected TextBox txtEmpName;
        protected Button btnSearch;
        protected Button btnSelect;
        protected Label lblPax;
        protected Label lblTotal;
        protected Label lblBalance;
        protected GridView gvRequisition;
        protected Button btnSave;
        protected Button btnUpdate;
        protected Button btnDelete;
        protected Button btnEmail;
        protected Button btnBack;
        protected BaseUiDialog udEmpSearch;
        protected HiddenField hidUrl;
        protected HiddenField hidCompany;
        protected HiddenField hidEmpNo;
        protected HiddenField hidEmpName;

        /// <summary>
        /// Cache behind Layout. It is null until first read, and because a page object lives for a
        /// single request, the layout is fetched at most once per request.
        /// </summary>
        private DataTable _layout;

        #region privates
        #region 1001-variables
        #endregion

        #region 1002-properties
        public string CurrentRole { get { return Credential.Role; } }
        public string CurrentModule { get { return "CasualLabour"; } }
        public string CurrentFlow { get { return "event"; } }

        /// <summary>
        /// Each request key is parsed on every read. EventId and ShiftId scope every query, save,
        /// delete and recalculation on the page.
        /// </summary>
        private int EventId { get { return RequestKeys["eventId"].ToInt(); } }
        private int ShiftId { get { return RequestKeys["shiftId"].ToInt(); } }
        private string Filter { get { return RequestKeys["filter"]; } }
        
        /// <summary>
        /// Layout rows for the CasualLabour module and Requisition type, ordered by sort number.
        /// InitControls, InitGrid, GetControls and GetRequisitionItems all filter this table with
        /// their own DataView.
        /// </summary>
        private DataTable Layout
        {
            get
            {
                if (_layout != null) return _layout;
                LayoutParam p = new LayoutParam();
                p.Query.Module = "CasualLabour";
                p.Query.Type = "Requisition";
                p.OrderBy = LayoutParam.OrderBys.SortNo;
                _layout = new LayoutHandler(Credential).GetByLanguage(p);
                return _layout;
            }
        }

        #endregion

        #region 1020-methods
       
        #endregion

        #region 1030-events

        #endregion

        #region 1040-function
        /// <summary>
        /// Fills the date list and header from the event and its shift. It runs only on the first
        /// load, since the list items and label texts are then carried across postbacks.
        /// </summary>
        private void BindData()
        {
            EventEntity entity = Handler.Find<EventEntity>(EventId);
            if (entity != null)
            {
                var d1 = entity.StartDate.ToDateTime();
                var d2 = entity.EndDate.ToDateTime();
                var ts = d2 - d1;
                // A span of zero whole days gives a single date. Because TimeSpan.Days truncates,
                // an end time later on the same day still lands here.
                if (ts.Days == 0)
                {
                    ddlDate.Items.Add(new ListItem
                    {
                        Text = d1.ToShortDateString(),
                        Value = d1.ToShortDateString()
                    });
                }
                else
                {
                    // Adds one entry per day from start to end inclusive. For example, a start on
                    // the 1st and an end on the 3rd give ts.Days = 2, so i runs 0..2 and three
                    // dates are listed. An end before the start makes the bound zero or less, so
                    // no dates are added.
                    for (int i = 0; i < ts.Days+1; i++)
                    {
                        var d = d1.AddDays(i);
                        ddlDate.Items.Add(new ListItem
                        {
                            Text = d.ToShortDateString(),
                            Value = d.ToShortDateString()
                        }); 
                    }
                }
                // Stored so that SetUrl can pass the event's company to the employee search
                // dialog.
                hidCompany.Value = entity.CompanyCode;
            }
            EventDetailEntity edEntity = Handler.Find<EventDetailEntity>(ShiftId);
            // Header and total are set only when both the event and the shift exist. Otherwise
            // lblTotal keeps its markup value, and BindGrid computes the balance from that value.
            if (edEntity!=null && entity!=null)
            {
                lblShift.Text = string.Format("{0} [{1}-{2}]", entity.EventCode, edEntity.StartTime, edEntity.EndTime);
                lblTotal.Text = edEntity.Pax.ToTrim();
            }
        }
        /// <summary>
        /// Loads the requisitions for this event, shift and selected date. It narrows them by
        /// partial employee number and name from the search boxes, then rebuilds the grid columns
        /// and binds.
        /// </summary>
        private void BindGrid()
        {
            RequisitionParam p = new RequisitionParam();
            p.Field = RequisitionParam.Fields.All;
            p.Query.EventId = EventId;
            p.Query.LinkId = ShiftId;
            p.Query.Date = ddlDate.SelectedValue.ToDateTime();
            p.Query.LikeEmpNo = txtEmpNo.Text.Trim();
            p.Emp = new EmpItem { LikeEmpName = txtEmpName.Text.Trim() };
            p.Child = new ChildItem { TableName = "CL_TRANS" };
            p.OrderBy = RequisitionParam.OrderBys.ActualRouteAscIdDesc;
            var dt = new RequisitionHandler(Credential).Get(p);
            // Columns must be rebuilt before DataBind, so that RowDataBound finds the template
            // controls it fills in.
            InitGrid(dt, gvRequisition, "CL_REQUISITION");
            gvRequisition.DataSource = dt;
            gvRequisition.DataBind();
            switch (dt)
            {
                case null:
                    break;
                default:
                    lblPax.Text = dt.Rows.Count.ToTrim();
                    // Balance is shift capacity minus rows found. For example, a total of 10 with
                    // 7 rows bound shows 3, and 12 rows would show -2.
                    lblBalance.Text = (lblTotal.Text.ToInt() - lblPax.Text.ToInt()).ToTrim();
                    break;
            }
        }
        /// <summary>
        /// An empty role hides the whole page. Otherwise it sets the location and title, and it
        /// shows Update only when at least one CL_REQUISITION layout field is editable. That is the
        /// same filter GetRequisitionItems uses to collect values.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                Credential.Location = "Assign Casual Labour";
                var smb = Master.FindControl("smb") as Solution.Web.Base.Controls.BaseSiteMapBar;
                smb.PageTitle = "Assign Casual Labour";
                var dv = new DataView(Layout);
                dv.RowFilter = "TABLE_NAME='CL_REQUISITION' AND EDITABLE<>''";
                btnUpdate.Visible = dv.Count > 0;
            }
        }
        /// <summary>
        /// Builds the query string for the employee search dialog, AES-encrypts it and resolves it
        /// into hidUrl for client script to open.
        /// </summary>
        private void SetUrl()
        {
            StringBuilder url = new StringBuilder();
            url.Append("role=" + Credential.Role);
            url.Append("&module=CasualLabour");
            url.Append("&ApprovalFlow=event");
            url.Append("&call_control_name=_EmpInfo");
            url.Append("&mode=role");
            url.Append("&onsubmit=true");
            url.Append("&multiselect=true");
            url.Append("&requisit=true");
            url.Append("&reqmaxhrs=" + CasualLabourToken.ReqHrsMax);
            url.Append("&closedialog=closeUiEmployee");
            // The date and company go into the URL, which is why a date change calls SetUrl again.
            // Page_Load calls it after BindData so that hidCompany is already set.
            url.Append("&date=" + ddlDate.SelectedValue);
            url.Append("&company=" + hidCompany.Value);
            hidUrl.Value = ResolveUrl("~/Tools/EmployeeDetailSearch.aspx?" + EncryptUtil.AesEncrypt(url.ToString()));
        }
        /// <summary>
        /// Clears the picked employees so a later Save does not add them again.
        /// </summary>
        private void ResetEmp()
        {
            hidEmpNo.Value = "";
            hidEmpName.Value = "";
        }

        /// <summary>
        /// Replaces every grid column with template fields built from the layout rows of tableName,
        /// in SORT_NO order.
        /// </summary>
        private void InitGrid(DataTable dt, GridView gv, string tableName)
        {
            gv.Columns.Clear();
            var dv = new DataView(Layout);
            dv.Sort = "SORT_NO";
            dv.RowFilter = string.Format("TABLE_NAME='{0}'", tableName);
            foreach (DataRowView r in dv)
            {
                string displayName = r["DISPLAY_NAME"].ToTrim();
                string fieldName = r["FIELD_NAME"].ToTrim();
                string editable = r["EDITABLE"].ToTrim();
                string visible = r["VISIBLE"].ToTrim();

                // Strips '$' and keeps the part after the first dot. For example, "$E.EMP_NAME"
                // becomes "EMP_NAME"; the grid controls and GetControls use that name.
                fieldName = fieldName.Replace("$", "");
                if (fieldName.Contains("."))
                {
                    var ss = fieldName.Split('.');
                    fieldName = ss[1].ToTrim();
                }

                // Name columns are dropped when the result table lacks them, even if the layout
                // marks them visible.
                switch (fieldName)
                {
                    case "EMP_NAME":
                    case "EMP_ALIAS":
                        if (!dt.Columns.Contains(fieldName))
                        {
                            continue;
                        }
                        break;
                }

                // Only rows whose VISIBLE is exactly "1" become columns.
                if (visible != "1") continue;
                var tf = new TemplateField();
                switch (fieldName)
                {
                    // Selection column used by GetSelectedIds. GridViewRowBound disables its
                    // checkbox per row.
                    case "CHECKBOX":
                        tf.HeaderTemplate = new GvCheckBoxHeader();
                        tf.ItemTemplate = new GvCheckBoxTemplate(fieldName);
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "VIEW":
                    case "EDIT":
                    case "DELETE":
                        tf.ItemTemplate = new GvImageButtonTemplate(fieldName);
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    // Route columns always get a placeholder, so GridViewRowBound hands them to
                    // GetControls.
                    case "ROUTE":
                    case "ACTUAL_ROUTE":
                        tf.HeaderText = displayName;
                        tf.ItemTemplate = new GvPlaceHolderTemplate(fieldName);
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "STATUS":
                        tf.HeaderText = displayName;
                        tf.ItemTemplate = new GvItemTemplate(fieldName, false, null);
                        tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    default:
                        // Fields whose EDITABLE starts with "txt" or equals "ddl" get a
                        // placeholder to hold an input control. Every other field becomes a plain
                        // item template.
                        if (editable.StartsWith("txt") || editable == "ddl")
                        {
                            tf.HeaderText = displayName;
                            tf.ItemTemplate = new GvPlaceHolderTemplate(fieldName);
                            tf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        else
                        {
                            tf.HeaderText = displayName;
                            tf.ItemTemplate = new GvItemTemplate(fieldName, false, null);
                        }
                        break;
                }

                gv.Columns.Add(tf);
            }
        }
        /// <summary>
        /// Fills one placeholder cell with an input chosen by the layout row whose FIELD_NAME
        /// matches. The row is matched on field name across all tables, and the first row by
        /// SORT_NO wins. Nothing is added when no row matches.
        /// </summary>
        private void GetControls(GridViewRowEventArgs e, string field)
        {
            var plh = (PlaceHolder)e.Row.FindControl(field);

            BaseCustomTextBox.TextBoxType inputType = default(BaseCustomTextBox.TextBoxType);

            var dv = new DataView(Layout);
            dv.Sort = "SORT_NO";
            dv.RowFilter = string.Format("FIELD_NAME='{0}'", field);

            if (dv.Count > 0)
            {
                int iWidth = dv[0]["WIDTH"].ToInt();
                string sCat = dv[0]["CATEGORY"].ToTrim();
                string sEdit = dv[0]["EDITABLE"].ToTrim();
                // Maps the txt_* EDITABLE codes to text box input kinds. Any other code, including
                // "ddl", leaves the default kind.
                switch (sEdit)
                {
                    case "ddl":
                        if (string.IsNullOrEmpty(sCat)) inputType = default(BaseCustomTextBox.TextBoxType);
                        break;
                    case "txt_alpha":
                        inputType = BaseCustomTextBox.TextBoxType.Alpha;
                        break;
                    case "txt_integer":
                        inputType = BaseCustomTextBox.TextBoxType.Integer;
                        break;
                    case "txt_numeric":
                        inputType = BaseCustomTextBox.TextBoxType.Numeric;
                        break;
                    case "txt_alphanumeric":
                        inputType = BaseCustomTextBox.TextBoxType.AlphaNumeric;
                        break;
                    case "txt_currency":
                        inputType = BaseCustomTextBox.TextBoxType.Currency;
                        break;
                    case "txt_date":
                        inputType = BaseCustomTextBox.TextBoxType.Date;
                        break;
                    case "txt_time":
                        inputType = BaseCustomTextBox.TextBoxType.Time;
                        break;
                    case "txt_datetime":
                        inputType = BaseCustomTextBox.TextBoxType.DateTime;
                        break;
                    case "txt_custom":
                        inputType = BaseCustomTextBox.TextBoxType.Custom;
                        break;
                    case "txt_richtext":
                        inputType = BaseCustomTextBox.TextBoxType.RichText;
                        break;
                    case "txt_autocomplete":
                        inputType = BaseCustomTextBox.TextBoxType.AutoComplete;
                        break;
                    default:
                        inputType = default(BaseCustomTextBox.TextBoxType);
                        break;
                }

                var columnValue = GetText(e, field);

                if (sEdit.StartsWith("txt"))
                {
                    // The "txt_" ID prefix is what GetRequisitionItems looks up to read the edited
                    // value back.
                    var txtBox = new CustomTextBox { ID = "txt_" + field, Width = iWidth, InputType = inputType, Text = columnValue };
                    plh.Controls.Add(txtBox);
                }
                else if (sEdit == "ddl")
                {
                    // The options come from code entries of the layout row's CATEGORY, shown by
                    // description and valued by code.
                    var ddl = new DropDownList { ID = "ddl_" + field, Width = iWidth };
                    var p = new CodeParam();
                    p.Field = CodeParam.Fields.Code;
                    p.Query.Category = sCat;
                    p.OrderBy = CodeParam.OrderBys.Code;
                    var codeEntities = new CodeHandler(Credential).GetEntities(p);
                    // The blank first item lets a cell show no choice. GetRequisitionItems ignores
                    // index 0, so leaving it blank keeps the stored value.
                    ddl.Items.Add("");
                    foreach (var ce in codeEntities)
                    {
                        ddl.Items.Add(new ListItem { Value = ce.Code, Text = ce.Description });
                    }
                    var objValue = GetText(e, field);
                    // The current value is preselected only when it matches an option's code;
                    // otherwise the blank item stays selected.
                    if (ddl.Items.FindByValue(objValue) != null) ddl.Items.FindByValue(objValue).Selected = true;
                    plh.Controls.Add(ddl);
                }
                else
                {
                    // Fields with any other EDITABLE value show their current value as a label.
                    var lbl = new Label { ID = "lbl_" + field, Text = columnValue };
                    plh.Controls.Add(lbl);
                }
            }
        }

        private void GridViewRowBound(GridViewRowEventArgs e, GridView gv)
        {
            // Runs for data rows only. It walks the grid's columns, builds inputs in placeholder
            // cells and fills label cells with the row's values.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //disable control
                Boolean control = string.IsNullOrEmpty(((DataRowView)e.Row.DataItem).Row["STIMEIN"].ToTrim());
                // The checkbox is enabled only when the row's STIMEIN is blank, so rows that
                // already have a time-in value cannot be checked for mailing or deletion.
                foreach (var o in gv.Columns)
                {
                    var name = GetField(o);
                    object obj;
                    switch (name)
                    {
                        case "CHECKBOX":
                            obj = e.Row.FindControl(name);
                            var chk = (CheckBox)obj;
                            // A missing checkbox or label control ends processing for the whole
                            // row, not just that column.
                            if (chk == null) return;
                            chk.Enabled = control;
                            break;
                        default:
                            obj = e.Row.FindControl(name);
                            var plh = obj as PlaceHolder;
                            if (plh != null)
                            {
                                GetControls(e, name);
                            }
                            else
                            {
                                var lbl = (Label)obj;
                                if (lbl == null) return;
                                lbl.Text = GetText(e, name);
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Collects the data-key value named key from every checked row, in grid order. With
        /// nothing checked it returns an empty list, which the mail and delete handlers turn into a
        /// prompt.
        /// </summary>
        private List<string> GetSelectedIds(GridView gv, string key="ID")
        {
            List<string> list = new List<string>();
            foreach (GridViewRow row in gv.Rows)
            {
                var chkBox = (CheckBox)row.FindControl("CHECKBOX");
                if (chkBox != null)
                {
                    if (chkBox.Checked)
                        list.Add(gv.DataKeys[row.RowIndex].Values[key].ToTrim());
                }
            }
            return list;
        }
        /// <summary>
        /// Reads edited cells back into stored requisitions. For each grid row it loads the record
        /// by its ID data key, then overlays the values found in the controls of every editable
        /// layout field.
        /// </summary>
        private List<RequisitionItem> GetRequisitionItems(GridView gv, string tableName)
        {
            var dv = new DataView(Layout);
            dv.Sort = "SORT_NO";
            dv.RowFilter = string.Format("TABLE_NAME='{0}' AND EDITABLE<>''", tableName);
            DataTable tableSetting = dv.ToTable();
            RequisitionManager manager = new RequisitionManager(Credential);
            List<RequisitionItem> list = new List<RequisitionItem>();

            // With no editable fields in the layout the result is empty, so Update writes nothing.
            if (tableSetting.Rows.Count > 0)
            {
                foreach (GridViewRow row in gv.Rows)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    var id = gv.DataKeys[row.RowIndex].Values["ID"].ToTrim();

                    foreach (DataRow r in tableSetting.Rows)
                    {
                        var field = r["FIELD_NAME"].ToTrim();
                        var plh= (PlaceHolder)row.FindControl(field);
                        if (plh != null)
                        {
                            var txt = plh.FindControl("txt_" + field);
                            // Text boxes were added as CustomTextBox, so the found control is cast
                            // through BaseCustomTextBox to reach its Text.
                            if (txt != null) dic.Add(field, ((TextBox)((BaseCustomTextBox)txt)).Text);

                            var ddl = plh.FindControl("ddl_" + field);
                            // A blank selection adds nothing, so that field keeps the value
                            // already stored on the record.
                            if (ddl != null) if (((DropDownList)ddl).SelectedIndex > 0) dic.Add(field, ((DropDownList)ddl).SelectedValue);
                        }
                    }

                    // Every row is retrieved and returned, even when the dictionary is empty.
                    // Update then rewrites it with its stored values.
                    var item = manager.Retrieve(id.ToInt());
                    item.Requisition.SetValue(dic);
                    list.Add(item);
                }
            }
            return list;
        }
        #endregion

        #endregion

        /// <summary>
        /// InitControls runs on every request, so the role check and Update visibility are applied
        /// each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Dates, header, company and dialog URL are set only on the first load; on postbacks
            // the list keeps the user's chosen date.
            if (!Page.IsPostBack)
            {
                BindData();
                SetUrl();
            }
            // The grid is rebuilt on every request because its columns are added in code. The
            // templates and cell controls must exist again before the click handlers read them.
            BindGrid();
        }
        #region grid events
        protected void gvRequisition_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        } 
        protected void gvRequisition_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRowBound(e, gvRequisition);
        }
        protected void gvRequisition_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }
        protected void gvRequisition_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }
        protected void gvRequisition_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }
        protected void gvRequisition_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        #endregion

        #region btn click events
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindGrid();
        }
        /// <summary>
        /// Writes each row's edited values through the generic handler, then rebinds and confirms.
        /// No recalculation runs here, unlike Save and Delete.
        /// </summary>
        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            List<RequisitionItem> list = GetRequisitionItems(gvRequisition, "CL_REQUISITION");
            foreach (var item in list)
            {
                Handler.Update<RequisitionEntity>(item.Requisition, null, true);
            }
            BindGrid();
            MsgBox.Prompt(Page, "Record has been updated.");
        }
        /// <summary>
        /// Sends the requisition notification for the checked row IDs and reports the manager's
        /// result.
        /// </summary>
        protected void btnEmail_Click(object sender, EventArgs e)
        {
            List<string> lst = GetSelectedIds(gvRequisition);
            if (lst.Count == 0)
            {
                MsgBox.Prompt(Page, string.Format(Messages.Alert.SelectAtLeastOne));
                return;
            }
            else
            {
                var manager = new CasualLabourManager(Credential, CasualLabourToken);
                if (manager.NotifyRequisition(lst).Ok)
                {
                    MsgBox.Prompt(this, "Mail has been sent.");
                }
                else
                {
                    MsgBox.Prompt(this, "Fail to send mail.");
                }
            }
            
        }
        /// <summary>
        /// Deletes the checked requisitions by ID only. It then recalculates the event's shift once
        /// and rebinds, so Pax and Balance reflect the removal.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            List<string> lst = GetSelectedIds(gvRequisition);
            if (lst.Count == 0)
            {
                MsgBox.Prompt(Page, string.Format(Messages.Alert.SelectAtLeastOne));
                return;
            }
            else
            {
                foreach (var entity in from id in lst select new RequisitionEntity { Id = id.ToInt() })
                {
                    Handler.Delete<RequisitionEntity>(entity, null, true);
                }
                var manager = new RequisitionManager(Credential);
                manager.Calculate(EventId, ShiftId);
                BindGrid();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        /// <summary>
        /// Returns to the event page in view mode, carrying the event ID and the original filter in
        /// an encrypted query string.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            var url = new StringBuilder();
            url.Append("id=" + EventId);
            url.Append("&trans=View");
            url.Append("&filter=" + Filter);
            Response.Redirect("InputEvent.aspx?" + EncryptUtil.AesEncrypt(url.ToString()));
        }
        /// <summary>
        /// Adds one requisition per employee number picked in the dialog, all on the selected date
        /// for this event and shift.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(hidEmpNo.Value)) return;
            if (hidEmpNo.Value.Split(',').Length == 0) return;
            // The hidden field holds a URL-encoded, comma-separated list of employee numbers. It
            // is decoded before splitting.
            var emp = Server.UrlDecode(hidEmpNo.Value);
            string[] ss = emp.Split(',');

            var manager = new RequisitionManager(Credential);

            foreach (var s in ss)
            {
                var entity = new RequisitionEntity();
                entity.EmpNo = s;
                entity.EventId = EventId;
                entity.LinkId = ShiftId;
                entity.Date = ddlDate.SelectedValue.ToDateTime();
                var item = new RequisitionItem { Requisition = entity };
                // Each save is followed at once by a recalculation and a rebind, so every added
                // employee updates the shift before the next one is saved.
                var result = manager.Save(item, true);
                manager.Calculate(EventId, ShiftId); //calculate

                BindGrid();
                ResetEmp();
                // The first failed save shows its message and stops the loop. Employees saved
                // before it stay saved, and the picked list has already been cleared.
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                    return;
                }
            }
            MsgBox.Prompt(this, "Record has been saved.");
        }
        #endregion 
        /// <summary>
        /// The dialog URL carries the date, so it is rebuilt before the grid is reloaded for the
        /// new day.
        /// </summary>
        protected void ddlDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetUrl();
            BindGrid();
        }
    }
}
