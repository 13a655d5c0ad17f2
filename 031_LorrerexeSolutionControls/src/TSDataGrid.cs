/*
 * A server-side data grid that builds its columns from an XML template file, loads rows through a
 * database adapter, and lets users edit, add and delete rows in place. Initialize sets up the
 * adapter, adds optional checkbox, edit and delete columns, builds one template column per
 * template row, and binds the first table of the adapter's DataSet. The edit, update, cancel and
 * delete handlers then copy edited cell values back into that table and push changes through the
 * adapter. Validation, control status, primary keys and resubmit tracking are found by reflection
 * on claim assemblies. All grids in one session share a single connection kept in session state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.WebCombo;
using Infragistics.WebUI.WebSchedule;
using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using System.Reflection;

namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// Grid bound to DataAdapter.DS.Tables[0]; Initialize must run before any handler or
    /// TableSource is used, because DataAdapter is only assigned there.
    /// </summary>
    public class TSDataGrid : DataGrid
    {
        /// <summary>
        /// Handler for BeforeUpdate; returning false stops DataGrid_Update before the adapter
        /// writes anything.
        /// </summary>
        public delegate bool BeforeUpdateHandler(object sender, EventArgs e);
        /// <summary>
        /// Supplies the rows for a DropDown or MultiSelectDDL column; it receives the template
        /// row's SelectCat value as its argument.
        /// </summary>
        public delegate DataView GetListDelegate(string method);

        /// <summary>
        /// Called after the edited values are copied into the table and the required-field check
        /// passes; a false result leaves the row unsaved and in edit mode.
        /// </summary>
        public event BeforeUpdateHandler BeforeUpdate;
        /// <summary>
        /// Raised after the adapter update and resubmit logging, before the grid leaves new-row
        /// mode and rebinds.
        /// </summary>
        public event EventHandler AfterUpdate;

        /// <summary>
        /// Columns come from the template rather than the data, so auto-generation is turned off
        /// before any binding.
        /// </summary>
        public TSDataGrid()
            : base()
        {
            AutoGenerateColumns = false;
            EditCommand += new DataGridCommandEventHandler(DataGrid_Edit);
            UpdateCommand += new DataGridCommandEventHandler(DataGrid_Update);
            CancelCommand += new DataGridCommandEventHandler(DataGrid_Cancel);
            DeleteCommand += new DataGridCommandEventHandler(DataGrid_Delete);
            ItemDataBound += new DataGridItemEventHandler(DataGrid_ItemDataBound);

            // Opens the session connection now so DataAdapter_Initialize finds it ready.
            OpenConn();
        }

        /// <summary>
        /// Stored under one session key, so every TSDataGrid in the same user session reads and
        /// writes the same connection; it needs a live HttpContext.
        /// </summary>
        public static DbConnect conn
        {
            get { return HttpContext.Current.Session["TSDataGridConn"] as DbConnect; }
            set { HttpContext.Current.Session["TSDataGridConn"] = value; }
        }

        /// <summary>
        /// Path of the XML file whose rows describe the grid's columns; Template_Load reads it from
        /// disk on each use.
        /// </summary>
        private string _template;
        public string Template
        {
            get { return _template; }
            set { _template = value; }
        }

        /// <summary>
        /// When true, columns are chosen by ViewFolder, no edit or delete columns are added and
        /// FieldStartIndex is 0.
        /// </summary>
        private bool _readOnly;
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// Adds a leading checkbox column and shifts every later column index by one; it is also
        /// passed to AssembleSelectCommand.
        /// </summary>
        private bool _approveCheckBox;
        public bool ApproveCheckbox
        {
            get { return _approveCheckBox; }
            set { _approveCheckBox = value; }
        }

        private string _tableName;
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// Passed unchanged to GridHelper.AssembleSelectCommand together with TableName and
        /// SupCode.
        /// </summary>
        private string _condition;
        public string Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }

        private string _sSupCode;
        public string SupCode
        {
            get { return _sSupCode; }
            set { _sSupCode = value; }
        }

        /// <summary>
        /// Assigned by GridHelper.SwitchDbType in DataAdapter_Initialize; it holds the DataSet the
        /// grid binds to and writes back.
        /// </summary>
        public IAdapter DataAdapter;

        /// <summary>
        /// Throws until DataAdapter has been set and filled, since it indexes the first table
        /// directly.
        /// </summary>
        public DataTable TableSource
        {
            get
            {
                return DataAdapter.DS.Tables[0];
            }
        }

        /// <summary>
        /// Each read builds a new column, so adding it twice gives two edit columns; the button
        /// text is markup that CSS turns into icons.
        /// </summary>
        private EditCommandColumn Column_Edit
        {
            get
            {
                EditCommandColumn cmdColumn = new EditCommandColumn();

                cmdColumn.ButtonType = ButtonColumnType.LinkButton;
                cmdColumn.ItemStyle.CssClass = "grid_button_group";
                cmdColumn.EditText = "<div class='grid_button_edit' title='Edit'></div>";
                cmdColumn.UpdateText = "<span class='grid_button_update'></span>";
                cmdColumn.CancelText = "<span class='grid_button_cancel'></span>";
                cmdColumn.ItemStyle.Wrap = false;

                return cmdColumn;
            }
        }

        /// <summary>
        /// Uses the grid's DeleteCommandName so a click raises DeleteCommand and reaches
        /// DataGrid_Delete.
        /// </summary>
        private ButtonColumn Column_Delete
        {
            get
            {
                ButtonColumn cmdColumn = new ButtonColumn();

                cmdColumn.Text = "<div class='grid_button_delete'></div>";
                cmdColumn.CommandName = DeleteCommandName;

                return cmdColumn;
            }
        }

        /// <summary>
        /// The header checkbox calls client script that toggles every row checkbox created with the
        /// id "cbRow".
        /// </summary>
        private TemplateColumn Column_CheckBox
        {
            get
            {
                TemplateColumn chkColumn = new TemplateColumn();

                chkColumn.HeaderText = "<input type='checkbox' id='cbSelectAll' onclick='CheckAllInDataGrid(\"cbRow\",this.checked)' />";
                chkColumn.HeaderStyle.Width = Unit.Pixel(30);
                chkColumn.ItemTemplate = new ClmEditCheckBoxTemplateGrid("cbRow");
                chkColumn.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                return chkColumn;
            }
        }

        /// <summary>
        /// Index of the first template column when there is no checkbox column: with edit and
        /// delete present the template columns start at 2, otherwise at 0.
        /// </summary>
        public int FieldStartIndex
        {
            get
            {
                if (!this.ReadOnly)
                    return 2;       // No of (Edit) & (Delete) columns
                else
                    return 0;
            }
        }

        /// <summary>
        /// Kept in ViewState so it survives postbacks; before the first set the stored value is
        /// null, which Convert.ToBoolean turns into false.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return Convert.ToBoolean(ViewState["ISNEW"]);
            }
            set
            {
                ViewState["ISNEW"] = value;
            }
        }

        /// <summary>
        /// Opens a new connection only when none is in session or it has no dbConn, using the
        /// DbToken held in session.
        /// </summary>
        private void OpenConn()
        {
            if (conn == null || conn.dbConn == null)
            {
                conn = new DbConnect();
                conn.OpenConnection((DbToken)HttpContext.Current.Session["DbToken"]);
            }
        }

        /// <summary>
        /// Properties are assigned before the inner Initialize because the select command and the
        /// columns are built from TableName, Condition and Template.
        /// </summary>
        public void Initialize(string tableName, string condition, string template, GetListDelegate GetList, BeforeUpdateHandler OnBeforeUpdate)
        {
            TableName = tableName;
            Condition = condition;
            Template = template;
            BeforeUpdate = OnBeforeUpdate;

            Initialize(GetList);
        }

        #region Datagrid(Base)

        #region Data Grid load
        /// <summary>
        /// Adds one TemplateColumn per template row, in file order; rows whose ViewFolder
        /// (read-only) or EditForm (editable) is "false" are skipped, and DataGrid_SaveData counts
        /// cells with the same EditForm rule.
        /// </summary>
        private void DataGrid_Load(TSDataGrid grid, GetListDelegate GetList)
        {
            DataTable xmlTable = Template_Load(grid.NamingContainer as Page, grid.Template);

            foreach (DataRow xmlRow in xmlTable.Rows)
            {
                if (grid.ReadOnly)
                {
                    if (xmlRow["ViewFolder"].ToString() == "false")
                        continue;
                }
                else
                {
                    if (xmlRow["EditForm"].ToString() == "false")
                        continue;
                }

                TemplateColumn clm = new TemplateColumn();

                clm.HeaderText = xmlRow["HeaderText"].ToString();
                // The red asterisk is only shown on an editable grid.
                if (xmlRow["Required"].ToString().Trim() == "true" && !grid.ReadOnly)
                    clm.HeaderText += "<font color='red'>*</font>";
                // DropDown columns get their item template in the switch below, where it also
                // receives the list rows so stored codes can be shown.
                if (!xmlRow["FieldType"].ToString().Equals("DropDown", StringComparison.CurrentCultureIgnoreCase))
                    clm.ItemTemplate = new ClmItemTemplate(xmlRow["UseField"].ToString().Trim(),
                                    xmlRow["FieldType"].ToString().Trim(), xmlRow["Align"].ToString().Trim());

                // Width and Length are read as 16-bit integers; Width later sets the item width
                // and the size of several edit controls.
                int width = Convert.ToInt16(xmlRow["Width"].ToString().Trim());
                int length = Convert.ToInt16(xmlRow["Length"].ToString().Trim());
                string defaultValue = xmlRow["DefaultValue"].ToString().Trim();

                // FieldType picks the edit control; any type not listed falls to a plain text edit
                // template.
                switch (xmlRow["FieldType"].ToString())
                {
                    case "ReadOnly":
                        clm.EditItemTemplate = new ClmEditReadOnlyTemplate(xmlRow["UseField"].ToString().Trim());
                        break;
                    case "Time":
                        clm.EditItemTemplate = new ClmEditTimeTemplate(xmlRow["UseField"].ToString().Trim(), 10, false);
                        break;
                    case "SelectAttachFileForm":
                        clm.ItemTemplate = new ClmItemAttachFileTemplate(xmlRow["UseField"].ToString().Trim());
                        clm.EditItemTemplate = new ClmEditAttachFileTemplate(xmlRow["UseField"].ToString().Trim(), xmlRow["SelectCat"].ToString().Trim(), width);
                        break;
                    case "SelectForm":
                        clm.EditItemTemplate = new ClmEditSelectFormTemplate(xmlRow["UseField"].ToString().Trim(), xmlRow["SelectCat"].ToString().Trim(), width);
                        break;
                    case "Date":
                        clm.EditItemTemplate = new ClmEditDateTemplate(xmlRow["UseField"].ToString().Trim(), 0, false);
                        break;
                    case "Auto_Post_Date":
                        clm.EditItemTemplate = new ClmEditDateTemplate(xmlRow["UseField"].ToString().Trim(),0 ,true);
                        break;
                    case "DropDown":
                        // GetList runs once for the display template and once for the edit
                        // template, so the delegate is called twice per DropDown column.
                        clm.ItemTemplate = new ClmItemTemplate(xmlRow["UseField"].ToString().Trim(), xmlRow["FieldType"].ToString().Trim(),
                                     xmlRow["Align"].ToString().Trim(), GetList(xmlRow["SelectCat"].ToString().Trim()));
                        clm.EditItemTemplate = new ClmEditDropDownTemplate(xmlRow["UseField"].ToString().Trim(),
                                            GetList(xmlRow["SelectCat"].ToString().Trim()), false, false, xmlRow["Expression"].ToString().Trim());
                        break;
                    case "CheckBox":
                        clm.EditItemTemplate = new ClmEditCheckBoxTemplate(xmlRow["UseField"].ToString().Trim());
                        break;
                    case "Dollar":
                        clm.EditItemTemplate = new ClmEditDollarTemplate(xmlRow["UseField"].ToString().Trim(), width, false, 2);
                        break;
                    case "Calculate":
                        clm.EditItemTemplate = new ClmEditTemplate(xmlRow["UseField"].ToString().Trim(),
                               width, length, true, defaultValue, false, new bool[] { false });
                        break;
                    case "Numeric":
                        clm.EditItemTemplate = new ClmEditTemplate(xmlRow["UseField"].ToString().Trim(),
                               width, length, false, defaultValue, false, new bool[] { true });
                        break;
                    case "MultiSelectDDL":
                        // Example holds "display,value"; for "Code,Desc" the display member is
                        // "Code" and the value member "Desc", while an empty Example gives "ID"
                        // and "Name".
                        string sDisplayMember = !string.IsNullOrEmpty(xmlRow["Example"].ToString()) ? xmlRow["Example"].ToString().Split(',')[0] : "ID";
                        string sValueMember = !string.IsNullOrEmpty(xmlRow["Example"].ToString()) ? xmlRow["Example"].ToString().Split(',')[1] : "Name";
                        clm.EditItemTemplate = new ClmEditMultiSelectDropDownTemplate(xmlRow["UseField"].ToString().Trim(), sDisplayMember, sValueMember, GetList(xmlRow["SelectCat"].ToString().Trim()));
                        break;
                    default:
                        clm.EditItemTemplate = new ClmEditTemplate(xmlRow["UseField"].ToString().Trim(),
                                width, length, false, defaultValue, false, new bool[] { false });
                        break;
                }

                clm.ItemStyle.Width = width;

                // An Align value other than Left, Center or Right leaves the column's default
                // alignment.
                switch (xmlRow["Align"].ToString().Trim())
                {
                    case "Left":
                        clm.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                        break;
                    case "Center":
                        clm.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                        break;
                    case "Right":
                        clm.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
                        break;
                }

                grid.Columns.Add(clm);
            }
        }
        #endregion

        #region Initialize / Bind Data
        /// <summary>
        /// Order matters: the adapter is filled first so a new row can be appended, then fixed
        /// columns are added ahead of the template columns, and binding comes last.
        /// </summary>
        protected void Initialize(GetListDelegate GetList)
        {
            DataAdapter_Initialize();
            // IsNew survives postbacks, so a row that was being added is added again to the
            // freshly loaded table.
            if (IsNew) DataGrid_AddRow();

            // Add check column
            if (_approveCheckBox) { Columns.AddAt(0, Column_CheckBox);}

            // Add edit & delete columns.
            if (!this.ReadOnly)
            {
                Columns.Add(Column_Edit);
                Columns.Add(Column_Delete);
            }

            DataGrid_Load(this, GetList);               // Load the grid
            BindData();                                 // Bind the data to the grid

            // With the checkbox and edit columns present the first template column is at index 3
            // (2 + 1); without the checkbox it is at 2, and on a read-only grid without it at 0.
            if (_approveCheckBox) Columns[FieldStartIndex + 1].Visible = false; // Hide the first template column
            else Columns[FieldStartIndex].Visible = false;
        }

        /// <summary>
        /// Builds the adapter and its select command: the primary keys come from the claim provider
        /// and the column list from the template, and both travel in a TableInfo.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            GridHelper os = new GridHelper();

            if (conn == null || conn.dbConn == null) OpenConn();
            // SwitchDbType receives the connection and the adapter field by reference and may
            // replace DataAdapter.
            os.SwitchDbType(ref conn.dbConn, ref DataAdapter);

            TableInfo info = new TableInfo();
            info.TableName = TableName;
            info.PrimaryColumns = GetPrimaryColumns(info.TableName).ToArray();
            info.Columns = DataGrid_Columns(this).ToArray();

            DataAdapter.SetAdapter(os.AssembleSelectCommand(info.Columns, TableName, Condition, _approveCheckBox, SupCode), info);
        }

        /// <summary>
        /// Binding always also refreshes the header controls, whose enabled state follows
        /// EditItemIndex.
        /// </summary>
        private void BindData()
        {
            this.DataSource = TableSource;
            this.DataBind();
            SetUserControlStatus();
        }
        #endregion

        #region Utility Function
        /// <summary>
        /// Reads the file at the given path into a DataSet and returns its first table; when the
        /// file does not exist it returns null.
        /// </summary>
        public DataTable Template_Load(Page page, string template)
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(template);
            if (!fi.Exists) { return null; }

            DataSet table = new DataSet();
            table.ReadXml(template);
            return table.Tables[0];
        }

        /// <summary>
        /// Each template UseField is trimmed and upper-cased; for the ECLAIM application three more
        /// columns are appended so they are selected too. A LoginToken must be in session.
        /// </summary>
        private List<string> DataGrid_Columns(TSDataGrid grid)
        {
            LoginToken tkLogin = HttpContext.Current.Session["LoginToken"] as LoginToken;
            List<string> columns = new List<string>();

            DataTable xmlTable = Template_Load(grid.NamingContainer as Page, grid.Template);
            if (xmlTable != null)
            {
                foreach (DataRow xmlRow in xmlTable.Rows)
                    columns.Add(xmlRow["UseField"].ToString().Trim().ToUpper());
            }

            if (tkLogin.EApplication.Trim().ToUpper().Equals("ECLAIM"))
                GeteClaimColumns(ref columns);

            return columns;
        }

        /// <summary>
        /// Disposes the connection shared through session, which also affects other grids in the
        /// same session.
        /// </summary>
        public void SetDispose()
        {
            if (conn.dbConn != null)
                conn.Dispose();
        }

        /// <summary>
        /// Appends to the list passed in and returns that same list.
        /// </summary>
        public List<string> GeteClaimColumns(ref List<string> columns)
        {
            columns.Add("CYEAR");
            columns.Add("ALLW_DED_CODE");
            columns.Add("IS_ALLOWANCE");
            return columns;
        }

        /// <summary>
        /// Builds a TableInfo on a new AdsAdapter as DataAdapter_Initialize does, but returns only
        /// the template column list.
        /// </summary>
        private List<string> GetColumnName()
        {
            GridHelper os = new GridHelper();
            if (conn == null) OpenConn();
            DataAdapter = new AdsAdapter(conn.dbConn);
            TableInfo info = new TableInfo();
            info.TableName = TableName;
            info.PrimaryColumns = GetPrimaryColumns(info.TableName).ToArray();
            info.Columns = DataGrid_Columns(this).ToArray();

            return DataGrid_Columns(this);
        }
        #endregion

        #endregion

        #region DataGrid (private)
        /// <summary>
        /// Uses the row's index in the data source, which matches TableSource row order, and
        /// rebinds so the row shows its edit templates.
        /// </summary>
        protected void DataGrid_Edit(object sender, DataGridCommandEventArgs e)
        {
            ((DataGrid)sender).EditItemIndex = e.Item.DataSetIndex;
            BindData();
        }

        /// <summary>
        /// The row's values are copied into the DataTable before validation, so the required-field
        /// check reads the edited values rather than those stored.
        /// </summary>
        protected void DataGrid_Update(object sender, DataGridCommandEventArgs e)
        {
            DataGrid_SaveData(this, e);
            string sMessage = string.Empty;
            Page page = this.NamingContainer as Page;
            bool bCheck = CheckRequiredField(this, ref sMessage);

            if (bCheck == false)
            {
                MsgBox.MsgPrompt(this.Page, sMessage);
                #region Requery SUB CLAIM TYPE / TYPE OF CLAIM
                // Restores the claim-provider control status on the edited row using the sub code
                // that ItemDataBound left in hdnSubCode; the page must contain lblClaimCode.
                string sClaimCode = ((System.Web.UI.WebControls.Label)page.FindControl("lblClaimCode")).Text.Trim();
                HtmlInputHidden hdnSubCode = (HtmlInputHidden)page.FindControl("hdnSubCode");
                if (hdnSubCode != null)
                    if (!string.IsNullOrEmpty(hdnSubCode.Value))
                        SetControlStatus(sClaimCode, hdnSubCode.Value, e.Item);            
                #endregion
            }
            else
            {
                bool bIsOk = true;

                if (BeforeUpdate != null)
                    bIsOk = BeforeUpdate(this, e);

                if (bIsOk == false)
                    return;

                // Writes every changed row in the DataSet, including an added row, to the
                // database.
                DataAdapter.Update(DataAdapter.DS);

                ((DataGrid)sender).EditItemIndex = -1;

                // Runs after the database write so the resubmit log sees the saved rows.
                UpdateResubmitRecord();
                if (AfterUpdate != null)
                    AfterUpdate(this, e);

                IsNew = false;
                BindData();
                // Re-enables the page's New button once the added row is saved and clears the
                // resubmit view-state flag.
                TSButton btnAdd = (TSButton)page.FindControl("btnNew");
                if (btnAdd != null)
                {
                    btnAdd.Enabled = true;
                    SetViewState(false);
                }

                // The shared session connection is disposed after each successful save.
                if (conn.dbConn != null)
                    conn.Dispose();


            }
        }
        /// <summary>
        /// While the resubmit view-state flag is set, cancel is refused with a message and the row
        /// stays in edit mode.
        /// </summary>
        protected void DataGrid_Cancel(object sender, DataGridCommandEventArgs e)
        {
            if (CheckViewState())
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, "Please update the record instead of cancel the action.");
            }
            else
            {
                ((DataGrid)sender).EditItemIndex = -1;
                IsNew = false;
                BindData();
            }
        }

        /// <summary>
        /// Marks the row deleted in the default view and sends the delete through the adapter at
        /// once, with no confirmation step.
        /// </summary>
        protected void DataGrid_Delete(object sender, DataGridCommandEventArgs e)
        {
            DataView view = TableSource.DefaultView;
            view.Delete(e.Item.DataSetIndex);
            DataAdapter.Update(DataAdapter.DS);
            ((DataGrid)sender).EditItemIndex = -1;
            IsNew = false;
            BindData();
        }

        /// <summary>
        /// Walks the template rows in the same order and with the same EditForm rule used to build
        /// the columns, so the counter j tracks the cell of each editable field; cell index is j +
        /// 2, or j + 3 with the checkbox column.
        /// </summary>
        private void DataGrid_SaveData(TSDataGrid grid, DataGridCommandEventArgs e)
        {
            DataTable xmlTable = Template_Load(grid.NamingContainer as Page, grid.Template);
            DataView tableView = grid.DataAdapter.DS.Tables[0].DefaultView;

            int j = 0;
            int iStartIndex = _approveCheckBox ? 3 : 2;
            foreach (DataRow xmlRow in xmlTable.Rows)
            {
                TemplateColumn clm = new TemplateColumn();

                if (xmlRow["EditForm"].ToString() == "false")
                    continue;

                object obj = new object();
                Control ctrl;
                // Each edit template is expected to put its input control first in the cell.
                ctrl = e.Item.Cells[j + iStartIndex].Controls[0];
                j++;
                // The ReadOnly case jumps to the next template row after j has moved on, so its
                // cell is counted but its value is never written.
                switch (xmlRow["FieldType"].ToString())
                {
                    case "ReadOnly":
                        continue;
                    case "SelectForm":
                        clm.EditItemTemplate = new ClmEditSelectFormTemplate(xmlRow["UseField"].ToString().Trim(), xmlRow["SelectCat"].ToString().Trim(), 0);
                        break;
                    case "Date":
                        obj = ((WebDateChooser)ctrl).Value;
                        break;
                    case "Auto_Post_Date":
                        clm.EditItemTemplate = new ClmEditDateTemplate(xmlRow["UseField"].ToString().Trim(),0, false);
                        break;
                    case "DropDown":
                        obj = ((DropDownList)ctrl).SelectedItem.Value;
                        break;
                    case "CheckBox":
                        clm.EditItemTemplate = new ClmEditCheckBoxTemplate(xmlRow["UseField"].ToString().Trim());
                        break;
                    case "Dollar":
                        obj = ((Infragistics.WebUI.WebDataInput.WebNumericEdit)ctrl).Value;
                        // An empty numeric editor reports NaN, stored as 0; other values are
                        // rounded to two places, so 3.14159 becomes 3.14, while EXG_RATE keeps
                        // full precision.
                        if (obj.ToString().Equals("NaN", StringComparison.CurrentCultureIgnoreCase)) obj = 0;
                        if(!xmlRow["UseField"].ToString().Trim().ToUpper().Equals("EXG_RATE"))
                            obj = Math.Round(ToDouble(obj.ToString()), 2);
                        break;
                    case "Numeric":
                        obj = ((WebNumericEdit)ctrl).Value;
                        // ConvertUtil.ConvertObjToInt turns the numeric editor's value into an
                        // integer before it is stored.
                        obj = ConvertUtil.ConvertObjToInt(obj);
                        break;
                    case "Calculate":
                        obj = ToDouble(((TextBox)ctrl).Text.Trim());
                        break;
                    case "Time":
                        string sTime = ((WebMaskEdit)ctrl).Value.ToString();
                        // An empty time mask returns only its separator ":", which is stored as an
                        // empty string.
                        if (sTime.Trim().Equals(":")) obj = string.Empty;
                        else obj = sTime;
                        break;
                    case "SelectAttachFileForm":
                        // The transaction number prefixes the saved file name so attachments from
                        // different transactions stay apart.
                        string sClaimNo = GetTransNo();
                        // A file the web server would run (.aspx, .config, ...) is not kept in the served attachment folder: the line keeps its file.
                        string sExt = Path.GetExtension(((System.Web.UI.HtmlControls.HtmlInputFile)ctrl).PostedFile.FileName).Split(':')[0].TrimEnd(' ', '.').ToUpperInvariant();
                        // The extension is cut at any ':' and stripped of trailing spaces and dots
                        // before matching, so "a.aspx:x" is compared as ".ASPX"; when no file is
                        // posted the extension is empty and the branches below keep the stored
                        // value.
                        if (Array.IndexOf(new[] { ".ASPX", ".ASP", ".ASHX", ".ASMX", ".ASAX", ".ASCX", ".AXD", ".CONFIG", ".CSHTML", ".VBHTML", ".SVC", ".SOAP", ".REM", ".MASTER", ".CS", ".VB", ".SHTML", ".SHTM", ".STM", ".CER", ".PHP", ".EXE", ".DLL", ".BAT", ".CMD", ".COM" }, sExt) >= 0)
                        {
                            MsgBox.MsgPrompt(this.Page, "The file extension " + sExt.ToLowerInvariant() + " is not allowed.");
                            // The field keeps its current stored file name.
                            obj = tableView[e.Item.DataSetIndex].Row[xmlRow["UseField"].ToString()].ToString().Trim();
                        }
                        else if (!string.IsNullOrEmpty(((System.Web.UI.HtmlControls.HtmlInputFile)ctrl).PostedFile.FileName.ToString()))
                        {
                            obj = Path.GetFileName(((System.Web.UI.HtmlControls.HtmlInputFile)ctrl).PostedFile.FileName.ToString());
                            // The same control is read again by index; j was already incremented,
                            // hence j - 1.
                            HtmlInputFile PostedHtmlInputCtrl = (HtmlInputFile)e.Item.Cells[iStartIndex + (j - 1)].Controls[0];
                            if (PostedHtmlInputCtrl.PostedFile != null && !String.IsNullOrEmpty(PostedHtmlInputCtrl.PostedFile.FileName.Trim()))
                            {
                                // Attachments go to the xml_attachments folder one level above the
                                // current request path.
                                string myPath = System.Web.HttpContext.Current.Server.MapPath("../xml_attachments/");

                                string strFileName = String.Empty;
                                strFileName = Path.GetFileName(PostedHtmlInputCtrl.PostedFile.FileName.Trim());
                                strFileName = Path.GetFileName(sClaimNo + "_" + strFileName);
                                if (!String.IsNullOrEmpty(strFileName))
                                {
                                    // Any existing file with the prefixed name is deleted before
                                    // the new one is saved.
                                    if (System.IO.File.Exists(myPath + strFileName))
                                        System.IO.File.Delete(myPath + strFileName);
                                }

                                // Names longer than 50 characters are cut while keeping the
                                // extension: for a 60-character "…pdf" name the suffix becomes
                                // "_.pdf" (5 characters), so 45 characters of the name remain,
                                // giving exactly 50.
                                if (strFileName.Length > 50)
                                {
                                    if (strFileName.LastIndexOf('.') > -1)
                                    {
                                        string strName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
                                        string strExt = "_" + strFileName.Substring(strFileName.LastIndexOf('.'));
                                        strFileName = strName.Substring(0, 50 - strExt.Length) + strExt;
                                    }
                                    else
                                        strFileName = strFileName.Substring(0, 50);
                                }
                                // The stored value is the final short name, not the full path on
                                // disk.
                                obj = strFileName;
                                strFileName = myPath + strFileName;
                                PostedHtmlInputCtrl.PostedFile.SaveAs(strFileName);
                            }
                        }
                        else {
                            // With no upload the field keeps its current stored file name.
                            if (!string.IsNullOrEmpty(xmlRow["UseField"].ToString().Trim()))
                                obj = tableView[e.Item.DataSetIndex].Row[xmlRow["UseField"].ToString()].ToString().Trim();
                        }
                        break;
                    case "MultiSelectDDL":
                        obj = ((MultiSelectDropDownList)ctrl).Value;
                        break;
                    default:
                        obj = ((TextBox)ctrl).Text.Trim();
                        break;
                }

                // The value is written to the row by column name, overwriting whatever was there.
                tableView[e.Item.DataSetIndex].Row[xmlRow["UseField"].ToString()] = obj;
            }


            // When the page header holds the UCCATHAYOVERSEA user control, its country and cost
            // centre values are also copied into the edited row.
            Page pg = this.NamingContainer as Page;
            if (pg != null)
            {
                Panel pnlHeader = (Panel)pg.FindControl("pnlHeaderUserControl");
                if (pnlHeader != null && pnlHeader.HasControls())
                {
                    switch (pnlHeader.Controls[0].ID.ToString().ToUpper())
                    {
                        case "UCCATHAYOVERSEA":
                            DropDownList ddl = pnlHeader.Controls[0].FindControl("ddlCountry") as DropDownList;
                            if (ddl != null) tableView[e.Item.DataSetIndex].Row["COUNTRY_CODE"] = ddl.SelectedValue.ToString().Trim();

                            TextBox txt = pnlHeader.Controls[0].FindControl("txtCostCentre") as TextBox;
                            if (txt != null) tableView[e.Item.DataSetIndex].Row["COST_CENTRE"] = txt.Text.Trim();
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Edit and alternating rows get claim-specific behaviour on their sub-claim dropdown; the
        /// footer row gets the column totals.
        /// </summary>
        protected void DataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Plain items are not handled, so only alternating rows and the row in edit mode are
            // examined.
            if (e.Item.ItemType == ListItemType.EditItem || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                try
                {
                    DataGrid dataGrid = (System.Web.UI.WebControls.DataGrid)sender;

                    DropDownList ddl = null;
                    string sClaimCode = string.Empty;
                    string sSubCode = string.Empty;
                    // The first column whose header mentions SUB CLAIM, TYPE OF CLAIM or TYPE OF
                    // EXPENSES is taken to hold the dropdown in its first control.
                    for (int itemID = 0; itemID < e.Item.Cells.Count; itemID++)
                    {
                        string id = dataGrid.Columns[itemID].HeaderText.Trim().ToUpper();
                        if (id.Contains("SUB CLAIM") || id.Contains("TYPE OF CLAIM") || id.Contains("TYPE OF EXPENSES"))
                        {
                            ddl = e.Item.Cells[itemID].Controls[0] as DropDownList;
                            sSubCode = ddl.SelectedValue.ToString();
                            break;
                        }
                    }
                    // Any exception, including when no such column exists and ddl stays null, is
                    // caught by the empty handler below and the row is left as is.
                    ddl.Attributes.Add("onchange", "OnChangeValue(" + ddl.ClientID + ")");
                    Page page = this.NamingContainer as Page;
                    sClaimCode = ((System.Web.UI.WebControls.Label)page.FindControl("lblClaimCode")).Text.Trim();
                    HtmlInputHidden hdnSubCode = (HtmlInputHidden)page.FindControl("hdnSubCode");
                    // The chosen sub code is saved in a hidden field so DataGrid_Update can
                    // restore control status after a failed validation.
                    if (!string.IsNullOrEmpty(sSubCode)) hdnSubCode.Value = sSubCode;

                    if (!string.IsNullOrEmpty(sSubCode))
                        SetControlStatus(sClaimCode, sSubCode, e.Item);
                }
                catch
                {
                }
            }
            else if (e.Item.ItemType == ListItemType.Footer)
            {
                // Only template rows shown in both the view and the edit form are counted,
                // matching the columns an editable grid creates.
                DataTable xmlTable = Template_Load(this.NamingContainer as Page, Template);
                DataView tableView = DataAdapter.DS.Tables[0].DefaultView;

                xmlTable.CaseSensitive = false;
                xmlTable.DefaultView.RowFilter = "ViewFolder ='true' and EditForm ='true'";

                for (int i = 0; i < xmlTable.DefaultView.Count; i++)
                {
                    // -1 marks a cell that gets no total and is rendered as a non-breaking space.
                    double iSum = -1;

                    string sUseField = xmlTable.DefaultView[i].Row["UseField"].ToString().Trim().ToUpper();
                    string sFieldType = xmlTable.DefaultView[i].Row["FieldType"].ToString().Trim().ToUpper();
                    bool bSumTotal = (xmlTable.DefaultView[i].Row["SumTotal"].ToString().Trim().ToUpper() == "TRUE" ? true : false);

                    // A UseField whose name contains NUMERIC gets 0, so it shows a total even
                    // without SumTotal.
                    if (sUseField.Trim().Contains("NUMERIC")) iSum = 0;

                    if (bSumTotal)
                    {
                        iSum = 0;

                        // Each cell is rounded to two places before adding: 10.456 and 2.5 give
                        // 10.46 + 2.5 = 12.96, shown as "12.96"; rows are read from the table in
                        // row order, not view order.
                        if (tableView.Count > 0)
                        {
                            for (int j = 0; j < tableView.Count; j++)
                            {
                                if (!string.IsNullOrEmpty(tableView.Table.Rows[j][sUseField].ToString()))
                                    iSum += Math.Round(Convert.ToDouble(tableView.Table.Rows[j][sUseField].ToString()), 2);
                            }
                        }
                    }

                    // The first counted field's cell is replaced by the word "Total" in cell 0.
                    if (i == 0)
                        e.Item.Cells[0].Text = "Total";
                    else
                    {
                        // Footer cells use the same offset as DataGrid_SaveData: 2, or 3 with the
                        // checkbox column.
                        int iStartIndex = _approveCheckBox ? 3 : 2;
                        if (iSum >= 0)
                        {
                            // NUMERIC field types show the total as an integer, others with two
                            // decimals.
                            if (sFieldType.Contains("NUMERIC"))
                                e.Item.Cells[i + iStartIndex].Text = ConvertUtil.ConvertObjToInt(iSum).ToString();
                            else
                                e.Item.Cells[i + iStartIndex].Text = string.Format("{0:0.00}", iSum);
                        }
                        else
                            e.Item.Cells[i + iStartIndex].Text = "&nbsp;";
                    }
                }
            }
        }

        /// <summary>
        /// Appends an empty row; it is only written to the database by a later adapter update.
        /// </summary>
        private void DataGrid_AddRow()
        {
            DataTable table = DataAdapter.DS.Tables[0];
            DataRow row = table.NewRow();
            table.Rows.Add(row);
        }

        /// <summary>
        /// The new row is the last one in the table, so its index is put into edit mode; IsNew
        /// makes Initialize add it again on the next postback.
        /// </summary>
        public void DataGrid_NewRow()
        {
            DataGrid_AddRow();
            this.EditItemIndex = this.TableSource.Rows.Count - 1;
            IsNew = true;
            this.BindData();
        }
        #endregion

        #region Utility Function

        private double ToDouble(string str)
        {
            double tmp = 0;
            try
            {
                if (str != "")
                    tmp = Convert.ToDouble(str);
            }
            catch
            {

            }

            return tmp;
        }
        //Set Control status
        protected virtual void SetControlStatus(string sClaimCode, string sSubCode, DataGridItem e)
        {
            Assembly assembly;
            Type[] types;
            assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
            types = assembly.GetTypes();

            foreach (Type type in types)
            {
                if (type.Name.ToUpper() == "CLAIMPROVIDER")
                {
                    MethodInfo method = type.GetMethod("SetControlStatus");
                    object[] parameters = new object[] { sClaimCode, sSubCode, e };
                    method.Invoke(Activator.CreateInstance(type), parameters);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false when no CLAIMPROVIDER type is found. The message goes in the argument
        /// array, and reflection writes a ref parameter back into that array, so parameters[1]
        /// holds the provider's message after the call.
        /// </summary>
        protected virtual bool CheckRequiredField(TSDataGrid grid, ref string sErrMsg)
        {
            bool bCheck = false;

            Assembly assembly;
            Type[] types;
            assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
            types = assembly.GetTypes();

            foreach (Type type in types)
            {
                if (type.Name.ToUpper() == "CLAIMPROVIDER")
                {
                    MethodInfo method = type.GetMethod("CheckRequiredField");
                    object[] parameters = new object[] { grid, sErrMsg };
                    bCheck = (bool)method.Invoke(Activator.CreateInstance(type), parameters);
                    sErrMsg = parameters[1].ToString();
                    break;
                }
            }

            return bCheck;
        }

        /// <summary>
        /// Returns null when no CLAIMPROVIDER type is found.
        /// </summary>
        protected virtual List<string> GetPrimaryColumns(string table)
        {
            List<string> columns = null;
            Assembly assembly;
            Type[] types;
            assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
            types = assembly.GetTypes();

            foreach (Type type in types)
            {
                if (type.Name.ToUpper() == "CLAIMPROVIDER")
                {
                    MethodInfo method = type.GetMethod("GetPrimaryColumns");
                    object[] parameters = new object[] { table };
                    columns = (List<string>)method.Invoke(Activator.CreateInstance(type), parameters);
                    break;
                }
            }

            return columns;
        }

        /// <summary>
        /// Returns the trimmed text of the page's lblTransNo label, or null when the label is
        /// absent.
        /// </summary>
        protected string GetTransNo()
        {
            Page pg = this.NamingContainer as Page;
            Label lblTransNo = pg.FindControl("lblTransNo") as Label;
            if (lblTransNo != null) return lblTransNo.Text.Trim();
            return null;
        }

        /// <summary>
        /// Set status for Header UserControls
        /// </summary>
        private void SetUserControlStatus()
        {
            // Header controls are enabled only while some row is in edit mode.
            bool bStatus = EditItemIndex > -1 ? true : false;

            Page pg = this.NamingContainer as Page;
            if (pg != null)
            {
                Panel pnlHeader = (Panel)pg.FindControl("pnlHeaderUserControl");
                if (pnlHeader != null && pnlHeader.HasControls())
                {
                    switch (pnlHeader.Controls[0].ID.ToString().ToUpper())
                    {
                        case "UCCATHAYOVERSEA":
                            DropDownList ddl = pnlHeader.Controls[0].FindControl("ddlCountry") as DropDownList;
                            if (ddl != null) ddl.Enabled = bStatus;

                            TextBox txt = pnlHeader.Controls[0].FindControl("txtCostCentre") as TextBox;
                            if (txt != null) txt.Enabled = bStatus;
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the bResubmitClaim property of the first type named RESUBMITCLAIM in the claim
        /// core assembly; when it is true, the provider's resubmit log is updated for all rows in
        /// the grid.
        /// </summary>
        protected virtual void UpdateResubmitRecord()
        {
            //determine whether its resubmit
            bool bResubmitClaim = false;
            Assembly assemblyResubmit = System.Reflection.Assembly.Load("Lorrerex.eSolution.eClaim.Core");
            Type[] typesResubmit = assemblyResubmit.GetTypes();
            bool bFound = false;
            foreach (Type t in typesResubmit)
            {
                if (bFound)
                {
                    break;
                }
                if (t.Name.ToUpper() == "RESUBMITCLAIM")
                {
                    PropertyInfo[] props = t.GetProperties();
                    foreach (PropertyInfo prop in props)
                    {
                        if (prop.Name == "bResubmitClaim")
                        {
                            // The Type object is passed as the target, as used for a static
                            // property.
                            bResubmitClaim = (bool)prop.GetValue(t, null);
                            bFound = true;
                            break;
                        }
                    }
                }
            }

            //if resubmit, update resubmit history log
            if (bResubmitClaim)
            {
                Assembly assembly;
                Type[] types;
                assembly = Assembly.Load("Lorrerex.eSolution.eClaim.Business");
                types = assembly.GetTypes();

                // Unlike the other provider calls this loop has no break, so every type named
                // CLAIMPROVIDER is invoked.
                foreach (Type type in types)
                {
                    if (type.Name.ToUpper() == "CLAIMPROVIDER")
                    {
                        string strRecID = string.Empty;
                        // Builds a quoted list of REC_IDs: rows 7 and 9 give "'7','9',", and the
                        // Substring drops the trailing comma; this needs at least one row in
                        // TableSource.
                        for (int i = 0; i < TableSource.Rows.Count; i++)
                            strRecID = strRecID + "'" + TableSource.Rows[i]["REC_ID"].ToString().Trim() + "',";

                        strRecID = strRecID.Substring(0, strRecID.Length - 1);
                        // The status is taken from the first row only and passed with the fixed
                        // value "false".
                        string strStatus = TableSource.Rows[0]["STATUS"].ToString(); //latest status

                        MethodInfo method = type.GetMethod("UpdateResubmitRecord"); //provider method
                        object[] parameters = new object[] { strRecID, "false", strStatus };
                        method.Invoke(Activator.CreateInstance(type), parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the bViewStateForResubmit flag by reflection from the VIEWSTATEFORRESUBMIT type;
        /// on any failure the error goes to the console and false is returned.
        /// </summary>
        private bool CheckViewState()
        {
            bool bViewState = false;

            try
            {
                Assembly assembly = System.Reflection.Assembly.Load("Lorrerex.eSolution.eClaim.Core");
                Type[] types = assembly.GetTypes();

                bool bFound = false;
                foreach (Type t in types)
                {
                    if (bFound)
                        break;

                    if (t.Name.ToUpper() == "VIEWSTATEFORRESUBMIT")
                    {
                        PropertyInfo[] props = t.GetProperties();
                        foreach (PropertyInfo prop in props)
                        {
                            if (prop.Name == "bViewStateForResubmit")
                            {
                                bViewState = (bool)prop.GetValue(t, null);
                                bFound = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.InnerException.ToString());
            }

            return bViewState;
        }

        /// <summary>
        /// Writes the same bViewStateForResubmit flag read by CheckViewState; errors go to the
        /// console and the flag is left as it was.
        /// </summary>
        private void SetViewState(bool value)
        {
            try
            {
                Assembly assembly = System.Reflection.Assembly.Load("Lorrerex.eSolution.eClaim.Core");
                Type[] types = assembly.GetTypes();

                bool bFound = false;
                foreach (Type t in types)
                {
                    if (bFound)
                        break;

                    if (t.Name.ToUpper() == "VIEWSTATEFORRESUBMIT")
                    {
                        PropertyInfo[] props = t.GetProperties();
                        foreach (PropertyInfo prop in props)
                        {
                            if (prop.Name == "bViewStateForResubmit")
                            {
                                prop.SetValue(t, value, null);
                                bFound = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.InnerException.ToString());
            }
        }

        #endregion
    }
}
