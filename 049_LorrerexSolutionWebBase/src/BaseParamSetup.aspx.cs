/*
 * Shows an admin page that edits the configuration parameters ParamHandler stores for one module,
 * split into one DataGrid per GROUP_NAME. Each parameter row has up to three values, and each
 * value is edited through a TextBox, DropDownList, CheckBoxList, RadioButtonList or date picker
 * chosen by that value's data type. Page_Load binds everything on the first request,
 * grdParam_ItemDataBound sets up each row's controls, and btnSave_Click reads them back through
 * GetValueFromPlaceHolder and updates every row by Id. Module and AdvanceMode live in ViewState
 * across postbacks, and AdvanceMode "1" reveals the metadata columns and the add/delete controls.
 * The System module's stop_app and domain parameters are edited in a separate panel, and after a
 * save or delete ReloadToken rebuilds the session token.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Data;
using Lorrerex.Web.Controls;
using System.Linq;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Abstract base for parameter pages: the derived page must supply controls with the field
    /// names below and a DataGrid named grdParam in each dlistGroup item, because the handlers cast
    /// FindControl results and fail when a control is absent.
    /// </summary>
    [Role("admin")]
    public abstract class BaseParamSetup : BasePage
    {
        #region UI
        protected Button btnSave;
        /// <summary>
        /// Holds the keywords btnSave_Click checks before saving; SHOWPARAM or SHOWMODULE switch
        /// the view instead of writing anything.
        /// </summary>
        protected TextBox txtParamPwd;
        protected DropDownList ddlApplication;
        /// <summary>
        /// Its Visible flag gates both BindSystem and SaveSystem, so the stop_app/domain panel is
        /// read and written only while it is shown.
        /// </summary>
        protected HtmlContainerControl tblSystem;
        protected Label lblDomain;
        protected TextBox txtDomain;
        protected Label lblStopApplication;
        protected CheckBox chkStopApplication;        
        /// <summary>
        /// Shown only when the Enterprise config key is "1" or "2", and set only while a stop_app
        /// row exists.
        /// </summary>
        protected HtmlContainerControl tdStopApp2;
        protected Label lblStopApplication2;
        /// <summary>
        /// Only counts when chkStopApplication is also checked; both checked is stored as "2".
        /// </summary>
        protected CheckBox chkStopApplication2;        
        protected Label lblMaintenanceMsg;
        protected TextBox txtStopApplication;
        protected HtmlGenericControl divParam;
        protected HtmlContainerControl trAddParam1;
        protected Label lblParam;
        protected TextBox txtParam;
        protected Button btnAdd;
        protected Button btnDelete;
        protected Label lblResult;
        /// <summary>
        /// Bound to the distinct trimmed group names; each item's grdParam grid then gets the rows
        /// of that group.
        /// </summary>
        protected DataList dlistGroup;
        #endregion

        #region Constants
        private const string TextBoxPreFix = "txtVal";
        private const string DropDownListPreFix = "ddlVal";
        private const string RadioButtonPreFix = "rbtnVal";
        private const string CheckBoxPreFix = "chkVal";
        private const string DatePickerPreFix = "uiVal";
        /// <summary>
        /// Module whose page shows the system panel and under which stop_app and domain rows are
        /// inserted.
        /// </summary>
        private const string DefaultModule = "System";
        /// <summary>
        /// BindData and BindSystem filter on the literal 'stop_app' and 'domain', so these two
        /// constants must keep those values.
        /// </summary>
        private const string StopSolutionCode = "stop_app";
        private const string DomainCode = "domain";
        /// <summary>
        /// Cell indexes in every grdParam row; they must match the grid's column order, because
        /// FindControl is run on these cells and Columns[...] visibility is toggled by them. Cell 0
        /// also holds the hidden Id field.
        /// </summary>
        private const int ColCheckbox = 0;
        private const int ColVisible = 1;
        private const int ColCode = 2;
        private const int ColValue1 = 3;
        private const int ColValue2 = 4;
        private const int ColValue3 = 5;
        private const int ColDescription = 6;
        private const int ColGroupName = 7;
        private const int ColDataType1 = 8;
        private const int ColDataType2 = 9;
        private const int ColDataType3 = 10;
        private const int ColLookup1 = 11;
        private const int ColLookup2 = 12;
        private const int ColLookup3 = 13;
        private const int ColCategory = 14;
        private const int ColGenre = 15;
        private const int ColRole = 16;
        private const int ColSortNo = 17;
        #endregion

        #region Properties
        /// <summary>
        /// Module
        /// </summary>
        public string Module
        {
            get
            {
                // Returns the cached module when it trims to non-empty; otherwise it resolves it
                // once and caches it in ViewState.
                if (!string.IsNullOrEmpty(ViewState["Module"].ToTrim())) return ViewState["Module"].ToTrim();
                
                // A "module" request key wins over the sign-in token's module, so a query string
                // can open another module's parameters.
                ViewState["Module"] = !string.IsNullOrEmpty(RequestKeys["module"]) ? RequestKeys["module"] : this.SignInToken.Module;
                
                return ViewState["Module"].ToTrim();
            }
            set { ViewState["Module"] = value; }
        }
        /// <summary>
        /// IsAdvanceMode
        /// </summary>
        public string AdvanceMode
        {
            // Empty when never set; "1" is the only value the page tests for.
            get { return ViewState["IsAdvanceMode"] == null ? "" : ViewState["IsAdvanceMode"].ToTrim(); }
            set { ViewState["IsAdvanceMode"] = value; }
        }
        #endregion

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks keep the bound grids through view state, and each button handler rebinds
            // on its own, so binding runs only on the first request.
            if (IsPostBack) return;
            InitControls();
            BindSystem();
            BindData();
        }
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // A blank code is ignored, so no nameless parameter is added.
            if (string.IsNullOrEmpty(txtParam.Text.Trim())) return;
            // Only Module and Code are set; values and metadata are filled in later by saving the
            // new row in advance mode.
            var o = new ParamEntity { Module = this.Module, Code = txtParam.Text.Trim() };
            new ParamHandler(this.Credential).Insert(o, true);
            // Rebinding makes the new row appear in its group, or in the ungrouped grid when
            // GROUP_NAME is empty or null.
            BindData();
        }
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var h = new ParamHandler(this.Credential);
            // Walks every group's grid and deletes each row whose chkSub box is checked, looking
            // it up by the Id in hdnId.
            foreach (DataListItem item in dlistGroup.Items)
            {
                var grdParam = (DataGrid)item.FindControl("grdParam");
                for (var i = 0; i < grdParam.Items.Count; i++)
                {

                    var chk = (CheckBox)grdParam.Items[i].Cells[ColCheckbox].FindControl("chkSub");
                    var hidId = (HiddenField)grdParam.Items[i].Cells[0].FindControl("hdnId");
                    if (!chk.Checked) continue;
                    var o = new ParamEntity { Id = hidId.Value.ToIntNull() };
                    h.Delete(o);
                }
            }
            BindData();
            // Refreshes the session token after the deletes, so it no longer reflects the removed
            // parameters.
            ReloadToken();
            MsgBox.Prompt(this, "Record has been deleted.");
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The keyword is trimmed and compared case-insensitively, so " showparam " also turns
            // on advance mode for the sign-in module without saving.
            if (txtParamPwd.Text.Trim().Equals("SHOWPARAM", StringComparison.CurrentCultureIgnoreCase))
            {
                this.Module = SignInToken.Module;
                this.AdvanceMode = "1";
                BindData();
            }
            else if (txtParamPwd.Text.Trim().Equals("SHOWMODULE", StringComparison.CurrentCultureIgnoreCase))
            {
                // Switches to the parameters stored under the module literally named "Module";
                // SyncModule acts only while this is the current module.
                this.Module = "Module";
                this.AdvanceMode = "1";
                BindData();
            }
            else
            {
                // Any other input saves: every row of every group grid is read back and updated by
                // Id.
                var h = new ParamHandler(this.Credential);
                foreach (DataListItem item in dlistGroup.Items)
                {
                    var grdParam = (DataGrid)item.FindControl("grdParam");
                    for (var i = 0; i <= grdParam.Items.Count - 1; i++)
                    {
                        //接收資料
                        var hidId = (HiddenField)grdParam.Items[i].Cells[ColCheckbox].FindControl("hdnId");
                        // Metadata controls are looked up for every row but applied only in
                        // advance mode below.
                        var txtSortNo = (TextBox)grdParam.Items[i].Cells[ColSortNo].FindControl("txtSortNo");
                        var chkIsVisible = (CheckBox)grdParam.Items[i].Cells[ColVisible].FindControl("chkIsVisible");
                        var txtCategory = (TextBox)grdParam.Items[i].Cells[ColCategory].FindControl("txtCategory");
                        var txtGenre = (TextBox)grdParam.Items[i].Cells[ColGenre].FindControl("txtGenre");
                        var txtDescription = (TextBox)grdParam.Items[i].Cells[ColDescription].FindControl("txtDescription");
                        var txtRole = (TextBox)grdParam.Items[i].Cells[ColRole].FindControl("txtRole");
                        var txtLookup1 = (TextBox)grdParam.Items[i].Cells[ColLookup1].FindControl("txtLookup1");
                        var txtLookup2 = (TextBox)grdParam.Items[i].Cells[ColLookup2].FindControl("txtLookup2");
                        var txtLookup3 = (TextBox)grdParam.Items[i].Cells[ColLookup3].FindControl("txtLookup3");

                        var txtGroupName = (TextBox)grdParam.Items[i].Cells[ColGroupName].FindControl("txtGroupName");
                        var ddlDataType1 = (DropDownList)grdParam.Items[i].Cells[ColDataType1].FindControl("ddlDataType1");
                        // Values are read by the data type held in the hidden field, i.e. the type
                        // the row was bound with, not the dropdown. A type changed in this same
                        // save takes effect on the value controls only after the rebind.
                        var dataType1 = (HiddenField)grdParam.Items[i].Cells[ColDataType1].FindControl("hidDataType1");
                        var txtVal1 = (TextBox)grdParam.Items[i].Cells[ColValue1].FindControl("txtVal1");
                        var ddlVal1 = (DropDownList)grdParam.Items[i].Cells[ColValue1].FindControl("ddlVal1");
                        var chkVal1 = (CheckBoxList)grdParam.Items[i].Cells[ColValue1].FindControl("chkVal1");
                        var rbtnVal1 = (RadioButtonList)grdParam.Items[i].Cells[ColValue1].FindControl("rbtnVal1");
                        var uiVal1 = (BaseUiDatePicker)grdParam.Items[i].Cells[ColValue1].FindControl("uiVal1");
                        // For example, with hidDataType1 "CheckBox" and items A and C checked,
                        // val1 becomes "A,C".
                        var val1 = GetValueFromPlaceHolder(dataType1.Value.Trim(), ref txtVal1, ref ddlVal1, ref chkVal1,
                            ref rbtnVal1, ref uiVal1);

                        var ddlDataType2 = (DropDownList)grdParam.Items[i].Cells[ColDataType2].FindControl("ddlDataType2");
                        var dataType2 = (HiddenField)grdParam.Items[i].Cells[ColDataType2].FindControl("hidDataType2");
                        var txtVal2 = (TextBox)grdParam.Items[i].Cells[ColValue2].FindControl("txtVal2");
                        var ddlVal2 = (DropDownList)grdParam.Items[i].Cells[ColValue2].FindControl("ddlVal2");
                        var chkVal2 = (CheckBoxList)grdParam.Items[i].Cells[ColValue2].FindControl("chkVal2");
                        var rbtnVal2 = (RadioButtonList)grdParam.Items[i].Cells[ColValue2].FindControl("rbtnVal2");
                        var uiVal2 = (BaseUiDatePicker)grdParam.Items[i].Cells[ColValue2].FindControl("uiVal2"); ;
                        var val2 = GetValueFromPlaceHolder(dataType2.Value.Trim(), ref txtVal2, ref ddlVal2, ref chkVal2,
                            ref rbtnVal2, ref uiVal2);

                        var ddlDataType3 = (DropDownList)grdParam.Items[i].Cells[ColDataType3].FindControl("ddlDataType3");
                        var dataType3 = (HiddenField)grdParam.Items[i].Cells[ColDataType3].FindControl("hidDataType3");
                        var txtVal3 = (TextBox)grdParam.Items[i].Cells[ColValue3].FindControl("txtVal3");
                        var ddlVal3 = (DropDownList)grdParam.Items[i].Cells[ColValue3].FindControl("ddlVal3");
                        var chkVal3 = (CheckBoxList)grdParam.Items[i].Cells[ColValue3].FindControl("chkVal3");
                        var rbtnVal3 = (RadioButtonList)grdParam.Items[i].Cells[ColValue3].FindControl("rbtnVal3");
                        var uiVal3 = (BaseUiDatePicker)grdParam.Items[i].Cells[ColValue3].FindControl("uiVal3"); ;
                        var val3 = GetValueFromPlaceHolder(dataType3.Value.Trim(), ref txtVal3, ref ddlVal3, ref chkVal3,
                            ref rbtnVal3, ref uiVal3);

                        // The hidden Id must hold an integer, since int.Parse throws on anything
                        // else.
                        var o = new ParamEntity
                                {
                                    Id = int.Parse(hidId.Value.Trim()),
                                    Value1 = val1,
                                    Value2 = val2,
                                    Value3 = val3
                                };
                        // Outside advance mode only Id and the three values are set on the entity
                        // passed to Update.
                        if (this.AdvanceMode.Equals("1"))
                        {
                            o.Visible = chkIsVisible.Checked;
                            o.Category = txtCategory.Text.Trim();
                            o.Genre = txtGenre.Text.Trim();
                            o.Description = txtDescription.Text.Trim();
                            o.Role = txtRole.Text.Trim();

                            o.DataType1 = ddlDataType1.SelectedValue;
                            o.DataType2 = ddlDataType2.SelectedValue;
                            o.DataType3 = ddlDataType3.SelectedValue;
                            o.Lookup1 = txtLookup1.Text.Trim();
                            o.Lookup2 = txtLookup2.Text.Trim();
                            o.Lookup3 = txtLookup3.Text.Trim();
                            o.GroupName = txtGroupName.Text.Trim();
                            // A blank sort number leaves SortNo unset, and a non-numeric one such
                            // as "abc" is swallowed by the empty catch with the same result.
                            if (!string.IsNullOrEmpty(txtSortNo.Text.Trim()))
                            {
                                try
                                {
                                    o.SortNo = int.Parse(txtSortNo.Text);
                                }
                                catch { }
                            }
                        }

                        h.Update(o);
                    }
                }
                // Order matters: the system panel is written and modules synced before both
                // sections are rebound, and the token is reloaded last so it reads the saved
                // values.
                this.SaveSystem();
                this.SyncModule();
                BindSystem();
                BindData();
                ReloadToken();
                MsgBox.Prompt(this, "The setting has been saved.");
            }
        }
        protected void grdParam_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and separator rows lack the templated controls, so only data rows are
            // set up.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;
            var hidVisible = (HiddenField)e.Item.Cells[ColVisible].FindControl("hidVisible");
            var chkIsVisible = (CheckBox)e.Item.Cells[ColVisible].FindControl("chkIsVisible");
            // The stored flag counts as visible when it is "1" or "true" in any letter case.
            chkIsVisible.Checked = hidVisible.Value.Trim().Equals("1") || hidVisible.Value.Trim().ToUpper().Equals("TRUE");
            

            var hidDataType1 = (HiddenField)e.Item.Cells[ColDataType1].FindControl("hidDataType1");
            var ddlDataType1 = (DropDownList)e.Item.Cells[ColDataType1].FindControl("ddlDataType1");
            var hidDataType2 = (HiddenField)e.Item.Cells[ColDataType2].FindControl("hidDataType2");
            var ddlDataType2 = (DropDownList)e.Item.Cells[ColDataType2].FindControl("ddlDataType2");
            var hidDataType3 = (HiddenField)e.Item.Cells[ColDataType3].FindControl("hidDataType3");
            var ddlDataType3 = (DropDownList)e.Item.Cells[ColDataType3].FindControl("ddlDataType3");
            // The type lists must be filled before SelectedValue is set, or every selection would
            // fail.
            this.FillDdlDataType(ref ddlDataType1);
            this.FillDdlDataType(ref ddlDataType2);
            this.FillDdlDataType(ref ddlDataType3);
            // A stored type not in the list makes SelectedValue throw, so it falls back to
            // TextBox; for example "Memo" shows as TextBox, while an empty type matches the blank
            // item and stays empty.
            try { ddlDataType1.SelectedValue = hidDataType1.Value.Trim(); }
            catch { ddlDataType1.SelectedValue = "TextBox"; }
            try { ddlDataType2.SelectedValue = hidDataType2.Value.Trim(); }
            catch { ddlDataType2.SelectedValue = "TextBox"; }
            try { ddlDataType3.SelectedValue = hidDataType3.Value.Trim(); }
            catch { ddlDataType3.SelectedValue = "TextBox"; }

            var txtLookup1 = (TextBox)e.Item.Cells[ColLookup1].FindControl("txtLookup1");
            var txtLookup2 = (TextBox)e.Item.Cells[ColLookup2].FindControl("txtLookup2");
            var txtLookup3 = (TextBox)e.Item.Cells[ColLookup3].FindControl("txtLookup3");

            var txtVal1 = (TextBox)e.Item.Cells[ColValue1].FindControl("txtVal1");
            var ddlVal1 = (DropDownList)e.Item.Cells[ColValue1].FindControl("ddlVal1");
            var chkVal1 = (CheckBoxList)e.Item.Cells[ColValue1].FindControl("chkVal1");
            var rbtnVal1 = (RadioButtonList)e.Item.Cells[ColValue1].FindControl("rbtnVal1");
            var uiVal1 = (BaseUiDatePicker)e.Item.Cells[ColValue1].FindControl("uiVal1"); ;
            var hidVal1 = (HiddenField)e.Item.Cells[ColValue1].FindControl("hidVal1");
            // Value 1 always passes true as isValUsed. Values 2 and 3 pass it only when their type
            // is non-empty, so an untyped value 2 or 3 hides its TextBox.
            this.BindValueControl(ddlDataType1.SelectedValue, txtLookup1.Text.Trim(), hidVal1.Value.Trim(), true, ref txtVal1, ref ddlVal1, ref chkVal1, ref rbtnVal1, ref uiVal1);

            var hidVal2 = (HiddenField)e.Item.Cells[ColValue2].FindControl("hidVal2");
            var txtVal2 = (TextBox)e.Item.Cells[ColValue2].FindControl("txtVal2");
            var ddlVal2 = (DropDownList)e.Item.Cells[ColValue2].FindControl("ddlVal2");
            var chkVal2 = (CheckBoxList)e.Item.Cells[ColValue2].FindControl("chkVal2");
            var rbtnVal2 = (RadioButtonList)e.Item.Cells[ColValue2].FindControl("rbtnVal2");
            var uiVal2 = (BaseUiDatePicker)e.Item.Cells[ColValue2].FindControl("uiVal2"); ;
            this.BindValueControl(ddlDataType2.SelectedValue, txtLookup2.Text.Trim(), hidVal2.Value.Trim(), !string.IsNullOrEmpty(ddlDataType2.SelectedValue.Trim()), ref txtVal2, ref ddlVal2, ref chkVal2, ref rbtnVal2, ref uiVal2);

            var hidVal3 = (HiddenField)e.Item.Cells[ColValue3].FindControl("hidVal3");
            var txtVal3 = (TextBox)e.Item.Cells[ColValue3].FindControl("txtVal3");
            var ddlVal3 = (DropDownList)e.Item.Cells[ColValue3].FindControl("ddlVal3");
            var chkVal3 = (CheckBoxList)e.Item.Cells[ColValue3].FindControl("chkVal3");
            var rbtnVal3 = (RadioButtonList)e.Item.Cells[ColValue3].FindControl("rbtnVal3");
            var uiVal3 = (BaseUiDatePicker)e.Item.Cells[ColValue3].FindControl("uiVal3"); ;
            this.BindValueControl(ddlDataType3.SelectedValue, txtLookup3.Text.Trim(), hidVal3.Value.Trim(), !string.IsNullOrEmpty(ddlDataType3.SelectedValue.Trim()), ref txtVal3, ref ddlVal3, ref chkVal3, ref rbtnVal3, ref uiVal3);

            //#Description
            var lblDescription = (Label)e.Item.Cells[ColDescription].FindControl("lblDescription");
            var txtDescription = (TextBox)e.Item.Cells[ColDescription].FindControl("txtDescription");

            // The description is editable only in advance mode and read-only otherwise.
            if (this.AdvanceMode.Equals("1"))
            {
                txtDescription.Visible = true;
                lblDescription.Visible = false;
            }
            else
            {
                txtDescription.Visible = false;
                lblDescription.Visible = true;
            }
        }
        protected void ddlApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the current module's grids and system panel.
            BindData();
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Initial control
        /// </summary>
        private void InitControls()
        {
            this.FillDdlApplication();
            // Computed once on the first request from the module then in effect; later keyword
            // switches of Module do not recompute it.
            this.tblSystem.Visible = this.Module.Equals(DefaultModule);
        }

        /// <summary>
        /// 清除應用程式Dropdownlist
        /// </summary>
        private void FillDdlApplication()
        {
            // Only empties the list; nothing refills it here.
            ddlApplication.Items.Clear();
        }

        /// <summary>
        /// 繫結參數
        /// </summary>
        private void BindData()
        {
            // Also refreshes the system panel, so every rebind shows its stored stop_app and
            // domain values.
            this.BindSystem();
            //### Advance Visible
            this.trAddParam1.Visible = (this.AdvanceMode == "1");

            //### Param List
            var inModule = new List<string> {Module};
            //如果是System要讀模組設定
            if (Module == DefaultModule && this.AdvanceMode != "1")
                inModule.Add("Module");
            // For example, Module "System" outside advance mode queries InModules
            // {"System","Module"}, ordered by sort_no_plus.
            var p = new ParamParam
                        {
                            Query = {InModules = inModule},
                            OrderBy = ParamParam.OrderBys.sort_no_plus,
                        };
            // Outside advance mode only parameters flagged visible are listed.
            if (this.AdvanceMode != "1")
            {
                p.Query.IsCheckVisible = true;
                p.Query.IsVisible = true;
            }
            var dt = new ParamHandler(this.Credential).Get(p);
            // With no rows it returns before any DataBind, so dlistGroup keeps whatever it was
            // last bound to.
            if (dt.Rows.Count == 0)
            {
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Trimming group names means "Mail " and "Mail" fall into one group.
                row["GROUP_NAME"] = row["GROUP_NAME"].ToTrim();
            }
            //取得資料庫裡的分類群組
            var dtGroup = new DataView(dt).ToTable(true, "GROUP_NAME");
            // Distinct group names sorted by name give one DataList item, and so one grid, per
            // group.
            var dv = dtGroup.DefaultView;
            dv.Sort = "GROUP_NAME";
            dlistGroup.DataSource = dv.ToTable();
            dlistGroup.DataBind();
            //設定每個分類群組的內容資料
            foreach (DataListItem d in dlistGroup.Items)
            {
                // The item's header label text, not the data row, decides which rows its grid
                // shows below.
                var grdParam = (DataGrid) d.FindControl("grdParam");
                var lblHeaderGroupName = (Label) d.FindControl("lblHeaderGroupName");
                //### Advance Visible
                if (this.AdvanceMode == "1")
                {
                    // Advance mode shows the delete checkbox, visibility, role, category, genre,
                    // sort, data type, group and lookup columns; normal mode hides all of them.
                    grdParam.Columns[ColCheckbox].Visible = true;
                    grdParam.Columns[ColVisible].Visible = true;
                    grdParam.Columns[ColRole].Visible = true;
                    grdParam.Columns[ColCategory].Visible = true;
                    grdParam.Columns[ColGenre].Visible = true;
                    grdParam.Columns[ColSortNo].Visible = true;

                    grdParam.Columns[ColDataType1].Visible = true;
                    grdParam.Columns[ColDataType2].Visible = true;
                    grdParam.Columns[ColDataType3].Visible = true;
                    grdParam.Columns[ColGroupName].Visible = true;
                    grdParam.Columns[ColLookup1].Visible = true;
                    grdParam.Columns[ColLookup2].Visible = true;
                    grdParam.Columns[ColLookup3].Visible = true;
                }
                else
                {
                    grdParam.Columns[ColCheckbox].Visible = false;
                    grdParam.Columns[ColVisible].Visible = false;
                    grdParam.Columns[ColRole].Visible = false;
                    grdParam.Columns[ColCategory].Visible = false;
                    grdParam.Columns[ColGenre].Visible = false;
                    grdParam.Columns[ColSortNo].Visible = false;
                    
                    grdParam.Columns[ColDataType1].Visible = false;
                    grdParam.Columns[ColDataType2].Visible = false;
                    grdParam.Columns[ColDataType3].Visible = false;
                    grdParam.Columns[ColGroupName].Visible = false;
                    grdParam.Columns[ColLookup1].Visible = false;
                    grdParam.Columns[ColLookup2].Visible = false;
                    grdParam.Columns[ColLookup3].Visible = false;
                }
                // A blank header matches empty or null GROUP_NAME. Single quotes are doubled for
                // RowFilter syntax, so group O'Neil becomes GROUP_NAME = 'O''Neil'.
                var filter = "GROUP_NAME = '' or GROUP_NAME is null";
                if (lblHeaderGroupName.Text.Trim() != "")
                    filter = string.Format("GROUP_NAME = '{0}'", lblHeaderGroupName.Text.Trim().Replace("'", "''"));
                //System用到的stop_app和domain不可顯示
                filter = "(" + filter + ") AND CODE <> 'stop_app' AND CODE <> 'domain'";
                // Rows within a group are ordered by SORT_NO.
                var dvParam = new DataView(dt) {RowFilter = filter, Sort = "SORT_NO"};
                grdParam.DataSource = dvParam.ToTable();
                grdParam.DataBind();
                // The first child of the grid's first control is its header row; its chkHeader box
                // calls the client function CheckUnCheckAll with "chkSub" and this grid's
                // ClientID.
                var chkList = (CheckBox)grdParam.Controls[0].Controls[0].FindControl("chkHeader");
                chkList.Attributes.Add("onclick", "CheckUnCheckAll(this,'chkSub', '" + grdParam.ClientID + "');");
            }

        }

        /// <summary>
        /// 存檔System
        /// </summary>
        private void SaveSystem()
        {
            // Nothing is written unless the system panel is shown.
            if (!this.tblSystem.Visible) return;
            //#Effect
            var dtSystem = GetSystem();
            var effectId = "";
            if (dtSystem != null && dtSystem.Rows.Count > 0)
            {
                // Finds the Id of the existing stop_app row, if any, so it is updated instead of
                // inserted again.
                var effect = dtSystem.Select(" CODE = 'stop_app'");
                if (effect.Any())
                {
                    effectId = effect[0]["ID"].ToTrim();
                }
            }
            // Value1 encodes the two boxes: unchecked is "", first box only is "1", both boxes are
            // "2". BindSystem decodes the same three states; Value2 holds the message.
            var o = new ParamEntity
                        {
                            Value1 = chkStopApplication.Checked?(chkStopApplication2.Checked?"2":"1"):"",
                            Value2 = txtStopApplication.Text.Trim()
                        };
            var h = new ParamHandler(this.Credential);

            // Updates by the found Id, or inserts a new stop_app row under the System module when
            // none exists.
            if (!string.IsNullOrEmpty(effectId))
            {
                o.Id = int.Parse(effectId);
                h.Update(o);
            }
            else
            {
                o.Code = StopSolutionCode;
                o.Module = DefaultModule;
                h.Insert(o, true);
            }

            //#Domain
            var domainId = "";
            // Same update-or-insert pattern for the domain row, using the trimmed domain text as
            // Value1.
            if (dtSystem != null && dtSystem.Rows.Count > 0)
            {
                var rowDomain = dtSystem.Select(" CODE = 'domain'");
                if (rowDomain.Any())
                {
                    domainId = rowDomain[0]["ID"].ToTrim();
                }
            }
            var oDomain = new ParamEntity
            {
                Value1 = txtDomain.Text.Trim()
            };

            if (!string.IsNullOrEmpty(domainId))
            {
                oDomain.Id = int.Parse(domainId);
                h.Update(oDomain);
            }
            else
            {
                oDomain.Code = DomainCode;
                oDomain.Module = DefaultModule;
                h.Insert(oDomain, true);
            }
        }
        private DataTable GetSystem()
        {
            // Reads all System parameters with no visibility filter, so stop_app and domain are
            // found even when hidden from the grids.
            var p = new ParamParam
            {
                Query = { Module = DefaultModule },
                OrderBy = ParamParam.OrderBys.sort_no_plus,
            };
            var h = new ParamHandler(this.Credential);
            var dt = h.Get(p);
            return dt;
        }
        /// <summary>
        /// Bind System
        /// </summary>
        private void BindSystem()
        {
            // Skipped while the panel is hidden, and when System has no parameters at all.
            if (!this.tblSystem.Visible) return;
            var dt = GetSystem();
            if (dt.Rows.Count == 0) return;
            //#Stop App
            var rowEffect = dt.Select(" CODE = 'stop_app'");
            if (rowEffect.Any())
            {
                string value = rowEffect[0]["VALUE1"].ToTrim();
                string msg = rowEffect[0]["VALUE2"].ToTrim();
                // "1" or "2" checks the first box; only "2" also checks the second.
                chkStopApplication.Checked = value.Equals("1") || value.Equals("2");
                chkStopApplication2.Checked = value.Equals("2");
                tdStopApp2.Visible = Lorrerex.Misc.Utils.ConfigUtil.Key("Enterprise") == "1" || Lorrerex.Misc.Utils.ConfigUtil.Key("Enterprise") =="2";
                txtStopApplication.Text = msg;
            }
            //#Domain
            var rowDomain = dt.Select(" CODE = 'domain'");
            if (rowDomain.Any())
            {
                string value = rowDomain[0]["VALUE1"].ToTrim();
               
                txtDomain.Text = value;
            }
        }

        private void SyncModule()
        {
            // Runs the handler's module sync only while the page shows the "Module" parameters.
            if (Module == "Module")
                new ParamHandler(this.Credential).SyncModule();
        }
        #region 欄位回產生

        /// <summary>
        /// 取得欄位內部值
        /// </summary>
        /// <param name="dataType">欄位型態</param>
        /// <param name="txt">欄位TextBox</param>
        /// <param name="ddl">欄位DropdownList</param>
        /// <param name="chk">欄位CheckBoxList</param>
        /// <param name="rbtn">欄位RadioButton</param>
        /// <returns>欄位內部值</returns>
        private string GetValueFromPlaceHolder(string dataType, ref TextBox txt, ref DropDownList ddl, ref CheckBoxList chk, ref RadioButtonList rbtn, ref BaseUiDatePicker uiDatePicker)
        {
            // Stays empty when nothing is selected or entered, so a cleared control saves "".
            var val = "";

            if (dataType.Trim() == "DropDownList" || dataType.Trim() == "RadioButton")
            {
                // Both list types return their SelectedValue, which is empty when no item is
                // selected.
                val = dataType.Trim() == "DropDownList" ? ddl.SelectedValue : rbtn.SelectedValue;
            }
            else if (dataType.Trim() == "CheckBox")
            {
                var c = "";
                // Joins checked item values with commas and strips the trailing comma, for example
                // checked A and C give "A,C," and then "A,C"; BindValueControl splits the same
                // format.
                for (var j = 0; j < chk.Items.Count; j++)
                {
                    if (chk.Items[j].Selected)
                    {
                        c = c + chk.Items[j].Value.Trim() + ",";
                    }
                }
                if (!string.IsNullOrEmpty(c))
                {
                    val = c.Substring(0, c.Length - 1);
                }
            }
            else if (dataType.Trim() == "DatePicker")
            {
                // A date is saved as yyyy-MM-dd only when the picker holds text.
                if (!string.IsNullOrEmpty(uiDatePicker.CalendarDateString.ToTrim()))
                    val = uiDatePicker.CalendarDate.ToString("yyyy-MM-dd");
            }
            else
            {
                // TextBox, TextArea, Password and an empty or unknown type all save the trimmed
                // TextBox text.
                val = txt.Text.Trim();
            }
            return val;
        }

        /// <summary>
        /// 設定欄位內部值, 顯示輸入格式
        /// </summary>
        /// <param name="dataType">資料格式</param>
        /// <param name="lookupVal">選單內容文字</param>
        /// <param name="value">欄位內部值</param>
        /// <param name="isValUsed">欄位是否要顯示</param>
        /// <param name="txt">欄位TextBox</param>
        /// <param name="ddl">欄位DropdownList</param>
        /// <param name="chk">欄位CheckBoxList</param>
        /// <param name="rbtn">欄位RadioButton</param>
        private void BindValueControl(string dataType, string lookupVal, string value, bool isValUsed, ref TextBox txt, ref DropDownList ddl, ref CheckBoxList chk, ref RadioButtonList rbtn, ref BaseUiDatePicker uiDatePicker)
        {
            // All five controls are hidden first so exactly the one matching the type is shown.
            txt.Visible = false;
            ddl.Visible = false;
            chk.Visible = false;
            rbtn.Visible = false;
            uiDatePicker.Visible = false;
            if (dataType == "RadioButton" || dataType == "DropDownList")
            {
                if (dataType == "DropDownList")
                {
                    ddl.Visible = true;
                    // Options come from the comma-separated lookup text, with a leading blank
                    // item.
                    FillDdlValByLookUp(ref ddl, lookupVal.Trim());
                    // A stored value not among the options makes SelectedValue throw; the empty
                    // catch ignores it and keeps the current selection.
                    try
                    {
                        ddl.SelectedValue = value.Trim();
                    }
                    catch{}
                }
                else
                {
                    rbtn.Visible = true;
                    FillRbtnValByLookUp(ref rbtn, lookupVal.Trim());
                    try
                    {
                        rbtn.SelectedValue = value.Trim();
                    }
                    catch { }
                }
            }
            else if (dataType == "CheckBox")
            {
                chk.Visible = true;
                FillChkValByLookUp(ref chk, lookupVal.Trim());
                // Each comma-separated stored value checks every item whose trimmed value equals
                // it, the format GetValueFromPlaceHolder writes.
                if (!string.IsNullOrEmpty(value))
                {
                    var values = value.Trim().Split(',');
                    foreach (var valueItem in values)
                    {
                        for (var j = 0; j < chk.Items.Count; j++)
                        {                            
                            if (chk.Items[j].Value.Trim().Equals(valueItem))
                            {
                                chk.Items[j].Selected = true;
                            }
                        }
                    }
                }
            }
            else if (dataType.Trim() == "TextArea")
            {
                // TextArea reuses the TextBox as a three-row multi-line box.
                txt.Visible = true;
                txt.TextMode = TextBoxMode.MultiLine;
                txt.Text = value.Trim();
                txt.Rows = 3;
            }
            else if (dataType.Trim() == "Password")
            {
                txt.Visible = isValUsed;
                // A password-mode TextBox does not render its Text, so the stored value goes into
                // the value attribute to be posted back unchanged.
                txt.Attributes.Add("value", value.Trim());
                txt.TextMode = TextBoxMode.Password;
            }
            else if (dataType.Trim() == "DatePicker")
            {
                //Date
                uiDatePicker.Visible = true;
                try
                {
                    // Text that DateTime.Parse cannot read clears the picker instead of failing
                    // the row.
                    uiDatePicker.CalendarDate = DateTime.Parse(value);
                }
                catch
                {
                    uiDatePicker.Text = "";
                }
            }
            else
            {
                // TextBox and any unknown type show plain text; isValUsed hides it for untyped
                // second and third values.
                txt.Visible = isValUsed;
                txt.Text = value.Trim();
            }
        }

        /// <summary>
        /// 填充選項欄位
        /// </summary>
        /// <param name="rbtnLst">選項欄位</param>
        /// <param name="lookup">資料格式內容</param>
        private void FillRbtnValByLookUp(ref RadioButtonList rbtnLst, string lookup)
        {
            // An empty lookup leaves the list's existing items untouched.
            if (string.IsNullOrEmpty(lookup)) return;
            var columnValues = lookup.Trim().Split(',');
            rbtnLst.Items.Clear();

            foreach (var columnValue in columnValues)
            {
                // Each comma-separated piece is trimmed and used as both text and value, so "Yes,
                // No" gives items Yes and No.
                rbtnLst.Items.Add(new ListItem(columnValue.Trim(), columnValue.Trim()));
            }
        }

        /// <summary>
        /// 填充下拉式選單欄位
        /// </summary>
        /// <param name="ddl">下拉式選單欄位</param>
        /// <param name="lookup">資料格式內容</param>
        private void FillDdlValByLookUp(ref DropDownList ddl, string lookup)
        {
            // An empty lookup returns before the blank item is added, leaving the list as it was.
            if (string.IsNullOrEmpty(lookup)) return;
            var columnValues = lookup.Trim().Split(',');
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));

            foreach (var columnValue in columnValues)
            {
                ddl.Items.Add(new ListItem(columnValue.Trim(), columnValue.Trim()));
            }
            // The blank item starts selected until BindValueControl applies the stored value.
            ddl.SelectedValue = "";
        }

        /// <summary>
        /// 填充核取方塊(CheckBoxList)欄位
        /// </summary>
        /// <param name="lookup">內容</param>
        private void FillChkValByLookUp(ref CheckBoxList chkLst, string lookup)
        {
            if (string.IsNullOrEmpty(lookup)) return;
            var columnValues = lookup.Trim().Split(',');
            chkLst.Items.Clear();

            foreach (var columnValue in columnValues)
            {
                // Text and value are the same trimmed piece, which is what GetValueFromPlaceHolder
                // joins back on save.
                chkLst.Items.Add(new ListItem(columnValue.Trim(), columnValue.Trim()));
            }
        }

        /// <summary>
        /// 填充欄位格式選單
        /// </summary>
        /// <param name="ddl">下拉式選單欄位</param>
        private void FillDdlDataType(ref DropDownList ddl)
        {
            // These values must match the type strings tested in BindValueControl and
            // GetValueFromPlaceHolder; the blank item marks a value slot as unused.
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", ""));
            ddl.Items.Add(new ListItem("TextBox", "TextBox"));
            ddl.Items.Add(new ListItem("TextArea", "TextArea"));
            ddl.Items.Add(new ListItem("CheckBox", "CheckBox"));
            ddl.Items.Add(new ListItem("RadioButton", "RadioButton"));
            ddl.Items.Add(new ListItem("DropDownList", "DropDownList"));
            ddl.Items.Add(new ListItem("DatePicker", "DatePicker"));
            ddl.Items.Add(new ListItem("Password", "Password"));
        }
        #endregion
        private void ReloadToken()
        {
            var h = new ModuleHandler(this.Credential, false);
            // A System sign-in re-initializes its existing token, while other modules get a
            // freshly built token; either way the result replaces the session entry named by
            // token.Name.
            if (SignInToken.Module == DefaultModule)
            {
                //登入時, 重新InitToken
                var token = h.ReInitializeSigninToken(this.Credential, this.SignInToken);
                WebReflectionUtilSingleton.Instance.SetSessionInstance(token.Name, token);
            }
            else
            {
                var token = (BaseToken)h.InitializeToken(this.Credential);
                WebReflectionUtilSingleton.Instance.SetSessionInstance(token.Name, token);
            }
           
        }
        #endregion
    }
}
