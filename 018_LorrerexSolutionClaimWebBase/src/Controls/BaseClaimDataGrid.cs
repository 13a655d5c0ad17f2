/*
 * Shows and edits the rows of one database table in a DataGrid whose columns are built at runtime
 * from a template table, and saves changes through a DbUtil adapter. The public Initialize opens a
 * connection if none is set, builds the adapter's select command from the template fields, adds
 * the checkbox, edit and delete columns and one template column per visible field, then binds to
 * TableSource. The grid's Edit, Update, Cancel and Delete events change TableSource, write it back
 * with DataAdapter.Update and rebind. On the row in edit mode, ItemDataBound attaches client
 * scripts and server postback handlers. The page supplies its own behaviour through delegates for
 * list lookup, required-field checks, control status, pre-update work and dropdown cascades. Mode
 * flags and cascade selections are kept in ViewState so they survive postbacks, and attachment
 * names are kept in Session under keys made of field name, row index and TransNo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Page = System.Web.UI.Page;

using Lorrerex.Solution.Claim.Web.Base;
using Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate;

using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Controls {
    /// <summary>
    /// A DataGrid whose columns come from a template, bound to the first table of DataAdapter's
    /// DataSet.
    /// </summary>
    public class BaseClaimDataGrid : DataGrid
    {
        /// <summary>
        /// Replaced by reference in DataAdapter_Initialize and then set up with SetAdapter.
        /// TableSource reads DS.Tables[0] from it. NewRow, Update, Cancel and Delete dispose it
        /// once they finish, so Initialize must run again before the next use.
        /// </summary>
        public DbUtil.IAdapter DataAdapter;
        /// <summary>
        /// BeforeUpdate, ParentIndexChanged, SubClaimIndexChanged and DropDownIndexChanged are
        /// assigned by the public Initialize. UpdateResubmit is invoked from UpdateResubmitRecord
        /// with no null check, so it must be set whenever a rejected record can be resubmitted.
        /// </summary>
        public BeforeUpdateHandler BeforeUpdate;
        public UpdateResubmitHandler UpdateResubmit;
        public SubClaimIndexChangedHandler SubClaimIndexChanged;
        public ParentIndexChangedHandler ParentIndexChanged;
        public DropDownIndexChangedHandler DropDownIndexChanged;

        /// <summary>
        /// Invoked through ?. after a successful update, so it does nothing when no handler is
        /// attached.
        /// </summary>
        private event EventHandler AfterUpdate;

        public GetListDelegate                  ToGetList;
        /// <summary>
        /// Invoked by CheckRequiredField and SetControlStatus with no null check, so both must be
        /// assigned before the grid raises an Update or binds a row in edit mode.
        /// </summary>
        public CheckRequiredFieldDelegate       ToCheckRequiredField;
        public SetControlStatusDelegate         ToSetControlStatus;

        /// <summary>
        /// Every FindControl lookup for the hidden fields and text boxes (hidReason, hidSubClaim,
        /// hidParentChildCode and the rest) searches the grid's naming container, not the grid, so
        /// those controls must sit in that container.
        /// </summary>
        private Control Container { get { return NamingContainer; } }

        public Actor Actor { get; set; }
        public DbUtil.DbToken DbToken { get; set; }
        public DbUtil.DbConnect DbConnect { get; set; }
        public ClaimToken ClaimToken { get; set; }
        public SignInToken SignInToken { get; set; }
        public CredentialToken Credential { get; set; }
        public string EmpNo { get; set; }
        public string TransNo { get; set; }
        public string ClaimCode { get; set; }
        public string SubClaim { get; set; }
        public string Condition { get; set; }

        public string TableName { get; set; }
        public string TemplateName { get; set; }

        public bool IsTravelRequest { get; set; }
        /// <summary>
        /// These two are plain in-memory properties and are not kept in ViewState. ApproveCheckBox
        /// puts the checkbox column first and moves every field cell one place right (offset 3
        /// instead of 2). ReadOnly drops the edit and delete columns and the red required marker.
        /// </summary>
        private bool ReadOnly { get; set; }
        private bool ApproveCheckBox { get; set; }
        /// <summary>
        /// Backed by ViewState so they survive postbacks. IsNew makes the next Initialize append a
        /// blank row again. IsEdit, IsFirst, IsFirstEdit and IsAmend decide how ItemDataBound
        /// restores cascade selections.
        /// </summary>
        private bool IsNew { get { return ViewState["ISNEW"].ToBoolean(); } set { ViewState["ISNEW"] = value; } }
        private bool IsEdit { get { return ViewState["ISEDIT"].ToBoolean(); } set { ViewState["ISEDIT"] = value; } }
        private bool IsFirst { get { return ViewState["ISFIRST"].ToBoolean(); } set { ViewState["ISFIRST"] = value; } }
        private bool IsFirstEdit { get { return ViewState["ISFIRSTEDIT"].ToBoolean(); } set { ViewState["ISFIRSTEDIT"] = value; } }
        private bool IsAmend { get { return ViewState["ISAMEND"].ToBoolean(); } set { ViewState["ISAMEND"] = value; } }
        private bool SaveFailed { get; set; }
        /// <summary>
        /// When the ViewState key is absent, these getters return a new empty value that is not
        /// stored. Changes made to that value are lost until the setter assigns a value.
        /// SelectedCodes and SelectedIndexes are indexed by position later, so ItemDataBound seeds
        /// them first.
        /// </summary>
        private string SelectedSubClaim { get { if (ViewState["SelectedSubClaim"] != null) return (string)ViewState["SelectedSubClaim"]; else return string.Empty; } set { ViewState["SelectedSubClaim"] = value; } }
        private List<string> SelectedCodes { get { if (ViewState["SelectedCodes"] != null) return (List<string>)ViewState["SelectedCodes"]; else return new List<string>(); } set { ViewState["SelectedCodes"] = value; } }
        private List<string> SelectedIndexes { get { if (ViewState["SelectedIndexes"] != null) return (List<string>)ViewState["SelectedIndexes"]; else return new List<string>(); } set { ViewState["SelectedIndexes"] = value; } }
        /// <summary>
        /// Reads the adapter's DataSet on each access, so it fails if DataAdapter has not been
        /// initialized.
        /// </summary>
        public DataTable TableSource { get { return DataAdapter.DS.Tables[0]; } }

        /// <summary>
        /// Each read builds a new column. Initialize reads it once per build.
        /// </summary>
        private EditCommandColumn Column_Edit 
        { 
            get 
            { 
                EditCommandColumn col = new EditCommandColumn();
                col.ButtonType = ButtonColumnType.LinkButton;
                col.HeaderStyle.Width = Unit.Percentage(2);
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                col.ItemStyle.Wrap = false;
                col.EditText = "<span class='grid_button_edit'></span>";
                // PromptDeleteButton compares the edit button's text with this exact UpdateText
                // string to add the double-click guard, so the two strings must stay identical.
                col.UpdateText = "<span class='grid_button_update'></span>";
                col.CancelText = "<span class='grid_button_cancel'></span>";
                return col; 
            } 
        }
        private ButtonColumn Column_Delete
        {
            get
            {
                ButtonColumn col = new ButtonColumn();
                col.Text = "<span class='grid_button_delete'></span>";
                // A button column with this command name raises the grid's DeleteCommand, which is
                // handled by DataGrid_Delete.
                col.CommandName = "DELETE";
                col.HeaderStyle.Width = Unit.Percentage(2);
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                return col;
            }
        }
        private TemplateColumn Column_CheckBox
        {
            get
            {
                TemplateColumn col = new TemplateColumn();
                col.HeaderText = "";
                col.HeaderStyle.Width = Unit.Pixel(30);
                // Inserted at position 0 only in approve mode, ahead of the edit and delete
                // columns.
                col.ItemTemplate = new ClmEditCheckBoxTemplateGrid("cbRow");
                col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                return col;
            }
        }

        public BaseClaimDataGrid()
        {
            // Columns come only from the template and the fixed command columns, so automatic
            // column generation is turned off.
            AutoGenerateColumns   = false;

            // Add Event Handlers
            EditCommand           += DataGrid_Edit;
            UpdateCommand         += DataGrid_Update;
            CancelCommand         += DataGrid_Cancel;
            DeleteCommand         += DataGrid_Delete;
            ItemDataBound         += DataGrid_ItemDataBound;
        }

        #region Public Methods
        /// <summary>
        /// All tokens, TableName, TemplateName and the connection settings must be set before this
        /// call, because the private Initialize loads the template, builds the adapter and binds at
        /// once. The handlers are assigned after that first bind, so during it ItemDataBound sees
        /// whatever these fields held before. The lambdas it attaches read the fields only when the
        /// control event fires.
        /// </summary>
        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate, 
            SubClaimIndexChangedHandler onSubClaimIndexChanged, ParentIndexChangedHandler onParentIndexChanged, 
            DropDownIndexChangedHandler onDropDownIndexChanged)
        {
            Initialize(getList);

            BeforeUpdate = onBeforeUpdate;
            ParentIndexChanged = onParentIndexChanged;
            SubClaimIndexChanged = onSubClaimIndexChanged;
            DropDownIndexChanged = onDropDownIndexChanged;
        }

        /// <summary>
        /// The page argument is not used; some callers pass null. Each call builds a new
        /// TemplateManager and fetches the template again. Column lookups call this once per field
        /// name on every bind.
        /// </summary>
        public DataTable Template_Load(Page page, string fileName)
        {
            var manager = new TemplateManager(Credential, ClaimToken);
            return manager.GetTemplate(fileName, "ColNumInt", "");
        }

        /// <summary>
        /// The order is required: a connection must exist before SwitchDbType can attach the
        /// adapter to it. The column list and primary keys then go into SetAdapter together with
        /// the select command.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            if (DbConnect == null || DbConnect.dbConn == null) OpenConn();

            // Is inherit
            if (DbConnect != null)
                new BaseHandler(Credential).SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);

            // Add selectCommand 
            var mgr = new TransManager(Credential, ClaimToken);
            // The same template-derived column list feeds both the TableInfo and the select
            // command, so selected columns and adapter metadata match.
            DbUtil.TableInfo ti = new DbUtil.TableInfo
                    {
                        TableName = TableName,
                        Columns = GetDataGridColumns(this).ToArray(),
                        PrimaryColumns = mgr.GetPrimaryColumns(TableName).ToArray()
                    };

            /* Get select command */
            var cmd = DataUtil.GetSelectCommand(ti.Columns, TableName, Condition,
                                                /* Only use for work flow */
                                                null, ApproveCheckBox, null);

            DataAdapter.SetAdapter(cmd, ti);  // Initialize data adapter with SQL & Info
        }

        /// <summary>
        /// Adds a row and opens it for editing. MaxRecord of 0 or less means no limit. Example:
        /// MaxRecord 5 with 5 rows already present shows the prompt and adds nothing.
        /// </summary>
        public void DataGrid_NewRow()
        {
            if (ClaimToken.MaxRecord > 0 && TableSource.Rows.Count >= ClaimToken.MaxRecord)
            {
                // Clears any open edit before the prompt, so no row stays in edit mode after a
                // refused add.
                EditItemIndex = -1;
                MsgBox.Prompt(Page, "Exceeded max record per transaction. (" + ClaimToken.MaxRecord + ")");
                return;
            }

            // The new row is appended last, which is why the edit index below is Rows.Count - 1.
            DataGrid_AddRow(true);  // Add new row

            // Default: display latest row into edit mode
            EditItemIndex = TableSource.Rows.Count - 1;
            // IsNew stays true across postbacks, so Initialize on the next request appends a blank
            // row again and the edit index still points at it. The selection state is reset so
            // cascades start empty for the new row.
            IsNew = true; IsEdit = false; IsFirst = true; IsAmend = false;
            SelectedSubClaim = string.Empty;
            SelectedCodes.Clear();
            SelectedIndexes.Clear();

            // Display into table
            BindData();
            DataAdapter.Dispose();
        }

        /// <summary>
        /// Copies each visible field's edited value from the grid item into the TableSource row at
        /// item.DataSetIndex, converting by FieldType. It then either flags a supervisor amendment
        /// or writes an update audit. Nothing is saved to the database here; DataGrid_Update does
        /// that.
        /// </summary>
        public void DataGrid_Save(BaseClaimDataGrid grid, DataGridItem item)
        {
            // get CustomerTemplate
            DataTable dt = Template_Load(Container.Page, grid.TemplateName);        // Load current template

            // Get TableSource to edit
            var source = grid.TableSource.DefaultView;

            // index counts visible fields and adjust skips the leading command cells. Example: in
            // approve mode the third visible field (index 2) is read from cell 2 + 3 = 5.
            int index = 0;                    // Index of cells
            // Set to true only when an attachment upload is refused. DataGrid_Update checks it and
            // stops before any database write.
            SaveFailed = false;
            int adjust = (ApproveCheckBox == true) ? 3 : 2;  // Plus 3 for approve mode [CheckBox, Edit, Delete] to offset cells

            // Update data source
            foreach (DataRow row in dt.Rows)
            {

                string useField = (row["UseField"]).ToTrim();
                TemplateColumn tc = new TemplateColumn();

                // Fields hidden from the grid have no column, so they are skipped before index
                // moves. DataGrid_Load skips the same rows, which keeps cell positions aligned.
                if (!row["ViewFolder"].ToBoolean()) continue;

                object value = new object();        // Control value [create new from every loop]

                var control = item.Cells[index + adjust].Controls[0];
                // Incremented before the switch so that the ReadOnly branch, which continues,
                // still advances to the next cell.
                index++;        // increase after assign *control*
                switch (row["FieldType"].ToString())
                {
                    case "ReadOnly":
                        // Skips the assignment at the end of the loop, so the row keeps its
                        // existing value for ReadOnly fields.
                        continue;
                    case "Date":
                        var calendar = (UiDatePicker)control;
                        value = calendar.Text;
                        // Text that does not parse to a date gives DateTime.MinValue, becomes null
                        // here, and is stored as DBNull.
                        value = value.ToDateTime() != DateTime.MinValue ? value : null;
                        break;
                    case "Auto_Post_Date":
                        value = ((UiDatePicker)control).Text;
                        value = value.ToDateTime() != DateTime.MinValue ? value : null;
                        break;
                    case "DropDown":
                        value = ((DropDownList)control).SelectedItem.Value;
                        break;
                    case "CheckBox":
                        value = ((CheckBox)control).Checked;
                        break;
                    case "Dollar":
                        value = ((CustomTextBox)control).Text;
                        // The text "NaN" (any case) becomes 0. Every Dollar field except
                        // EXCHANGE_RATE is rounded to two places, e.g. "10.456" becomes 10.46.
                        // EXCHANGE_RATE is stored as the text as entered.
                        if (value.ToString().EqualsIngoreCase("NaN")) value = 0;
                        if (!useField.EqualsIngoreCase("EXCHANGE_RATE"))
                            value = Math.Round(value.ToDouble(), 2);
                        break;
                    case "Numeric":
                        value = ((CustomTextBox)control).Text;
                        value = value.ToDouble();
                        break;
                    case "Time":
                        var time = ((CustomTextBox)control).Text;
                        // A time box whose text trims to just ":" counts as empty and is stored as
                        // DBNull.
                        value = time.Trim().Equals(":") ? string.Empty : time;
                        break;
                    case "SelectAttachFileForm":
                        // The edit template holds the upload control first, the link second and
                        // the remove checkbox third in the same parent. The casts depend on that
                        // order.
                        var fileAttach = ((FileUpload)control);
                        var filelbl = ((HyperLink)fileAttach.Parent.Controls[1]);
                        var filecbx = ((CheckBox)fileAttach.Parent.Controls[2]);
                        // A newly posted file is stored through WebUtil.SaveFile. A status of -1
                        // shows its message and ends the whole save. Fields handled earlier in the
                        // loop have already been written to the row.
                        if (!string.IsNullOrEmpty(fileAttach.PostedFile == null ? null : fileAttach.PostedFile.FileName))
                        {
                            // Check file's size, content and rules and return message
                            var resItem = Core.Utils.WebUtil.SaveFile(fileAttach, SignInToken, ClaimToken, EmpNo, ClaimCode);
                            if (resItem.Status == -1)
                            {
                                MsgBox.Prompt(Page, resItem.Message);
                                SaveFailed = true;
                                return;
                            }

                            // On success the result message is used as the stored attachment name.
                            value = resItem.Message;

                            SetAttachmentLink(filelbl, filecbx, value.ToTrim());
                            // Remembers the name in Session under UseField + row index + TransNo,
                            // e.g. field "DOC", row 2, TransNo "T9" gives "DOC2T9". Later
                            // postbacks without a new file reuse it.
                            HttpContext.Current.Session[row["UseField"].ToTrim() + item.DataSetIndex + TransNo] = filelbl.Text;
                        }
                        else
                        {
                            // With no new file, the value comes first from the Session key, then
                            // from the row's current value, and is DBNull when UseField is empty.
                            if (HttpContext.Current.Session[row["UseField"].ToTrim() + item.DataSetIndex + TransNo] != null)
                            {
                                value = HttpContext.Current.Session[row["UseField"].ToTrim() + item.DataSetIndex + TransNo];
                                CheckToSetAttachmentLink(filelbl, filecbx, value.ToTrim());
                            }
                            else if (!string.IsNullOrEmpty(row["UseField"].ToTrim()))
                            {
                                value = source[item.DataSetIndex].Row[row["UseField"].ToTrim()].ToTrim();
                                CheckToSetAttachmentLink(filelbl, filecbx, value.ToTrim());
                            }
                            else
                            {
                                value = DBNull.Value;
                            }
                        }

                        // A ticked remove checkbox wins over every branch above: the Session entry
                        // is dropped and the field is cleared.
                        if (filecbx.Checked)
                        {
                            if (HttpContext.Current.Session[row["UseField"].ToTrim() + item.DataSetIndex + TransNo] != null)
                                HttpContext.Current.Session.Remove(row["UseField"].ToTrim() + item.DataSetIndex + TransNo);

                            value = DBNull.Value;
                        }

                        break;
                    case "AutoComplete":
                        value = ((TextBox)control).Text.Trim();
                        break;
                    case "AutoRunningNumber":
                        value = ((Label)control).Text.Trim();
                        break;
                    case "SmartSearch":
                        value = ((TextBox)control).Text.Trim();
                        break;
                    case "ParentChild":
                        var field = ((HiddenField)control);
                        // The parent/child cell holds a hidden field first and the dropdown
                        // second. The value saved is the dropdown's selection.
                        var ddl = (DropDownList)field.Parent.Controls[1];
                        value = ddl.SelectedItem.Value;
                        break;
                    default:
                        value = ((TextBox)control).Text.Trim();
                        break;
                }

                // Null and empty-string values are stored as DBNull, so the database gets no empty
                // strings.
                source[item.DataSetIndex].Row[useField] = value == null || string.IsNullOrEmpty(value.ToString()) ? DBNull.Value : value;
            }

            // Check SUP DO amendment
            if (Actor.IsSup && Container.FindControl("hidReason") is HiddenField hidReason && string.IsNullOrEmpty(hidReason.Value.Trim()))
            {
                IsAmend = true;
            }
            else
            {
                // Audit template
                var template = Template_Load(Container.Page, TemplateName);
                // The audit gets the whole table, the template and the row index, and reads the
                // edited row out of the table.
                new BaseHandler(Credential).AuditForUpdate(
                    SignInToken,
                    TableSource,    // UPDATED item's data source
                    template,       // Template configuration
                    Actor.Role,     // Filter for exclusive user
                    TableName,      // Audit [TABLE_NAME] as data source for AuditFields
                    item.DataSetIndex); // index to retrieve data from ds -> template -> audit
            }

            if (Container != null && Container.FindControl("pnlHeaderUserControl") is Panel pnl2 && pnl2.HasControls())
            {
            }
        }

        /// <summary>
        /// Disposes the connection only when one is open. It reads DbConnect without a null check.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null) DbConnect.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The order fixes the cell layout: optional checkbox at 0, then edit and delete, then one
        /// cell per visible field. DataGrid_Save, the footer and PromptDeleteButton all count cells
        /// on that layout. The adapter must exist before DataGrid_AddRow reads TableSource.
        /// </summary>
        private void Initialize(GetListDelegate getList)
        {
            DataAdapter_Initialize();       // Initialize  -  AddSource
            // Passes false, so a re-created new row is always blank and never a copy.
            if (IsNew) DataGrid_AddRow(false);           // Create new row

            if (ApproveCheckBox)            // Check management item
                Columns.AddAt(0, Column_CheckBox);

            if (!ReadOnly)
            {
                Columns.Add(Column_Edit);
                Columns.Add(Column_Delete);
            }

            DataGrid_Load(this, getList);            // Reload TemplateColumn 
            BindData();                     // Reload data to datasource
        }
        /// <summary>
        /// DataBind raises ItemDataBound for every row, the edit row and the footer, which does all
        /// the control wiring.
        /// </summary>
        private void BindData()             // refresh DataBind to TableSource
        {
            DataSource = TableSource;
            DataBind();

            // Display into table
            SetUserControlStatus();
        }

        /// <summary>
        /// When rows exist, copying is enabled and a user add is in progress, the new row starts as
        /// a copy of the last row. Otherwise it starts empty.
        /// </summary>
        private void DataGrid_AddRow(bool isAdding)
        {
            DataRow row;
            var table = TableSource;

            if (table.Rows.Count > 0 && ClaimToken.EnableCopyClaimRow && isAdding)
            {
                row = table.Rows[table.Rows.Count - 1];

                DataRow newRow = table.NewRow();
                // Copies every value from the last row. The listed identity, status, amount and
                // audit columns are then cleared so the copy is treated as a separate new record.
                // The table must contain all these columns or the assignments throw.
                newRow.ItemArray = row.ItemArray.ToArray();
                newRow["TRANS_NO"] = DBNull.Value;
                newRow["REC_ID"] = DBNull.Value;
                newRow["STATUS"] = DBNull.Value;
                newRow["CLAIM_AMOUNT"] = DBNull.Value;
                newRow["EMPLOYER_AMOUNT"] = DBNull.Value;
                newRow["APPLY_DATE"] = DBNull.Value;
                newRow["ENTERED_BY"] = DBNull.Value;
                newRow["AMENDED_BY"] = DBNull.Value;
                newRow["SUBMITTED_DATETIME"] = DBNull.Value;
                newRow["SUBMITTED_BY"] = DBNull.Value;
                newRow["MODIFIED_DATETIME"] = DBNull.Value;
                newRow["MODIFIED_BY"] = DBNull.Value;

                table.Rows.Add(newRow);
            }
            else
            {
                row = table.NewRow();
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Builds one TemplateColumn per template row whose ViewFolder is true, in template order.
        /// Each column gets an item template and an edit template chosen by FieldType. Returns
        /// without adding columns when the template cannot be loaded.
        /// </summary>
        private void DataGrid_Load(BaseClaimDataGrid grid, GetListDelegate getList)        // Build TemplateColumn [checkbox, Edit, Delete]
        {
            // Trims ClaimCode before it is passed to list lookups and substring checks.
            ClaimCode = ClaimCode.Trim();   // Remove space ClaimCode E.g. 150A, 170A, DAA

            DataTable dt = Template_Load(Container.Page, grid.TemplateName);    // Load Template
            if (dt == null)
                return;

            // For only display
            foreach (DataRow column in dt.Rows)
            {
                int width = (column["Width"]).ToInt();
                int length = (column["Length"]).ToInt();
                string align = (column["Align"]).ToTrim();

                string columnHeader = (column["HeaderText"]).ToTrim();
                string columnName = (column["UseField"]).ToTrim();
                string columnType = (column["FieldType"]).ToTrim();

                string columnCategory = (column["SelectCat"]).ToTrim();

                string expression = (column["Expression"]).ToTrim();
                string defaultValue = (column["DefaultValue"]).ToTrim();

                bool viewFolder = (column["ViewFolder"]).ToBoolean();
                // Inverted from the EditForm column: editForm is true when EditForm is false. That
                // value is what the edit templates receive.
                bool editForm = !(column["EditForm"]).ToBoolean();
                bool required = (column["Required"]).ToBoolean();

                if (!viewFolder)
                    continue;


                // Add template data grid column
                var col = new TemplateColumn { HeaderText = columnHeader };
                // ItemDataBound strips this marker after upper-casing the header, so the markup
                // must stay as written to keep header matching working.
                if (required && !grid.ReadOnly) col.HeaderText += "<font color='red'>*</font>";
                if (columnType != "DropDown")
                    col.ItemTemplate = new ClmItemTemplate(columnName, columnType, align, ClaimToken.ExgRateDecimalPoint);


                var objParams = new Dictionary<string, object> { { "EmpNo", EmpNo }, { "TransNo", TransNo } };
                object[] display = null;
                // An Expression with at least one dot is split, and its first two parts are looked
                // up through GetExpressionTable. For example "A.B" passes "A" and "B". display is
                // set only in that case and reaches the DropDown, ParentChild and SmartSearch edit
                // templates.
                if (!string.IsNullOrEmpty(expression))
                {
                    string[] exp = expression.Split('.');
                    if (exp.Length > 1)
                    {
                        // Get table inside database to display as list [Current only List/View from DB] [DONT USE CACHE]
                        var exptable = new BaseHandler(Credential).GetExpressionTable(exp[0].Trim(), exp[1].Trim(), EmpNo);

                        display = new object[] { expression, exptable };
                    }
                }

                switch (columnType)
                {
                    case "ReadOnly":
                        col.EditItemTemplate = new ClmEditReadOnlyTemplate(columnName);
                        break;
                    case "Time":
                        col.ItemTemplate = new ClmItemTimeTemplate(columnName, 40, editForm, defaultValue);
                        col.EditItemTemplate = new ClmEditTimeTemplate(columnName, 40, editForm, defaultValue);
                        break;
                    case "SelectAttachFileForm":
                        col.ItemTemplate = new ClmItemAttachFileTemplate(columnName);
                        col.EditItemTemplate = new ClmEditAttachFileTemplate(columnName);
                        break;
                    case "Date":
                        if (ClaimToken.DisableClaimFutureDate)
                        {
                            // With future dates disabled, only the MEDICAL_DATE column gets true
                            // as the last template argument. Other Date columns get false.
                            col.EditItemTemplate = columnName.Equals("MEDICAL_DATE") ? new ClmEditDateTemplate(columnName, width, defaultValue, false, ClaimToken.EnableShowToday, true) : new ClmEditDateTemplate(columnName, width, defaultValue, false, ClaimToken.EnableShowToday, false);
                        }
                        else
                        {
                            col.EditItemTemplate = new ClmEditDateTemplate(columnName, width, defaultValue, false, ClaimToken.EnableShowToday);
                        }
                        break;
                    case "Auto_Post_Date":
                        // Differs from Date only by passing true as the fourth argument.
                        col.EditItemTemplate = new ClmEditDateTemplate(columnName, width, defaultValue, true, ClaimToken.EnableShowToday);
                        break;
                    case "DropDown":
                        // getList is called once for the item template and once for the edit
                        // template, so the lookup runs twice per DropDown column.
                        col.ItemTemplate = new ClmItemTemplate(columnName, columnType, align, ClaimToken.ExgRateDecimalPoint, getList.Invoke(columnCategory, ClaimCode, objParams));
                        col.EditItemTemplate = new ClmEditDropDownTemplate(columnName, getList.Invoke(columnCategory, ClaimCode, objParams), false, editForm, defaultValue, SignInToken.DdlCodeLayout, display);
                        break;
                    case "ParentChild":
                        // SelectCat must hold at least four ';'-separated parts, e.g. "a;b;c;d".
                        // The first four are passed to both parent/child templates, and fewer
                        // parts throw.
                        var parentChild = columnCategory.Split(';');
                        // Loads the dropdown manager from the named business assembly and uses it
                        // through IDropDownListManager.
                        var mgrItf = (IDropDownListManager)new DropDownListManager(Credential, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");
                        col.ItemTemplate = new ClmItemParentChildTemplate(mgrItf, EmpNo, columnName, columnType, align, ClaimToken.ExgRateDecimalPoint, parentChild[0], parentChild[1], parentChild[2], parentChild[3]);
                        col.EditItemTemplate = new ClmEditParentChildTemplate(mgrItf, EmpNo, columnName, editForm, parentChild[0], parentChild[1], parentChild[2], parentChild[3], defaultValue, SignInToken.DdlCodeLayout, display);
                        break;
                    case "SmartSearch":
                        // The display template gets the default view of the table that
                        // BaseHandler.Open returns for the category.
                        col.ItemTemplate = new ClmItemTemplate(columnName, columnType, align, ClaimToken.ExgRateDecimalPoint, new BaseHandler(Credential).Open(columnCategory).DefaultView);
                        col.EditItemTemplate = new ClmEditSmartSearchTemplate(columnName, width, columnCategory, defaultValue, ClaimToken.CustomKey, display);
                        break;
                    case "CheckBox":
                        col.ItemTemplate = new ClmItemTemplate(columnName, columnType, align, ClaimToken.ExgRateDecimalPoint, getList.Invoke(columnCategory, ClaimCode, objParams));
                        col.EditItemTemplate = new ClmEditCheckBoxTemplate(columnName);
                        break;
                    case "Dollar":
                        // Two decimals unless the field is EXCHANGE_RATE or its header contains
                        // "EXCHANGE RATE" in any case. Example: header "Exchange Rate (USD)" uses
                        // ExgRateDecimalPoint.
                        int decimalPlace = 2;
                        if ((columnName.ToUpper()).Equals("EXCHANGE_RATE") || (columnHeader.ToUpper()).Contains("EXCHANGE RATE"))
                            decimalPlace = ClaimToken.ExgRateDecimalPoint;

                        col.EditItemTemplate = new ClmEditDollarTemplate(columnName, width, editForm, decimalPlace, defaultValue);
                        break;
                    case "Calculate":
                        // Calculate columns always pass true for the editForm argument, whatever
                        // the template's EditForm value is.
                        col.EditItemTemplate = new ClmEditTemplate(columnName, width, length, true, defaultValue, false, false);
                        break;

                    case "Numeric":
                        col.EditItemTemplate = new ClmEditTemplate(columnName, width, length, editForm, defaultValue, false, true, ClaimToken.ExgRateDecimalPoint);
                        break;
                    case "AutoComplete":
                        col.ItemTemplate = new ClmItemTemplate(columnName, columnType, align, ClaimToken.ExgRateDecimalPoint, getList.Invoke(columnCategory, ClaimCode, objParams));
                        col.EditItemTemplate = new ClmAutoCompleteTemplate(Container.Page, columnName, getList.Invoke(columnCategory, ClaimCode, objParams), 1, "DESC", "CODE");
                        break;
                    case "AutoRunningNumber":
                        // The index is the field's position among all template rows, hidden ones
                        // included, not its grid column position.
                        int gridColumnIndex = dt.Rows.IndexOf(column);
                        col.EditItemTemplate = new ClmEditReadOnlyTemplate(columnName, "AutoRN", gridColumnIndex);
                        break;
                    default:
                        col.EditItemTemplate = new ClmEditTemplate(columnName, width, length, editForm, defaultValue, false, false);
                        break;
                }

                col.ItemStyle.Width = width;            // Set width for Column

                // Align Item Cell
                switch (align)
                {
                    case "Left": col.ItemStyle.HorizontalAlign = HorizontalAlign.Left; break;
                    case "Center": col.ItemStyle.HorizontalAlign = HorizontalAlign.Center; break;
                    case "Right": col.ItemStyle.HorizontalAlign = HorizontalAlign.Right; break;
                }

                grid.Columns.Add(col);
            }
        }
        #endregion

        #region Grid Event Handler

        /// <summary>
        /// DataSetIndex is the row's position in the data source. IsEdit and IsFirstEdit make the
        /// next ItemDataBound reload cascade selections from that row and not from hidden fields.
        /// </summary>
        private void DataGrid_Edit(object sender, DataGridCommandEventArgs e)
        {
            IsEdit = true;
            IsFirstEdit = true;
            IsAmend = false;
            EditItemIndex = e.Item.DataSetIndex;
            BindData();
        }

        private void DataGrid_Update(object sender, DataGridCommandEventArgs e)
        {
            // To edit data source [TableSource], temp store into table
            // a fail result will remove this temp data
            DataGrid_Save(this, e.Item);
            if (SaveFailed) return;

            string errorMessage = string.Empty, info = string.Empty;
            // On a failed check the row stays in edit mode and the database is not touched. The
            // values copied by Save remain in TableSource.
            if (!CheckRequiredField(ref errorMessage))          // Check required field
            {
                MsgBox.Prompt(Page, errorMessage);

                // In copy-row mode the SUBCODE dropdown's value re-applies control status. Fields
                // that belong to other sub-claims are then reset so values copied from the
                // previous row do not carry over.
                if (ClaimToken.EnableCopyClaimRow)
                {
                    var ddl = (DropDownList)e.Item.FindControl("SUBCODE");
                    if (ddl != null && !string.IsNullOrEmpty(ddl.SelectedValue))
                    {
                        SetControlStatus(ClaimCode, ddl.SelectedValue, e.Item);

                        var column = new GroupFieldManager(Credential).GetGroupField(ClaimCode);
                        // Quotes in the value are doubled for the DataTable filter, e.g. "O'B"
                        // becomes "O''B".
                        var dr = column.Select("SUB_CLAIM<>'" + ddl.SelectedValue.Replace("'", "''") + "'");
                        if (dr.Length != 0)
                        {
                            foreach (DataRow r in dr)
                            {
                                string id = r["FIELD"].ToTrim();
                                var control = (WebControl)e.Item.FindControl(id);
                                // Only text boxes and dropdowns are reset. Other control types,
                                // and ids with no control, fall through both cases.
                                switch (control)
                                {
                                    case TextBox _:
                                        ((TextBox)e.Item.FindControl(id)).Text = "";
                                        break;
                                    case DropDownList _:
                                        ((DropDownList)e.Item.FindControl(id)).SelectedIndex = -1;
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Outside copy-row mode, the sub-claim remembered in hidSubClaim drives the
                    // control status.
                    var hidSubClaim = (HiddenField)Container.FindControl("hidSubClaim");
                    if (hidSubClaim != null && !string.IsNullOrEmpty(hidSubClaim.Value))
                        SetControlStatus(ClaimCode, hidSubClaim.Value, e.Item);
                }
            }
            else
            {
                // Without a BeforeUpdate handler, the amendment reason, the pre-update check and
                // the removal of blank-TRANS_NO rows are all skipped, and the table is written as
                // is.
                if (BeforeUpdate != null)
                {
                    var reason = (HiddenField)Container.FindControl("hidReason");
                    if (reason != null && !string.IsNullOrEmpty(reason.Value))
                        TableSource.DefaultView[e.Item.DataSetIndex].Row["REASON_AMENDMENT"] = reason.Value.Trim();

                    bool isOk = BeforeUpdate.Invoke(TableSource.DefaultView, e.Item.DataSetIndex, ref info, DataAdapter);

                    // The reason fields are cleared after a supervisor edit (unless
                    // DisableAmendment lists "sup"), an entry edit of a row entered by someone
                    // else, or an admin edit (unless it lists "hr"). The list is split on commas
                    // and compared exactly, e.g. "sup,hr" disables both.
                    if ((Actor.IsSupEdit && !ClaimToken.DisableAmendment.Split(',').Contains("sup"))
                        || (Actor.IsEntryEdit && TableSource.Rows[e.Item.DataSetIndex]["ENTERED_BY"].ToTrim() != Credential.EmpNo)
                        || (Actor.IsAdminEdit && !ClaimToken.DisableAmendment.Split(',').Contains("hr")))
                    {
                        if (reason != null)
                        {
                            if (string.IsNullOrEmpty(reason.Value))
                            {
                                var txtReason = (TextBox)Container.FindControl("txtReason");
                                if (txtReason != null && !string.IsNullOrEmpty(txtReason.Text))
                                    txtReason.Text = "";
                            }
                            reason.Value = "";
                        }
                    }

                    // A false result stops before Update. The values from Save stay in TableSource
                    // until the next rebuild.
                    if (!isOk)      // if failed to update remove temp data
                    {
                        if (!string.IsNullOrEmpty(info))
                            MsgBox.Prompt(Page, info);

                        return;
                    }

                    var lstDeleteDataRow = new List<DataRow>();
                    // Any row whose TRANS_NO is still empty after BeforeUpdate is removed from the
                    // table, not marked deleted, so it is never written. BeforeUpdate must fill
                    // TRANS_NO on rows that should be kept. The rows are collected first because
                    // removing them while iterating Rows would break the loop.
                    foreach (DataRow dataRow in TableSource.Rows)
                    {
                        if (string.IsNullOrEmpty(dataRow["TRANS_NO"].ToTrim()))
                        {
                            lstDeleteDataRow.Add(dataRow);
                        }
                    }
                    foreach (DataRow dataRow in lstDeleteDataRow)
                    {
                        TableSource.Rows.Remove(dataRow);
                    }
                }

                // Update entire DataSet {{ 1 table }}
                DataAdapter.Update(DataAdapter.DS);

                EditItemIndex = -1;                 // hide edit mode

                // Must run after Update, because it reads REC_ID, STATUS and APPLY_DATE from the
                // saved rows.
                UpdateResubmitRecord();             // Update resubmit marker if only [Rejected] and [Submitted]

                AfterUpdate?.Invoke(this, e);       // Invoke after update 

                // The flags are reset before rebinding so ItemDataBound does no restore work for a
                // row that is no longer edited.
                IsNew = false;
                IsEdit = false;
                IsFirstEdit = false;
                BindData();

                // Dispose connection after done
                // There are some issue [thread], when temp allow 1 connection [high]
                if (DbConnect.dbConn != null) DbConnect.Dispose();

                // show message
                if (!string.IsNullOrEmpty(info))       // show message
                    MsgBox.Prompt(Page, info);

                // show variable alert message
                if (!string.IsNullOrEmpty(Variable.AlertMessage))
                {
                    // Cleared after showing so the same message is not shown on a later update.
                    MsgBox.Prompt(Page, Variable.AlertMessage);
                    Variable.AlertMessage = null;
                }

                DataAdapter.Dispose();

                // Clear
                var subCode = (HiddenField)Container.FindControl("hidSubCategoryCode");
                // Clears the stored sub-category code so the next edit does not reuse it in
                // ItemDataBound.
                subCode.Value = "";
            }
        }

        /// <summary>
        /// A row with no TRANS_NO was never saved, so cancelling removes it. Saved rows stay. The
        /// edit index and mode flags are cleared, and the grid is rebound.
        /// </summary>
        private void DataGrid_Cancel(object sender, DataGridCommandEventArgs e)
        {
            // Remove invalid data
            if (TableSource != null && TableSource.Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(TableSource.Rows[e.Item.DataSetIndex]["TRANS_NO"].ToString()))
                    TableSource.Rows.RemoveAt(e.Item.DataSetIndex);
            }

            var hidReason = (HiddenField)Container.FindControl("hidReason");
            // Clears the pending amendment reason so it is not applied to a later update.
            if (hidReason != null && !string.IsNullOrEmpty(hidReason.Value)) hidReason.Value = "";

            EditItemIndex = -1;
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }

        /// <summary>
        /// A row with a non-empty STATUS cannot be deleted when it is the only row. Example: a
        /// single row with any STATUS text is refused, while a single unsaved row with empty STATUS
        /// can be removed.
        /// </summary>
        private void DataGrid_Delete(object sender, DataGridCommandEventArgs e)
        {
            // Required 1 record
            if (TableSource != null && TableSource.Rows.Count < 2)
            {
                if (!string.IsNullOrEmpty(TableSource.Rows[0]["STATUS"].ToTrim()))
                {
                    MsgBox.Prompt(Page, "Transaction requires at least one record.");
                    return;
                }
            }

            // Audit template before remove it.
            var template = Template_Load(Container.Page, TemplateName);
            new BaseHandler(Credential).AuditForDelete(
                SignInToken,
                TableSource,    // Will be deleted [item.DataSetIndex] item's data source
                template,       // Template configuration
                Actor.Role,     // Filter user
                TableName,      // Audit [TABLE_NAME] as data source for AuditFields
                e.Item.DataSetIndex,
                true);

            // Delete automatic updated into TableSource datasource
            var dv = TableSource.DefaultView;
            // Deleting through the view marks the row deleted, or drops it if it was only added.
            // The view then stops listing it, so dv.Count falls by one.
            dv.Delete(e.Item.DataSetIndex);

            // Update running number
            var listAutoRunning = template.Rows.Cast<DataRow>().Where(row => row["FieldType"].ToString().EqualsIngoreCase("AutoRunningNumber")).Select(row => row["UseField"].ToString()).ToList();
            // Every AutoRunningNumber field is renumbered 1..n in view order. Example: rows
            // numbered 1, 2, 3 with the second deleted become 1, 2.
            if (listAutoRunning.Count > 0)
            {
                foreach (var autoRunning in listAutoRunning)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        dv[i][autoRunning] = i + 1;
                    }
                }
            }

            foreach (DataRow row in template.Rows)
            {
                switch (row["FieldType"].ToString())
                {
                    case "SelectAttachFileForm":
                        if (HttpContext.Current.Session[row["UseField"].ToTrim() + e.Item.DataSetIndex + TransNo] != null)
                        {
                            // The Session attachment key of the deleted row is dropped. Rows that
                            // follow have their keys moved down to their new index.
                            HttpContext.Current.Session.Remove(row["UseField"].ToTrim() + e.Item.DataSetIndex + TransNo);
                        }
                        // dv.Count is already the reduced count here. Example: rows 0..3 with keys
                        // DOC0T9..DOC3T9 and row 1 deleted: DOC1T9 is dropped, then k = 2 moves
                        // DOC2T9 to DOC1T9 and k = 3 moves DOC3T9 to DOC2T9.
                        for (int k = e.Item.DataSetIndex + 1; k <= dv.Count; k++)
                        {
                            var moved = HttpContext.Current.Session[row["UseField"].ToTrim() + k + TransNo];
                            // The target key is removed first, so when the next row has no
                            // attachment its old slot is left empty and not stale.
                            HttpContext.Current.Session.Remove(row["UseField"].ToTrim() + (k - 1) + TransNo);
                            if (moved != null) HttpContext.Current.Session[row["UseField"].ToTrim() + (k - 1) + TransNo] = moved;
                            HttpContext.Current.Session.Remove(row["UseField"].ToTrim() + k + TransNo);
                        }
                        break;
                }
            }

            // Update entire DataSet {{ 1 table }}
            DataAdapter.Update(DataAdapter.DS);

            EditItemIndex = -1;
            IsNew = false; IsEdit = false; IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }

        /// <summary>
        /// Works in three branches. The edit row gets client scripts and cascade wiring, normal
        /// rows get delete and edit button handling, and the footer gets column totals.
        /// </summary>
        private void DataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            ClaimCode = ClaimCode.Trim();   // Remove space ClaimCode E.g. 150A, 170A, DAA

            // Edit
            if (e.Item.ItemType == ListItemType.EditItem)
            {
                if (e.Item == null) return;
                PromptDeleteButton(e);

                // Any exception while wiring the edit row is caught and discarded. A control or
                // template entry that cannot be found leaves the row partly wired without an error
                // on the page.
                try
                {
                    // Bind Function, so can be any type
                    DropDownList ddlCurrency = null;
                    DropDownList ddlSubCode = null;
                    DropDownList ddlCCGST = null; DropDownList ddlCostCenter = null; DropDownList ddlString2 = null;
                    CustomTextBox txtGST = null; CustomTextBox txtReceiAmt = null;
                    UiDatePicker txtMedicalDate = null;

                    bool exec2 = true;
                    string subclaim = string.Empty;

                    // Controls are found by matching each column's header against the header of
                    // the named template field, upper-cased. A field not in the template gives an
                    // empty header, and empty headers are skipped in the cell loop, so that
                    // control stays null.
                    string columnSubCode = GetColHeaderText(TemplateName, "SUBCODE").ToUpper();
                    string columnCurrency = GetColHeaderText(TemplateName, "CURRENCY_CODE").ToUpper();
                    string columnGST = GetColHeaderText(TemplateName, "GST_AMOUNT").ToUpper();
                    string columnReceipt = GetColHeaderText(TemplateName, "RECEIPT_AMOUNT").ToUpper();
                    // Only the first entry of the comma-separated GstField list is used.
                    string columnGSTCode = GetColHeaderText(TemplateName, ClaimToken.GstField.Split(',')[0]).ToUpper();
                    string columnStr2 = GetColHeaderText(TemplateName, "STRING2").ToUpper();
                    string columnCenter = GetColHeaderText(TemplateName, "COST_CENTRE").ToUpper();
                    string columnMedicalDate = GetColHeaderText(TemplateName, "MEDICAL_DATE").ToUpper();

                    DropDownList ddlSubCategory = null;
                    string columnSubCategory = string.Empty;
                    string subCategoryCode = string.Empty;
                    if (!string.IsNullOrEmpty(ClaimToken.SubCategory) && !string.IsNullOrEmpty(ClaimToken.SubCategoryField))
                    {
                        subCategoryCode = GetColCategory(TemplateName, ClaimToken.SubCategoryField).ToUpper();
                        columnSubCategory = GetColHeaderText(TemplateName, ClaimToken.SubCategoryField).ToUpper();
                    }

                    //add for show again selected child sub_claim_subcategory etc.
                    List<DropDownList> ddlParentChild = new List<DropDownList>();
                    List<string> codes = new List<string>();
                    List<string> columnNameParentChild = new List<string>();
                    List<string> parentCategory = new List<string>();
                    // Contains is a substring test, so a ClaimCode found anywhere inside
                    // ParentChildCode enables the cascades, e.g. "150A" in "150A,170A". Each child
                    // field gets a null placeholder so all four lists stay index-aligned.
                    if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode) && !string.IsNullOrEmpty(ClaimToken.ParentChildField) && ClaimToken.ParentChildCode.Contains(ClaimCode))
                    {
                        string[] childFields = ClaimToken.ParentChildField.Split(',');
                        foreach (string field in childFields)
                        {
                            ddlParentChild.Add(null);
                            codes.Add(null);
                            parentCategory.Add(GetColCategory(TemplateName, field).ToUpper());
                            columnNameParentChild.Add(GetColHeaderText(TemplateName, field).ToUpper());
                        }
                    }

                    List<DropDownList> ddlDropDownText = new List<DropDownList>();
                    List<TextBox> txtDropDownText = new List<TextBox>();
                    List<string> columnNameDropDownText = new List<string>();
                    List<string> columnTextDropDownText = new List<string>();
                    List<string> dropDownCategory = new List<string>();
                    if (ClaimToken.EnableDropDownChangeText && !string.IsNullOrEmpty(ClaimToken.DropDownChangeTextField))
                    {
                        // Each entry has the form "dropdownField:textField", e.g. "A:B", and both
                        // parts must be present. Entry i pairs dropdown i with text box i.
                        string[] childFields = ClaimToken.DropDownChangeTextField.Split(',');
                        foreach (string field in childFields)
                        {
                            ddlDropDownText.Add(null);
                            txtDropDownText.Add(null);
                            dropDownCategory.Add(GetColCategory(TemplateName, field.Split(':')[0]).ToUpper());
                            columnNameDropDownText.Add(GetColHeaderText(TemplateName, field.Split(':')[0]).ToUpper());
                            columnTextDropDownText.Add(GetColHeaderText(TemplateName, field.Split(':')[1]).ToUpper());
                        }
                    }

                    //init
                    if (string.IsNullOrEmpty(SelectedSubClaim)) SelectedSubClaim = string.Empty;
                    // Seeded only when empty, so selections kept in ViewState from earlier
                    // postbacks are not overwritten. SelectedIndexes starts as the category list
                    // and is later overwritten by codes from hidDropDownCode.
                    if (SelectedCodes.Count == 0) SelectedCodes = codes;
                    if (SelectedIndexes.Count == 0) SelectedIndexes = dropDownCategory;

                    // Cells and Columns share indexes, so each cell's header is read from the
                    // column at the same position.
                    for (int i = 0; i < e.Item.Cells.Count; i++)
                    {
                        // The header is upper-cased before the marker is removed, which is why the
                        // marker text here is in upper case.
                        string headerText = Lorrerex.Solution.Claim.Core.Extensions.ToTrimUp(Columns[i].HeaderText).Replace("<FONT COLOR='RED'>*</FONT>", "");
                        if (string.IsNullOrEmpty(headerText)) continue;

                        // Only controls of exactly type DropDownList get the OnCodeChange script;
                        // subclasses do not.
                        if (e.Item.Cells[i].Controls[0].GetType() == typeof(DropDownList))
                        {
                            var ddlCode = e.Item.Cells[i].Controls[0] as DropDownList;
                            ddlCode.Attributes.Add("onchange", "OnCodeChange(" + ddlCode.ClientID + ");");
                        }

                        // Each lookup keeps the first cell whose header matches and ignores later
                        // ones with the same header.
                        if (ddlCurrency == null)
                        {
                            if (headerText.EqualsIngoreCase(columnCurrency))
                                ddlCurrency = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (ddlSubCode == null)
                        {
                            if (headerText.EqualsIngoreCase(columnSubCode))
                            {
                                ddlSubCode = e.Item.Cells[i].Controls[0] as DropDownList;
                                // The sub code's current value is kept for hidSubClaim and the
                                // final default SetControlStatus.
                                if (ddlSubCode != null) subclaim = ddlSubCode.SelectedValue.Trim();
                            }
                        }

                        if (ddlSubCategory == null)
                        {
                            if (headerText.EqualsIngoreCase(columnSubCategory))
                                ddlSubCategory = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        for (int j = 0; j < ddlParentChild.Count; j++)
                        {
                            if (ddlParentChild[j] == null && headerText.EqualsIngoreCase(columnNameParentChild[j]))
                            {
                                ddlParentChild[j] = e.Item.Cells[i].Controls[0] as DropDownList;
                            }
                        }

                        for (int j = 0; j < ddlDropDownText.Count; j++)
                        {
                            if (ddlDropDownText[j] == null && headerText.EqualsIngoreCase(columnNameDropDownText[j]))
                            {
                                ddlDropDownText[j] = e.Item.Cells[i].Controls[0] as DropDownList;
                            }
                        }

                        for (int j = 0; j < txtDropDownText.Count; j++)
                        {
                            if (txtDropDownText[j] == null && headerText.EqualsIngoreCase(columnTextDropDownText[j]))
                            {
                                txtDropDownText[j] = e.Item.Cells[i].Controls[0] as TextBox;
                            }
                        }

                        if (ddlCCGST == null)
                        {
                            if (headerText.EqualsIngoreCase(columnStr2)) ddlCCGST = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (ddlCostCenter == null)
                        {
                            if (headerText.EqualsIngoreCase(columnCenter)) ddlCostCenter = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (txtGST == null)
                        {
                            if (headerText.EqualsIngoreCase(columnGST)) txtGST = e.Item.Cells[i].Controls[0] as CustomTextBox;
                        }

                        if (txtReceiAmt == null)
                        {
                            if (headerText.EqualsIngoreCase(columnReceipt)) txtReceiAmt = e.Item.Cells[i].Controls[0] as CustomTextBox;
                        }

                        if (ddlString2 == null)
                        {
                            if (headerText.EqualsIngoreCase(columnGSTCode)) ddlString2 = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (txtMedicalDate == null)
                        {
                            if (headerText.EqualsIngoreCase(columnMedicalDate)) txtMedicalDate = e.Item.Cells[i].Controls[0] as UiDatePicker;
                        }
                    }

                    // Attributes.Add replaces the onchange set in the cell loop, so the sub-code
                    // dropdown runs OnChangeValue and not OnCodeChange.
                    if (ddlSubCode != null) ddlSubCode.Attributes.Add("onchange", "OnChangeValue(" + ddlSubCode.ClientID + ")");
                    if (ddlSubCode != null && ddlSubCategory != null)
                    {
                        // Appends to an existing onchange, so the OnCodeChange script set in the
                        // cell loop and this script both run.
                        if (ddlSubCategory.Attributes["onchange"] == null)
                            ddlSubCategory.Attributes.Add("onchange", "OnSubCategoryChange(" + ddlSubCategory.ClientID + "," + ddlSubCode.ClientID + ");");
                        else
                            ddlSubCategory.Attributes["onchange"] += "OnSubCategoryChange(" + ddlSubCategory.ClientID + "," + ddlSubCode.ClientID + ");";
                    }
                    for (int i = 0; i < ddlParentChild.Count; i++)
                    {
                        var ddlParChd = ddlParentChild[i];
                        if (ddlParChd != null)
                        {
                            if (ddlParChd.Attributes["onchange"] == null)
                                ddlParChd.Attributes.Add("onchange", "OnParentChildChange(" + ddlParChd.ClientID + "," + i.ToString() + ");");
                            else
                                ddlParChd.Attributes["onchange"] += "OnParentChildChange(" + ddlParChd.ClientID + "," + i.ToString() + ");";
                        }
                    }
                    for (int i = 0; i < ddlDropDownText.Count; i++)
                    {
                        var ddlDg = ddlDropDownText[i];
                        if (ddlDg != null)
                        {
                            if (ddlDg.Attributes["onchange"] == null)
                                ddlDg.Attributes.Add("onchange", "OnDropDownChange(" + ddlDg.ClientID + "," + i.ToString() + ");");
                            else
                                ddlDg.Attributes["onchange"] += "OnDropDownChange(" + ddlDg.ClientID + "," + i.ToString() + ");";
                        }
                    }

                    if (ddlSubCode != null)
                    {
                        // For sub_claim_subcategory when cancel or save etc.
                        if (!string.IsNullOrEmpty(ClaimToken.SubCategory) && !string.IsNullOrEmpty(ClaimToken.SubCategoryField) && IsEdit)
                        {
                            string[] fields = ClaimToken.SubCategoryField.Split(',');

                            SelectedSubClaim = fields
                                .Where(field => !string.IsNullOrEmpty(((DataRowView) e.Item.DataItem)[field] as string))
                                .Select(field => ((DataRowView) e.Item.DataItem)[field] as string)
                                .SingleOrDefault();

                            if (!string.IsNullOrEmpty(ddlSubCode.SelectedValue))
                            {
                                SetControlStatus(ClaimCode, ddlSubCode.SelectedValue, e.Item);
                                exec2 = false;
                            }

                            // Clearing IsEdit here means the parent/child branch below sees false
                            // on the same bind.
                            IsEdit = false;
                        }
                        else
                        {
                            // For a new row, the first bind records the current sub code once.
                            if (!string.IsNullOrEmpty(ddlSubCode.SelectedValue) && IsFirst)
                            {
                                SelectedSubClaim = ddlSubCode.SelectedValue;
                                IsFirst = false;
                            }
                        }

                        var objParams = new Dictionary<string, object> { { "EmpNo", EmpNo }, { "TransNo", TransNo } };
                        var hidSubClaim = (HiddenField)Container.FindControl("hidSubClaim");
                        // hidSubClaim is filled at the end of an earlier bind. When set, its value
                        // is passed to the callbacks as "SubClaim".
                        if (hidSubClaim != null && !string.IsNullOrEmpty(hidSubClaim.Value))
                        {
                            objParams.Add("SubClaim", hidSubClaim.Value);

                            var hidSubCategoryCode = (HiddenField)Container.FindControl("hidSubCategoryCode");
                            // On the first bind after Edit, IsFirstEdit is used up instead of
                            // taking the stored sub-category code. Later binds take the code from
                            // hidSubCategoryCode.
                            if (hidSubCategoryCode != null && !string.IsNullOrEmpty(hidSubCategoryCode.Value) && !IsFirstEdit)
                            {
                                SelectedSubClaim = hidSubCategoryCode.Value;
                            }
                            else
                            {
                                IsFirstEdit = false;
                            }
                        }

                        if (!IsAmend)
                        {
                            // The lambda reads SubClaimIndexChanged when the event fires and
                            // captures this bind's objParams and ddlSubCategory. AutoPostBack is
                            // on only when ClaimCode appears in ClaimToken.SubCategory.
                            ddlSubCode.SelectedIndexChanged += (o, args) => 
                                SubClaimIndexChanged.Invoke(o, args, objParams, ClaimCode, subCategoryCode, SelectedSubClaim, ref ddlSubCategory);
                            ddlSubCode.AutoPostBack = ClaimToken.SubCategory.Contains(ClaimCode);
                        }

                        // When the sub-category list already shows the selected value, a callback
                        // repopulates it and the result is cached in Session["ddl"]. With no
                        // callback, the list is rebound from that cache.
                        if (ddlSubCategory != null && ddlSubCategory.SelectedValue.Equals(SelectedSubClaim))
                        {
                            if (SubClaimIndexChanged != null)
                            {
                                // objParams may already hold "SubClaim" from the hidden-field
                                // branch above. In that case the entry is overwritten.
                                objParams["SubClaim"] = ddlSubCode.SelectedValue;
                                SubClaimIndexChanged?.Invoke(null, null, objParams, ClaimCode, subCategoryCode, SelectedSubClaim, ref ddlSubCategory);
                                HttpContext.Current.Session["ddl"] = ddlSubCategory.DataSource;
                            }
                            else
                            {
                                ddlSubCategory.DataSource = HttpContext.Current.Session["ddl"];
                                ddlSubCategory.DataTextField = "DESC";
                                ddlSubCategory.DataValueField = "CODE";
                                ddlSubCategory.DataBind();
                            }
                        }
                        else if (IsAmend)
                        {
                            ddlSubCategory.DataSource = HttpContext.Current.Session["ddlt"];
                            ddlSubCategory.DataTextField = "DESC";
                            ddlSubCategory.DataValueField = "CODE";
                            ddlSubCategory.DataBind();
                            ddlSubCategory.SelectedValue = SelectedSubClaim;

                            IsAmend = false;
                        }

                        // A remembered sub-claim sets the control status here, and exec2 stops the
                        // default status call at the end from running again.
                        if (ddlSubCategory != null && !string.IsNullOrEmpty(hidSubClaim.Value))
                        {
                            SetControlStatus(ClaimCode, hidSubClaim.Value, e.Item);
                            exec2 = false;
                        }
                    }

                    // After Edit, the parent/child selections are read from the row's fields, with
                    // DBNull turned into an empty string.
                    if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode) && !string.IsNullOrEmpty(ClaimToken.ParentChildField) && IsEdit)
                    {
                        string[] childFields = ClaimToken.ParentChildField.Split(',');
                        SelectedCodes = childFields
                            .Select(field => ((DataRowView) e.Item.DataItem)[field] == DBNull.Value ? string.Empty : ((DataRowView) e.Item.DataItem)[field].ToTrim())
                            .ToList();

                        IsEdit = false;
                    }
                    else if (ddlParentChild.Count > 0 && IsFirst)
                    {
                        for (int k = 0; k < ddlParentChild.Count; k++)
                        {
                            if (ddlParentChild[k] != null && !string.IsNullOrEmpty(ddlParentChild[k].SelectedValue))
                            {
                                SelectedCodes[k] = ddlParentChild[k].SelectedValue;
                            }
                        }
                        IsFirst = false;
                    }

                    // Walks parent/child pairs (i, i + 1); the last dropdown has no child.
                    // Example: three fields give pairs (0,1) and (1,2).
                    for (int i = 0; i < ddlParentChild.Count; i++)
                    {
                        if (ddlParentChild[i] == null || i >= ddlParentChild.Count - 1)
                            continue;

                        int parent = i, child = i + 1;

                        var objParams = new Dictionary<string, object> { { "EmpNo", EmpNo }, { "TransNo", TransNo } };
                        var hidParentChild = (HiddenField)Container.FindControl("hidParentChildCode");
                        // hidParentChildCode holds "code,index", e.g. "X,1" sets SelectedCodes[1]
                        // to "X".
                        if (hidParentChild != null && !string.IsNullOrEmpty(hidParentChild.Value) && !IsFirstEdit)
                        {
                            string[] codeIndex = hidParentChild.Value.Split(',');
                            SelectedCodes[codeIndex[1].ToInt()] = codeIndex[0];
                        }
                        else
                        {
                            // IsFirstEdit stays true until the last pair. Example: with three
                            // dropdowns Count - 2 is 1, so i = 0 keeps it true and i = 1 clears
                            // it, and no pair reads the hidden field on that bind.
                            IsFirstEdit = i != ddlParentChild.Count - 2;
                        }

                        // The child's category becomes the child code for the parent's selected
                        // value. The mutated list is what the callbacks receive.
                        parentCategory[child] = new CodeManager(Credential).GetChildCode(parentCategory[parent], SelectedCodes[parent]);            // Get children

                        if (!IsAmend)
                        {
                            // The overload that takes the text-box list is used only when a
                            // dropdown-text box exists at the parent's index.
                            if (txtDropDownText.Count > parent && txtDropDownText[parent] != null)
                                ddlParentChild[parent].SelectedIndexChanged += (o, args) => 
                                    ParentIndexChanged.Invoke(o, args, objParams, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild, txtDropDownText);
                            else
                                ddlParentChild[parent].SelectedIndexChanged += (o, args) => 
                                    ParentIndexChanged.Invoke(o, args, objParams, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild);

                            ddlParentChild[parent].AutoPostBack = ClaimToken.ParentChildCode.Contains(ClaimCode);
                        }

                        // When the parent already shows its saved code, a callback fills the child
                        // and the child's data is cached in Session["ddl" + child], e.g. "ddl1".
                        // With no callback, the child is rebound from that cache, or from "ddlt" +
                        // child in amend mode.
                        if (ddlParentChild[parent] != null && ddlParentChild[parent].SelectedValue.Equals(SelectedCodes[parent]))
                        {
                            if (ParentIndexChanged != null)
                            {
                                if (txtDropDownText.Count > parent && txtDropDownText[parent] != null)
                                {
                                    ParentIndexChanged.Invoke(null, null, objParams, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild, txtDropDownText);
                                }
                                else
                                {
                                    ParentIndexChanged.Invoke(null, null, objParams, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild);
                                }

                                HttpContext.Current.Session["ddl" + child] = ddlParentChild[child].DataSource;
                            }
                            else
                            {
                                string code = parentCategory[child];
                                string value = "CODE", text = "DESC";
                                ddlParentChild[child].DataTextField = text;
                                ddlParentChild[child].DataValueField = value;

                                if (IsAmend)
                                {
                                    ddlParentChild[child].DataSource = HttpContext.Current.Session["ddlt" + child];
                                    ddlParentChild[child].DataBind();
                                    ddlParentChild[child].SelectedValue = SelectedCodes[child];
                                }
                                else
                                {
                                    ddlParentChild[child].DataSource = HttpContext.Current.Session["ddl" + child];
                                    ddlParentChild[child].DataBind();
                                }
                            }
                        }
                        else if (IsAmend)
                        {
                            var code = parentCategory[child];
                            const string value = "CODE", text = "DESC";
                            ddlParentChild[child].DataTextField = text;
                            ddlParentChild[child].DataValueField = value;

                            ddlParentChild[child].DataSource = HttpContext.Current.Session["ddlt" + child];
                            ddlParentChild[child].DataBind();
                            ddlParentChild[child].SelectedValue = SelectedCodes[child];

                            // IsAmend is cleared only on the last parent/child pair, the final
                            // index processed by the loop.
                            IsAmend = (i != ddlParentChild.Count - 2);
                        }
                    }

                    // Pairs missing either their dropdown or their text box are skipped.
                    for (int index = 0; index < ddlDropDownText.Count; index++)
                    {
                        if (ddlDropDownText[index] == null || txtDropDownText[index] == null)
                            continue;

                        // A for-loop variable is shared by all lambdas created in the loop, so the
                        // copy keeps each handler on its own index.
                        var index1 = index;

                        var objParams = new Dictionary<string, object> { { "EmpNo", EmpNo }, { "TransNo", TransNo } };
                        var hidDropDownText = (HiddenField)Container.FindControl("hidDropDownCode");
                        if (hidDropDownText != null && !string.IsNullOrEmpty(hidDropDownText.Value))
                        {
                            string[] codeIndex = hidDropDownText.Value.Split(',');
                            // hidDropDownCode holds "code,index" and overwrites that position's
                            // selection.
                            SelectedIndexes[codeIndex[1].ToInt()] = codeIndex[0];
                        }

                        var ddlDropDownCode = ddlDropDownText[index];
                        // Attached to both SelectedIndexChanged and DataBound, so the paired text
                        // box is refreshed after a user change and after the list is bound.
                        // SelectedIndexes is read when each event fires.
                        ddlDropDownCode.SelectedIndexChanged += (o, args) => 
                            DropDownIndexChanged.Invoke(o, args, objParams, ClaimCode, dropDownCategory[index1], SelectedIndexes[index1], txtDropDownText[index1]);

                        ddlDropDownCode.DataBound += (o, args) => 
                            DropDownIndexChanged.Invoke(o, args, objParams, ClaimCode, dropDownCategory[index1], SelectedIndexes[index1], txtDropDownText[index1]);

                        ddlDropDownCode.AutoPostBack = ClaimToken.EnableDropDownChangeText;
                    }

                    // Add event when change 
                    if (ddlCurrency != null) ddlCurrency.Attributes.Add("onchange", "OnCurrencyChange(" + ddlCurrency.ClientID + ")");
                    // The receipt amount's onblur script is added only when a GST formula is
                    // configured and both amount boxes were found.
                    if (!string.IsNullOrEmpty(ClaimToken.GstFormula)) if(txtGST != null && txtReceiAmt != null) txtReceiAmt.Attributes.Add("onblur", "OnFocusChanged(this)");
                    // Only for the claim whose code equals GstCode exactly.
                    if (!string.IsNullOrEmpty(ClaimToken.GstField) && ClaimToken.GstCode.Equals(ClaimCode)) if (ddlString2 != null) ddlString2.Attributes.Add("onchange", "OnChanged(this)");
                    if (txtMedicalDate != null) txtMedicalDate.Attributes.Add("onclick", "SetMedicalDateEvent(" + txtMedicalDate.ClientID + ")");

                    var hidSubClaim0 = (HiddenField)Container.FindControl("hidSubClaim");
                    // Stores the sub code for the next postback, where DataGrid_Update and this
                    // handler read it.
                    if (!string.IsNullOrEmpty(subclaim)) hidSubClaim0.Value = subclaim;

                    // Defualt Group Files 
                    if (!string.IsNullOrEmpty(subclaim) & exec2) SetControlStatus(ClaimCode, subclaim, e.Item);
                }
                catch
                {
                    // ignored
                }
            }

            // Item
            else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Rows not in edit mode get delete confirmation and edit-button visibility.
                PromptDeleteButton(e);
            }

            // Sum Total
            else if (e.Item.ItemType == ListItemType.Footer)
            {
                // The template is loaded once and cached in ViewState under "dtTemplate", so later
                // footer binds on the page skip the reload.
                DataTable templateDt;
                if (ViewState["dtTemplate"] != null)
                {
                    templateDt = (DataTable)ViewState["dtTemplate"];
                }
                else
                {
                    templateDt = Template_Load(Container.Page, TemplateName);                                // Load current template  
                    ViewState.Add("dtTemplate", templateDt);
                }

                DataView dv = new DataView(TableSource);
                if (templateDt == null) return;

                templateDt.CaseSensitive = false;
                // Only the template rows marked ViewFolder = 'true' are walked, one per visible
                // field.
                DataView dvTemplate = DataUtil.TemplateDv(templateDt, "ColNumInt", "ViewFolder='true'");
                for (int i = 0; i < dvTemplate.Count; i++)
                {
                    double total = -1;
                    string field = Lorrerex.Solution.Claim.Core.Extensions.ToTrimUp(dvTemplate[i].Row["UseField"]);
                    bool isSum = (dvTemplate[i].Row["SumTotal"]).ToBoolean();

                    // total starts at -1, or 0 for NUMERIC fields. Only fields marked SumTotal
                    // print a value.
                    if (field.Trim().Contains("NUMERIC")) total = 0;

                    // Add all
                    if (isSum)
                    {
                        total = 0;
                        if (dv.Count > 0)
                        {
                            for (int j = 0; j < dv.Count; j++)
                            {
                                // Each non-empty value is rounded to two places before it is
                                // added, e.g. 10.456 and 2.001 give 10.46 + 2.00 = 12.46.
                                // CURRENCY_CODE is never added.
                                if (!string.IsNullOrEmpty(dv.Table.Rows[j][field].ToString()))
                                {
                                    // Excecute all, except SpendingCurrency
                                    if (field != "CURRENCY_CODE")
                                        total += Math.Round(Convert.ToDouble(dv.Table.Rows[j][field].ToString()), 2);
                                }
                            }
                        }
                    }

                    if (i == 0)         // Set word 'Total' to last column index
                    {
                        // For the first visible field the label goes into cell 0, which is a
                        // command column, and that field's own total is not written.
                        e.Item.Cells[0].Text = "Total";
                    }
                    else
                    {
                        int plus = ApproveCheckBox ? 3 : 2;      // Plus 3 for approve mode [CheckBox, Edit, Delete] to offset cells
                        // The field at position i is written to cell i + plus. Example: in approve
                        // mode the field at i = 2 goes to cell 5. Non-summed fields show a blank.
                        e.Item.Cells[i + plus].Text = isSum
                            ? FormatUtil.GetDoubleFormat(total.ToTrim(), "")
                            : "&nbsp;";
                    }
                }
            }
        }

        /// <summary>
        /// Call Check delegate
        /// </summary>
        private bool CheckRequiredField(ref string errorMessage)
        {
            // The delegate gets this grid and IsTravelRequest, and fills errorMessage when it
            // returns false.
            return ToCheckRequiredField.Invoke(this, ref errorMessage, IsTravelRequest);
        }
        #endregion

        /// <summary>
        /// Builds and opens a new connection from DbToken only when there is none.
        /// </summary>
        private void OpenConn()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                DbConnect = new DbUtil.DbConnect();
                DbConnect.OpenConnection(DbToken);
            }
        }
        /// <summary>
        /// Closes and disposes the connection. It runs from OnUnload, so each request releases its
        /// connection at the end of the page lifecycle.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && DbConnect != null)
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            Dispose(true);
        }

        /// <summary>
        /// Returns the header of the first template row whose UseField matches, ignoring case.
        /// Returns an empty string when the template or the field is not found.
        /// </summary>
        private string GetColHeaderText(string templateName, string columnName)
        {
            var dt = Template_Load(null, templateName);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if ((dt.Rows[i]["UseField"].ToTrim()).EqualsIngoreCase(columnName))
                        return (dt.Rows[i]["HeaderText"]).ToTrim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetColHeaderText, but returns the field's SelectCat.
        /// </summary>
        private string GetColCategory(string templateName, string columnName)
        {
            var dt = Template_Load(null, templateName);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if ((dt.Rows[i]["UseField"].ToTrim()).EqualsIngoreCase(columnName))
                        return (dt.Rows[i]["SelectCat"]).ToTrim();
                }
            }
            return string.Empty;
        }

        #region Events
        /// <summary>
        /// Returning false aborts the update, and any text put in info is shown to the user.
        /// </summary>
        public delegate bool BeforeUpdateHandler(DataView dv, int index, ref string info, DbUtil.IAdapter adp);
        public delegate bool CheckRequiredFieldDelegate(BaseClaimDataGrid grid, ref string errorMessage, bool isTravelRequest);
        public delegate void DropDownIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, TextBox txt);
        public delegate DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);
        /// <summary>
        /// The dropdown list is passed by ref so the handler can replace it. The text-box list is
        /// optional and defaults to null.
        /// </summary>
        public delegate void ParentIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, List<string> category, List<string> selected, int iParent, int iChild, ref List<DropDownList> ddl, List<TextBox> txt = null);
        public delegate void SetControlStatusDelegate(string claimCode, string subClaim, DataGridItem e);
        public delegate void SubClaimIndexChangedHandler(object sender, EventArgs e, Dictionary<string, object> prm, string claimCode, string category, string selected, ref DropDownList ddl);
        public delegate int UpdateResubmitHandler(bool isTravelRequest, string recordId, string approved, string status, DateTime creationDate);
        #endregion

        /// <summary>
        /// Uses every template UseField, hidden ones included, trimmed and upper-cased. In the
        /// "Claim" module the list is passed through ListUtil.GetClaimColumns.
        /// </summary>
        private List<string> GetDataGridColumns(BaseClaimDataGrid grid)
        {
            var list = new List<string>();

            var dt = Template_Load(Container.Page, grid.TemplateName);        // Load Template
            if (dt != null)
            {
                list.AddRange(from DataRow row in dt.Rows select row["UseField"].ToTrimUp());
            }

            if (Credential.Module.EqualsIngoreCase("Claim"))
                list = ListUtil.GetClaimColumns(list, false);

            return list;
        }

        /// <summary>
        /// Builds a quoted, comma-separated list of every row's REC_ID, e.g. ids 7 and 9 give
        /// "'7','9'" once the trailing comma is cut off. STATUS and APPLY_DATE come from the first
        /// row. The callback runs only for an actor who both submits and is rejected.
        /// </summary>
        private void UpdateResubmitRecord()
        {
            if (TableSource != null && TableSource.Rows.Count > 0)
            {
                string recordId = string.Empty;
                for (int j = 0; j < TableSource.Rows.Count; j++)
                {
                    recordId += "'" + (TableSource.Rows[j]["REC_ID"]).ToTrim() + "',";
                }
                recordId = recordId.Substring(0, recordId.Length - 1);

                string status = (TableSource.Rows[0]["STATUS"]).ToTrim();
                DateTime creationDate = (TableSource.Rows[0]["APPLY_DATE"]).ToDateTime();

                if (Actor.DoSubmit && Actor.IsRejected)
                {
                    UpdateResubmit.Invoke(IsTravelRequest, recordId, "false", status, creationDate);
                }
            }
        }

        private void SetUserControlStatus()
        {
            if (Container != null)
            {
                if (Container.FindControl("pnlHeaderUserControl") is Panel pnl2 && pnl2.HasControls())
                {
                }
            }
        }

        /// <summary>
        /// Call SetControlStatus delegate
        /// </summary>
        private void SetControlStatus(string claimCode, string subClaim, DataGridItem e)
        {
            // Forwards to ToSetControlStatus with no null check.
            ToSetControlStatus.Invoke(claimCode, subClaim, e);
        }

        // NOTE: After ItemDataBound
        private void PromptDeleteButton(DataGridItemEventArgs e)
        {
            // While a row is in edit mode, delete buttons on other rows are hidden. Every delete
            // button found asks for confirmation on the client.
            if (e.Item.Cells[1].Controls[0] is LinkButton btnDelete)
            {
                if (EditItemIndex > -1)
                {
                    if (EditItemIndex != e.Item.DataSetIndex) btnDelete.Visible = false;
                }
                btnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
            }

            // The edit button is taken from cell 0. Other rows show it only when no row is being
            // edited.
            var btnEdit = (LinkButton)e.Item.Cells[0].Controls[0];
            if (EditItemIndex != e.Item.DataSetIndex) btnEdit.Visible = EditItemIndex < 0;

            // The update button sets its class to 'wait' on the first click and returns false on
            // later clicks, so the row is posted once; it then posts back directly.
            if (btnEdit.Text == "<span class='grid_button_update'></span>")
                btnEdit.OnClientClick = "if (this.className == 'wait') { return false; }; this.className='wait'; " + Page.ClientScript.GetPostBackEventReference(btnEdit, null) + ";";
        }

        /// <summary>
        /// Shows the link only for names whose '_'-separated parts 1 and 2 equal EmpNo and
        /// ClaimCode. Example: "x_E01_150A_y" matches EmpNo "E01" and ClaimCode "150A". A name with
        /// fewer than three parts throws.
        /// </summary>
        private void CheckToSetAttachmentLink(HyperLink hpl, CheckBox chk, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string[] array = value.Split('_');
                if (array[1] == EmpNo && array[2] == ClaimCode)
                {
                    SetAttachmentLink(hpl, chk, value);
                }
            }
        }

        /// <summary>
        /// The query string is the AES-encrypted "attach=" + name and opens in a new window. The
        /// link text is the name, which DataGrid_Save stores in Session.
        /// </summary>
        private void SetAttachmentLink(HyperLink hpl, CheckBox chk, string value)
        {
            hpl.NavigateUrl = "Attach.aspx?" + Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt("attach=" + value);
            hpl.Target = "_blank";
            hpl.Text = value;
            chk.CssClass = "middle nowrap";
        }
    }
}
