using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Page = System.Web.UI.Page;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Application;
using Lorrerex.Solution.Claim.Web.Base;
using Lorrerex.Solution.Claim.Web.Controls.ClaimGrid.GridTemplate;
using ClmEditAttachFileTemplate = Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate.ClmEditAttachFileTemplate;
using ClmEditParentChildTemplate = Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate.ClmEditParentChildTemplate;
using ClmEditSmartSearchTemplate = Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate.ClmEditSmartSearchTemplate;
using ClmAutoCompleteTemplate = Lorrerex.Solution.Claim.Web.Base.Controls.ClaimGrid.GridTemplate.ClmAutoCompleteTemplate;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    /// <summary>
    /// ClaimDataGrid handles the oject creation, database handling operation for the Claim Module datagrid.
    /// </summary>
    public sealed class ClaimDataGrid : DataGrid
    {
        /// <summary>
        /// Performs UPDATE operation before record is update.
        /// </summary>
        public BeforeUpdateHandler BeforeUpdate;
        /// <summary>
        /// Performs action on the resubmission of a rejected claim.
        /// </summary>
        public UpdateResubmitHandler UpdateResubmit;
        /// <summary>
        /// Performs action when sub-category value selection changes.
        /// </summary>
        public SubClaimIndexChangedHandler SubClaimIndexChanged;
        /// <summary>
        /// Performs action when parent-child dropdownlist changes.
        /// </summary>
        public ParentIndexChangedHandler ParentIndexChanged;
        /// <summary>
        /// Performs action when dropdownlist selection changes.
        /// </summary>
        public DropDownIndexChangedHandler DropDownIndexChanged;
        /// <summary>
        /// Creates the list items for a control.
        /// </summary>
        public GetListDelegate ToGetList;
        /// <summary>
        /// Checks the required fields of the grid.
        /// </summary>
        public CheckRequiredFieldDelegate ToCheckRequiredField;
        /// <summary>
        /// Sets the availability of the controls of a grid item.
        /// </summary>
        public SetControlStatusDelegate ToSetControlStatus;
        /// <summary>
        /// Performs action when value changes.
        /// </summary>
        private event EventHandler AfterUpdate;

        #region PUBLIC PROPERTIES
        /// <summary>
        /// Gets the naming container that will host the current control when it is added to control tree.
        /// </summary>
        private Control Container
        {
            // Used by the command handlers to find the page's hidden fields (hidReason,
            // hidSubClaim and others) and the page itself, so the grid expects to sit in a naming
            // container that holds those controls.
            get { return NamingContainer; }
        }
        /// <summary>
        /// Gets or sets the actor attribute <see cref="Solution.Claim.Core.Actor"/>.
        /// </summary>
        public Actor Actor { get; set; }
        /// <summary>
        /// Database object handler.
        /// </summary>
        public IAdapter DataAdapter;
        /// <summary>
        /// Gets or sets the database token <see cref="DbUtil.DbToken"/>.
        /// </summary>
        public DbToken DbToken { get; set; }
        /// <summary>
        /// Gets or sets the database connection object <see cref="DbUtil.DbConnect"/>.
        /// </summary>
        public DbConnect DbConnect { get; set; }
        /// <summary>
        /// Gets or sets the token class of claim module. <see cref="Solution.Claim.Core.Tokens.ClaimToken"/>.
        /// </summary>
        public ClaimToken ClaimToken { get; set; }
        /// <summary>
        /// Gets or sets the sign-in token of the user.
        /// </summary>
        public SignInToken SignInToken { get; set; }
        /// <summary>
        /// Gets or sets the user's credential set.
        /// </summary>
        public CredentialToken Credential { get; set; }
        /// <summary>
        /// Gets or sets the user's employee number.
        /// </summary>
        public string EmpNo { get; set; }
        /// <summary>
        /// Gets or sets the record's transaction number.
        /// </summary>
        public string TransNo { get; set; }
        /// <summary>
        /// Gets or sets the record's claim code.
        /// </summary>
        public string ClaimCode { get; set; }
        /// <summary>
        /// Gets or sets the record's sub-category value.
        /// </summary>
        public string SubClaim { get; set; }
        /// <summary>
        /// Gets or sets the condition of a record.
        /// </summary>
        public string Condition { get; set; }
        /// <summary>
        /// Gets or sets the tablename of a record.
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Gets or sets the name of the template that defines the grid columns.
        /// </summary>
        public string TemplateName { get; set; }
        /// <summary>
        /// Gets or sets the file type whether is a Travel Request type or another module type.
        /// </summary>
        public bool IsTravelRequest { get; set; }
        /// <summary>
        /// Gets the record is readonly or not.
        /// </summary>
        private bool ReadOnly { get; set; }
        #endregion

        #region PRIVATE PROPERTIES
        /// <summary>
        /// Gets the user's authorised approval to approve record(s).
        /// </summary>
        private bool ApproveCheckBox { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the last save stopped on a failed upload.
        /// </summary>
        private bool SaveFailed { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the grid is a new record.
        /// </summary>
        private bool IsNew
        {
            // Kept in ViewState so it survives postbacks. While true, the private Initialize
            // appends a blank row again on each request, because the adapter reloads only saved
            // rows and the unsaved new row would otherwise disappear from the grid.
            get { return ViewState["ISNEW"].ToBoolean(); }
            set { ViewState["ISNEW"] = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the grid is in editing mode.
        /// </summary>
        private bool IsEdit
        {
            // Set by DataGrid_Edit and cleared by ItemDataBound once it has read the sub-category
            // or parent-child values from the edited row, so those values come from the data only
            // on the first bind after Edit is clicked.
            get { return ViewState["ISEDIT"].ToBoolean(); }
            set { ViewState["ISEDIT"] = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the grid is the first item.
        /// </summary>
        private bool IsFirst
        {
            // Set by DataGrid_NewRow. ItemDataBound clears it after capturing the first selections
            // of a new row's sub code or parent-child drop-downs, so later binds keep the captured
            // values instead of re-reading the controls.
            get { return ViewState["ISFIRST"].ToBoolean(); }
            set { ViewState["ISFIRST"] = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the grid is in editing mode.
        /// </summary>
        private bool IsFirstEdit
        {
            // While true, ItemDataBound ignores hidSubCategoryCode and hidParentChildCode, so
            // selections left in those hidden fields from an earlier row do not replace the values
            // just loaded from the row being edited.
            get { return ViewState["ISFIRSTEDIT"].ToBoolean(); }
            set { ViewState["ISFIRSTEDIT"] = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the grid has a change amendment or not.
        /// </summary>
        private bool IsAmend
        {
            // Set by DataGrid_Save when a supervisor saves without an amendment reason. On the
            // next bind ItemDataBound rebuilds the sub-category and child drop-downs from the
            // "ddlt" session sources, reselects the stored values, and then clears the flag.
            get { return ViewState["ISAMEND"].ToBoolean(); }
            set { ViewState["ISAMEND"] = value; }
        }
        /// <summary>
        /// Gets or sets the value selection of sub-category.
        /// </summary>
        private string SelectedSubClaim
        {
            // Returns an empty string when nothing is stored, so callers never receive null.
            get { return ViewState["SelectedSubClaim"] != null ? (string)ViewState["SelectedSubClaim"] : string.Empty; }
            set { ViewState["SelectedSubClaim"] = value; }
        }
        /// <summary>
        /// Gets or sets the selected codes.
        /// </summary>
        private List<string> SelectedCodes
        {
            // When nothing is stored the getter returns a new list that is not kept in ViewState.
            // For that reason ItemDataBound assigns a seeded list before it writes entries by
            // index; once a list is stored, the getter returns that same list, so index writes and
            // Clear act on the stored list.
            get { return ViewState["SelectedCodes"] != null ? (List<string>)ViewState["SelectedCodes"] : new List<string>(); }
            set { ViewState["SelectedCodes"] = value; }
        }
        /// <summary>
        /// Gets or sets the selected indexes.
        /// </summary>
        private List<string> SelectedIndexes
        {
            // Holds one entry per drop-down-with-text pair. ItemDataBound seeds it with the
            // category list when it is empty and then overwrites entries from hidDropDownCode
            // values of the form "value,index".
            get { return ViewState["SelectedIndexes"] != null ? (List<string>)ViewState["SelectedIndexes"] : new List<string>(); }
            set { ViewState["SelectedIndexes"] = value; }
        }
        /// <summary>
        /// Gets the data table bound to the grid.
        /// </summary>
        public DataTable TableSource
        {
            // Valid only after DataAdapter_Initialize has set the adapter. Every read goes through
            // DS.Tables[0], so rows added or removed here are the rows that DataAdapter.Update
            // later writes.
            get { return DataAdapter.DS.Tables[0]; }
        }
        /// <summary>
        /// UiGridView EditCommandColumn.
        /// </summary>
        private EditCommandColumn Column_Edit
        {
            // A new column is built on each read. Its button texts are CSS-styled spans, and
            // PromptDeleteButton recognises the update button by comparing against the exact
            // UpdateText string, so both places must change together.
            get
            {
                EditCommandColumn column = new EditCommandColumn { ButtonType = ButtonColumnType.LinkButton };
                column.HeaderStyle.Width = Unit.Percentage(2);
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                column.ItemStyle.Wrap = false;
                column.EditText = "<span class='grid_button_edit'></span>";
                column.UpdateText = "<span class='grid_button_update'></span>";
                column.CancelText = "<span class='grid_button_cancel'></span>";
                return column;
            }
        }
        /// <summary>
        /// UiGridView ButtonColumnType.
        /// </summary>
        private ButtonColumn Column_Delete
        {
            // The DataGrid raises DeleteCommand for this command name, which the constructor
            // routes to DataGrid_Delete.
            get
            {
                ButtonColumn column = new ButtonColumn
                {
                    Text = "<span class='grid_button_delete'></span>",
                    CommandName = "DELETE"
                };
                column.HeaderStyle.Width = Unit.Percentage(2);
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                return column;
            }
        }
        /// <summary>
        /// UiGridView TemplateColumn.
        /// </summary>
        private TemplateColumn Column_CheckBox
        {
            // Added at index 0 only when ApproveCheckBox is true. This pushes every other column
            // one cell to the right, which is why the save and footer offsets are 3 instead of 2
            // in that case.
            get
            {
                TemplateColumn column = new TemplateColumn
                {
                    HeaderText = ""
                };
                column.HeaderStyle.Width = Unit.Pixel(30);
                column.ItemTemplate = new ClmEditCheckBoxTemplateGrid("cbRow");
                column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                return column;
            }
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// ClaimDataGrid constructor.
        /// </summary>
        public ClaimDataGrid()
        {
            // Columns come only from the template, so automatic column generation is turned off.
            // The four command handlers and ItemDataBound are wired here so that every instance
            // handles its own buttons.
            AutoGenerateColumns = false;
            EditCommand += DataGrid_Edit;
            UpdateCommand += DataGrid_Update;
            CancelCommand += DataGrid_Cancel;
            DeleteCommand += DataGrid_Delete;
            ItemDataBound += DataGrid_ItemDataBound;
        }
        #endregion

        #region ADAPTER HANDLING
        /// <summary>
        /// Initializes database object for the transaction.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            // Opens a connection only when there is none. BaseHandler then receives the connection
            // and the adapter by reference, so the adapter used afterwards may be a different
            // object chosen for the token's database type.
            if (DbConnect == null || DbConnect.dbConn == null) OpenConn();
            if (DbConnect != null) new BaseHandler(Credential).SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);

            // The select command lists every template field plus the table's primary columns, and
            // is filtered by Condition, ApproveCheckBox and SubClaim, so those properties must be
            // set before this runs.
            TransManager tm = new TransManager(Credential, ClaimToken);
            TableInfo tableInfo = new TableInfo
            {
                TableName = TableName,
                Columns = GetDataGridColumns(this).ToArray(),
                PrimaryColumns = tm.GetPrimaryColumns(TableName).ToArray(),
            };
            DataAdapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, TableName, Condition, null, ApproveCheckBox, SubClaim), tableInfo);
        }
        #endregion

        #region DATAGRID CONTROLS HANDLING
        /// <summary>
        /// Controls the creation of new record for datagrid.
        /// </summary>
        private void DataGrid_AddRow(bool isAdding)
        {
            // Appends one row to the bound table. With copying enabled, at least one existing row
            // and isAdding true, the new row starts as a copy of the last row. For example, with
            // two rows it copies the row at index 1. The keys, status, amounts, dates and audit
            // fields are then nulled so the copy is saved as a new record. Otherwise an empty row
            // is added; Initialize passes false so that re-adding on a postback never copies.
            DataRow dr;
            DataTable dt = TableSource;
            if (dt.Rows.Count > 0 && ClaimToken.EnableCopyClaimRow & isAdding)
            {
                dr = dt.Rows[dt.Rows.Count - 1];
                DataRow drNew = dt.NewRow();
                drNew.ItemArray = dr.ItemArray.ToArray();
                drNew["TRANS_NO"] = DBNull.Value;
                drNew["REC_ID"] = DBNull.Value;
                drNew["STATUS"] = DBNull.Value;
                drNew["CLAIM_AMOUNT"] = DBNull.Value;
                drNew["EMPLOYER_AMOUNT"] = DBNull.Value;
                drNew["APPLY_DATE"] = DBNull.Value;
                drNew["ENTERED_BY"] = DBNull.Value;
                drNew["AMENDED_BY"] = DBNull.Value;
                drNew["SUBMITTED_DATETIME"] = DBNull.Value;
                drNew["SUBMITTED_BY"] = DBNull.Value;
                drNew["MODIFIED_DATETIME"] = DBNull.Value;
                drNew["MODIFIED_BY"] = DBNull.Value;
                dt.Rows.Add(drNew);
            }
            else
            {
                dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Performs actions to a new datagrid object.
        /// </summary>
        public void DataGrid_NewRow()
        {
            // A MaxRecord of zero or less means no limit. For example, with MaxRecord 5 and five
            // rows already bound, the user is prompted and no edit row opens; with four rows, a
            // fifth is added and opened for editing.
            if (ClaimToken.MaxRecord > 0 && TableSource.Rows.Count >= ClaimToken.MaxRecord)
            {
                EditItemIndex = -1;
                MsgBox.Prompt(Page, "Exceeded max record per transaction. (" + ClaimToken.MaxRecord + ")");
            }
            else
            {
                DataGrid_AddRow(true);
                // The new row is the last row, so its index becomes the edit index. The flags are
                // reset so the next ItemDataBound treats the row as a fresh entry and captures its
                // first selections.
                EditItemIndex = TableSource.Rows.Count - 1;
                IsNew = true;
                IsEdit = false;
                IsFirst = true;
                IsAmend = false;
                SelectedSubClaim = string.Empty;
                // Clears the stored selection lists so that ItemDataBound, finding them empty,
                // seeds them again for the new row.
                SelectedCodes.Clear();
                SelectedIndexes.Clear();
                // For one specific client value and the TRANS claim code, the new row's CURRENCY8
                // cell is pre-filled with the employee's mileage before the grid is bound.
                if (ClaimToken.Client == "Valrobex")
                {
                    if (ClaimCode.ToUpper() == "TRANS")
                    {
                        ClmMileageParam prm = new ClmMileageParam { Field = ClmMileageParam.Fields.ALL, Query = { EmpNo = EmpNo } };
                        TableSource.Rows[EditItemIndex]["CURRENCY8"] = new ClmMileageHandler(Credential).GetEntity(prm).Mileage;
                    }
                }
                // The connection held by the adapter is released once the new row has been bound.
                BindData();
                DataAdapter.Dispose();
            }
        }
        /// <summary>
        /// Performs actions to load a datagrid object.
        /// </summary>
        private void DataGrid_Load(ClaimDataGrid grid, GetListDelegate getList)
        {
            // Builds one TemplateColumn per template row whose ViewFolder is true, in template
            // order. The field type selects the item and edit templates; every type other than
            // DropDown first receives a plain ClmItemTemplate, which some cases then replace.
            ClaimCode = ClaimCode.Trim();
            DataTable dt = Template_Load(Container.Page, grid.TemplateName);
            // With no template table, the grid keeps only the checkbox, edit and delete columns.
            if (dt == null) return;
            foreach (DataRow dr in dt.Rows)
            {
                #region PARAMETERS DEFINITION
                int width = dr["Width"].ToInt();
                int length = dr["Length"].ToInt();
                string align = dr["Align"].ToTrim();
                string headerText = dr["HeaderText"].ToTrim();
                string useField = dr["UseField"].ToTrim();
                string fieldType = dr["FieldType"].ToTrim();
                string selectCat = dr["SelectCat"].ToTrim();
                string expression = dr["Expression"].ToTrim();
                string defaultValue = dr["DefaultValue"].ToTrim();
                bool viewFolder = dr["ViewFolder"].ToBoolean();
                bool editForm = dr["EditForm"].ToBoolean();
                bool required = dr["Required"].ToBoolean();
                #endregion
                #region VALROBEX SPECIFIC PARAMETER MODIFICATION
                // For one specific client value, the HOSPITAL claim code and two specific user
                // ids, four currency fields are turned into text fields, which falls through to
                // the default edit template. DataGrid_Save applies the same change so that it
                // reads those cells as text boxes.
                if (ClaimToken.Client == "Valrobex")
                {
                    if (ClaimCode.ToUpper() == "HOSPITAL" && (Credential.UserId == "HR01" || Credential.UserId == "HR02"))
                    {
                        string[] fields = new[] { "CURRENCY7", "CURRENCY4", "CURRENCY5", "CURRENCY6" };
                        if (fields.Contains(useField)) fieldType = "Textbox";
                    }
                }
                #endregion
                // Hidden fields get no column here. GetDataGridColumns still selects them from the
                // database, and DataGrid_Save skips them in the same way so that cell indexes stay
                // aligned.
                if (!viewFolder) continue;

                TemplateColumn column = new TemplateColumn { HeaderText = headerText };
                // The red asterisk becomes part of the header text. ItemDataBound strips it before
                // matching header text to find controls.
                if (required && !grid.ReadOnly) column.HeaderText += "<font color='red'>*</font>";
                if (!fieldType.Equals("DropDown"))
                {
                    column.ItemTemplate = new ClmItemTemplate(useField, fieldType, align, ClaimToken.ExgRateDecimalPoint);
                }
                // Each list lookup receives the employee and transaction numbers as parameters.
                Dictionary<string, object> objParam = new Dictionary<string, object>
                {
                    { "EmpNo", EmpNo }, { "TransNo", TransNo }
                };
                object[] assign = null;
                // An expression of the form "A.B" is split at the dot, and both parts are passed
                // with EmpNo to GetExpressionTable. The expression and its table are handed to the
                // drop-down, parent-child and smart-search edit templates. An expression with no
                // dot leaves assign null.
                if (!string.IsNullOrEmpty(expression))
                {
                    string[] Expr = expression.Split('.');
                    if (Expr.Length > 1)
                    {
                        var dataSource = new BaseHandler(Credential).GetExpressionTable(Expr[0].Trim(), Expr[1].Trim(), EmpNo);
                        assign = new object[] { expression, dataSource };
                    }
                }
                #region FIELDTYPE DEFINITION
                switch (fieldType)
                {
                    case "ReadOnly":
                        column.EditItemTemplate = new ClmEditReadOnlyTemplate(useField, "", 0);
                        break;
                    case "Time":
                        column.ItemTemplate = new ClmItemTimeTemplate(useField, 40, editForm, defaultValue);
                        column.EditItemTemplate = new ClmEditTimeTemplate(useField, 40, editForm, defaultValue);
                        break;
                    case "SelectAttachFileForm":
                        column.ItemTemplate = new ClmItemAttachFileTemplate(useField);
                        column.EditItemTemplate = new ClmEditAttachFileTemplate(useField);
                        break;
                    #region DATE
                    case "Date":
                        if (ClaimToken.DisableClaimFutureDate)
                        {
                            // When future dates are disabled, only MEDICAL_DATE gets true as the
                            // last template argument; every other date field gets false, the same
                            // as when the setting is off.
                            column.EditItemTemplate = useField.Equals("MEDICAL_DATE") ? new ClmEditDateTemplate(useField, defaultValue, false, ClaimToken.EnableShowToday, true)
                                : new ClmEditDateTemplate(useField, defaultValue, false, ClaimToken.EnableShowToday, false);
                        }
                        else
                        {
                            column.EditItemTemplate = new ClmEditDateTemplate(useField, defaultValue, false, ClaimToken.EnableShowToday, false);
                        }
                        break;
                    case "Auto_Post_Date":
                        // Differs from Date only in passing true as the third argument.
                        column.EditItemTemplate = new ClmEditDateTemplate(useField, defaultValue, true, ClaimToken.EnableShowToday, false);
                        break;
                    #endregion
                    case "DropDown":
                        // The list delegate is called twice, once for the display template and
                        // once for the edit template, so each template gets its own DataView.
                        column.ItemTemplate = new ClmItemTemplate(useField, fieldType, align, ClaimToken.ExgRateDecimalPoint, getList.Invoke(selectCat, ClaimCode, objParam));
                        column.EditItemTemplate = new ClmEditDropDownTemplate(useField,
                             getList.Invoke(selectCat, ClaimCode, objParam), false, editForm, defaultValue, SignInToken.DdlCodeLayout, assign);
                        break;
                    #region PARENT-CHILD
                    case "ParentChild":
                        // selectCat must hold at least four ';'-separated parts, because parts 0
                        // to 3 are passed as the four category arguments to both parent-child
                        // templates. For example, "A;B;C;D" supplies A, B, C and D.
                        string[] CatList = selectCat.Split(';');
                        IDropDownListManager manager = (IDropDownListManager)new DropDownListManager(Credential, ClaimToken).LoadDll(ClaimToken, null, "Lorrerex.Solution.Claim.Business");

                        column.ItemTemplate = new ClmItemParentChildTemplate(manager, EmpNo, useField, fieldType, align, ClaimToken.ExgRateDecimalPoint, CatList[0], CatList[1], CatList[2], CatList[3]);
                        column.EditItemTemplate = new ClmEditParentChildTemplate(manager, EmpNo, useField, editForm, CatList[0], CatList[1], CatList[2], CatList[3], defaultValue, SignInToken.DdlCodeLayout, assign);
                        break;
                    #endregion
                    case "SmartSearch":
                        BaseHandler bh = new BaseHandler(Credential);
                        // The display list is the default view of the table that BaseHandler opens
                        // for selectCat, while the edit template receives the category name and
                        // looks values up on its own.
                        column.ItemTemplate = new ClmItemTemplate(useField, fieldType, align, ClaimToken.ExgRateDecimalPoint, bh.Open(selectCat, null, null).DefaultView);
                        column.EditItemTemplate = new ClmEditSmartSearchTemplate(useField, width, selectCat, defaultValue, ClaimToken.CustomKey, assign);
                        break;
                    case "CheckBox":
                        column.ItemTemplate = new ClmItemTemplate(useField, fieldType, align, ClaimToken.ExgRateDecimalPoint, getList.Invoke(selectCat, ClaimCode, objParam));
                        column.EditItemTemplate = new ClmEditCheckBoxTemplate(useField, defaultValue);
                        break;
                    #region EXTENDED TEMPLATE
                    #region DOLLAR
                    case "Dollar":
                        // Money fields use 2 decimals. A field named EXCHANGE_RATE, or one whose
                        // header contains "EXCHANGE RATE", uses the configured exchange-rate
                        // precision instead.
                        int exgRateDecimalPoint = 2;
                        if (useField.ToUpper().Equals("EXCHANGE_RATE") || headerText.ToUpper().Contains("EXCHANGE RATE"))
                            exgRateDecimalPoint = ClaimToken.ExgRateDecimalPoint;
                        column.EditItemTemplate = new ClmEditDollarTemplate(useField, width, editForm, exgRateDecimalPoint,
                            defaultValue);
                        break;
                    #endregion
                    case "Calculate":
                        // Calculated cells always pass false for the edit-form flag, whatever the
                        // template row says.
                        column.EditItemTemplate = new ClmEditTemplate(useField, width, length, false, defaultValue, false, false);
                        break;
                    #region NUMERIC
                    case "Numeric":
                        // Numeric fields pass true for the numeric flag along with the
                        // exchange-rate precision.
                        column.EditItemTemplate = new ClmEditTemplate(useField, width, length, editForm, defaultValue, false, true, ClaimToken.ExgRateDecimalPoint);
                        break;
                    #endregion
                    case "AutoComplete":
                        column.ItemTemplate = new ClmItemTemplate(useField, fieldType, align, ClaimToken.ExgRateDecimalPoint,
                            getList.Invoke(selectCat, ClaimCode, objParam));
                        // The auto-complete edit template gets its own list call and is given the
                        // page, 1, "DESC" and "CODE" as arguments.
                        column.EditItemTemplate = new ClmAutoCompleteTemplate(Container.Page, useField,
                            getList.Invoke(selectCat, ClaimCode, objParam), 1, "DESC", "CODE");
                        break;
                    #region AUTORUNNINGNUMBER
                    case "AutoRunningNumber":
                        // The number given to the template is the index of this field's row in the
                        // template table, not the index of a data row. Data rows are renumbered in
                        // DataGrid_Delete.
                        int recNum = dt.Rows.IndexOf(dr);
                        column.EditItemTemplate = new ClmEditReadOnlyTemplate(useField, "AutoRN", recNum);
                        break;
                    #endregion
                    #endregion
                    default:
                        // Any other field type, including Textbox, gets a plain editable text
                        // template.
                        column.EditItemTemplate = new ClmEditTemplate(useField, width, length, editForm, defaultValue, false, false);
                        break;
                }
                #endregion
                #region FIELD ALIGNMENT
                // Alignment values other than Left, Center and Right leave the default alignment.
                column.ItemStyle.Width = width;
                switch (align)
                {
                    case "Left":
                        column.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                        break;
                    case "Center":
                        column.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "Right":
                        column.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
                        break;
                }
                #endregion
                // Template columns are appended after the checkbox, edit and delete columns that
                // Initialize has already added. The k-th visible field (counting from 0) therefore
                // sits in cell k+2, or k+3 when the checkbox column is present.
                grid.Columns.Add(column);
            }
        }
        /// <summary>
        /// Performs actions to save datagrid objects.
        /// </summary>
        public void DataGrid_Save(ClaimDataGrid grid, DataGridItem item)
        {
            // Copies the edit row's control values into the DataView row at item.DataSetIndex, one
            // visible template field at a time. It returns early with SaveFailed set when an
            // attachment upload fails.
            DataTable dt = Template_Load(Container.Page, grid.TemplateName);
            DataView dv = grid.TableSource.DefaultView;
            int gapBetweenRows = 0;
            SaveFailed = false;
            // Skips the edit and delete cells, plus the checkbox cell when present. For example,
            // without the checkbox the third visible field (counter 2) is read from cell 4.
            int gap = ApproveCheckBox ? 3 : 2;

            #region GET DATAGRID CONTROLS
            foreach (DataRow dr in dt.Rows)
            {
                string useField = dr["UseField"].ToTrim();

                #region VALROBEX SPECIFIC PARAMETER MODIFICATION
                // Repeats the field-type override made in DataGrid_Load so that each cell is cast
                // to the control type that was actually built for it.
                if (ClaimToken.Client == "Valrobex")
                {
                    if (ClaimCode.ToUpper() == "HOSPITAL" && (Credential.UserId == "HR01" || Credential.UserId == "HR02"))
                    {
                        string[] fields = new[] { "CURRENCY7", "CURRENCY4", "CURRENCY5", "CURRENCY6" };
                        if (fields.Contains(useField)) dr["FieldType"] = "Textbox";
                    }
                }
                #endregion
                TemplateColumn column = new TemplateColumn();
                // This skips rows that are not ViewFolder, as DataGrid_Load builds columns only
                // for ViewFolder rows, so the cell index stays aligned.
                if (!dr["ViewFolder"].ToBoolean()) continue;

                object value = new object();
                // Controls[0] is the first control the edit template placed in the cell. The
                // counter advances before the switch, so a ReadOnly field still consumes its cell.
                Control control = item.Cells[gapBetweenRows + gap].Controls[0];
                gapBetweenRows++;

                #region SET CONTROL VALUES
                switch (dr["FieldType"].ToString())
                {
                    case "ReadOnly":
                        // Read-only fields are never written back; the row keeps its bound value.
                        continue;
                    case "Date":
                        // Text that does not convert to a date (converts to DateTime.MinValue)
                        // becomes null, and is stored below as DBNull.
                        value = ((UiDatePicker)control).Text;
                        value = value.ToDateTime() != DateTime.MinValue ? value : null;
                        break;
                    case "Auto_Post_Date":
                        // The date is read from the picker as for Date.
                        column.EditItemTemplate = new ClmEditDateTemplate(useField, "0", false, ClaimToken.EnableShowToday, false);
                        value = ((UiDatePicker)control).Text;
                        value = value.ToDateTime() != DateTime.MinValue ? value : null;
                        break;
                    case "DropDown":
                        // Stores the selected item's value, not its display text.
                        value = ((DropDownList)control).SelectedItem.Value;
                        break;
                    case "CheckBox":
                        // A boolean is never empty as text, so an unchecked box is stored as false
                        // rather than DBNull.
                        value = ((CheckBox)control).Checked;
                        break;
                    case "Dollar":
                        value = ((CustomTextBox)control).Text;
                        // The text "NaN", in any letter case, becomes 0. Every money field except
                        // EXCHANGE_RATE is rounded to 2 decimals, so "12.3456" is stored as 12.35,
                        // while the exchange rate keeps its text as entered.
                        if (value.ToString().EqualsIngoreCase("NaN")) value = 0;
                        if (!useField.EqualsIngoreCase("EXCHANGE_RATE")) value = Math.Round(value.ToDouble(), 2);
                        break;
                    case "Numeric":
                        value = ((CustomTextBox)control).Text;
                        // Numeric text is stored as a double, so a converted zero is written as 0,
                        // not DBNull.
                        value = value.ToDouble();
                        break;
                    case "Time":
                        string timeValue = ((CustomTextBox)control).Text;
                        // A time box left at just ":" counts as no time and is stored as DBNull.
                        value = timeValue.Trim().Equals(":") ? string.Empty : timeValue;
                        break;
                    case "SelectAttachFileForm":
                        // The attachment cell holds the upload at index 0, the link at index 1 and
                        // the remove checkbox at index 2. A newly posted file takes priority, then
                        // the name remembered in the session, then the stored row value.
                        FileUpload fileUpload = (FileUpload)control;
                        HyperLink fileLink = (HyperLink)fileUpload.Parent.Controls[1];
                        CheckBox removeCheckBox = (CheckBox)fileUpload.Parent.Controls[2];
                        if (!string.IsNullOrEmpty(fileUpload.PostedFile?.FileName)) // Post a new file
                        {
                            // On a failed save the method stops at once. Fields after this one are
                            // not copied, no audit is written, and DataGrid_Update stops because
                            // SaveFailed is true.
                            ResultItem result = WebUtil.SaveFile(fileUpload, SignInToken, ClaimToken, EmpNo, ClaimCode, false);
                            if (result.Status == -1)
                            {
                                MsgBox.Prompt(Page, result.Message);
                                SaveFailed = true;
                                return;
                            }

                            value = result.Message;
                            SetAttachmentLink(fileLink, removeCheckBox, value.ToTrim());
                            // The session key is the field name, the row's data-set index and
                            // TransNo run together. For example, field ATTACH on row 2 of
                            // transaction T1 uses "ATTACH2T1". It keeps the saved file name across
                            // postbacks until the row is saved or deleted.
                            HttpContext.Current.Session[useField.ToTrim() + item.DataSetIndex + TransNo] = fileLink.Text;
                        }
                        else if (HttpContext.Current.Session[useField.ToTrim() + item.DataSetIndex + TransNo] != null) // Set session value as current value after page load
                        {
                            value = HttpContext.Current.Session[useField.ToTrim() + item.DataSetIndex + TransNo];
                            CheckToSetAttachmentLink(fileLink, removeCheckBox, value.ToTrim());
                        }
                        else if (!string.IsNullOrEmpty(useField.ToTrim()))// Get data table value
                        {
                            value = dv[item.DataSetIndex].Row[useField.ToTrim()].ToTrim();
                            CheckToSetAttachmentLink(fileLink, removeCheckBox, value.ToTrim());
                        }
                        else
                        {
                            value = DBNull.Value;
                        }

                        // Ticking remove overrides every source above: the remembered name is
                        // dropped and the field is cleared.
                        if (removeCheckBox.Checked) // If attachment need to be remove
                        {
                            if (HttpContext.Current.Session[useField.ToTrim() + item.DataSetIndex + TransNo] != null)
                            {
                                HttpContext.Current.Session.Remove(useField.ToTrim() + item.DataSetIndex + TransNo);
                            }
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
                        HiddenField hidParentChild = (HiddenField)control;
                        // The parent-child cell starts with a hidden field, and its drop-down is
                        // the next control in the same parent.
                        DropDownList ddlParent = (DropDownList)hidParentChild.Parent.Controls[1];
                        value = ddlParent.SelectedItem.Value;
                        break;
                    default:
                        value = ((TextBox)control).Text.Trim();
                        break;
                }
                #endregion

                // Null and empty-text values are stored as DBNull so empty inputs clear the
                // database column.
                dv[item.DataSetIndex].Row[useField] = value == null || string.IsNullOrEmpty(value.ToString()) ? DBNull.Value : value;
            }
            #endregion

            bool skipAudit = false;
            // A supervisor saving with no amendment reason sets IsAmend and skips the update
            // audit. DataGrid_Update then asks for the reason before anything is written.
            if (Actor.IsSup)
            {
                HiddenField hidDeleteReason = (HiddenField)Container.FindControl("hidReason");
                if (hidDeleteReason != null && string.IsNullOrEmpty(hidDeleteReason.Value.Trim()))
                {
                    IsAmend = true;
                    skipAudit = true;
                }
            }

            if (!skipAudit)
            {
                #region AUDIT TRAIL
                // The audit gets the current table, a freshly loaded template and the row index,
                // so it runs after the row has been filled from the controls.
                DataTable dtBeforeEdit = Template_Load(Container.Page, TemplateName);
                // The audit is told TableName, as the delete audit is.
                new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, dtBeforeEdit, Actor.Role, TableName, item.DataSetIndex);
                #endregion
            }
            if (Container != null)
            {
                Panel pnlHeaderException = (Panel)Container.FindControl("pnlHeaderUserControl");
                if (pnlHeaderException != null && pnlHeaderException.HasControls())
                {
                }
            }
        }
        #endregion

        #region DATAGRID HANDLING
        /// <summary>
        /// Performs actions when EDIT button is clicked in the grid.
        /// </summary>
        private void DataGrid_Edit(object sender, DataGridCommandEventArgs e)
        {
            // The flags make the next ItemDataBound load the sub-category and parent-child
            // selections from this row, and make it ignore leftover hidden-field values during the
            // first bind.
            IsEdit = true;
            IsFirstEdit = true;
            IsAmend = false;
            EditItemIndex = e.Item.DataSetIndex;

            BindData();
        }
        /// <summary>
        /// Performs actions when UPDATE button is clicked in the grid.
        /// </summary>
        private void DataGrid_Update(object sender, DataGridCommandEventArgs e)
        {
            // The controls are copied into the row first, so every later check sees the user's
            // values. A failed upload ends the update with the grid still in edit mode.
            DataGrid_Save(this, e.Item);
            if (SaveFailed) return;

            string info = string.Empty;
            string errorMsg = string.Empty;
            // Required fields are checked by the caller-supplied delegate, which also builds the
            // message shown to the user.
            if (!CheckRequiredField(ref errorMsg))
            {
                MsgBox.Prompt(Page, errorMsg);
                // On a failed check the row stays in edit mode. With row copying enabled, control
                // status is reapplied for the selected sub category, and every field that the
                // group table lists under a different sub claim is emptied. For example, with sub
                // claim A selected, text boxes listed for B are blanked and drop-downs listed for
                // B are deselected.
                if (ClaimToken.EnableCopyClaimRow)
                {
                    DropDownList ddlSubCategory = (DropDownList)e.Item.FindControl("SUBCODE");
                    if (ddlSubCategory != null && !string.IsNullOrEmpty(ddlSubCategory.SelectedValue))
                    {
                        SetControlStatus(ClaimCode, ddlSubCategory.SelectedValue, e.Item);
                        DataTable dtGroup = new GroupFieldManager(Credential).GetGroupField(ClaimCode);
                        DataRow[] row = dtGroup.Select("SUB_CLAIM<>'" + ddlSubCategory.SelectedValue + "'");
                        if (row.Length != 0)
                        {
                            foreach (DataRow dr in row)
                            {
                                string field = dr["FIELD"].ToTrim();
                                WebControl control = (WebControl)e.Item.FindControl(field);
                                switch (control)
                                {
                                    case TextBox _:
                                        ((TextBox)control).Text = "";
                                        break;
                                    case DropDownList _:
                                        ((DropDownList)control).SelectedIndex = -1;
                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without row copying, control status follows the sub claim kept in
                    // hidSubClaim, if any.
                    HiddenField hidSubCode = (HiddenField)Container.FindControl("hidSubClaim");
                    if (hidSubCode != null && !string.IsNullOrEmpty(hidSubCode.Value))
                        SetControlStatus(ClaimCode, hidSubCode.Value, e.Item);
                }
                return;
            }
            if (BeforeUpdate != null)
            {
                // A reason already entered by the user is copied into the row before BeforeUpdate
                // sees it.
                HiddenField hidDeleteReason = (HiddenField)Container.FindControl("hidReason");
                if (hidDeleteReason != null && !string.IsNullOrEmpty(hidDeleteReason.Value))
                    TableSource.DefaultView[e.Item.DataSetIndex].Row["REASON_AMENDMENT"] = hidDeleteReason.Value.Trim();

                // BeforeUpdate runs before the amendment check, and its result is used only after
                // that check.
                bool saveIsSuccess = BeforeUpdate.Invoke(TableSource.DefaultView, e.Item.DataSetIndex, ref info, DataAdapter);
                // An amendment reason is required for a supervisor edit unless "sup" appears in
                // the comma-separated DisableAmendment list, for an entry edit of a row entered by
                // another employee, or for an admin edit unless "hr" is in the list; in every case
                // hidReason must exist.
                if ((Actor.IsSupEdit
                    && !ClaimToken.DisableAmendment.Split(',').Contains("sup")
                    || (Actor.IsEntryEdit && TableSource.Rows[e.Item.DataSetIndex]["ENTERED_BY"].ToTrim() != Credential.EmpNo)
                    || (Actor.IsAdminEdit && !ClaimToken.DisableAmendment.Split(',').Contains("hr"))) && hidDeleteReason != null)
                {
                    // With no reason yet, the reason box is cleared and a startup script calls
                    // PromptReasonForAmendment. The method returns before anything is written to
                    // the database.
                    if (string.IsNullOrEmpty(hidDeleteReason.Value))
                    {
                        TextBox txtReason = (TextBox)Container.FindControl("txtReason");
                        if (txtReason != null && !string.IsNullOrEmpty(txtReason.Text)) txtReason.Text = "";

                        Container.Page.ClientScript.RegisterStartupScript(typeof(ClaimApprove), "PromptReason",
                            "<script>PromptReasonForAmendment();</script>");
                        return;
                    }
                    // A reason is used for one save only; it is cleared once it has been accepted.
                    hidDeleteReason.Value = "";
                }
                if (!saveIsSuccess)
                {
                    if (!string.IsNullOrEmpty(info)) MsgBox.Prompt(Page, info);
                    return;
                }
                // Any row whose TRANS_NO is still empty after BeforeUpdate is dropped and not
                // saved. The rows are collected first because a DataRowCollection cannot be
                // changed while it is being enumerated.
                List<DataRow> rows = new List<DataRow>();
                foreach (DataRow dr in TableSource.Rows)
                {
                    if (string.IsNullOrEmpty(dr["TRANS_NO"].ToTrim()))
                    {
                        rows.Add(dr);
                    }
                }
                foreach (DataRow r in rows)
                {
                    TableSource.Rows.Remove(r);
                }
            }

            // Writes every pending change in the dataset, including rows deleted earlier, through
            // the adapter.
            DataAdapter.Update(DataAdapter.DS);

            // The grid leaves edit mode before resubmission runs and before AfterUpdate handlers
            // see the grid.
            EditItemIndex = -1;
            UpdateResubmitRecord();
            if (AfterUpdate != null) AfterUpdate(this, e);
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            // The connection is released here, and the adapter a few lines below, once the rebind
            // has been done.
            if (DbConnect.dbConn != null) DbConnect.Dispose();
            if (!string.IsNullOrEmpty(info)) MsgBox.Prompt(Page, info);
            // The shared alert message is shown once and then cleared so that the next request
            // does not repeat it.
            if (!string.IsNullOrEmpty(Variable.AlertMessage))
            {
                MsgBox.Prompt(Page, Variable.AlertMessage);
                Variable.AlertMessage = null;
            }
            DataAdapter.Dispose();

            //Reset
            HiddenField hidSubCategoryCode = (HiddenField)Container.FindControl("hidSubCategoryCode");
            // Clears the sub-category code so that the next edit starts without a leftover
            // selection.
            hidSubCategoryCode.Value = "";
        }
        /// <summary>
        /// Performs actions when CANCEL button is clicked in the grid.
        /// </summary>
        private void DataGrid_Cancel(object sender, DataGridCommandEventArgs e)
        {
            // A row with no TRANS_NO has never been saved, so cancelling discards it. A saved row
            // only leaves edit mode, and any values DataGrid_Save did not copy are never stored.
            if (TableSource != null && TableSource.Rows.Count > 0)
            {
                if (string.IsNullOrEmpty(TableSource.Rows[e.Item.DataSetIndex]["TRANS_NO"].ToString()))
                    TableSource.Rows.RemoveAt(e.Item.DataSetIndex);
            }
            // A pending amendment reason is cleared so that it cannot be applied to a later save.
            HiddenField hidDeleteReason = (HiddenField)Container.FindControl("hidReason");
            if (hidDeleteReason != null && !string.IsNullOrEmpty(hidDeleteReason.Value)) hidDeleteReason.Value = "";
            EditItemIndex = -1;
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }
        /// <summary>
        /// Performs actions when DELETE button is clicked in the grid.
        /// </summary>
        private void DataGrid_Delete(object sender, DataGridCommandEventArgs e)
        {
            // Blocks deleting the only remaining row once it has a STATUS. For example, a single
            // row with a status is kept and the user is told why, while a single row with an empty
            // status can be deleted.
            if (TableSource != null && TableSource.Rows.Count < 2 &&
                !string.IsNullOrEmpty(TableSource.Rows[0]["STATUS"].ToTrim()))
            {
                MsgBox.Prompt(Page, "Transaction requires at least one record.");
                return;
            }


            // The delete is audited before the row is removed, so the audit still sees the row's
            // values at that index.
            DataTable dtBeforeEdit = Template_Load(Container.Page, TemplateName);
            new BaseHandler(Credential).AuditForDelete(SignInToken, TableSource, dtBeforeEdit, Actor.Role, TableName,
                e.Item.DataSetIndex, true);

            DataView dv = TableSource.DefaultView;
            // Deleting through the DataView marks the row deleted, so it leaves the view at once
            // and the adapter update below removes it from the database.
            dv.Delete(e.Item.DataSetIndex);

            // Every AutoRunningNumber field is renumbered from 1 over the remaining view rows. For
            // example, deleting the second of three rows leaves numbers 1 and 2.
            List<string> autoRunningNumberField = dtBeforeEdit.Rows.Cast<DataRow>().Where(row => row["FieldType"].ToString().EqualsIngoreCase("AutoRunningNumber")).Select(row => row["UseField"].ToString()).ToList();

            if (autoRunningNumberField.Count > 0)
            {
                foreach (string field in autoRunningNumberField)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        dv[i][field] = i + 1;
                    }
                }
            }

            //Remove session after item deleted from the grid
            foreach (DataRow dr in dtBeforeEdit.Rows)
            {
                switch (dr["FieldType"].ToString())
                {
                    case "SelectAttachFileForm":
                        // Attachment session keys use the row index. The deleted row's key is
                        // removed, and the keys of later rows move down one index with their rows.
                        if (HttpContext.Current.Session[dr["UseField"].ToTrim() + e.Item.DataSetIndex + TransNo] !=
                            null)
                        {
                            HttpContext.Current.Session.Remove(dr["UseField"].ToTrim() + e.Item.DataSetIndex +
                                                                TransNo);
                        }
                        // After the delete, dv.Count equals the old index of the last row, so the
                        // loop runs up to and including it. For example, deleting row 0 of three
                        // moves key 1 to key 0 and key 2 to key 1, then removes key 2.
                        for (int k = e.Item.DataSetIndex + 1; k <= dv.Count; k++)
                        {
                            string attachKey = dr["UseField"].ToTrim() + k + TransNo;
                            HttpContext.Current.Session[dr["UseField"].ToTrim() + (k - 1) + TransNo] = HttpContext.Current.Session[attachKey];
                            HttpContext.Current.Session.Remove(attachKey);
                        }

                        break;
                }
            }


            // Saves the delete and the renumbering in a single adapter update.
            DataAdapter.Update(DataAdapter.DS);

            EditItemIndex = -1;
            IsNew = false;
            IsEdit = false;
            IsFirstEdit = false;
            BindData();
            DataAdapter.Dispose();
        }
        /// <summary>
        /// Performs actions on pre-processing  to an item in the grid.
        /// Auto-generation of data at a cell of a specific column and records.
        /// </summary>
        private void DataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // For the edit row this finds specific controls by matching column header text against
            // the template header text of known fields, attaches client scripts and server change
            // handlers, and rebuilds dependent drop-downs. Other item types only get button setup,
            // or the totals in the footer.
            ClaimCode = ClaimCode.Trim();
            // Only the edit row gets the dynamic wiring below. Plain and alternating items only get
            // the delete and update button setup.
            if (e.Item.ItemType == ListItemType.EditItem)
            {
                if (e.Item == null) return;
                // Button visibility and the confirm dialog are set before the wiring, so they
                // apply even if the wiring below throws.
                PromptDeleteButton(e);
                try
                {
                    #region PARAMETERS DEFINITION
                    // Stays true until control status has been applied from the sub code or
                    // hidSubClaim, so the final step does not apply it a second time.
                    bool status = true;
                    DropDownList ddlTaxCode = null;
                    DropDownList ddlSubCode = null;
                    DropDownList ddlCurrencyCode = null;
                    DropDownList ddlSPORTSCode = null;
                    DropDownList ddlCostCentre = null;
                    TextBox txtFormula = null;
                    TextBox txtGSTAmount = null;
                    UiDatePicker udpMedicalDate = null;
                    string employerCategory = string.Empty;

                    // Each name is the upper-cased template header of a known field. A field
                    // missing from the template yields an empty string, and since empty headers
                    // are skipped in the scan, that control is never found.
                    string subCode = GetColHeaderText(TemplateName, "SUBCODE").ToUpper();
                    string currencyCode = GetColHeaderText(TemplateName, "CURRENCY_CODE").ToUpper();
                    string gstAmount = GetColHeaderText(TemplateName, "GST_AMOUNT").ToUpper();
                    string receiptAmountInSGD = GetColHeaderText(TemplateName, "RECEIPT_AMOUNT").ToUpper();
                    // Only the first entry of the comma-separated GST field list identifies the
                    // tax code column.
                    string gstInputTaxCode = GetColHeaderText(TemplateName, ClaimToken.GstField.Split(',')[0]).ToUpper();
                    string sportsCode = GetColHeaderText(TemplateName, "STRING2").ToUpper();
                    string costCentre = GetColHeaderText(TemplateName, "COST_CENTRE").ToUpper();
                    string medicalDate = GetColHeaderText(TemplateName, "MEDICAL_DATE").ToUpper();
                    DropDownList ddlSubCategory = null;
                    string subCategory = string.Empty;
                    string subCategoryCode = string.Empty;

                    if (!string.IsNullOrEmpty(ClaimToken.SubCategory) && !string.IsNullOrEmpty(ClaimToken.SubCategoryField))
                    {
                        subCategoryCode = GetColCategory(TemplateName, ClaimToken.SubCategoryField).ToUpper();
                        subCategory = GetColHeaderText(TemplateName, ClaimToken.SubCategoryField).ToUpper();
                    }

                    List<DropDownList> ddlParentChild = new List<DropDownList>();
                    List<string> selectedParentValue = new List<string>();
                    List<string> headerTextParentChild = new List<string>();
                    List<string> parentCategory = new List<string>();
                    // The four lists are parallel, with index j referring to the j-th configured
                    // parent-child field in the order given. They are filled only when ClaimCode
                    // occurs in the configured parent-child code text.
                    if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode) && !string.IsNullOrEmpty(ClaimToken.ParentChildField) && ClaimToken.ParentChildCode.Contains(ClaimCode))
                    {
                        string[] fields = ClaimToken.ParentChildField.Split(',');
                        foreach (string field in fields)
                        {
                            ddlParentChild.Add(null);
                            selectedParentValue.Add(null);
                            parentCategory.Add(GetColCategory(TemplateName, field).ToUpper());
                            headerTextParentChild.Add(GetColHeaderText(TemplateName, field).ToUpper());

                        }
                    }
                    List<DropDownList> ddlDropDownList = new List<DropDownList>();
                    List<TextBox> txtDropDownText = new List<TextBox>();
                    List<string> dropDownHeaderText1 = new List<string>();
                    List<string> dropDownHeaderText2 = new List<string>();
                    List<string> dropDownCategory = new List<string>();
                    // Each entry has the form "dropdownField:textField". For example,
                    // "STRING1:STRING2" records STRING1's category and header for the drop-down
                    // and STRING2's header for its text box. An entry without a colon cannot be
                    // split into both parts.
                    if (ClaimToken.EnableDropDownChangeText && !string.IsNullOrEmpty(ClaimToken.DropDownChangeTextField))
                    {
                        string[] fields = ClaimToken.DropDownChangeTextField.Split(',');
                        foreach (string field in fields)
                        {
                            ddlDropDownList.Add(null);
                            txtDropDownText.Add(null);
                            dropDownCategory.Add(GetColCategory(TemplateName, field.Split(':')[0]).ToUpper());
                            dropDownHeaderText1.Add(GetColHeaderText(TemplateName, field.Split(':')[0]).ToUpper());
                            dropDownHeaderText2.Add(GetColHeaderText(TemplateName, field.Split(':')[1]).ToUpper());
                        }
                    }

                    if (string.IsNullOrEmpty(SelectedSubClaim)) SelectedSubClaim = string.Empty;
                    // The selection lists are seeded only when empty, so values kept in ViewState
                    // from earlier postbacks are preserved.
                    if (SelectedCodes.Count == 0) SelectedCodes = selectedParentValue;
                    if (SelectedIndexes.Count == 0) SelectedIndexes = dropDownCategory;
                    #endregion

                    #region GET CONTROLS
                    for (int i = 0; i < e.Item.Cells.Count; i++)
                    {
                        // Columns with no header text, such as the edit, delete and checkbox
                        // columns, are skipped. The required marker is removed so that the header
                        // matches the template text.
                        string headerText = Columns[i].HeaderText.ToTrimUp().Replace("<FONT COLOR='RED'>*</FONT>", "");
                        if (string.IsNullOrEmpty(headerText)) continue;

                        // Every drop-down in the edit row calls OnCodeChange on the client. The
                        // handlers added below append to this attribute rather than replace it.
                        if (e.Item.Cells[i].Controls[0].GetType() == typeof(DropDownList))
                        {
                            if (e.Item.Cells[i].Controls[0] is DropDownList ddl)
                                ddl.Attributes.Add("onchange", "OnCodeChange(" + ddl.ClientID + ");");
                        }

                        // Each lookup keeps the first matching cell and stops checking once its
                        // control has been found.
                        if (ddlCurrencyCode == null)
                        {
                            if (headerText.EqualsIngoreCase(currencyCode))
                                ddlCurrencyCode = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (ddlSubCode == null)
                        {
                            if (headerText.EqualsIngoreCase(subCode))
                            {
                                ddlSubCode = e.Item.Cells[i].Controls[0] as DropDownList;
                                // The sub code selected when the row binds is kept and later
                                // copied into hidSubClaim.
                                if (ddlSubCode != null)
                                    employerCategory = ddlSubCode.SelectedValue.Trim();
                            }
                        }

                        if (ddlSubCategory == null)
                        {
                            if (headerText.EqualsIngoreCase(subCategory))
                                ddlSubCategory = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        for (int j = 0; j < ddlParentChild.Count; j++)
                        {
                            if (ddlParentChild[j] == null)
                            {
                                if (headerText.EqualsIngoreCase(headerTextParentChild[j]))
                                    ddlParentChild[j] = e.Item.Cells[i].Controls[0] as DropDownList;
                            }
                        }

                        for (int j = 0; j < ddlDropDownList.Count; j++)
                        {
                            if (ddlDropDownList[j] == null)
                            {
                                if (headerText.EqualsIngoreCase(dropDownHeaderText1[j]))
                                    ddlDropDownList[j] = e.Item.Cells[i].Controls[0] as DropDownList;
                            }
                        }

                        for (int j = 0; j < txtDropDownText.Count; j++)
                        {
                            if (txtDropDownText[j] == null)
                            {
                                if (headerText.EqualsIngoreCase(dropDownHeaderText2[j]))
                                    txtDropDownText[j] = e.Item.Cells[i].Controls[0] as TextBox;
                            }
                        }


                        if (ddlSPORTSCode == null)
                        {
                            if (headerText.EqualsIngoreCase(sportsCode))
                                ddlSPORTSCode = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (ddlCostCentre == null)
                        {
                            if (headerText.EqualsIngoreCase(costCentre))
                                ddlCostCentre = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (txtGSTAmount == null)
                        {
                            // GST and receipt amounts are looked up as CustomTextBox, so a cell
                            // holding another control type leaves the variable null.
                            if (headerText.EqualsIngoreCase(gstAmount))
                                txtGSTAmount = e.Item.Cells[i].Controls[0] as CustomTextBox;
                        }

                        if (txtFormula == null)
                        {
                            if (headerText.EqualsIngoreCase(receiptAmountInSGD))
                                txtFormula = e.Item.Cells[i].Controls[0] as CustomTextBox;
                        }

                        if (ddlTaxCode == null)
                        {
                            if (headerText.EqualsIngoreCase(gstInputTaxCode))
                                ddlTaxCode = e.Item.Cells[i].Controls[0] as DropDownList;
                        }

                        if (udpMedicalDate == null)
                        {
                            if (headerText.EqualsIngoreCase(medicalDate))
                                udpMedicalDate = e.Item.Cells[i].Controls[0] as UiDatePicker;
                        }
                    }
                    #endregion

                    #region CONTROL CUSTOM ATTRIBUTES
                    // Sub code changes also call OnChangeValue on the client.
                    if (ddlSubCode != null) ddlSubCode.Attributes.Add("onchange", "OnChangeValue(" + ddlSubCode.ClientID + ")");

                    // The sub-category list gets OnSubCategoryChange with both control ids,
                    // appended to its existing onchange handler when it already has one.
                    if (ddlSubCode != null && ddlSubCategory != null)
                    {
                        if (ddlSubCategory.Attributes["onchange"] == null)
                            ddlSubCategory.Attributes.Add("onchange", "OnSubCategoryChange("
                                                                      + ddlSubCategory.ClientID + "," + ddlSubCode.ClientID + ");");
                        else ddlSubCategory.Attributes["onchange"] += "OnSubCategoryChange("
                                                                      + ddlSubCategory.ClientID + "," + ddlSubCode.ClientID + ");";
                    }

                    // Each parent-child drop-down passes its position in the configured field list
                    // to OnParentChildChange, so the client can report which level changed.
                    for (int i = 0; i < ddlParentChild.Count; i++)
                    {
                        DropDownList ddl = ddlParentChild[i];
                        if (ddl == null) continue;
                        if (ddl.Attributes["onchange"] == null)
                        {
                            ddl.Attributes.Add("onchange", "OnParentChildChange(" + ddl.ClientID + "," + i + ");");
                        }
                        else ddl.Attributes["onchange"] += "OnParentChildChange(" + ddl.ClientID + "," + i + ");";
                    }

                    // Each text drop-down passes its pair index, matching the index expected in
                    // hidDropDownCode.
                    for (int i = 0; i < ddlDropDownList.Count; i++)
                    {
                        DropDownList ddl = ddlDropDownList[i];
                        if (ddl == null) continue;
                        if (ddl.Attributes["onchange"] == null)
                        {
                            ddl.Attributes.Add("onchange", "OnDropDownChange(" + ddl.ClientID + "," + i + ");");
                        }
                        else ddl.Attributes["onchange"] += "OnDropDownChange(" + ddl.ClientID + "," + i + ");";
                    }
                    #endregion

                    #region CONTROLS OBJECT VALUE BINDING
                    if (ddlSubCode != null)
                    {
                        // On the first bind after Edit, the stored sub claim is the value of
                        // whichever SubCategoryField field is non-empty in the row;
                        // SingleOrDefault expects at most one of them to hold a value. Control
                        // status is applied for the current sub code, and status is cleared so the
                        // final step does not apply it again.
                        if (!string.IsNullOrEmpty(ClaimToken.SubCategory) && !string.IsNullOrEmpty(ClaimToken.SubCategoryField) && IsEdit)
                        {
                            string[] fields = ClaimToken.SubCategoryField.Split(',');
                            SelectedSubClaim = fields.Where(field => !string.IsNullOrEmpty(((DataRowView)e.Item.DataItem)[field].ToString())).Select(field => ((DataRowView)e.Item.DataItem)[field].ToString()).SingleOrDefault();
                            if (!string.IsNullOrEmpty(ddlSubCode.SelectedValue))
                            {
                                SetControlStatus(ClaimCode, ddlSubCode.SelectedValue, e.Item);
                                status = false;
                            }
                            IsEdit = false;
                        }
                        else
                        {
                            // For a new row, the first sub code selection is captured only once.
                            if (!string.IsNullOrEmpty(ddlSubCode.SelectedValue) && IsFirst)
                            {
                                SelectedSubClaim = ddlSubCode.SelectedValue;
                                IsFirst = false;
                            }
                        }

                        Dictionary<string, object> objParam = new Dictionary<string, object>
                        {
                            { "EmpNo", EmpNo }, { "TransNo", TransNo }
                        };
                        // A sub claim kept in hidSubClaim is passed to the list handler.
                        // hidSubCategoryCode overrides the stored selection except on the first
                        // bind after Edit, which uses up IsFirstEdit instead.
                        HiddenField hidSubClaim = (HiddenField)Container.FindControl("hidSubClaim");
                        if (hidSubClaim != null && !string.IsNullOrEmpty(hidSubClaim.Value))
                        {
                            objParam.Add("SubClaim", hidSubClaim.Value);
                            HiddenField hidSubCategoryCode = (HiddenField)Container.FindControl("hidSubCategoryCode");
                            if (hidSubCategoryCode != null && !string.IsNullOrEmpty(hidSubCategoryCode.Value) && !IsFirstEdit)
                            {
                                SelectedSubClaim = hidSubCategoryCode.Value;
                            }
                            else IsFirstEdit = false;

                        }
                        // The change handler is attached on every bind except while amending, and
                        // posts back only when ClaimCode occurs in the configured sub-category
                        // text.
                        if (!IsAmend)
                        {
                            ddlSubCode.SelectedIndexChanged += (o, args) => SubClaimIndexChanged(o, args, objParam, ClaimCode, subCategoryCode, SelectedSubClaim, ref ddlSubCategory);
                            ddlSubCode.AutoPostBack = ClaimToken.SubCategory.Contains(ClaimCode);
                        }


                        // When the sub-category list already shows the stored selection, a set
                        // handler is called directly to refill it, and its data source is kept in
                        // the session under "ddl". Without a handler, as during the first bind
                        // inside Initialize before the delegates are assigned, the list is
                        // refilled from that session value.
                        if (ddlSubCategory != null && ddlSubCategory.SelectedValue.Equals(SelectedSubClaim))
                        {
                            if (SubClaimIndexChanged != null)
                            {
                                // This sets "SubClaim" to the selected sub code, replacing any
                                // value added from hidSubClaim above.
                                objParam["SubClaim"] = ddlSubCode.SelectedValue;
                                SubClaimIndexChanged(null, null, objParam, ClaimCode, subCategoryCode, SelectedSubClaim, ref ddlSubCategory);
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
                        else if (IsAmend) // if user wants to amend, go back to original values
                        {
                            ddlSubCategory.DataSource = HttpContext.Current.Session["ddlt"];
                            ddlSubCategory.DataTextField = "DESC";
                            ddlSubCategory.DataValueField = "CODE";
                            ddlSubCategory.DataBind();
                            ddlSubCategory.SelectedValue = SelectedSubClaim;
                            IsAmend = false;
                        }
                        // A sub claim in hidSubClaim decides control status whenever the
                        // sub-category list exists.
                        if (ddlSubCategory != null && !string.IsNullOrEmpty(hidSubClaim.Value))
                        {
                            SetControlStatus(ClaimCode, hidSubClaim.Value, e.Item);
                            status = false;
                        }
                    }

                    // On the first bind after Edit, the selected codes are read from the row's
                    // parent-child fields, with DBNull becoming empty. For a new row, the first
                    // non-empty selections are captured only once.
                    if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode) && !string.IsNullOrEmpty(ClaimToken.ParentChildField) && IsEdit)
                    {
                        string[] fields = ClaimToken.ParentChildField.Split(',');
                        SelectedCodes = fields.Select(field => (((DataRowView)e.Item.DataItem)[field].ToString() == DBNull.Value.ToString() ? string.Empty : ((DataRowView)e.Item.DataItem)[field].ToTrim())).ToList();
                        IsEdit = false;
                    }
                    else
                    {
                        if (ddlParentChild.Count > 0 && IsFirst)
                        {
                            for (int i = 0; i < ddlParentChild.Count; i++)
                            {
                                if (ddlParentChild[i] != null && !string.IsNullOrEmpty(ddlParentChild[i].SelectedValue))
                                {
                                    SelectedCodes[i] = ddlParentChild[i].SelectedValue;
                                }
                            }
                            IsFirst = false;
                        }
                    }
                    // The drop-downs are handled in adjacent pairs, each parent with the next
                    // field as its child, and the last field has no child. With three fields the
                    // pairs are (0,1) and (1,2).
                    for (int i = 0; i < ddlParentChild.Count; i++)
                    {
                        if (ddlParentChild[i] == null || i >= ddlParentChild.Count - 1) continue;
                        int parent = i;
                        int child = i + 1;
                        Dictionary<string, object> objParam = new Dictionary<string, object>
                        {
                            { "EmpNo", EmpNo }, { "TransNo", TransNo }
                        };
                        HiddenField hidParentChildCode = (HiddenField)Container.FindControl("hidParentChildCode");
                        // hidParentChildCode holds "value,index" and overwrites the selected code
                        // at that index. On the first bind after Edit it is ignored, and
                        // IsFirstEdit stays true until the last pair; with three fields it is true
                        // after pair 0 and false after pair 1.
                        if (hidParentChildCode != null && !string.IsNullOrEmpty(hidParentChildCode.Value) && !IsFirstEdit)
                        {
                            string[] objCriteria = hidParentChildCode.Value.Split(',');
                            SelectedCodes[objCriteria[1].ToInt()] = objCriteria[0];
                        }
                        else IsFirstEdit = i != ddlParentChild.Count - 2;
                        // The child's category is looked up from the parent's category and
                        // selected code and written back into the list, so the next pair uses it
                        // as its parent category and the lookups cascade down the levels.
                        parentCategory[child] = new CodeManager(Credential).GetChildCode(parentCategory[parent], SelectedCodes[parent]);
                        if (!IsAmend)
                        {
                            // The text boxes are passed to the handler only when one exists at the
                            // parent's index.
                            if (txtDropDownText.Count > parent && txtDropDownText[parent] != null)
                                ddlParentChild[parent].SelectedIndexChanged += (o, args) => ParentIndexChanged(o, args, objParam, ClaimCode,
                                 parentCategory, SelectedCodes, parent, child, ref ddlParentChild, txtDropDownText);
                            else
                                ddlParentChild[parent].SelectedIndexChanged += (o, args) => ParentIndexChanged(o, args, objParam, ClaimCode,
                                 parentCategory, SelectedCodes, parent, child, ref ddlParentChild, null);

                            ddlParentChild[parent].AutoPostBack = ClaimToken.ParentChildCode.Contains(ClaimCode);
                        }
                        // When the parent still shows its stored code, a set handler refills the
                        // child directly, and the child's source is kept in the session as "ddl"
                        // followed by the child index, for example "ddl1". Without a handler, the
                        // child is rebuilt from that session value, or from "ddlt" plus the index
                        // while amending.
                        if (ddlParentChild[parent] != null && ddlParentChild[parent].SelectedValue.Equals(SelectedCodes[parent]))
                        {
                            if (ParentIndexChanged != null)
                            {
                                if (txtDropDownText.Count > parent && txtDropDownText[parent] != null)
                                {
                                    ParentIndexChanged(null, null, objParam, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild, txtDropDownText);
                                }
                                else
                                {
                                    ParentIndexChanged(null, null, objParam, ClaimCode, parentCategory, SelectedCodes, parent, child, ref ddlParentChild);
                                }

                                HttpContext.Current.Session["ddl" + child] = ddlParentChild[child].DataSource;
                            }
                            else
                            {
                                string textField = "DESC";
                                string dataValueField = "CODE";
                                ddlParentChild[child].DataTextField = textField;
                                ddlParentChild[child].DataValueField = dataValueField;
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
                        else if (IsAmend) // if user wants to amend, go back to original values
                        {
                            string textField = "DESC";
                            string dataValueField = "CODE";
                            ddlParentChild[child].DataTextField = textField;
                            ddlParentChild[child].DataValueField = dataValueField;
                            ddlParentChild[child].DataSource = HttpContext.Current.Session["ddlt" + child];
                            ddlParentChild[child].DataBind();
                            ddlParentChild[child].SelectedValue = SelectedCodes[child];
                            IsAmend = i != ddlParentChild.Count - 2;
                        }
                    }

                    for (int i = 0; i < ddlDropDownList.Count; i++)
                    {
                        if (ddlDropDownList[i] == null || txtDropDownText[i] == null) continue;
                        int index = i;
                        Dictionary<string, object> objParam = new Dictionary<string, object>
                        {
                            { "EmpNo", EmpNo }, { "TransNo", TransNo }
                        };
                        HiddenField hidDropDownCode = (HiddenField)Container.FindControl("hidDropDownCode");
                        // hidDropDownCode holds "value,index" and updates the stored selection for
                        // that pair.
                        if (hidDropDownCode != null && !string.IsNullOrEmpty(hidDropDownCode.Value))
                        {
                            string[] objCriteria = hidDropDownCode.Value.Split(',');
                            SelectedIndexes[objCriteria[1].ToInt()] = objCriteria[0];
                        }

                        // The handler runs both on a selection change and after the list is
                        // data-bound, so the paired text box is filled when the row first renders
                        // as well as after each change.
                        ddlDropDownList[index].SelectedIndexChanged += (o, args) => DropDownIndexChanged(o, args, objParam, ClaimCode,
                         dropDownCategory[index], SelectedIndexes[index], txtDropDownText[index]);

                        ddlDropDownList[index].DataBound += (o, args) => DropDownIndexChanged(o, args, objParam, ClaimCode,
                         dropDownCategory[index], SelectedIndexes[index], txtDropDownText[index]);
                        ddlDropDownList[index].AutoPostBack = ClaimToken.EnableDropDownChangeText;
                    }
                    if (ddlCurrencyCode != null)
                        ddlCurrencyCode.Attributes.Add("onchange", "OnCurrencyChange(" + ddlCurrencyCode.ClientID + ")");

                    // The receipt amount recalculates on blur only when a GST formula is
                    // configured and both the receipt and GST amount boxes were found.
                    if (!string.IsNullOrEmpty(ClaimToken.GstFormula))
                        if (txtFormula != null && txtGSTAmount != null)
                            txtFormula.Attributes.Add("onblur", "OnFocusChanged(this)");

                    // For claim codes listed for GST, the tax code list calls OnChanged on change.
                    // A jQuery ready script added to the first cell also calls it once on page
                    // load, so the state it sets matches the tax code shown initially.
                    if (!string.IsNullOrEmpty(ClaimToken.GstField) && ClaimToken.GstCode.Contains(ClaimCode))
                    {
                        if (ddlTaxCode != null)
                        {
                            ddlTaxCode.Attributes.Add("onchange", "OnChanged(this)");

                            HtmlGenericControl ctrl = new HtmlGenericControl("DIV")
                            {
                                InnerHtml =
                                    "<script type='text/javascript'>  $(document).ready(function() {   try {        OnChanged(document.getElementById('" +
                                    ddlTaxCode.ClientID + "'));     } catch(err1) { alert(err1); }  }); </script>"
                            };

                            e.Item.Cells[0].Controls.Add(ctrl);
                        }
                    }

                    if (udpMedicalDate != null)
                        udpMedicalDate.Attributes.Add("onclick", "SetMedicalDateEvent(" + udpMedicalDate.ClientID + ")");

                    HiddenField hidSubCode = (HiddenField)Container.FindControl("hidSubClaim");

                    // The row's sub code is copied into hidSubClaim, and control status is applied
                    // unless an earlier step has already applied it.
                    if (!string.IsNullOrEmpty(employerCategory)) hidSubCode.Value = employerCategory;
                    if (!string.IsNullOrEmpty(employerCategory) & status) SetControlStatus(ClaimCode, employerCategory, e.Item);
                    #endregion
                }
                catch { }
            }
            else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                PromptDeleteButton(e);
            }
            else if (e.Item.ItemType == ListItemType.Footer)
            {
                // The template is cached in ViewState after the first footer bind, so later
                // postbacks reuse it without loading it again.
                DataTable dtTemplate;
                if (ViewState["dtTemplate"] != null)
                {
                    dtTemplate = (DataTable)ViewState["dtTemplate"];
                }
                else
                {
                    dtTemplate = Template_Load(Container.Page, TemplateName);
                    ViewState.Add("dtTemplate", dtTemplate);
                }
                DataView dv = new DataView(TableSource);
                if (dtTemplate == null) return;
                dtTemplate.CaseSensitive = false;
                // Only visible template rows are used, ordered by ColNumInt, so index i follows
                // the visible columns built in DataGrid_Load.
                DataView dvTemplate = DataUtil.TemplateDv(dtTemplate, "ColNumInt", "ViewFolder='true'");
                for (int i = 0; i < dvTemplate.Count; i++)
                {
                    double value = -1;
                    string useField = dvTemplate[i].Row["UseField"].ToTrimUp();
                    bool sumTotal = dvTemplate[i].Row["SumTotal"].ToBoolean();
                    // -1 means no value. NUMERIC fields start at 0; only fields marked SumTotal
                    // are summed.
                    if (useField.Trim().Contains("NUMERIC"))
                        value = 0;
                    if (sumTotal)
                    {
                        value = 0;
                        // Each non-empty cell is rounded to 2 decimals before it is added, and
                        // CURRENCY_CODE is never summed. For example, 1.234 and 2.5 give 3.73.
                        if (dv.Count > 0)
                            for (int j = 0; j < dv.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(dv.Table.Rows[j][useField].ToString()))
                                {
                                    if (useField != "CURRENCY_CODE")
                                        value += Math.Round(Convert.ToDouble(dv.Table.Rows[j][useField].ToString()), 2);
                                }
                            }
                    }
                    // The first visible column's cell shows "Total" instead of a sum. Every later
                    // total is shifted past the edit and delete cells, and the checkbox cell when
                    // present, to sit under its own column.
                    if (i == 0)
                        e.Item.Cells[i].Text = "Total";
                    else
                    {
                        int plus = ApproveCheckBox ? 3 : 2;
                        e.Item.Cells[i + plus].Text = sumTotal ? FormatUtil.GetDoubleFormat(value.ToTrim()) : "&nbsp;";
                    }
                }
            }
        }
        #endregion

        #region DISPOSE
        /// <summary>
        /// Database object handling - destructor.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            // The database connection is closed at the end of every request in which the grid
            // takes part.
            base.OnUnload(e);
            Dispose(true);
        }
        /// <summary>
        /// Open database connection.
        /// </summary>
        private void OpenConn()
        {
            // A new connection is opened only when none exists, using the current DbToken.
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                DbConnect = new DbConnect();
                DbConnect.OpenConnection(DbToken);
            }
        }
        /// <summary>
        /// Close database connection.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Closes and disposes the connection whenever one has been set.
            if (disposing && DbConnect != null)
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }
        /// <summary>
        /// Destroys database connection.
        /// </summary>
        public void SetDispose()
        {
            // Disposes the connection only when it still holds a database connection.
            if (DbConnect.dbConn != null) DbConnect.Dispose();
        }
        #endregion

        #region HELPERS METHOD
        /// <summary>
        /// Public handling method to create UiGridView.
        /// </summary>
        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate,
            SubClaimIndexChangedHandler onSubClaimIndexChanged, ParentIndexChangedHandler onParentIndexChanged, DropDownIndexChangedHandler onDropDownIndexChanged, string subClaim = null)
        {
            // The sub claim is stored before the adapter is configured, because the select command
            // filters on it.
            if (!string.IsNullOrEmpty(subClaim)) SubClaim = subClaim.ToTrim();
            Initialize(getList);
            // These delegates are assigned after the first bind, so during the binding done inside
            // Initialize they are still null and ItemDataBound takes its session-restore paths.
            BeforeUpdate = onBeforeUpdate;
            ParentIndexChanged = onParentIndexChanged;
            SubClaimIndexChanged = onSubClaimIndexChanged;
            DropDownIndexChanged = onDropDownIndexChanged;
        }
        /// <summary>
        /// Handles all objects creation for the datagrid.
        /// </summary>
        private void Initialize(GetListDelegate getList)
        {
            // The order matters. The adapter must exist before TableSource is read, the new row is
            // re-added before binding, and the checkbox, edit and delete columns come before the
            // template columns so that the cell offsets used elsewhere stay valid.
            DataAdapter_Initialize();
            if (IsNew) DataGrid_AddRow(false);
            if (ApproveCheckBox)
                Columns.AddAt(0, Column_CheckBox);
            if (!ReadOnly)
            {
                Columns.Add(Column_Edit);
                Columns.Add(Column_Delete);
            }
            DataGrid_Load(this, getList);
            BindData();
        }
        /// <summary>
        /// Handles actions on data binding.
        /// </summary>
        private void BindData()
        {
            // Every rebind takes the current contents of the table, including unsaved rows and
            // view-deleted rows.
            DataSource = TableSource;
            DataBind();
            SetUserControlStatus();
        }
        /// <summary>
        /// Handles actions on validate template if it exists or not.
        /// </summary>
        public DataTable Template_Load(Page page, string fileName)
        {
            TemplateManager manager = new TemplateManager(Credential, ClaimToken);
            // The template is fetched by name from TemplateManager on every call; it is cached
            // only for the footer.
            return manager.GetTemplate(fileName, "ColNumInt", "");
        }
        /// <summary>
        /// Get the header text.
        /// </summary>
        private string GetColHeaderText(string templateName, string columnName)
        {
            // Returns the header text of the first template row whose UseField matches, ignoring
            // case, or an empty string when none does.
            DataTable dt = Template_Load(null, templateName);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["UseField"].ToTrim().EqualsIngoreCase(columnName))
                        return dt.Rows[i]["HeaderText"].ToTrim();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Get the category.
        /// </summary>
        private string GetColCategory(string templateName, string columnName)
        {
            // Returns the SelectCat of the first template row whose UseField matches, ignoring
            // case, or an empty string when none does.
            DataTable dt = Template_Load(null, templateName);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["UseField"].ToTrim().EqualsIngoreCase(columnName))
                        return dt.Rows[i]["SelectCat"].ToTrim();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Get the data table columns for the datagrid.
        /// </summary>
        private List<string> GetDataGridColumns(ClaimDataGrid grid)
        {
            List<string> columns = new List<string>();

            // Includes every template field, whether visible or not, so hidden fields are still
            // selected and saved with the row.
            DataTable dt = Template_Load(Container.Page, grid.TemplateName);
            if (dt != null)
            {
                columns.AddRange(dt.Rows.Cast<DataRow>().Select(row => row["UseField"].ToTrimUp()));
            }
            // For the Claim module, the list is passed through ListUtil.GetClaimColumns before it
            // is returned.
            if (Credential.Module.EqualsIngoreCase("Claim"))
                columns = ListUtil.GetClaimColumns(columns, false);
            return columns;
        }
        /// <summary>
        /// Check datagrid's required fields.
        /// </summary>
        private bool CheckRequiredField(ref string errorMessage)
        {
            // Forwards to the caller-supplied delegate, passing this grid and the travel-request
            // flag.
            return ToCheckRequiredField(this, ref errorMessage, IsTravelRequest);
        }
        /// <summary>
        /// Delegates the managing on re-submission of a rejected claim.
        /// </summary>
        private void UpdateResubmitRecord()
        {
            // Builds a quoted, comma-separated list of every row's REC_ID, such as 'R1','R2', by
            // trimming the last comma. Status and apply date come from the first row, and the
            // resubmit delegate runs only for a rejected claim that the actor submits.
            if (TableSource != null && TableSource.Rows.Count > 0)
            {
                string strRecID = string.Empty;
                for (int i = 0; i < TableSource.Rows.Count; i++)
                    strRecID += "'" + TableSource.Rows[i]["REC_ID"].ToTrim() + "',";
                strRecID = strRecID.Substring(0, strRecID.Length - 1);
                string strStatus = TableSource.Rows[0]["STATUS"].ToTrim();
                DateTime submitDT = TableSource.Rows[0]["APPLY_DATE"].ToDateTime();
                if (Actor.DoSubmit && Actor.IsRejected)
                {
                    UpdateResubmit(IsTravelRequest, strRecID, "false", strStatus, submitDT);
                }
            }
        }
        /// <summary>
        /// Sets the user control state status.
        /// </summary>
        private void SetUserControlStatus()
        {
            if (Container != null)
            {
                Panel pnlHeaderException = (Panel)Container.FindControl("pnlHeaderUserControl");
                if (pnlHeaderException != null && pnlHeaderException.HasControls())
                {
                }
            }
        }
        /// <summary>
        /// Sets the control state status.
        /// </summary>
        private void SetControlStatus(string claimCode, string subClaim, DataGridItem e)
        {
            // Forwards to the caller-supplied delegate, which decides the availability of the
            // item's controls for the given claim code and sub claim.
            ToSetControlStatus(claimCode, subClaim, e);
        }
        /// <summary>
        /// Handles the delete handling of the datagrid.
        /// </summary>
        private void PromptDeleteButton(DataGridItemEventArgs e)
        {
            // Cell 1 holds the delete button in the default layout. While any row is being edited,
            // every other row's delete button is hidden, and every delete asks for confirmation
            // first.
            if (e.Item.Cells[1].Controls[0] is LinkButton deleteButton)
            {
                if (EditItemIndex > -1)
                {
                    if (EditItemIndex != e.Item.DataSetIndex)
                        deleteButton.Visible = false;
                }
                deleteButton.Attributes.Add("OnClick",
                    "return confirm('Are you sure you want to delete?');");
            }

            // Cell 0 holds the edit button, or the update button on the edit row. While some row
            // is being edited, other rows' edit buttons are hidden.
            LinkButton updateButton = (LinkButton)e.Item.Cells[0].Controls[0];
            if (EditItemIndex != e.Item.DataSetIndex)
                updateButton.Visible = EditItemIndex < 0;
            // The update button marks itself with the class 'wait' and ignores further clicks
            // until the page reloads, so a double click cannot post the update twice.
            if (updateButton.Text == "<span class='grid_button_update'></span>")
                updateButton.OnClientClick = "if (this.className == 'wait') { return false; }; this.className='wait'; " +
                                             Page.ClientScript.GetPostBackEventReference(updateButton, null) + ";";
        }
        /// <summary>
        /// Delegates an operation of the attachment file whether the attachment file already exists or if the user wants to remove it when updating a record.
        /// </summary>
        private void CheckToSetAttachmentLink(HyperLink hpl, CheckBox chk, string value)
        {
            // The name is split on '_', and the link is shown only when its second and third parts
            // equal EmpNo and ClaimCode. For example, "a_E1_MED_b" is linked for employee E1 and
            // claim code MED. A non-empty name with fewer than three parts cannot be checked this
            // way.
            if (!string.IsNullOrEmpty(value))
            {
                string[] valueAttach = value.Split('_');
                if (valueAttach[1] == EmpNo && valueAttach[2] == ClaimCode)
                {
                    SetAttachmentLink(hpl, chk, value);
                }
            }
        }
        /// <summary>
        /// Sets the hyperlink points to the file stored in the directory repository.
        /// </summary>
        private void SetAttachmentLink(HyperLink hpl, CheckBox chk, string value)
        {
            // The link opens Attach.aspx in a new window, with "attach=" plus the file name
            // AES-encrypted into the query string.
            hpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + value);
            hpl.Target = "_blank";
            hpl.Text = value;
            chk.CssClass = "middle nowrap";
        }
        /// <summary>
        /// Sets the GST control state status.
        /// </summary>
        private bool GetEnabled(bool enabled, string fieldName)
        {
            // Starts from the given flag. A field listed under any other sub claim is disabled,
            // and one listed under the current SubClaim is enabled, which wins because it is
            // checked second. For example, a field listed under both is enabled. Without a group
            // table the flag is returned unchanged.
            DataTable dtGroup = new GroupFieldManager(Credential).GetGroupField(ClaimCode);
            if (dtGroup == null) return enabled;

            DataView dvRest = new DataView(dtGroup);
            dvRest.RowFilter = "SUB_CLAIM <> '" + SubClaim + "'";
            DataView dvCurr = new DataView(dtGroup);
            dvCurr.RowFilter = "SUB_CLAIM = '" + SubClaim + "'";
            foreach (DataRowView drv in dvRest)
            {
                if (drv["FIELD"].ToTrim() == fieldName)
                    enabled = false;
            }
            foreach (DataRowView drv in dvCurr)
            {
                if (drv["FIELD"].ToTrim() == fieldName)
                    enabled = true;
            }
            return enabled;
        }
        #endregion

        #region DELEGATE define
        /// <summary>
        /// Performs actions on re-submission of a rejected claim.
        /// </summary>
        public delegate int UpdateResubmitHandler(bool isTravelRequest, string recordId, string approved, string status,
            DateTime creationDate);
        /// <summary>
        /// Manages the creation of list items for a controls.
        /// </summary>
        public delegate DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);
        /// <summary>
        /// Performs actions when an item is selected or changed
        /// </summary>
        public delegate void SubClaimIndexChangedHandler(object sender, EventArgs e,
            Dictionary<string, object> prm, string claimCode, string category, string selected, ref DropDownList ddl);
        /// <summary>
        /// Performs actions when an item is selected or changed
        /// </summary>
        public delegate void ParentIndexChangedHandler(object sender, EventArgs e,
            Dictionary<string, object> prm, string claimCode, List<string> category, List<string> selected, int iParent, 
            int iChild, ref List<DropDownList> ddl, List<TextBox> txt = null);
        /// <summary>
        /// Performs actions when an item is selected or changed
        /// </summary>
        public delegate void DropDownIndexChangedHandler(object sender, EventArgs e,
            Dictionary<string, object> prm, string claimCode, string category, string selected, TextBox txt);
        /// <summary>
        /// Performs actions before any data is updated.
        /// </summary>
        public delegate bool BeforeUpdateHandler(DataView dv, int index, ref string info, IAdapter adp);
        /// <summary>
        /// Manages the controls availability for display.
        /// </summary>
        public delegate void SetControlStatusDelegate(string claimCode, string subClaim, DataGridItem e);
        /// <summary>
        /// Checks for record entries that are empty against the required fields in the template file.
        /// </summary>
        public delegate bool CheckRequiredFieldDelegate(ClaimDataGrid grid, ref string errorMessage, bool isTravelRequest);
        #endregion
    }
}
