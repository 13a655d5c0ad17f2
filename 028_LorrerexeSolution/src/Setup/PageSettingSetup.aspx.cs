/*
 * Edits per-page display settings, which are stored as parameter rows with the sub-category
 * PAGESETUP and keyed by short page name in the memo field. The target page arrives in the page
 * query string as a full dotted type name and is kept in hidPage. GetPageName reduces it to the
 * short name used in the database. BindData fills gvSetting from one of four sources chosen by
 * ddlViewType: saved control texts, saved grid columns, controls found by reflection on the page
 * type, or grid columns posted as XML in hidColumns. Save and delete walk the checked grid rows
 * and write each one through ParameterAdapter, then rebind with the same view.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;
using System.Text;
using System.IO;
using Label = System.Web.UI.WebControls.Label;

namespace Lorrerex.eSolution.Setup
{
    public partial class PageSettingSetup : BasePage
    {
        /// <summary>
        /// One adapter serves every read and write on this page; each call opens and closes DbConn
        /// around itself.
        /// </summary>
        private ParameterAdapter adpParameter = new ParameterAdapter();
        /// <summary>
        /// Cell positions in each gvSetting row. The save, delete and row-bound handlers look up
        /// their controls in these cells, so the numbers must follow the grid's column order.
        /// </summary>
        private int iColChkId = 0;
        private int iColPage = 1;
        private int iColColumnIndex = 2;
        private int iColColumnKey = 3;
        private int iColColumnText = 4;
        private int iColVisible = 5;
        private int iColId = 6;
        private int iColControlType = 7;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Without a page argument nothing is bound and hidPage stays empty. Later rebinds
                // then work on an empty page name.
                string _sPage = Request["page"];
                if (!string.IsNullOrEmpty(_sPage))
                {
                    // Kept so that later postbacks can rebind the same page without the query
                    // string.
                    hidPage.Value = _sPage;
                    BindData(_sPage);
                }
            }
        }

        //-------------------------------------------------------------------------------------------
        //GetModuleName
        // Get the display name of a module from its lower-case key.
        //-------------------------------------------------------------------------------------------
        private string GetModuleName(string sModule)
        {
            // The keys are lower case and matched case-sensitively. Any other string comes back
            // unchanged, for example "eLeave" stays "eLeave", so a mixed-case module part still
            // forms the same assembly name.
            switch (sModule)
            {
                case "ejob":
                    return "eJob";
                case "etraining":
                    return "eTraining";
                case "eleave":
                    return "eLeave";
                case "ehr":
                    return "eHR";
                case "eemployee":
                    return "eEmployee";
                case "ecasuallabor":
                    return "eCasualLabor";
                case "erecruit":
                    return "eRecruit";
                case "epayslip":
                    return "ePaySlip";
                case "eattendance":
                    return "eAttendance";
                default:
                    return sModule;
            }
        }

        //-------------------------------------------------------------------------------------------
        //IsShowType
        // Whether a field of this type is listed as a page control.
        //-------------------------------------------------------------------------------------------
        private bool IsShowType(Type type)
        {
            // Fields of these six types hold data rather than controls and are left out. Every
            // other field type is listed, including int and the control types.
            if (type == typeof(string) ||
                type == typeof(double) ||
                type == typeof(string[]) ||
                type == typeof(bool) ||
                type == typeof(decimal) ||
                type == typeof(DateTime))
            {
                return false;
            }
            return true;
        }

        //-------------------------------------------------------------------------------------------
        //HasTextType
        // Whether the control type carries a text.
        //-------------------------------------------------------------------------------------------
        private bool HasTextType(Type type)
        {
            // The check uses type equality, so only these exact types count; a subclass of Label
            // or Button gives false.
            if (type == typeof(Label) ||
                type == typeof(Literal) ||
                type == typeof(Button))
            {
                return true;
            }
            return false;
        }

        //-------------------------------------------------------------------------------------------
        //IsGridType
        // Whether the control type is a grid.
        //-------------------------------------------------------------------------------------------
        private bool IsGridType(Type type)
        {
            // Exact type equality again, so only GridView and DataGrid themselves match, not types
            // derived from them.
            if (type == typeof(GridView) ||
                type == typeof(DataGrid))
            {
                return true;
            }
            return false;
        }

        //-------------------------------------------------------------------------------------------
        //GetPageName
        // Get the page name as the last part of the dotted page type name
        //-------------------------------------------------------------------------------------------
        private string GetPageName(string sPage)
        {
            // For example "Lorrerex.eSolution.eLeave.LeaveApply" gives "LeaveApply"; a name
            // without dots comes back whole.
            string[] sSplit = sPage.Split('.');
            return sSplit[sSplit.Length - 1];
        }

        //-------------------------------------------------------------------------------------------
        //GetRunningModuleTable
        //-------------------------------------------------------------------------------------------
        private DataTable GetRunningModuleTable()
        {
            // Retrive module info.
            ParameterAdapter.Parameter _param = new ParameterAdapter.Parameter();
            // System parameters with value T are read as the set of running modules; their PARAM
            // column holds the module key that VerifyIsModule compares.
            _param.Query.Category = "System";
            _param.Query.Value = "T";

            string dtParam = "dtParam";
            OpenDB();
            bool isOpen = adpParameter.Open(ref DbConn, dtParam, _param);
            DataSet ds = DbConn.dbDataSet;
            CloseDB();

            // A failed read gives null, and VerifyIsModule then treats every module except
            // eemployee as not running.
            if (!isOpen)
                return null;
            return ds.Tables[dtParam];
        }

        //-------------------------------------------------------------------------------------------
        //VerifyIsModule
        //-------------------------------------------------------------------------------------------
        private bool VerifyIsModule(string sModule)
        {
            bool exist = false;
            // eemployee is accepted in any letter case without a database read.
            if (sModule.Equals("eemployee", StringComparison.CurrentCultureIgnoreCase))
                return true;
            // Retrive module info.
            DataTable dtParamTable = GetRunningModuleTable();
            if (dtParamTable != null && dtParamTable.Rows.Count > 0)
            {
                foreach (DataRow dr in dtParamTable.Rows)
                {
                    // Keys are trimmed and compared ignoring case, so a stored "EJob " matches the
                    // key "ejob".
                    if (dr["PARAM"].ToString().Trim().Equals(sModule, StringComparison.CurrentCultureIgnoreCase))
                    {
                        exist = true;
                        break;
                    }
                }
            }
            return exist;
        }

        //-------------------------------------------------------------------------------------------
        //GetControlTable
        // List the controls declared on the page together with their saved text
        //-------------------------------------------------------------------------------------------
        private DataTable GetControlTable(string sPage)
        {
            // Set current module point
            string[] sSplit = sPage.Split('.');
            string sNameSpace = "Lorrerex.eSolution";
            string sPageName = GetPageName(sPage);

            // Here we need to test whether the page is a module or not.
            //According to different case, we'll set assembly,namespace, and page name.
            sNameSpace = sPage;

            // Retrive page element from database
            DataTable dtTemp = GetPageSetupTable(sPageName);
            // Saved settings are loaded first so that their texts can be copied onto the controls
            // found below. A failed read ends the method with null.
            if (dtTemp != null)
            {
                // ControlType is added before cloning, so the result table has the saved columns
                // plus the control type.
                dtTemp.Columns.Add("ControlType");

                DataTable dtNew = dtTemp.Clone();
                // The third dotted part names the module, so the page name needs at least three
                // parts. For "Lorrerex.eSolution.eLeave.LeaveApply" it is "eLeave", and the
                // assembly becomes "Lorrerex.eSolution.eLeave".
                string sModuleName = sSplit[2];
                string sAssemblyName = "Lorrerex.eSolution." + GetModuleName(sModuleName);

                bool isModule = VerifyIsModule(sModuleName);
                // Pages whose module is not found among the running modules are looked up in the
                // main Lorrerex.eSolution assembly.
                if (!isModule)
                {
                    sModuleName = "";
                    sAssemblyName = "Lorrerex.eSolution";
                }

                //------------------------------------------------
                // Retrive Control Name from Assembly
                Assembly nameAssembly = Assembly.Load(sAssemblyName);
                if (nameAssembly != null)
                {
                    // The full page name is used as the type name and matched ignoring case. No
                    // match returns null instead of throwing, and the method then returns null.
                    Type nameType = nameAssembly.GetType(sNameSpace, false, true);

                    if (nameType == null)
                        return null;

                    // These flags take the non-public instance fields declared on the page type
                    // itself. That includes the protected control fields of its partial class but
                    // excludes fields inherited from the base page.
                    FieldInfo[] fi = nameType.GetFields(
                        BindingFlags.NonPublic
                        | BindingFlags.Instance
                        | BindingFlags.DeclaredOnly);

                    foreach (FieldInfo fii in fi)
                    {
                        bool isShow = IsShowType(fii.FieldType);
                        if (isShow)
                        {
                            DataRow newRow = dtNew.NewRow();
                            // A DataTable column lookup falls back to a case-insensitive match, so
                            // "Page" fills the PAGE column.
                            newRow["Page"] = sPageName;
                            newRow["COLUMN_KEY"] = fii.Name;

                            if (dtTemp != null)
                            {
                                // Only the saved text is copied. Visibility, index and Id stay
                                // empty, so saving such a row inserts a new setting rather than
                                // updating the old one.
                                DataRow[] r = dtTemp.Select("PAGE='" + sPageName + "' and COLUMN_KEY='" + fii.Name + "'");
                                if (r.Length > 0)
                                {
                                    newRow["COLUMN_TEXT"] = r[0]["COLUMN_TEXT"];
                                }
                            }
                            // The control type is the last dotted part of the field type's full
                            // name; for example System.Web.UI.WebControls.Label gives "Label".
                            newRow["ControlType"] = fii.FieldType.ToString().Split('.')[fii.FieldType.ToString().Split('.').Length - 1];
                            dtNew.Rows.Add(newRow);
                        }
                    }
                    DataView dv = new DataView(dtNew);
                    // Sorting by key lists the controls alphabetically by field name, whatever
                    // order reflection returned them in.
                    dv.Sort = "COLUMN_KEY asc";
                    return dv.ToTable();
                }
            }
            return null;
        }

        //-------------------------------------------------------------------------------------------
        //BindData
        // Bind the settings of the selected view type to the GridView
        //-------------------------------------------------------------------------------------------
        private void BindData(string sPage)
        {
            // The short name comes from hidPage and not from the argument; in every call shown
            // here both hold the same value.
            string sPageName = GetPageName(hidPage.Value);
            DataTable dtTemp = null;

            // View 3 lists controls found on the page type. Views 1 and 2 show saved rows split by
            // category. View 4 builds rows from the posted grid columns. Any other value binds
            // null, which gives an empty grid.
            if (ddlViewType.SelectedValue == "3")
                dtTemp = GetControlTable(sPage);
            else if (ddlViewType.SelectedValue == "1")
            {
                dtTemp = GetPageSetupTable(sPageName);
                if (dtTemp != null)
                {
                    dtTemp.Columns.Add("ControlType");
                    DataView dv = new DataView(dtTemp);
                    // Rows with no category are control texts, as opposed to grid columns, which
                    // are saved with category GV.
                    dv.RowFilter = "CATEGORY is null or CATEGORY=''";
                    dtTemp = dv.ToTable();
                }
            }
            else if (ddlViewType.SelectedValue == "2")
            {
                dtTemp = GetPageSetupTable(sPageName);
                if (dtTemp != null)
                {
                    dtTemp.Columns.Add("ControlType");
                    DataView dv = new DataView(dtTemp);
                    dv.RowFilter = "CATEGORY='GV'";
                    dtTemp = dv.ToTable();
                }
            }
            else if (ddlViewType.SelectedValue == "4")
            {
                // hidColumns holds XML describing grid columns. Angle brackets next to a quote are
                // escaped and <br/> tags are dropped before parsing. For example, Text="<Name>"
                // becomes Text="&lt;Name&gt;".
                string _s = hidColumns.Value;
                _s = _s.Replace("\"<", "\"&lt;");
                _s = _s.Replace(">\"", "&gt;\"");
                _s = _s.Replace("<br/>", "");
                byte[] data = System.Text.Encoding.UTF8.GetBytes(_s);
                // Empty input skips the whole branch and leaves dtTemp null, so the grid binds to
                // nothing.
                if (!string.IsNullOrEmpty(_s))
                {
                    System.IO.MemoryStream stream = new System.IO.MemoryStream(data);

                    DataSet ds = new DataSet("dsColumns");
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Prohibit makes the reader throw on any DOCTYPE, and with no resolver it
                    // loads no external resources.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                        ds.ReadXml(reader);

                    dtTemp = GetPageSetupTable(sPageName);
                    if (dtTemp != null)
                        dtTemp.Columns.Add("ControlType");

                    DataTable dtNew = dtTemp.Clone();

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        // ReadXml names the table after the repeated element, so each column
                        // element gives one row. Its Index fills both key and index, Text the
                        // caption and Display the visibility.
                        foreach (DataRow dr in ds.Tables["column"].Rows)
                        {
                            DataRow newRow = dtNew.NewRow();
                            newRow["PAGE"] = sPageName;
                            newRow["COLUMN_KEY"] = dr["Index"];
                            newRow["COLUMN_INDEX"] = dr["Index"];
                            newRow["COLUMN_TEXT"] = dr["Text"];
                            newRow["VISIBLE"] = dr["Display"];

                            if (dtTemp != null)
                            {
                                // A saved row with the same page and key replaces the posted text,
                                // so stored captions take priority over the client's.
                                DataRow[] r = dtTemp.Select("PAGE='" + sPageName + "' and COLUMN_KEY='" + dr["Index"] + "'");
                                if (r.Length > 0)
                                {
                                    newRow["COLUMN_TEXT"] = r[0]["COLUMN_TEXT"].ToString().Trim();
                                }
                            }
                            dtNew.Rows.Add(newRow);
                        }
                    }
                    // The built rows replace the saved table, so only posted columns are shown,
                    // each carrying any saved caption but no saved Id.
                    dtTemp = dtNew;
                }
            }
            gvSetting.DataSource = dtTemp;
            gvSetting.DataBind();
        }

        protected void ddlViewType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete is offered only in views 1 and 2, whose rows are read from the database and
            // carry Ids.
            btnDelete.Visible = (ddlViewType.SelectedValue == "1" || ddlViewType.SelectedValue == "2");
            BindData(hidPage.Value);
        }

        protected void gvSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The index cell is hidden by default. It is shown only in views 4 and 2, where
                // rows are grid columns, and there the key box is narrowed to 40 pixels.
                e.Row.Cells[iColColumnIndex].CssClass = "hidecolumn";
                if (ddlViewType.SelectedValue == "4" || ddlViewType.SelectedValue == "2")
                {
                    e.Row.Cells[iColColumnIndex].CssClass = "";
                    TextBox txtColumnKey = e.Row.Cells[iColColumnKey].FindControl("txtColumnKey") as TextBox;
                    if (txtColumnKey != null)
                        txtColumnKey.Width = Unit.Pixel(40);
                }

                DropDownList ddlVisible = e.Row.Cells[iColVisible].FindControl("ddlVisible") as DropDownList;
                if (ddlVisible != null)
                {
                    Label lblVisible = e.Row.Cells[iColVisible].FindControl("lblVisible") as Label;
                    // The dropdown selects the item whose value equals the bound visibility text;
                    // with no match its default selection is kept.
                    if (ddlVisible.Items.FindByValue(lblVisible.Text) != null)
                        ddlVisible.Items.FindByValue(lblVisible.Text).Selected = true;
                }
            }

            if (e.Row.RowType == DataControlRowType.Header)
            {
                e.Row.Cells[iColColumnIndex].CssClass = "hidecolumn";
                if (ddlViewType.SelectedValue == "4" || ddlViewType.SelectedValue == "2")
                {
                    e.Row.Cells[iColColumnIndex].CssClass = "";
                    // In the column views the key header reads "Target Index", because the key
                    // there holds the column's index.
                    e.Row.Cells[iColColumnKey].Text = "Target Index";
                }
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Retrive page element from database
            string sPageName = GetPageName(hidPage.Value);
            DataTable dtTemp = GetPageSetupTable(sPageName);
            if (dtTemp != null)
            {
                DataRow newRow = dtTemp.NewRow();
                // The blank row is appended and opened in edit mode at the last index. This bind
                // shows all saved rows of the page, without any view filter.
                newRow["Page"] = sPageName;
                dtTemp.Rows.Add(newRow);
                gvSetting.EditIndex = dtTemp.Rows.Count - 1;
            }

            gvSetting.DataSource = dtTemp;
            gvSetting.DataBind();

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gvSetting.Rows.Count; i++)
            {
                CheckBox chkID = gvSetting.Rows[i].Cells[iColChkId].FindControl("chkID") as CheckBox;
                // Only checked rows are written; unchecked rows are skipped even if they were
                // edited.
                if (!chkID.Checked)
                    continue;

                Label lblPage = gvSetting.Rows[i].Cells[iColPage].FindControl("lblPage") as Label;
                TextBox txtColumnKey = gvSetting.Rows[i].Cells[iColColumnKey].FindControl("txtColumnKey") as TextBox;
                TextBox txtColumnIndex = gvSetting.Rows[i].Cells[iColColumnKey].FindControl("txtColumnIndex") as TextBox;
                TextBox txtColumnText = gvSetting.Rows[i].Cells[iColColumnText].FindControl("txtColumnText") as TextBox;
                DropDownList ddlVisible = gvSetting.Rows[i].Cells[iColVisible].FindControl("ddlVisible") as DropDownList;
                Label lblControlType = gvSetting.Rows[i].Cells[iColControlType].FindControl("lblControlType") as Label;
                Label lblId = gvSetting.Rows[i].Cells[iColId].FindControl("lblId") as Label;

                string itemId = lblId.Text.Trim();

                MiscSettingItem item = new MiscSettingItem();
                item.Param = txtColumnKey.Text.Trim();
                item.Value = txtColumnText.Text.Trim();

                // The column views save with category GV; other views leave Category unassigned.
                if (ddlViewType.SelectedValue == "2" || ddlViewType.SelectedValue == "4")
                    item.Category = "GV";

                item.SubCategory = "PAGESETUP";
                // The memo holds the page label's text, which GetPageSetupTable later filters on
                // when reading settings back.
                item.Memo = lblPage.Text.Trim();
                item.Descr = lblControlType.Text.Trim();
                // A blank index is saved as "0".
                item.ColumnIndex = !string.IsNullOrEmpty(txtColumnIndex.Text) ? txtColumnIndex.Text : "0";
                item.Module = LoginSession.EApplication;
                item.Visible = ddlVisible.SelectedValue;
                item.Id = itemId;

                // A row with an Id updates its stored setting. A row without one, such as a
                // reflected control, a posted column or an added row, is inserted.
                if (itemId != "")
                {
                    OpenDB();
                    bool iReturn = adpParameter.Update(ref DbConn, false, item);
                    CloseDB();
                    if (!iReturn)
                    {
                        MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        // The first failure stops the loop with the database error. Rows written
                        // before it stay saved, because each write is a separate call.
                        return;
                    }
                }
                else
                {
                    OpenDB();
                    bool iReturn = adpParameter.Insert(ref DbConn, false, item);
                    CloseDB();
                    if (!iReturn)
                    {
                        MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                        return;
                    }
                }

            }
            // The message and the rebind run only when every checked row was written.
            MsgBox.MsgPrompt(Page, "Data has been saved.");
            BindData(hidPage.Value);
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gvSetting.Rows.Count; i++)
            {
                CheckBox chkID = gvSetting.Rows[i].Cells[iColChkId].FindControl("chkID") as CheckBox;
                if (!chkID.Checked)
                    continue;

                Label lblId = gvSetting.Rows[i].Cells[iColId].FindControl("lblId") as Label;
                string itemId = lblId.Text.Trim();
                // Rows without an Id have nothing stored and are passed over.
                if (itemId != "")
                {
                    MiscSettingItem item = new MiscSettingItem();
                    item.Id = itemId;
                    OpenDB();
                    bool iReturn = adpParameter.Delete(ref DbConn, false, item);
                    CloseDB();
                    if (!iReturn)
                    {
                        // The first failure stops the loop without rebinding; rows deleted before
                        // it are already gone.
                        MsgBox.MsgPrompt(Page, "Failed to delete record." + DbConn.ErrMsg);
                        return;
                    }
                }
            }
            BindData(hidPage.Value);

        }

        protected DataTable GetPageSetupTable(string sPage)
        {
            // Retrive page element from database
            string dtPageSetup = "dtPageSetup";
            ParameterAdapter.Parameter param = new ParameterAdapter.Parameter();
            // Settings are found by sub-category PAGESETUP together with the short page name kept
            // in the memo.
            param.Query.SubCategory = "PAGESETUP";
            param.Query.Memo = sPage;

            OpenDB();
            bool isOpen = adpParameter.Open(ref DbConn, dtPageSetup, param);
            CloseDB();

            // A failed read returns null. A read with no matching rows returns an empty table with
            // the columns below.
            if (!isOpen)
                return null;
            // Database columns are copied into a fixed-shape table with trimmed values: PARAM
            // becomes the key, VALUE the text, MEMO the page and DESCR the control type.
            DataTable dtTempTable = new DataTable("dtPageSetup");
            dtTempTable.Columns.Add("COLUMN_KEY");
            dtTempTable.Columns.Add("COLUMN_TEXT");
            dtTempTable.Columns.Add("PAGE");
            dtTempTable.Columns.Add("VISIBLE");
            // COLUMN_INDEX is typed int, so the trimmed text assigned below is converted when it
            // is stored.
            dtTempTable.Columns.Add("COLUMN_INDEX", typeof(int));
            dtTempTable.Columns.Add("CATEGORY");
            dtTempTable.Columns.Add("CONTROL_TYPE");
            dtTempTable.Columns.Add("ID");

            foreach (DataRow dr in DbConn.dbDataSet.Tables[dtPageSetup].Rows)
            {
                DataRow newRow = dtTempTable.NewRow();
                newRow["ID"] = dr["ID"].ToString().Trim();
                newRow["COLUMN_KEY"] = dr["PARAM"].ToString().Trim();
                newRow["COLUMN_TEXT"] = dr["VALUE"].ToString().Trim();
                newRow["PAGE"] = dr["MEMO"].ToString().Trim();
                newRow["VISIBLE"] = dr["VISIBLE"].ToString().Trim();
                newRow["COLUMN_INDEX"] = dr["COLUMN_INDEX"].ToString().Trim();
                newRow["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                newRow["CONTROL_TYPE"] = dr["DESCR"].ToString().Trim();
                dtTempTable.Rows.Add(newRow);

            }
            return dtTempTable;

        }
    }
}
