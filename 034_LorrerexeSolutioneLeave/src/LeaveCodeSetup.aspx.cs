/*
 * Maintains the leave-type rows of the CODE table (category 'LEA') through an editable grid, plus
 * small forms that add or delete a leave code. On the first request Page_Load sets column
 * visibility from session switches, normalises one flag column in the database, fills two lookup
 * dropdowns, then calls BindData. BindData fills the typed dataset and binds the grid, and
 * DataGrid1_ItemDataBound turns each row's hidden label values into checkbox, textbox and dropdown
 * state. btnSave_Click walks every grid row, builds one UPDATE per leave code from those controls,
 * and writes an audit entry comparing the stored row with a CodeItem built alongside. Each handler
 * opens the connection with OpenDB and closes it with CloseDB on its exit paths, and BindData
 * expects that connection to be open already.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution;
using Lorrerex.Engine.Leave;
using Lorrerex.DataUtil;

using System.Data.SqlClient;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    /// <summary>
    /// Summary description for LeaveCodeSetup.
    /// </summary>
    public class LeaveCodeSetup : ELeaveBasePage
    {        
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        /// <summary>
        /// Editable grid with one row per global leave code. Cells are always reached by position,
        /// so its column order must match the index constants below.
        /// </summary>
        protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
        protected System.Web.UI.WebControls.Button btnSave;
        /// <summary>
        /// Filled once on the first request with every 'LEA' code, showing DESC and carrying CODE
        /// as the value. Each row's leave-group dropdown copies these items during binding.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLvCd;
        /// <summary>
        /// Plays the same role as ddlLvCd, but holds the 'LSC' codes that are copied into each
        /// row's scheme dropdown.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLvSchm;
        /// <summary>
        /// Page_Load makes this table, and the add and delete tables, visible only when
        /// ELeaveSession.AdvLvCdSetup is "1". No code in this page hides them.
        /// </summary>
        protected System.Web.UI.WebControls.Table tblLvCode;
        protected System.Web.UI.WebControls.Table tblAddLvCode;
        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
        protected System.Web.UI.WebControls.TextBox txtLeaveCode;
        protected System.Web.UI.WebControls.Button btnSaveLvCode;
        protected System.Web.UI.WebControls.Table tblDelLvCode;
        protected System.Web.UI.WebControls.Label lblHeader2;
        protected System.Web.UI.WebControls.Label lblLeaveCode2;
        /// <summary>
        /// Lists the global leave codes after a leading blank entry. btnDelLvCode_Click deletes
        /// whichever code is selected.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected System.Web.UI.WebControls.Button btnDelLvCode;
        /// <summary>
        /// Typed dataset whose code table BindData refills from CODE on every bind, just before the
        /// grid is bound.
        /// </summary>
        protected DataSet1 dataSet11;
        #endregion

        #region Constants
        /// <summary>
        /// Zero-based column positions in DataGrid1. Page_Load, ItemDataBound, btnSave_Click and
        /// RegisterFreezeCols all index Columns and Cells with these values. Character i of the
        /// CodeColHide session string also refers to column i. Inserting a grid column therefore
        /// means renumbering every constant after it.
        /// </summary>
        private const int _iCode = 0;
        private const int _iDesc = 1;
        private const int _iElvFlag = 2;
        private const int _iRefFlag = 3;
        private const int _iReasonFlag = 4;
        private const int _iConfirmDateApply = 5;
        private const int _iConfirmApply = 6;
        private const int _iAdvEntLv = 7;
        private const int _iHRAlert = 8;
        private const int _iAdvOn = 9;
        private const int _iAutoAppr = 10;
        private const int _iAllowCode = 11;
        private const int _iCDOOn = 12;
        private const int _iPeriodApply = 13;
        private const int _iPreventApply = 14;
        private const int _iUrgentDY = 15;
        private const int _iApyMsg = 16;
        private const int _iBlockLvl = 17;
        private const int _iBlockLvlFixed = 18;
        private const int _iFullHalf = 19;
        private const int _iCcRequired = 20;
        private const int _iNationality = 21;
        private const int _iCategoryCode = 22;
        private const int _iHideAmPm = 23;
        private const int _iMaritalStatus = 24;
        private const int _iSuppDoc = 25;
        private const int _iAttachMand = 26;
        private const int _iNoAlert = 27;
        private const int _iChildLeave = 28;
        private const int _iChildSelect = 29;
        private const int _iChildYear = 30;
        private const int _iChildMaxNo = 31;
        private const int _iChildMax = 32;
        private const int _iChildNationality = 33;
        private const int _iChildAgeMeth = 34;
        private const int _iConsumeEnt = 35;
        private const int _iCcEmp = 36;
        private const int _iHRAppr = 37;
        private const int _iHREmpNo = 38;
        private const int _iN3Claim = 39;
        private const int _iSuppDoc2 = 40;
        private const int _iJobSync = 41;
        private const int _iJobNo = 42;
        private const int _iJobSite = 43;
        private const int _iMethod = 44;
        private const int _iSatFull = 45;
        private const int _iEntDays = 46;
        private const int _iBfMethod = 47;
        private const int _iGender = 48;
        private const int _iLvGrp = 49;
        private const int _iLvSchm = 50;
        private const int _iMaxBf = 51;
        private const int _iMaxSatHalfDays = 52;
        private const int _iProEnt = 53;
        private const int _iLvMethod = 54;
        private const int _iCcEmp2 = 55;
        private const int _iLink1 = 56;
        private const int _iCertification = 57;
        private const int _iBlockLeave = 58;
        private const int _iDecYtd = 59;
        private const int _iSuppDocReminder = 60;
        private const int _iMaxDayPerApp = 61;
        #endregion

        #region Initialization
        /// <summary>
        /// InitializeComponent runs before base.OnInit. This creates the dataset and attaches the
        /// ItemDataBound handler before any load or binding can happen.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            // 
            // dataSet11
            // 
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

        }
        #endregion

        #region Load Page
        /// <summary>
        /// All of this runs only on the first GET. On postbacks the grid rows, column visibility
        /// and dropdown items come back from view state, so the button handlers read the values the
        /// user edited rather than freshly loaded ones.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // When a category mapping field is set, that name becomes the category column
                // header with underscores shown as spaces, so "EMP_TYPE" shows as "EMP TYPE". A
                // non-empty mapping description then overrides it.
                if (ELeaveSession.CatMapField != "")
                {
                    DataGrid1.Columns[_iCategoryCode].HeaderText = ELeaveSession.CatMapField.Replace("_", " ");
                    if (ELeaveSession.CatMapDesc != "")
                        DataGrid1.Columns[_iCategoryCode].HeaderText = ELeaveSession.CatMapDesc;
                }

                // CodeColHide is read by position: a "1" at character i hides grid column i. For
                // example, "1001" hides column 0 (code) and column 3 (reference flag). Columns
                // beyond the string's length keep their declared visibility.
                string arr = ELeaveSession.CodeColHide;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].ToTrim() == "1")
                        DataGrid1.Columns[i].Visible = false;
                }

                // "1" shows the supporting-document column, and "2" also shows the reminder
                // column. Any other value leaves both columns as declared.
                if (ELeaveSession.SuppDoc == "1")
                    DataGrid1.Columns[_iSuppDoc2].Visible = true;
                else if (ELeaveSession.SuppDoc == "2")
                {
                    DataGrid1.Columns[_iSuppDoc2].Visible = true;
                    DataGrid1.Columns[_iSuppDocReminder].Visible = true;
                }

                // The max-days column appears only when the session switch is "1". btnSave_Click
                // still writes its value either way.
                if (ELeaveSession.ChkMaxDay == "1")
                    DataGrid1.Columns[_iMaxDayPerApp].Visible = true;

                // Any of the three modes "1", "2" or "3" shows the month-applicable column that
                // sits at _iAdvEntLv.
                if (ELeaveSession.AdvEntLv == "1" || ELeaveSession.AdvEntLv == "2" || ELeaveSession.AdvEntLv == "3")
                    DataGrid1.Columns[_iAdvEntLv].Visible = true;

                // The job-sync flag, job number and job site columns are switched on together by a
                // single session setting.
                if (ELeaveSession.EJobSync == "1")
                {
                    DataGrid1.Columns[_iJobSync].Visible = true;
                    DataGrid1.Columns[_iJobNo].Visible = true;
                    DataGrid1.Columns[_iJobSite].Visible = true;
                }

                // Advanced setup reveals the add and delete tables and eleven columns.
                // btnSave_Click writes those eleven only in the same mode; with it off they stay
                // hidden and are never written.
                if (ELeaveSession.AdvLvCdSetup == "1")
                {
                    tblAddLvCode.Visible = true;
                    tblDelLvCode.Visible = true;
                    tblLvCode.Visible = true;

                    DataGrid1.Columns[_iMethod].Visible = true;
                    DataGrid1.Columns[_iSatFull].Visible = true;
                    DataGrid1.Columns[_iEntDays].Visible = true;
                    DataGrid1.Columns[_iBfMethod].Visible = true;
                    DataGrid1.Columns[_iGender].Visible = true;
                    DataGrid1.Columns[_iLvGrp].Visible = true;
                    DataGrid1.Columns[_iLvSchm].Visible = true;
                    DataGrid1.Columns[_iMaxBf].Visible = true;
                    DataGrid1.Columns[_iMaxSatHalfDays].Visible = true;
                    DataGrid1.Columns[_iProEnt].Visible = true;
                    DataGrid1.Columns[_iLvMethod].Visible = true;
                }

                // The certification column is shown only when certification approval is switched
                // on. Its value is saved regardless of this switch.
                if (ELeaveSession.CertAppr == "1")
                {
                    DataGrid1.Columns[_iCertification].Visible = true;
                }

                // For an admin user whose rights string starts with "1", the save button is
                // hidden. The grid can still be viewed but not saved from this page. The length
                // check guards the Substring call against an empty string.
                if (LoginSession.IsUserAdmin == "1")
                {
                    if (ELeaveSession.UserAdmRight != "" && ELeaveSession.UserAdmRight.Length >= 1)
                    {
                        if (ELeaveSession.UserAdmRight.Substring(0, 1) == "1")
                            btnSave.Visible = false;
                    }
                }

                // This connection serves the normalising update, both lookups and BindData. Every
                // early return below closes it first.
                OpenDB();

                // Runs on every first request. Each row whose ALLOW_CODE is 'Y' gets
                // CUSTOM_FLOW_TYPE = 'Y' and has ALLOW_CODE cleared, so afterwards only
                // CUSTOM_FLOW_TYPE carries the marker. A second run changes nothing because no row
                // still matches. btnSave_Click writes the allow-code checkbox to CUSTOM_FLOW_TYPE
                // as well.
                string sSql = "update CODE set CUSTOM_FLOW_TYPE = 'Y', ALLOW_CODE = '' where ALLOW_CODE = 'Y'";
                bool bOk = DbConn.ExecuteNonQuery(sSql, false);

                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Loads every leave code sorted by description, across all companies and schemes.
                // BindData, by contrast, takes only rows with no company and no scheme.
                sSql = "SELECT CODE, [DESC] FROM CODE WHERE  CATEGORY = 'LEA' ORDER BY [DESC] ";
                DataTable dt = new DataTable();
                if (!DbConn.OpenTable(sSql, ref dt))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Text and value are trimmed here, so the value matches the trimmed label text
                // that ItemDataBound compares against.
                foreach (DataRow dr in dt.Rows)
                    ddlLvCd.Items.Add(new ListItem(dr["DESC"].ToTrim(), dr["CODE"].ToTrim()));

                // Leave schemes ('LSC') become the source for each row's scheme dropdown. A
                // failure here stops the page before the grid is bound.
                sSql = "SELECT CODE, [DESC] FROM CODE WHERE  CATEGORY = 'LSC' ORDER BY [DESC] ";
                dt = new DataTable();
                if (!DbConn.OpenTable(sSql, ref dt))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                foreach (DataRow dr in dt.Rows)
                    ddlLvSchm.Items.Add(new ListItem(dr["DESC"].ToTrim(), dr["CODE"].ToTrim()));

                // BindData must come after both lookups. ItemDataBound copies ddlLvCd and
                // ddlLvSchm into every row, so binding earlier would leave the row dropdowns
                // empty.
                BindData();
                CloseDB();
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Refills dataSet11.code with the global leave codes, meaning those with an empty or NULL
        /// company and scheme, ordered by CODE. It then rebinds the grid, rebuilds ddlLeaveCode in
        /// advanced mode, and registers the column-freezing script. Callers must already have an
        /// open connection. On a failed query it shows the error and closes the connection itself.
        /// </summary>
        private void BindData()
        {
            DataTable dt = dataSet11.code;

            // btnSave_Click uses this same filter to load each row's old values, so the grid and
            // the audit look at the same set of rows.
            bool bOk = DbConn.FillTable("select * from CODE where CATEGORY = 'LEA' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)  AND (LEAVE_SCHEME ='' OR LEAVE_SCHEME IS NULL) order by CODE", false, ref dt);
            if (!bOk)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // Binding raises DataGrid1_ItemDataBound once per row, which derives checkbox and
            // dropdown state from the hidden labels.
            DataGrid1.DataBind();

            if (ELeaveSession.AdvLvCdSetup == "1")
            {
                // The list is rebuilt from scratch with a blank first entry. After an add or a
                // delete it matches the grid, and no code is preselected for deletion.
                ddlLeaveCode.Items.Clear();
                ddlLeaveCode.Items.Add("");

                System.Data.IDataReader reader = null;
                // Uses the same query as the grid, so the delete list offers exactly the codes
                // shown in the grid.
                bOk = DbConn.FillReader("select * from CODE where CATEGORY = 'LEA' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)  AND (LEAVE_SCHEME ='' OR LEAVE_SCHEME IS NULL) order by CODE", false, ref reader);
                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Each code becomes one list entry, with trimmed CODE as the value and trimmed
                // DESC as the text.
                while (reader.Read())
                {
                    ListItem li = new ListItem();
                    li.Value = reader["CODE"].ToString().Trim();
                    li.Text = reader["DESC"].ToString().Trim();
                    ddlLeaveCode.Items.Add(li);
                }
            }

            // Registered on every bind, so the script reflects the column visibility in force at
            // that moment.
            RegisterFreezeCols();

        }

        /// <summary>
        /// Runs for each grid row during DataBind. Each row carries hidden labels holding the raw
        /// stored values; this handler trims the text boxes and turns labels into checkbox and
        /// dropdown state. FindControl on a cell searches the row's naming container, so the
        /// control ID is what picks the control.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header, footer and separator items have no data controls, so only item and
            // alternating-item rows are processed.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ((TextBox)e.Item.Cells[_iDesc].FindControl("txtDesc")).Text = ((TextBox)e.Item.Cells[_iDesc].FindControl("txtDesc")).Text.Trim();
                // These three flags are inverted: the ELV, reference and reason boxes are ticked
                // when the stored value is "0". This matches btnSave_Click, which writes 0 for a
                // ticked box and 1 for an unticked one.
                if (((Label)e.Item.Cells[_iElvFlag].FindControl("lblElvFlag")).Text.Trim() == "0")
                    ((CheckBox)e.Item.Cells[_iElvFlag].FindControl("chkElvFlag")).Checked = true;
                if (((Label)e.Item.Cells[_iRefFlag].FindControl("lblRefFlag")).Text.Trim() == "0")
                    ((CheckBox)e.Item.Cells[_iRefFlag].FindControl("chkRefFlag")).Checked = true;
                if (((Label)e.Item.Cells[_iReasonFlag].FindControl("lblReasonFlag")).Text.Trim() == "0")
                    ((CheckBox)e.Item.Cells[_iReasonFlag].FindControl("chkReasonFlag")).Checked = true;
                // Most other checkbox flags tick on "1". Unticked is the default, so any other
                // stored value, including empty, leaves the box clear.
                if (((Label)e.Item.Cells[_iConfirmDateApply].FindControl("lblConfirmDateApply")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iConfirmDateApply].FindControl("chkConfirmDateApply")).Checked = true;
                ((TextBox)e.Item.Cells[_iConfirmApply].FindControl("txtConfirmApply")).Text = ((TextBox)e.Item.Cells[_iConfirmApply].FindControl("txtConfirmApply")).Text.Trim();
                ((TextBox)e.Item.Cells[_iAdvEntLv].FindControl("txtAdvancedLeave")).Text = ((TextBox)e.Item.Cells[_iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim();
                if (((Label)e.Item.Cells[_iHRAlert].FindControl("lblHRAlert")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iHRAlert].FindControl("chkHRAlert")).Checked = true;
                ((TextBox)e.Item.Cells[_iHREmpNo].FindControl("txtHrApp")).Text = ((TextBox)e.Item.Cells[_iHREmpNo].FindControl("txtHrApp")).Text.Trim();
                ((TextBox)e.Item.Cells[_iAdvOn].FindControl("txtAdvOn")).Text = ((TextBox)e.Item.Cells[_iAdvOn].FindControl("txtAdvOn")).Text.Trim();
                if (((Label)e.Item.Cells[_iAutoAppr].FindControl("lblAutoAppr")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iAutoAppr].FindControl("chkAutoAppr")).Checked = true;
                // The allow-code box ticks on "Y" rather than "1". btnSave_Click saves it as
                // CUSTOM_FLOW_TYPE 'Y' or ''.
                if (((Label)e.Item.Cells[_iAllowCode].FindControl("lblAllowCode")).Text.Trim() == "Y")
                    ((CheckBox)e.Item.Cells[_iAllowCode].FindControl("chkAllowCode")).Checked = true;
                if (((Label)e.Item.Cells[_iCDOOn].FindControl("lblCDOOn")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iCDOOn].FindControl("chkCDOOn")).Checked = true;
                ((TextBox)e.Item.Cells[_iPeriodApply].FindControl("txtPeriodApply")).Text = ((TextBox)e.Item.Cells[_iPeriodApply].FindControl("txtPeriodApply")).Text.Trim();
                ((TextBox)e.Item.Cells[_iPreventApply].FindControl("txtPreventApply")).Text = ((TextBox)e.Item.Cells[_iPreventApply].FindControl("txtPreventApply")).Text.Trim();
                ((TextBox)e.Item.Cells[_iUrgentDY].FindControl("txtUrgentDY")).Text = ((TextBox)e.Item.Cells[_iUrgentDY].FindControl("txtUrgentDY")).Text.Trim();
                ((TextBox)e.Item.Cells[_iApyMsg].FindControl("txtApyMsg")).Text = ((TextBox)e.Item.Cells[_iApyMsg].FindControl("txtApyMsg")).Text.Trim();
                ((TextBox)e.Item.Cells[_iBlockLvl].FindControl("txtBlockLvl")).Text = ((TextBox)e.Item.Cells[_iBlockLvl].FindControl("txtBlockLvl")).Text.Trim();
                if (((Label)e.Item.Cells[_iBlockLvlFixed].FindControl("lblBlockLvlFixed")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iBlockLvlFixed].FindControl("chkBlockLvlFixed")).Checked = true;
                ((TextBox)e.Item.Cells[_iFullHalf].FindControl("txtFullHalf")).Text = ((TextBox)e.Item.Cells[_iFullHalf].FindControl("txtFullHalf")).Text.Trim();
                if (((Label)e.Item.Cells[_iCcRequired].FindControl("lblCcrequired")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iCcRequired].FindControl("chkCcrequired")).Checked = true;
                ((TextBox)e.Item.Cells[_iNationality].FindControl("txtNationality")).Text = ((TextBox)e.Item.Cells[_iNationality].FindControl("txtNationality")).Text.Trim();
                ((TextBox)e.Item.Cells[_iCategoryCode].FindControl("txtCategoryCode")).Text = ((TextBox)e.Item.Cells[_iCategoryCode].FindControl("txtCategoryCode")).Text.Trim();
                if (((Label)e.Item.Cells[_iHideAmPm].FindControl("lblHideAmPm")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iHideAmPm].FindControl("chkHideAmPm")).Checked = true;
                ((TextBox)e.Item.Cells[_iMaritalStatus].FindControl("txtMaritalStatus")).Text = ((TextBox)e.Item.Cells[_iMaritalStatus].FindControl("txtMaritalStatus")).Text.Trim();
                if (((Label)e.Item.Cells[_iSuppDoc].FindControl("lblSuppDoc")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iSuppDoc].FindControl("chkSuppDoc")).Checked = true;
                ((TextBox)e.Item.Cells[_iAttachMand].FindControl("txtAttachMand")).Text = ((TextBox)e.Item.Cells[_iAttachMand].FindControl("txtAttachMand")).Text.Trim();
                if (((Label)e.Item.Cells[_iNoAlert].FindControl("lblNoAlert")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iNoAlert].FindControl("chkNoAlert")).Checked = true;
                if (((Label)e.Item.Cells[_iChildLeave].FindControl("lblChildLeave")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iChildLeave].FindControl("chkChildLeave")).Checked = true;
                if (((Label)e.Item.Cells[_iChildSelect].FindControl("lblChildSelect")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iChildSelect].FindControl("chkChildSelect")).Checked = true;
                ((TextBox)e.Item.Cells[_iChildYear].FindControl("txtChildYear")).Text = ((TextBox)e.Item.Cells[_iChildYear].FindControl("txtChildYear")).Text.Trim();
                ((TextBox)e.Item.Cells[_iChildMaxNo].FindControl("txtChildMaxNo")).Text = ((TextBox)e.Item.Cells[_iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim();
                ((TextBox)e.Item.Cells[_iChildMax].FindControl("txtChildMax")).Text = ((TextBox)e.Item.Cells[_iChildMax].FindControl("txtChildMax")).Text.Trim();
                ((TextBox)e.Item.Cells[_iChildNationality].FindControl("txtChildNationality")).Text = ((TextBox)e.Item.Cells[_iChildNationality].FindControl("txtChildNationality")).Text.Trim();
                ((Label)e.Item.Cells[_iChildAgeMeth].FindControl("lblChildAgeMeth")).Text = ((Label)e.Item.Cells[_iChildAgeMeth].FindControl("lblChildAgeMeth")).Text.Trim();
                ((TextBox)e.Item.Cells[_iConsumeEnt].FindControl("txtConsumeEnt")).Text = ((TextBox)e.Item.Cells[_iConsumeEnt].FindControl("txtConsumeEnt")).Text.Trim();
                ((TextBox)e.Item.Cells[_iCcEmp].FindControl("txtCcEmp")).Text = ((TextBox)e.Item.Cells[_iCcEmp].FindControl("txtCcEmp")).Text.Trim();
                if (((Label)e.Item.Cells[_iHRAppr].FindControl("lblHRAppr")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iHRAppr].FindControl("chkHRAppr")).Checked = true;
                if (((Label)e.Item.Cells[_iN3Claim].FindControl("lblN3Claim")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iN3Claim].FindControl("chkN3Claim")).Checked = true;
                if (((Label)e.Item.Cells[_iSuppDoc2].FindControl("lblSupportDoc")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iSuppDoc2].FindControl("chkSupportDoc")).Checked = true;
                if (((Label)e.Item.Cells[_iJobSync].FindControl("lblJobSync")).Text.Trim() == "1")
                    ((CheckBox)e.Item.Cells[_iJobSync].FindControl("chkJobSync")).Checked = true;
                ((TextBox)e.Item.Cells[_iJobNo].FindControl("txtJobNo")).Text = ((TextBox)e.Item.Cells[_iJobNo].FindControl("txtJobNo")).Text.Trim();
                ((TextBox)e.Item.Cells[_iJobSite].FindControl("txtJobSite")).Text = ((TextBox)e.Item.Cells[_iJobSite].FindControl("txtJobSite")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iChildAgeMeth].FindControl("ddlChildAgeMeth")).SelectedValue = ((Label)e.Item.Cells[_iChildAgeMeth].FindControl("lblChildAgeMeth")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iMethod].FindControl("ddlMethod")).SelectedValue = ((Label)e.Item.Cells[_iMethod].FindControl("lblMethod")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iSatFull].FindControl("ddlSatFull")).SelectedValue = ((Label)e.Item.Cells[_iSatFull].FindControl("lblSatFull")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iBfMethod].FindControl("ddlBfMethod")).SelectedValue = ((Label)e.Item.Cells[_iBfMethod].FindControl("lblBfMethod")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iGender].FindControl("ddlGender")).SelectedValue = ((Label)e.Item.Cells[_iGender].FindControl("lblGender")).Text.Trim();
                
                // Advance Leave Code Setup .....................
                if (((Label)e.Item.Cells[_iProEnt].FindControl("lblProEnt")).Text.Trim() == "Y")
                    ((CheckBox)e.Item.Cells[_iProEnt].FindControl("chkProEnt")).Checked = true;
                ((TextBox)e.Item.Cells[_iCcEmp2].FindControl("txtCcEmp2")).Text = ((TextBox)e.Item.Cells[_iCcEmp2].FindControl("txtCcEmp2")).Text.Trim();
                ((TextBox)e.Item.Cells[_iLink1].FindControl("txtLink")).Text = ((TextBox)e.Item.Cells[_iLink1].FindControl("txtLink")).Text.Trim();
                ((TextBox)e.Item.Cells[_iBlockLeave].FindControl("txtBlockLvDate")).Text = ((TextBox)e.Item.Cells[_iBlockLeave].FindControl("txtBlockLvDate")).Text.Trim();
                ((TextBox)e.Item.Cells[_iSuppDocReminder].FindControl("txtSuppDocReminder")).Text = ((TextBox)e.Item.Cells[_iSuppDocReminder].FindControl("txtSuppDocReminder")).Text.Trim();
                ((TextBox)e.Item.Cells[_iMaxDayPerApp].FindControl("txtMaxDay")).Text = ((TextBox)e.Item.Cells[_iMaxDayPerApp].FindControl("txtMaxDay")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iDecYtd].FindControl("ddlDecYtd")).SelectedValue = ((Label)e.Item.Cells[_iDecYtd].FindControl("lblDecYtd")).Text.Trim();
                ((DropDownList)e.Item.Cells[_iCertification].FindControl("ddlCertAppr")).SelectedValue = ((Label)e.Item.Cells[_iCertification].FindControl("lblCertAppr")).Text.Trim();

                // The row's leave-group and scheme dropdowns are filled only when their columns
                // are visible, which is in advanced setup; otherwise they stay empty. Each row
                // gets its own ListItem copies, so selecting in one row does not affect another.
                if (DataGrid1.Columns[_iLvGrp].Visible)
                {
                    foreach (ListItem li in ddlLvCd.Items)
                    {
                        ((DropDownList)e.Item.Cells[_iLvGrp].FindControl("ddlLvGrp")).Items.Add(new ListItem(li.Text, li.Value));
                    }
                    // FindByValue guards the selection: an unknown or empty stored value leaves
                    // the first copied item selected. With codes listed by description as AL, MC
                    // and a stored "XX", AL stays selected, and that is what the next save writes.
                    if (((DropDownList)e.Item.Cells[_iLvGrp].FindControl("ddlLvGrp")).Items.FindByValue(((Label)e.Item.Cells[_iLvGrp].FindControl("lblLvGrp")).Text.ToTrim()) != null)
                        ((DropDownList)e.Item.Cells[_iLvGrp].FindControl("ddlLvGrp")).SelectedValue = ((Label)e.Item.Cells[_iLvGrp].FindControl("lblLvGrp")).Text.ToTrim(); ;
                }
                if (DataGrid1.Columns[_iLvSchm].Visible)
                {
                    foreach (ListItem li in ddlLvSchm.Items)
                    {
                        ((DropDownList)e.Item.Cells[_iLvSchm].FindControl("ddlLvSchm")).Items.Add(new ListItem(li.Text, li.Value));
                    }
                    // Same guard for the scheme: a stored scheme missing from the 'LSC' list
                    // leaves the first scheme selected.
                    if (((DropDownList)e.Item.Cells[_iLvSchm].FindControl("ddlLvSchm")).Items.FindByValue(((Label)e.Item.Cells[_iLvSchm].FindControl("lblLvSchm")).Text.ToTrim()) != null)
                        ((DropDownList)e.Item.Cells[_iLvSchm].FindControl("ddlLvSchm")).SelectedValue = ((Label)e.Item.Cells[_iLvSchm].FindControl("lblLvSchm")).Text.ToTrim();
                }
            }
        }
        #endregion

        #region Button
        /// <summary>
        /// Deletes the leave code selected in ddlLeaveCode, but only if no EMPLEAVE row refers to
        /// it. On success it reports and rebinds.
        /// </summary>
        protected void btnDelLvCode_Click(object sender, System.EventArgs e)
        {
            OpenDB();

            string LeaveCode = ddlLeaveCode.SelectedValue.Trim();

            try
            {
                // The blank first entry that BindData adds maps to "", so submitting with nothing
                // chosen stops here.
                if (LeaveCode == "")
                {
                    MsgBox.MsgPrompt(this, "Please choose the Leave Code");
                    CloseDB();
                    return;
                }

                // Single quotes are doubled so a code such as O'T stays one string literal. Any
                // matching EMPLEAVE row blocks the deletion.
                string sSql = "Select * from EMPLEAVE where LEAVE_CODE ='" + LeaveCode.Replace("'", "''") + "'";
                System.Data.IDataReader reader = null;
                bool bOk = DbConn.FillReader(sSql, false, ref reader);
                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    txtLeaveCode.Text = "";
                    CloseDB();
                    return;
                }

                // Only the first row is read, since one transaction row is enough to refuse.
                if (reader.Read())
                {
                    MsgBox.MsgPrompt(this, "Can't delete " + LeaveCode + " leave code. This leave code is exist on the leave transaction table.");
                    CloseDB();
                    return;
                }

                // Removes every 'LEA' row with this code, including any with a company or scheme
                // set, not only the global row shown in the grid.
                sSql = "delete from CODE where CODE='" + LeaveCode.Replace("'", "''") + "'  AND CATEGORY = 'LEA'  ";
                bOk = DbConn.ExecuteNonQuery(sSql, false);
                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the delete is reported with its message, and
                // the connection is closed.
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                txtLeaveCode.Text = "";
                CloseDB();
                return;
            }

            // On the success path BindData refreshes the grid and the delete list before the
            // connection closes.
            MsgBox.MsgPrompt(this, LeaveCode + " Leave Code has been deleted.");
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Adds a new leave code from txtLeaveCode. The text is trimmed and upper-cased wherever it
        /// is used, so " al " becomes "AL".
        /// </summary>
        protected void btnSaveLvCode_Click(object sender, System.EventArgs e)
        {
            OpenDB();

            try
            {
                // A box that is empty or holds only spaces is rejected before any query runs.
                if (txtLeaveCode.Text.Trim() == "")
                {
                    MsgBox.MsgPrompt(this, "Please enter the Leave Code");
                    txtLeaveCode.Text = "";
                    CloseDB();
                    return;
                }

                // The duplicate check covers the whole 'LEA' category, across every company and
                // scheme. The upper-cased form is what gets compared.
                string sSql = "Select * from CODE where CODE ='" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "' AND CATEGORY = 'LEA'";
                System.Data.IDataReader reader = null;
                bool bOk = DbConn.FillReader(sSql, false, ref reader);
                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    txtLeaveCode.Text = "";
                    CloseDB();
                    return;
                }
                // A match rejects the add and clears the box, so the user must type the code
                // again.
                if (reader.Read())
                {
                    MsgBox.MsgPrompt(this, txtLeaveCode.Text.Trim().ToUpper() + " Leave Code is exist.");
                    txtLeaveCode.Text = "";
                    CloseDB();
                    return;
                }

                // The new row uses the code as both CODE and DESC, with fixed values 'W' for
                // METHOD and 'B' for FIL. No other column is set here; the description can be
                // changed afterwards in the grid.
                sSql = "insert into CODE([CODE],[DESC],[CATEGORY],[METHOD],[FIL]) VALUES  ( ";
                sSql = sSql + "'" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "'";
                sSql = sSql + ",'" + txtLeaveCode.Text.Trim().ToUpper().Replace("'", "''") + "'";
                sSql = sSql + ",'LEA'";
                sSql = sSql + ",'W'";
                sSql = sSql + ",'B'";
                sSql = sSql + " )";
                // A failed insert shows the database message and clears the box.
                bOk = DbConn.ExecuteNonQuery(sSql, false);
                if (!bOk)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    txtLeaveCode.Text = "";
                    CloseDB();
                    return;
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                txtLeaveCode.Text = "";
                CloseDB();
                return;
            }

            // The message is built before the box is cleared, because it reads the code from the
            // box.
            MsgBox.MsgPrompt(this, txtLeaveCode.Text.Trim().ToUpper() + " Leave Code has been saved.");
            txtLeaveCode.Text = "";
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Saves every grid row in one pass, one UPDATE per leave code. The updates are not wrapped
        /// together, so if row 3 fails, rows 1 and 2 keep their new values.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            OpenDB();

            try
            {
                // For each row: load the old values, build sColLeaList (the SET list) and itmCode
                // (the audit copy) side by side, run the update, then write the audit entry.
                for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                {
                    // Get Old Data by Leave Code
                    string sSql = "select * from CODE where CODE ='" + DataGrid1.Items[i].Cells[_iCode].Text.Trim() + "' and CATEGORY = 'LEA' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL)  AND (LEAVE_SCHEME ='' OR LEAVE_SCHEME IS NULL) order by CODE";
                    DataTable dtOld = new DataTable();
                    bool bOk = DbConn.FillTable(sSql, false, ref dtOld);
                    if (!bOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Start - Prepare New Data for Audit Trail
                    CodeItem itmCode = new CodeItem();
                    // Each field goes into sColLeaList and itmCode together. itmCode is the "new"
                    // side of the audit comparison, so a column added to the SET list without its
                    // CodeItem property would be written but not audited.
                    string sColLeaList = "[DESC]='" + ((TextBox)DataGrid1.Items[i].Cells[_iDesc].FindControl("txtDesc")).Text.Replace("'", "''") + "'";
                    itmCode.Description = ((TextBox)DataGrid1.Items[i].Cells[_iDesc].FindControl("txtDesc")).Text.Replace("'", "''");

                    // A ticked box writes 0 and an unticked one 1, the reverse of most flags. This
                    // matches how ItemDataBound ticks this box on "0".
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iElvFlag].FindControl("chkElvFlag")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",ELVFLAG=0";
                        itmCode.ElvFlag = 0;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",ELVFLAG=1";
                        itmCode.ElvFlag = 1;
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iRefFlag].FindControl("chkRefFlag")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",REFFLAG=0";
                        itmCode.RefFlag = 0;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",REFFLAG=1";
                        itmCode.RefFlag = 1;
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iReasonFlag].FindControl("chkReasonFlag")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",REASON_FLAG=0";
                        itmCode.Reason_Flag = 0;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",REASON_FLAG=1";
                        itmCode.Reason_Flag = 1;
                    }

                    // Stored as the quoted strings '1' and '0' rather than bare numbers, unlike
                    // the ELV, reference and reason flags above.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iConfirmDateApply].FindControl("chkConfirmDateApply")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CONFIRM_DATE_APPLY='1'";
                        itmCode.Confirm_Date_Apply = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CONFIRM_DATE_APPLY='0'";
                        itmCode.Confirm_Date_Apply = "0";
                    }

                    // Numeric text fields go into the SQL unquoted and are parsed with
                    // Convert.ToInt32 for the audit item. Text such as "3.5" or "abc" makes the
                    // conversion throw before this row's update runs; the catch below reports it,
                    // and earlier rows stay updated. An empty box stores 0.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iConfirmApply].FindControl("txtConfirmApply")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",CONFIRM_APPLY=" + ((TextBox)DataGrid1.Items[i].Cells[_iConfirmApply].FindControl("txtConfirmApply")).Text.Trim().Replace("'", "''");
                        itmCode.Confirm_Apply = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iConfirmApply].FindControl("txtConfirmApply")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CONFIRM_APPLY=0";
                        itmCode.Confirm_Apply = 0;
                    }

                    // The month-applicable text is stored quoted exactly as typed, after trimming.
                    // An empty box stores ''.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",MONTH_APPLICABLE='" + ((TextBox)DataGrid1.Items[i].Cells[_iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim().Replace("'", "''") + "'";
                        itmCode.Month_Applicable = ((TextBox)DataGrid1.Items[i].Cells[_iAdvEntLv].FindControl("txtAdvancedLeave")).Text.Trim().Replace("'", "''");
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",MONTH_APPLICABLE=''";
                        itmCode.Month_Applicable = "";
                    }
                            
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iHRAlert].FindControl("chkHRAlert")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",HR_ALERT=1";
                        itmCode.Hr_Alert = 1;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",HR_ALERT=0";
                        itmCode.Hr_Alert = 0;
                    }

                    // The HR employee number is stored as quoted text, with '' when blank.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iHREmpNo].FindControl("txtHrApp")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",HR_EMP_NO='" + ((TextBox)DataGrid1.Items[i].Cells[_iHREmpNo].FindControl("txtHrApp")).Text.Trim().Replace("'", "''") + "'";
                        itmCode.Hr_Emp_No = ((TextBox)DataGrid1.Items[i].Cells[_iHREmpNo].FindControl("txtHrApp")).Text.Trim().Replace("'", "''");
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",HR_EMP_NO=''";
                        itmCode.Hr_Emp_No = "";
                    }

                    // ADV_ON follows the integer rule: stored unquoted, 0 when empty, and a throw
                    // on non-integer text.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iAdvOn].FindControl("txtAdvOn")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",ADV_ON=" + ((TextBox)DataGrid1.Items[i].Cells[_iAdvOn].FindControl("txtAdvOn")).Text.Trim().Replace("'", "''");
                        itmCode.ADV_ON = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iAdvOn].FindControl("txtAdvOn")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",ADV_ON=0";
                        itmCode.ADV_ON = 0;
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iAutoAppr].FindControl("chkAutoAppr")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",AUTOAPPR=1";
                        itmCode.AutoAppr = 1;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",AUTOAPPR=0";
                        itmCode.AutoAppr = 0;
                    }

                    // The allow-code checkbox is saved to CUSTOM_FLOW_TYPE as 'Y' or '', the same
                    // column Page_Load normalises into.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iAllowCode].FindControl("chkAllowCode")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CUSTOM_FLOW_TYPE='Y'";
                        itmCode.Custom_Flow_Type = "Y";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CUSTOM_FLOW_TYPE=''";
                        itmCode.Custom_Flow_Type = "";
                    }
                    
                    // A ticked box stores 1 and an unticked one 0, as bare numbers.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iCDOOn].FindControl("chkCDOOn")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CDOON=1";
                        itmCode.CdoOn = 1;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CDOON=0";
                        itmCode.CdoOn = 0;
                    }

                    if (((TextBox)DataGrid1.Items[i].Cells[_iPeriodApply].FindControl("txtPeriodApply")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",PERIOD_APPLY=" + ((TextBox)DataGrid1.Items[i].Cells[_iPeriodApply].FindControl("txtPeriodApply")).Text.Trim().Replace("'", "''");
                        itmCode.Period_Apply = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iPeriodApply].FindControl("txtPeriodApply")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",PERIOD_APPLY=0";
                        itmCode.Period_Apply = 0;
                    }

                    if (((TextBox)DataGrid1.Items[i].Cells[_iPreventApply].FindControl("txtPreventApply")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",PREVENT_APPLY=" + ((TextBox)DataGrid1.Items[i].Cells[_iPreventApply].FindControl("txtPreventApply")).Text.Trim().Replace("'", "''");
                        itmCode.Prevent_Apply = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iPreventApply].FindControl("txtPreventApply")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",PREVENT_APPLY=0";
                        itmCode.Prevent_Apply = 0;
                    }

                    if (((TextBox)DataGrid1.Items[i].Cells[_iUrgentDY].FindControl("txtUrgentDY")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",URGENTDY=" + ((TextBox)DataGrid1.Items[i].Cells[_iUrgentDY].FindControl("txtUrgentDY")).Text.Trim().Replace("'", "''");
                        itmCode.UrgentDY = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iUrgentDY].FindControl("txtUrgentDY")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",URGENTDY=0";
                        itmCode.UrgentDY = 0;
                    }
                    // The message text is always written, even when empty, so clearing the box
                    // clears the stored message.
                    sColLeaList = sColLeaList + ",APY_MSG='" + ((TextBox)DataGrid1.Items[i].Cells[_iApyMsg].FindControl("txtApyMsg")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Apy_Msg = ((TextBox)DataGrid1.Items[i].Cells[_iApyMsg].FindControl("txtApyMsg")).Text.Trim().Replace("'", "''");

                    // Unlike CONFIRM_APPLY, an empty block-level box stores NULL in the table
                    // while the audit item records 0.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iBlockLvl].FindControl("txtBlockLvl")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",BLOCKLVL=" + ((TextBox)DataGrid1.Items[i].Cells[_iBlockLvl].FindControl("txtBlockLvl")).Text.Trim().Replace("'", "''");
                        itmCode.BlockLvl = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iBlockLvl].FindControl("txtBlockLvl")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",BLOCKLVL=NULL";
                        itmCode.BlockLvl = 0;
                    }

                    // The fixed flag stores '1' or an empty string, never '0'.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iBlockLvlFixed].FindControl("chkBlockLvlFixed")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",BLOCKLVL_FIXED='1'";
                        itmCode.BlockLvl_Fixed = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",BLOCKLVL_FIXED=''";
                        itmCode.BlockLvl_Fixed = "";
                    }

                    sColLeaList = sColLeaList + ",FULL_HALF='" + ((TextBox)DataGrid1.Items[i].Cells[_iFullHalf].FindControl("txtFullHalf")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Full_Half = ((TextBox)DataGrid1.Items[i].Cells[_iFullHalf].FindControl("txtFullHalf")).Text.Trim().Replace("'", "''");
                    
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iCcRequired].FindControl("chkCcRequired")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CC_REQUIRED='1'";
                        itmCode.Cc_Required = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CC_REQUIRED=''";
                        itmCode.Cc_Required = "";
                    }

                    sColLeaList = sColLeaList + ",NATIONALITY='" + ((TextBox)DataGrid1.Items[i].Cells[_iNationality].FindControl("txtNationality")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Nationality = ((TextBox)DataGrid1.Items[i].Cells[_iNationality].FindControl("txtNationality")).Text.Trim().Replace("'", "''");
                    
                    sColLeaList = sColLeaList + ",CATEGORY_CODE='" + ((TextBox)DataGrid1.Items[i].Cells[_iCategoryCode].FindControl("txtCategoryCode")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.CategoryCode = ((TextBox)DataGrid1.Items[i].Cells[_iCategoryCode].FindControl("txtCategoryCode")).Text.Trim().Replace("'", "''");
                    
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iHideAmPm].FindControl("chkHideAmPm")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",HIDE_AMPM='1'";
                        itmCode.Hide_AmPm = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",HIDE_AMPM=''";
                        itmCode.Hide_AmPm = "";
                    }

                    sColLeaList = sColLeaList + ",MAP_REL='" + ((TextBox)DataGrid1.Items[i].Cells[_iMaritalStatus].FindControl("txtMaritalStatus")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Map_Rel= ((TextBox)DataGrid1.Items[i].Cells[_iMaritalStatus].FindControl("txtMaritalStatus")).Text.Trim().Replace("'", "''");
                    
                    // Supporting-document flag, stored as a bare 1 or 0.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iSuppDoc].FindControl("chkSuppDoc")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",SUPPDOC=1";
                        itmCode.SuppDoc = 1;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",SUPPDOC=0";
                        itmCode.SuppDoc = 0;
                    }

                    sColLeaList = sColLeaList + ",ATTACH_MAND='" + ((TextBox)DataGrid1.Items[i].Cells[_iAttachMand].FindControl("txtAttachMand")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.AttachMand = ((TextBox)DataGrid1.Items[i].Cells[_iAttachMand].FindControl("txtAttachMand")).Text.Trim().Replace("'", "''");

                    // NO_ALERT and the two child flags below use the quoted strings '1' and '0'.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iNoAlert].FindControl("chkNoAlert")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",NO_ALERT='1'";
                        itmCode.No_Alert = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",NO_ALERT='0'";
                        itmCode.No_Alert = "0";
                    }
                    
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iChildLeave].FindControl("chkChildLeave")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CHILD_LEAVE='1'";
                        itmCode.Child_Leave = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CHILD_LEAVE='0'";
                        itmCode.Child_Leave = "0";
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iChildSelect].FindControl("chkChildSelect")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",CHILD_SELECT='1'";
                        itmCode.Child_Select = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CHILD_SELECT='0'";
                        itmCode.Child_Select = "0";
                    }

                    // Child year and child max number store NULL when blank; otherwise the integer
                    // rule applies.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iChildYear].FindControl("txtChildYear")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",CHILD_YEAR=" + ((TextBox)DataGrid1.Items[i].Cells[_iChildYear].FindControl("txtChildYear")).Text.Trim().Replace("'", "''");
                        itmCode.Child_Year = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iChildYear].FindControl("txtChildYear")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CHILD_YEAR=null";
                        itmCode.Child_Year = 0;
                    }

                    if (((TextBox)DataGrid1.Items[i].Cells[_iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",CHILD_MAX_NO=" + ((TextBox)DataGrid1.Items[i].Cells[_iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim().Replace("'", "''");
                        itmCode.Child_Max_No = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iChildMaxNo].FindControl("txtChildMaxNo")).Text.Trim().Replace("'", "''"));
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",CHILD_MAX_NO=null";
                        itmCode.Child_Max_No = 0;
                    }

                    sColLeaList = sColLeaList + ",CHILD_MAX='" + ((TextBox)DataGrid1.Items[i].Cells[_iChildMax].FindControl("txtChildMax")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Child_Max = ((TextBox)DataGrid1.Items[i].Cells[_iChildMax].FindControl("txtChildMax")).Text.Trim().Replace("'", "''");
                    
                    sColLeaList = sColLeaList + ",CHILD_NATIONALITY='" + ((TextBox)DataGrid1.Items[i].Cells[_iChildNationality].FindControl("txtChildNationality")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Child_Nationality = ((TextBox)DataGrid1.Items[i].Cells[_iChildNationality].FindControl("txtChildNationality")).Text.Trim().Replace("'", "''");

                    // The selected age method is saved as plain text; only surrounding spaces are
                    // trimmed.
                    sColLeaList = sColLeaList + ",CHILD_AGE_METH='" + ((DropDownList)DataGrid1.Items[i].Cells[_iMethod].FindControl("ddlChildAgeMeth")).SelectedValue.Trim() + "'";
                    itmCode.Child_Age_Meth = ((DropDownList)DataGrid1.Items[i].Cells[_iMethod].FindControl("ddlChildAgeMeth")).SelectedValue.Trim();
                    
                    sColLeaList = sColLeaList + ",CONSUME_ENT='" + ((TextBox)DataGrid1.Items[i].Cells[_iConsumeEnt].FindControl("txtConsumeEnt")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Consume_Ent = ((TextBox)DataGrid1.Items[i].Cells[_iConsumeEnt].FindControl("txtConsumeEnt")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",CCEMP='" + ((TextBox)DataGrid1.Items[i].Cells[_iCcEmp].FindControl("txtCcEmp")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.CcEmp = ((TextBox)DataGrid1.Items[i].Cells[_iCcEmp].FindControl("txtCcEmp")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",SUPPDOC_REMINDER='" + ((TextBox)DataGrid1.Items[i].Cells[_iSuppDocReminder].FindControl("txtSuppDocReminder")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.SuppDoc_Reminder = ((TextBox)DataGrid1.Items[i].Cells[_iSuppDocReminder].FindControl("txtSuppDocReminder")).Text.Trim() ;

                    // The max-days box feeds the PERCENTS column and is parsed as a double, so
                    // "2.5" is accepted where the integer fields would throw. A blank box stores
                    // NULL, and the audit item records 0.
                    if (((TextBox)DataGrid1.Items[i].Cells[_iMaxDayPerApp].FindControl("txtMaxDay")).Text.Trim() != "")
                    {
                        sColLeaList = sColLeaList + ",PERCENTS=" + ((TextBox)DataGrid1.Items[i].Cells[_iMaxDayPerApp].FindControl("txtMaxDay")).Text.Trim();
                        itmCode.Percents = Convert.ToDouble(((TextBox)DataGrid1.Items[i].Cells[_iMaxDayPerApp].FindControl("txtMaxDay")).Text.Trim());
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",PERCENTS=null";
                        itmCode.Percents = 0;
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iHRAppr].FindControl("chkHRAppr")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",HR_APPR=1";
                        itmCode.Hr_Appr = 1;
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",HR_APPR=0";
                        itmCode.Hr_Appr = 0;
                    }

                    // The N3, supporting-document-2 and job-sync flags all store the quoted
                    // strings '1' or '0'.
                    if (((CheckBox)DataGrid1.Items[i].Cells[_iN3Claim].FindControl("chkN3Claim")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",N3CLAIM='1'";
                        itmCode.N3Claim = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",N3CLAIM='0'";
                        itmCode.N3Claim  = "0";
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iSuppDoc2].FindControl("chkSupportDoc")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",SUPPDOC2='1'";
                        itmCode.SuppDoc2 = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",SUPPDOC2='0'";
                        itmCode.SuppDoc2 = "0";
                    }

                    if (((CheckBox)DataGrid1.Items[i].Cells[_iJobSync].FindControl("chkJobSync")).Checked == true)
                    {
                        sColLeaList = sColLeaList + ",JOB_SYNC='1'";
                        itmCode.Job_Sync = "1";
                    }
                    else
                    {
                        sColLeaList = sColLeaList + ",JOB_SYNC='0'";
                        itmCode.Job_Sync = "0";
                    }
                    
                    sColLeaList = sColLeaList + ",JOBNO='" + ((TextBox)DataGrid1.Items[i].Cells[_iJobNo].FindControl("txtJobNo")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.JobNo = ((TextBox)DataGrid1.Items[i].Cells[_iJobNo].FindControl("txtJobNo")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",JOBSITE='" + ((TextBox)DataGrid1.Items[i].Cells[_iJobSite].FindControl("txtJobSite")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.JobSite = ((TextBox)DataGrid1.Items[i].Cells[_iJobSite].FindControl("txtJobSite")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",CCEMP2='" + ((TextBox)DataGrid1.Items[i].Cells[_iCcEmp2].FindControl("txtCcEmp2")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.CcEmp2 = ((TextBox)DataGrid1.Items[i].Cells[_iCcEmp2].FindControl("txtCcEmp2")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",LINK1='" + ((TextBox)DataGrid1.Items[i].Cells[_iLink1].FindControl("txtLink")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Link1 = ((TextBox)DataGrid1.Items[i].Cells[_iLink1].FindControl("txtLink")).Text.Trim().Replace("'", "''");

                    sColLeaList = sColLeaList + ",BLOCK_DATE_LEAVE='" + ((TextBox)DataGrid1.Items[i].Cells[_iBlockLeave].FindControl("txtBlockLvDate")).Text.Trim().Replace("'", "''") + "'";
                    itmCode.Block_Date_Leave = ((TextBox)DataGrid1.Items[i].Cells[_iBlockLeave].FindControl("txtBlockLvDate")).Text.Trim().Replace("'", "''");

                    // Both dropdown selections are saved on every row, whether or not their
                    // columns are visible.
                    sColLeaList = sColLeaList + ",DECYTD='" + ((DropDownList)DataGrid1.Items[i].Cells[_iDecYtd].FindControl("ddlDecYtd")).SelectedValue.Trim() + "'";
                    itmCode.DecYtd = ((DropDownList)DataGrid1.Items[i].Cells[_iDecYtd].FindControl("ddlDecYtd")).SelectedValue.Trim();

                    sColLeaList = sColLeaList + ",CERTAPPR='" + ((DropDownList)DataGrid1.Items[i].Cells[_iCertification].FindControl("ddlCertAppr")).SelectedValue.Trim() + "'";
                    itmCode.CertAppr = ((DropDownList)DataGrid1.Items[i].Cells[_iCertification].FindControl("ddlCertAppr")).SelectedValue.Trim();

                    // These columns are written only in advanced setup mode, when their grid
                    // columns are visible and ItemDataBound has filled their dropdowns.
                    if (ELeaveSession.AdvLvCdSetup == "1")
                    {
                        sColLeaList = sColLeaList + ",METHOD='" + ((DropDownList)DataGrid1.Items[i].Cells[_iMethod].FindControl("ddlMethod")).SelectedValue.Trim() + "'";
                        itmCode.Method = ((DropDownList)DataGrid1.Items[i].Cells[_iMethod].FindControl("ddlMethod")).SelectedValue.Trim();

                        sColLeaList = sColLeaList + ",SELECTED='" + ((DropDownList)DataGrid1.Items[i].Cells[_iSatFull].FindControl("ddlSatFull")).SelectedValue.Trim() + "'";
                        itmCode.Selected = ((DropDownList)DataGrid1.Items[i].Cells[_iSatFull].FindControl("ddlSatFull")).SelectedValue.Trim();

                        // Entitlement days go to [DAY], bracketed in the SQL. A blank box gives
                        // NULL; otherwise the value is parsed as a double, so 14.5 is accepted.
                        if (((TextBox)DataGrid1.Items[i].Cells[_iEntDays].FindControl("txtEntDays")).Text.Trim() == "")
                        {
                            sColLeaList = sColLeaList + ",[DAY]=null";
                            itmCode.Day = 0;
                        }
                        else
                        {
                            sColLeaList = sColLeaList + ",[DAY]=" + ((TextBox)DataGrid1.Items[i].Cells[_iEntDays].FindControl("txtEntDays")).Text.Trim().Replace("'", "''");
                            itmCode.Day = Convert.ToDouble(((TextBox)DataGrid1.Items[i].Cells[_iEntDays].FindControl("txtEntDays")).Text.Trim().Replace("'", "''"));
                        }

                        // The BF method selection is stored in LEAVE_IND, and the gender selection
                        // in FIL.
                        sColLeaList = sColLeaList + ",LEAVE_IND='" + ((DropDownList)DataGrid1.Items[i].Cells[_iBfMethod].FindControl("ddlBfMethod")).SelectedValue.Trim() + "'";
                        itmCode.Leave_Ind = ((DropDownList)DataGrid1.Items[i].Cells[_iBfMethod].FindControl("ddlBfMethod")).SelectedValue.Trim();

                        sColLeaList = sColLeaList + ",FIL='" + ((DropDownList)DataGrid1.Items[i].Cells[_iGender].FindControl("ddlGender")).SelectedValue.Trim() + "'";
                        itmCode.Fil = ((DropDownList)DataGrid1.Items[i].Cells[_iGender].FindControl("ddlGender")).SelectedValue.Trim();

                        // The leave group and scheme selections are stored in N1CLAIM and N2CLAIM.
                        sColLeaList = sColLeaList + ",N1CLAIM='" + ((DropDownList)DataGrid1.Items[i].Cells[_iLvGrp].FindControl("ddlLvGrp")).SelectedValue.Trim() + "'";
                        itmCode.N1Claim = ((DropDownList)DataGrid1.Items[i].Cells[_iLvGrp].FindControl("ddlLvGrp")).SelectedValue.Trim();

                        sColLeaList = sColLeaList + ",N2CLAIM='" + ((DropDownList)DataGrid1.Items[i].Cells[_iLvSchm].FindControl("ddlLvSchm")).SelectedValue.Trim() + "'";
                        itmCode.N2Claim = ((DropDownList)DataGrid1.Items[i].Cells[_iLvSchm].FindControl("ddlLvSchm")).SelectedValue.Trim();

                        // MaxBf must be an integer when given; a blank box gives NULL.
                        if (((TextBox)DataGrid1.Items[i].Cells[_iMaxBf].FindControl("txtMaxBf")).Text.Trim() == "")
                        {
                            sColLeaList = sColLeaList + ",MAXBF=null";
                            itmCode.MaxBf = 0;
                        }
                        else
                        {
                            sColLeaList = sColLeaList + ",MAXBF=" + ((TextBox)DataGrid1.Items[i].Cells[_iMaxBf].FindControl("txtMaxBf")).Text.Trim();
                            itmCode.MaxBf = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iMaxBf].FindControl("txtMaxBf")).Text.Trim());
                        }

                        if (((TextBox)DataGrid1.Items[i].Cells[_iMaxSatHalfDays].FindControl("txtMaxSatHalfDays")).Text.Trim() == "")
                        {
                            sColLeaList = sColLeaList + ",SATNUM=null";
                            itmCode.SatNum = 0;
                        }
                        else
                        {
                            sColLeaList = sColLeaList + ",SATNUM=" + ((TextBox)DataGrid1.Items[i].Cells[_iMaxSatHalfDays].FindControl("txtMaxSatHalfDays")).Text.Trim().Replace("'", "''");
                            itmCode.SatNum = Convert.ToInt32(((TextBox)DataGrid1.Items[i].Cells[_iMaxSatHalfDays].FindControl("txtMaxSatHalfDays")).Text.Trim().Replace("'", "''"));
                        }

                        // Stored as 'Y' or 'N', matching the "Y" test in ItemDataBound.
                        if (((CheckBox)DataGrid1.Items[i].Cells[_iProEnt].FindControl("chkProEnt")).Checked == true)
                        {
                            sColLeaList = sColLeaList + ",ISENTITLED='Y'";
                            itmCode.IsEntitled = "Y";
                        }
                        else
                        {
                            sColLeaList = sColLeaList + ",ISENTITLED='N'";
                            itmCode.IsEntitled = "N";
                        }

                        // The LvMethod text box is stored in VAR_BUDGET as quoted text.
                        sColLeaList = sColLeaList + ",VAR_BUDGET='" + ((TextBox)DataGrid1.Items[i].Cells[_iLvMethod].FindControl("txtLvMethod")).Text.Trim().Replace("'", "''") + "'";
                        itmCode.Var_Budget = ((TextBox)DataGrid1.Items[i].Cells[_iLvMethod].FindControl("txtLvMethod")).Text.Trim().Replace("'", "''");
                    }
                    else
                    {
                        // Outside advanced mode the SET list leaves these columns untouched, so
                        // the audit item copies them from the old row to show them unchanged. This
                        // needs dtOld to contain a row; if the code no longer matches the filter,
                        // Rows[0] throws and the catch reports it.
                        itmCode.Method = dtOld.Rows[0]["METHOD"].ToString().Trim();
                        itmCode.Selected = dtOld.Rows[0]["SELECTED"].ToString().Trim();
                        // Numeric columns are copied only when Misc.IsInteger accepts the stored
                        // text. Otherwise the property keeps the value CodeItem starts with.
                        if (Misc.IsInteger(dtOld.Rows[0]["DAY"].ToString())) itmCode.Day = Convert.ToInt32(dtOld.Rows[0]["DAY"].ToString().Trim());
                        itmCode.Leave_Ind = dtOld.Rows[0]["LEAVE_IND"].ToString().Trim();
                        itmCode.Fil = dtOld.Rows[0]["FIL"].ToString().Trim();
                        itmCode.N1Claim = dtOld.Rows[0]["N1CLAIM"].ToString().Trim();
                        itmCode.N2Claim = dtOld.Rows[0]["N2CLAIM"].ToString().Trim();
                        if (Misc.IsInteger(dtOld.Rows[0]["MAXBF"].ToString())) itmCode.MaxBf = Convert.ToInt32(dtOld.Rows[0]["MAXBF"].ToString().Trim());
                        if (Misc.IsInteger(dtOld.Rows[0]["SATNUM"].ToString())) itmCode.SatNum = Convert.ToInt32(dtOld.Rows[0]["SATNUM"].ToString().Trim());
                        itmCode.IsEntitled = dtOld.Rows[0]["ISENTITLED"].ToString().Trim();
                        itmCode.Var_Budget = dtOld.Rows[0]["VAR_BUDGET"].ToString().Trim();
                    }
                    // End - Prepare New Data for Audit Trail

                    sSql = "update CODE set " + sColLeaList + " where CODE ='" + DataGrid1.Items[i].Cells[_iCode].Text.Trim() + "' and CATEGORY = 'LEA'";
                    // The UPDATE matches only CODE and category, so every 'LEA' row with this code
                    // takes these values, whatever its company or scheme. The old values, however,
                    // came from the global row alone.
                    bOk = DbConn.ExecuteNonQuery(sSql, false);
                    if (!bOk)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Audit Trail
                    if (dtOld.Rows.Count > 0)
                    {
                        // An audit entry is written only when an old row was found. SaveAudit
                        // compares that row with itmCode.
                        bOk = SaveAudit(ref DbConn, itmCode, dtOld.Rows[0]);
                        if (!bOk)
                        {
                            // On an audit failure ErrMsg keeps the reason and no further rows are
                            // processed.
                            ErrMsg = DbConn.ErrMsg;
                            return;
                        }
                    }

                    // The old-values table is cleared and disposed before the next row.
                    dtOld.Clear();
                    dtOld.Dispose();
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                CloseDB();
                return;
            }

            // This is reached only when every row updated and audited. BindData then reloads the
            // grid from the database, replacing the posted state.
            MsgBox.MsgPrompt(this, "The setting has been saved.");
            BindData();
            CloseDB();
        }
        
        /// <summary>
        /// Delegates the audit to CodeAdapter.SaveAudit as an Update entry labelled "Update Code",
        /// passing the old CODE row and the new CodeItem. The connection is passed by ref, so the
        /// adapter works on the caller's open connection. On failure the connection's message is
        /// copied into ErrMsg and false is returned.
        /// </summary>
        public bool SaveAudit(ref DbConnect dbConn, CodeItem itmCode, DataRow drOldTimeSheet)
        {
            CodeAdapter sptCode = new CodeAdapter();
            bool bOk = sptCode.SaveAudit<CodeItem>(ref dbConn, AuditAction.Update, "Update Code", drOldTimeSheet, itmCode);
            if (!bOk) ErrMsg = dbConn.ErrMsg;
            return bOk;
        }
        #endregion

        #region RegisterFreezeCols
        /// <summary>
        /// Builds and registers a startup script that freezes the leading visible columns of
        /// DataGrid1 on the client, with a width sized to the browser window.
        /// </summary>
        private void RegisterFreezeCols()
        {
            int iNoOfCols;

            try
            {
                // Counts the visible columns among indexes 0 through _iDesc (code and
                // description), so at most 2 columns are frozen. If CodeColHide starts with "1",
                // the code column is hidden and the count is 1.
                iNoOfCols = 0;
                for (int i = 0; i <= _iDesc - 0; i++)
                {
                    if (DataGrid1.Columns[i].Visible == true)
                    {
                        iNoOfCols = iNoOfCols + 1;
                    }
                }

            }
            catch
            {
                // If the count fails, it falls back to freezing two columns.
                iNoOfCols = 2;
            }

            StringBuilder sbScript = new StringBuilder();
            sbScript.Append(" <script type='text/javascript'> \n ");
            sbScript.Append(" $(document).ready(function () { \n ");
            sbScript.Append("     try { \n ");
            // Before the table is rebuilt, ticked checkboxes are tagged with a tempvalue
            // attribute. After the tinytbl call they are ticked again from that tag, so their
            // state survives the rebuild.
            sbScript.Append("         $('input:checkbox[checked=\"checked\"]').attr('tempvalue', 'checked'); \n ");
            sbScript.Append("         $('#" + DataGrid1.ClientID + "').tinytbl({ \n ");
            sbScript.Append("             direction: 'ltr', \n ");
            sbScript.Append("             thead: true, \n ");
            sbScript.Append("             tfoot: false, \n ");
            sbScript.Append("             cols: " + iNoOfCols + ", \n ");
            // The width is the window width minus 15 pixels; the height is fixed at 370 pixels.
            sbScript.Append("             width: $(window).width() - 15 , \n ");
            sbScript.Append("             height: 370, \n ");
            sbScript.Append("             renderer: true \n ");
            sbScript.Append("         }); \n ");
            sbScript.Append("         $('input:checkbox[tempvalue=\"checked\"]').attr('checked', 'checked'); \n ");
            // Any script error during the rebuild is shown in an alert rather than stopping the
            // page.
            sbScript.Append("     } catch (ii) { \n ");
            sbScript.Append("         alert(ii); \n ");
            sbScript.Append("     } \n ");
            sbScript.Append(" }); \n ");
            sbScript.Append(" </script> \n ");

            // The script is registered under the key "FreezeCols" for this page type. Within one
            // request a second registration with the same type and key is ignored, so the script
            // is added only once.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "FreezeCols", sbScript.ToString());
        }
        #endregion
    }   
}
