/*
 * Serves a crew search page that reads filter and mode values from the query string, fills the
 * rig, crew group and shift lists, presets and locks controls from those values, and lists
 * matching employee calendar rows in a paged grid. Every search event and every paging event ends
 * in BindData. BindData validates the mode and loads calendar rows through the calendar adapter,
 * merging reference employee rows in All mode. It then fills description columns from code tables
 * and the page's lists and binds one page of rows sorted by name. State kept between postbacks
 * lives in ViewState (PageSize, PageIndex) and in ddlPageIndex and valPageCount, which BindData
 * rebuilds when asked. Each handler opens the connection before BindData and closes it after,
 * since Page_Load closes it before control events run.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;

using Infragistics.WebUI.UltraWebGrid;

namespace Lorrerex.eSolution.eCrew.Tool
{
    public partial class CrewSearch : Lorrerex.eSolution.eCrew.Core.BasePage
    {
        /// <summary>
        /// Query-string values, reset to "" on every request because a new page object is built per
        /// request; Page_Load rereads them before any handler or BindData uses them. ModeType must
        /// equal one of the CrewSearchMode values or BindData refuses to load data.
        /// </summary>
        private string Shift = "", CrewGroup = "", Rig = "", FromDate = "", ToDate = "", ExcludeEmpNo = "", ControlName = "", ModeType = "", PlanStatus = "", ActualStatus = "", DetailStatus = "";
        /// <summary>
        /// Adapters reused by BindData: adpEmpCld loads calendar and reference employee rows,
        /// adpCode loads code tables by category. Their ErrMsg is shown when an Open call returns
        /// false.
        /// </summary>
        private Lorrerex.eSolution.eCrew.Adapter.CrewEmpCalendarAdapter adpEmpCld = new CrewEmpCalendarAdapter();
        private Lorrerex.eSolution.Adapter.CodeAdapter adpCode = new Lorrerex.eSolution.Adapter.CodeAdapter();

        /// <summary>
        /// Zero-based positions of the grid's columns, used in BindData to show or hide columns per
        /// mode; they must follow the column order declared in the grid markup.
        /// </summary>
        private int _iEmpNo = 0, _iEmpName = 1, _iOccupation = 2, _iRig = 3, _iShift = 4, _iCrewGroup = 5,_iPlanStatus=6,_iActualStatus=7, _iDetailStatus=8;
        
        #region <Events handling>

        /// <summary>
        /// Fills the three lists before InitializeControl on first load, because setting a list's
        /// SelectedValue there needs the items to exist. BindData(true) then builds the page list
        /// and shows page 1. The connection is closed at the end, so postback handlers reopen it
        /// themselves.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            base.OpenDB();

            // Each parameter is trimmed; a missing key gives "", which InitializeControl treats as
            // leaving the control free.
            Shift = (Request.QueryString["shift"] != null ? Request.QueryString["shift"].ToString().Trim() : "");
            CrewGroup = (Request.QueryString["crew_group"] != null ? Request.QueryString["crew_group"].ToString().Trim() : "");
            Rig = (Request.QueryString["rig"] != null ? Request.QueryString["rig"].ToString().Trim() : "");
            FromDate = (Request.QueryString["start_date"] != null ? Request.QueryString["start_date"].ToString().Trim() : "");
            ToDate = (Request.QueryString["end_date"] != null ? Request.QueryString["end_date"].ToString().Trim() : "");
            ExcludeEmpNo = (Request.QueryString["emp_no"] != null ? Request.QueryString["emp_no"].ToString().Trim() : "");
            PlanStatus = (Request.QueryString["plan_status"] != null ? Request.QueryString["plan_status"].ToString().Trim() : "");
            ActualStatus = (Request.QueryString["actual_status"] != null ? Request.QueryString["actual_status"].ToString().Trim() : "");
            DetailStatus = (Request.QueryString["detail_status"] != null ? Request.QueryString["detail_status"].ToString().Trim() : "");
            ControlName = (Request.QueryString["call_control_name"] != null ? Request.QueryString["call_control_name"].ToString().Trim() : "");
            ModeType = (Request.QueryString["mode"] != null ? Request.QueryString["mode"].ToString().Trim() : "");

            if (!IsPostBack)
            {
                FillDDLRig();
                FillDDLCrew();
                FillDDLShift();

                InitializeControl();

                BindData(true);
            }

            base.CloseDB();
        }

        /// <summary>
        /// Closes the connection at unload as well; Page_Load and the handlers also close it after
        /// their own work.
        /// </summary>
        private void Page_Unload(object sender, EventArgs e)
        {
            base.CloseDB();
        }

        /// <summary>
        /// Wires each data row (not header, footer or pager) for picking: a click calls setEmpInfo
        /// with crew number, name, rig, shift, crew group and the calling control's name. Values
        /// come from the row's labels and hidden fields, so those controls must exist in the item
        /// template.
        /// </summary>
        protected void grdEmployees_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Label lblEmpNo = (Label)e.Item.FindControl("lblEmpNo");
                Label lblEmpName = (Label)e.Item.FindControl("lblEmpName");
                HiddenField hidRigCode = (HiddenField)e.Item.FindControl("hidRigCode");
                HiddenField hidCrewGroup = (HiddenField)e.Item.FindControl("hidCrewGroup");
                HiddenField hidShiftCode = (HiddenField)e.Item.FindControl("hidShiftCode");

                // JavaScriptStringEncode escapes quotes and backslashes, so a name such as O'Neil
                // does not end the single-quoted argument early.
                string sOnClickFormat = "javascript:setEmpInfo('" + HttpUtility.JavaScriptStringEncode(lblEmpNo.Text) + "','" + HttpUtility.JavaScriptStringEncode(lblEmpName.Text) + "','" + HttpUtility.JavaScriptStringEncode(hidRigCode.Value.Trim()) + "','" + HttpUtility.JavaScriptStringEncode(hidShiftCode.Value.Trim()) + "','" + HttpUtility.JavaScriptStringEncode(hidCrewGroup.Value.Trim()) + "','" + HttpUtility.JavaScriptStringEncode(ControlName) + "');";
                e.Item.Attributes.Add("onclick", sOnClickFormat);
                e.Item.Attributes.Add("onmouseover", " this.style.cursor='pointer'; this.className='Grid-SelectedRow'");

                // DataGrid alternates Item and AlternatingItem starting with Item at index 0, so
                // even indexes restore Grid-Row on mouse-out and odd ones Grid-AlternatingRow; the
                // fourth row, index 3, goes back to Grid-AlternatingRow.
                if (e.Item.ItemIndex % 2 == 0)
                    e.Item.Attributes.Add("onmouseout", "this.style.textDecoration='none'; this.className='Grid-Row'");
                else
                    e.Item.Attributes.Add("onmouseout", "this.style.textDecoration='none'; this.className='Grid-AlternatingRow'");

            }
        }

        /// <summary>
        /// A new search always rebuilds the page list and returns to page 1. The connection was
        /// closed at the end of Page_Load, which runs before this handler, so it is reopened here.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }
        
        /// <summary>
        /// Changing a filter list reruns the search at once, with the same open, rebind and close
        /// steps as the search button.
        /// </summary>
        protected void ddlRig_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        protected void ddlCrewGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        protected void ddlShift_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        /// <summary>
        /// Changing either date also reruns the search from page 1.
        /// </summary>
        protected void wdcStartDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        protected void wdcEndDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
        {
            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }
        
        /// <summary>
        /// Stores the new size for the page count computed in BindData and resets to page 1;
        /// BindData(true) rebuilds ddlPageIndex for that size. For example, 45 rows give 3 pages at
        /// size 20 and one page at size 50.
        /// </summary>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewState["PageSize"] = ddlPageSize.SelectedValue;
            ViewState["PageIndex"] = 1;

            base.OpenDB();

            BindData(true);

            base.CloseDB();
        }

        /// <summary>
        /// Paging handlers move ddlPageIndex and copy its value into ViewState["PageIndex"], which
        /// drives the button state. They call BindData(false) so the page list is kept and only the
        /// shown slice changes.
        /// </summary>
        protected void btnFirst_Click(object sender, EventArgs e)
        {
            ddlPageIndex.SelectedIndex = 0;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            base.OpenDB();

            BindData(false);

            base.CloseDB();
        }

        protected void btnLast_Click(object sender, EventArgs e)
        {
            // The last item's value equals the page count built in BindData.
            ddlPageIndex.SelectedIndex = ddlPageIndex.Items.Count - 1;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            base.OpenDB();

            BindData(false);

            base.CloseDB();
        }

        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            // On page 1 nothing happens; BindData also disables this button there.
            if (ddlPageIndex.SelectedIndex > 0)
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex - 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

                base.OpenDB();

                BindData(false);

                base.CloseDB();
            }
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            // On the last page nothing happens; BindData also disables this button there.
            if (ddlPageIndex.SelectedIndex < ddlPageIndex.Items.Count - 1)
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex + 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

                base.OpenDB();

                BindData(false);

                base.CloseDB();
            }
        }

        /// <summary>
        /// Shows the page picked directly in the list, keeping the list as built.
        /// </summary>
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;

            base.OpenDB();

            BindData(false);

            base.CloseDB();
        }

        #endregion

        /// <summary>
        /// Applies the query values to the filter controls. A given rig, crew group, shift or date
        /// is preset and locked; an absent one leaves the control enabled, with dates defaulting to
        /// today. A value missing from its list, or a date DateTime.Parse rejects, is caught and
        /// reported, and that control is not locked. Must run after the lists are filled.
        /// </summary>
        private void InitializeControl()
        {

            if (!string.IsNullOrEmpty(Shift))
            {
                try
                {
                    // SelectedValue throws when no item has this value, and the catch turns that
                    // into a prompt.
                    ddlShift.SelectedValue = Shift;
                    ddlShift.Enabled = false;
                }
                catch
                {
                    MsgBox.MsgPrompt(this, "Invalid shift param.");
                }
            }
            else 
            {
                ddlShift.Enabled = true;
            }

            if (!string.IsNullOrEmpty(CrewGroup))
            {
                try
                {
                    ddlCrewGroup.SelectedValue = CrewGroup;
                    ddlCrewGroup.Enabled = false;
                }
                catch
                {
                    MsgBox.MsgPrompt(this, "Invalid crew group param.");
                }
            }
            else 
            {
                ddlCrewGroup.Enabled = true;
            }

            if (!string.IsNullOrEmpty(Rig))
            {
                try
                {
                    ddlRig.SelectedValue = Rig;
                    ddlRig.Enabled = false;
                }
                catch
                {
                    MsgBox.MsgPrompt(this, "Invalid rig param.");
                }
            }
            else 
            {
                ddlRig.Enabled = true;
            }

            if (!string.IsNullOrEmpty(FromDate))
            {
                try
                {
                    // Parsed with the server's current culture; an unparsable string lands in the
                    // catch and the chooser stays enabled.
                    wdcStartDate.Value = DateTime.Parse(FromDate);
                    wdcStartDate.Enabled = false;
                }
                catch
                {
                    MsgBox.MsgPrompt(this, "Invalid from date param. ");
                }
            }
            else 
            {
                wdcStartDate.Enabled = true;
                // With neither date given, both default to today, so the search covers a single
                // day.
                wdcStartDate.Value = DateTime.Now;
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                try
                {
                    wdcEndDate.Value = DateTime.Parse(ToDate);
                    wdcEndDate.Enabled = false;
                }
                catch
                {
                    MsgBox.MsgPrompt(this, "Invalid to date param. "); 
                }
            }
            else 
            {
                wdcEndDate.Enabled = true;
                wdcEndDate.Value = DateTime.Now; 
            }

            // Copies the calling control name into a hidden field on the page; grid rows pass the
            // same name to setEmpInfo.
            hidCallCodeControl.Value = ControlName;

            // For a login whose eCrew access is "emp", the number and name boxes are fixed to the
            // user's own values and locked, so BindData's EmpNoLike and EmpNameLike filters always
            // hold that user.
            if (LoginSession.ECrewAccess.Trim() == "emp")
            {
                txtEmpNo.Text = LoginSession.EmpNo.Trim();
                txtEmpName.Text = LoginSession.EmpName.Trim();
                txtEmpNo.Enabled = false;
                txtEmpName.Enabled = false;
            }

            // Seeds ViewState with the markup defaults on first load, so BindData's page-count
            // math has a page size; later sizes come from ddlPageSize_SelectedIndexChanged.
            if (ViewState["PageSize"] == null)
            {
                ViewState["PageSize"] = ddlPageSize.SelectedValue;
            }
            if (ViewState["PageIndex"] == null)
            {
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            }

             
            // Replacement mode hides the row holding the rig, crew group and shift filters and
            // widens the grid for the status columns shown in that mode.
            if (CrewSearchMode.Replacement == ModeType)
            {
                trCodes.Visible = false;
                dvGridDetails.Attributes.Add("style", "vertical-align: top; height: 300px; width: 670px; overflow: auto;");
                grdEmployees.Width = 900;
            }
            else 
            {
                dvGridDetails.Attributes.Add("style", "vertical-align: top; height: 290px; width: 670px; overflow: auto;");
                grdEmployees.Width = 800;
            }

        }

        /// <summary>
        /// Mode names matched against the mode query value with ==, so the match is exact and
        /// case-sensitive; any other value, including none, makes BindData stop with a message.
        /// </summary>
        private class CrewSearchMode
        {
            public static string All = "all";
            public static string Replacement = "replacement";
        }

 

        /// <summary>
        /// Runs the search in stages: validate, load calendar rows, merge reference rows in All
        /// mode, and load occupation and company codes. It then fills description columns,
        /// optionally rebuilds the page list, and binds one page with tooltips and paging buttons.
        /// blnResult gates every stage, so the first failure shows its message and skips the rest.
        /// With bReBindPageIndex true the view returns to page 1; with false the page selected in
        /// ddlPageIndex is shown.
        /// </summary>
        private void BindData(bool bReBindPageIndex)
        {
            bool blnResult = true;

            // Table names in DbConn.dbDataSet; each adapter call is given one and its result is
            // read back from the data set under that name.
            const string strEmpCldTableName = "dtEmpCld", strRefEmpCLdTableName = "dtRefEmpCLd", strOcuCodeTableName = "dtOcuCode", strCompanyCodeTableName = "dtCompanyCode";
                    
            DataTable dtEmpcld = null, dtOcuCode = null, dtCompanyCode = null;

             

            #region <Validate all input >
            
            if(blnResult)
            {
                // All mode needs no extra input at this step.
                if (ModeType == CrewSearchMode.All)
                {

                }
                else if (ModeType == CrewSearchMode.Replacement)
                {
                    // Replacement mode needs the shift query value to match a shift list value and
                    // needs a crew number to exclude; both checks run, so both messages may show.
                    if (ddlShift.Items.FindByValue(Shift) == null)
                    {
                        blnResult = false;
                        MsgBox.MsgPrompt(this, "Missing shift code to be excluded.");
                    }

                    if (string.IsNullOrEmpty(ExcludeEmpNo.Trim()))
                    {
                        blnResult = false;
                        MsgBox.MsgPrompt(this, "Missing crew number to be excluded.");
                    }
                }
                else 
                {
                    blnResult = false;
                    MsgBox.MsgPrompt(this, "Databinding mode is missing");
                }
            }

            if (blnResult)
            {
                // The date checks run only when everything before passed, so at most one date
                // message appears.
                if (wdcStartDate.Value == null)
                {
                    blnResult = false;
                    MsgBox.MsgPrompt(this, "Please choose from date.");
                }
            }

            if (blnResult)
            {
                if (wdcEndDate.Value == null)
                {
                    blnResult = false;
                    MsgBox.MsgPrompt(this, "Please choose to date.");
                }
            }
            #endregion

            #region <Get Data by given parameters from adapter if validation passed>

            if (blnResult)
            {
                CrewEmpCalendarAdapter.Parameter objParam = new CrewEmpCalendarAdapter.Parameter();
                
                // All mode filters by the three lists and the optional status query values,
                // reading distinct employees with their codes and work codes.
                if (CrewSearchMode.All == ModeType)
                {
                    objParam.Field = CrewEmpCalendarAdapter.Field.Distinct_EmpNo_Codes_WorkCodes;
                    objParam.Query.RigCode = ddlRig.SelectedValue.Trim();
                    objParam.Query.ShiftCode = ddlShift.SelectedValue.Trim();
                    objParam.Query.CrewGroup = ddlCrewGroup.SelectedValue.Trim();
                    objParam.Query.PlanStatus = PlanStatus.Trim();
                    objParam.Query.ActualStatus = ActualStatus.Trim();
                    objParam.Query.DetailStatus = DetailStatus.Trim();
                }
                else if (CrewSearchMode.Replacement == ModeType)
                {
                    // Replacement mode ignores the lists. It excludes the given crew member and
                    // shift, asks for the off-board actual status and the excluded member's
                    // occupation, and sets ExcludeReplacedEmp, OnlyNullDetailStatus,
                    // OnlyNotAdjustedRecords and ExcludeRefRec.
                    objParam.Field = CrewEmpCalendarAdapter.Field.Distinct_EmpNo_Codes_WorkCodes_WorkStatus;
                    objParam.Query.ExcludeEmpNo = ExcludeEmpNo.Trim();
                    objParam.Query.ActualStatus = WorkCode.OffBoard;
                    objParam.Query.ExcludeShift = Shift;
                    objParam.Query.EmpNoToCheckSameOcu = ExcludeEmpNo.Trim();
                    objParam.Query.ExcludeReplacedEmp = true;
                    objParam.Query.OnlyNullDetailStatus = true;
                    objParam.Query.OnlyNotAdjustedRecords = true;
                    objParam.Query.ExcludeRefRec = true;
                }

                // Both dates go to the adapter as yyyy-MM-dd text, made by parsing the chooser
                // value's string form.
                objParam.Query.FromDate = DateTime.Parse(wdcStartDate.Value.ToString().Trim()).ToString("yyyy-MM-dd");
                objParam.Query.ToDate = DateTime.Parse(wdcEndDate.Value.ToString().Trim()).ToString("yyyy-MM-dd");
                // The number and name boxes filter in both modes.
                objParam.Query.EmpNoLike = txtEmpNo.Text.Trim();
                objParam.Query.EmpNameLike = txtEmpName.Text.Trim();

                blnResult = adpEmpCld.Open(ref DbConn, strEmpCldTableName, objParam);

                if (!blnResult)
                {
                    MsgBox.ErrPrompt(this, adpEmpCld.ErrMsg);
                }
                else
                {
                    // The description columns are added before the merge, so merged rows get them
                    // too; all are filled in the description loop further down.
                    dtEmpcld = DbConn.dbDataSet.Tables[strEmpCldTableName];
                               
                    // Add additional columns
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "PLANSTATUS_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "ACTUALSTATUS_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "DETAILSTATUS_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "OCCUPATION_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "COMPANY_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "RIG_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "SHIFT_DESC", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "CREWGROUP_DESC", true);
                }
            }

            //After <EmpCLd> table build,then open<RefEmpLCd> table
            if (blnResult)
            {
                // In All mode, reference employee rows in the same range and filters are merged
                // into the calendar result. This lists crew members even when they have no
                // calendar entry. The reference rows are read by rig, so with no rig (a role
                // without rigs, such as the administrator) the step is skipped.
                if (CrewSearchMode.All == ModeType && ddlRig.SelectedValue.Trim() != "")
                {
                    blnResult = adpEmpCld.OpenRefEmpAndCodes(ref DbConn, strRefEmpCLdTableName, DateTime.Parse(wdcStartDate.Value.ToString().Trim()).ToString("yyyy-MM-dd"), DateTime.Parse(wdcEndDate.Value.ToString().Trim()).ToString("yyyy-MM-dd"), ddlRig.SelectedValue.Trim(), txtEmpNo.Text.Trim(), txtEmpName.Text.Trim(), ddlCrewGroup.SelectedValue.Trim(), ddlShift.SelectedValue.Trim());
                    if (!blnResult)
                    {
                        MsgBox.ErrPrompt(this, adpEmpCld.ErrMsg);
                    }
                    else
                    {
                        //<EmpCLd> hold <RefEmpLCd> data
                        foreach (DataRow drRefEmpCLd in DbConn.dbDataSet.Tables[strRefEmpCLdTableName].Rows)
                        {
                            // A reference row is added only when it has a crew number and the
                            // calendar result has no row with the same crew number, rig, shift and
                            // crew group. A member already listed on the same rig, shift and group
                            // is not doubled, but the same person on another shift becomes a
                            // second row. Added rows carry only codes and names, with empty status
                            // columns.
                            DataView dvEmpCLd = new DataView(dtEmpcld);
                            dvEmpCLd.RowFilter = "EMP_NO = '" + drRefEmpCLd["EMP_NO"].ToString().Trim() + "' AND RIG_CODE = '" + drRefEmpCLd["RIG_CODE"].ToString().Trim() +  "' AND SHIFT_CODE = '" + drRefEmpCLd["SHIFT_CODE"].ToString().Trim() + "' AND CREW_GROUP = '" + drRefEmpCLd["CREW_GROUP"].ToString().Trim() + "'";

                            if (dvEmpCLd.Count <= 0 && !string.IsNullOrEmpty(drRefEmpCLd["EMP_NO"].ToString().Trim()))
                            {
                                DataRow drNewRow = dtEmpcld.NewRow();

                                drNewRow["EMP_NO"] = drRefEmpCLd["EMP_NO"].ToString().Trim();
                                drNewRow["EMP_NAME"] = drRefEmpCLd["EMP_NAME"].ToString().Trim();
                                drNewRow["EMP_ALIAS"] = drRefEmpCLd["EMP_ALIAS"].ToString().Trim();
                                drNewRow["OCCUPATION_CODE"] = drRefEmpCLd["OCCUPATION_CODE"].ToString().Trim();
                                drNewRow["COMPANY_CODE"] = drRefEmpCLd["COMPANY_CODE"].ToString().Trim();
                                drNewRow["RIG_CODE"] = drRefEmpCLd["RIG_CODE"].ToString().Trim();
                                drNewRow["SHIFT_CODE"] = drRefEmpCLd["SHIFT_CODE"].ToString().Trim();
                                drNewRow["CREW_GROUP"] = drRefEmpCLd["CREW_GROUP"].ToString().Trim();

                                dtEmpcld.Rows.Add(drNewRow);
                            }
                        }
                    }
                }
            }


            if (blnResult)
            {
                Lorrerex.eSolution.Adapter.CodeAdapter.Parameter objParamOcuCode = new Lorrerex.eSolution.Adapter.CodeAdapter.Parameter();

                // The OCU and COM code tables supply the occupation and company descriptions
                // looked up per row below.
                objParamOcuCode.Query.Category = "OCU";
                blnResult = adpCode.Open(ref DbConn, strOcuCodeTableName, objParamOcuCode);

                if (!blnResult)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
                else
                {
                    dtOcuCode = DbConn.dbDataSet.Tables[strOcuCodeTableName];
                }
            }

            if (blnResult)
            {
                Lorrerex.eSolution.Adapter.CodeAdapter.Parameter objParamCompanyCode = new Lorrerex.eSolution.Adapter.CodeAdapter.Parameter();

                objParamCompanyCode.Query.Category = "COM";
                blnResult = adpCode.Open(ref DbConn, strCompanyCodeTableName, objParamCompanyCode);

                if (!blnResult)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
                else
                {
                    dtCompanyCode = DbConn.dbDataSet.Tables[strCompanyCodeTableName];
                }
            }

            if (blnResult)
            {
                if (CrewSearchMode.All == ModeType && dtEmpcld != null)
                {
                    // The description loop reads PLAN_STATUS, ACTUAL_STATUS and DETAILS_STATUS
                    // from every row, so in All mode these columns are added here first.
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "PLAN_STATUS", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "ACTUAL_STATUS", true);
                    ECrewUtil.AddStringColumn(ref dtEmpcld, "DETAILS_STATUS", true);
                }
            }

            //Bind <Desc> to dataTable
            if (blnResult)
            {
                //Bind RigDesc From RigDropDownList
                DropDownList ddlRigDesc = new DropDownList();
                // Rig descriptions come from a fresh list of all RIG codes, not from ddlRig, whose
                // items in All mode come from FillRigDDL for the date range.
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRigDesc, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
               
                foreach (DataRow drEmpCLd in dtEmpcld.Rows)
                {
                    #region <取得描述>

                    // A code with no match in the company or occupation table gets an empty
                    // description instead of an error.
                    DataView dvTemp = new DataView(dtCompanyCode);
                    dvTemp.RowFilter = "CODE = '" + drEmpCLd["COMPANY_CODE"].ToString().Trim() + "'";
                    drEmpCLd["COMPANY_DESC"] = dvTemp.Count > 0 ? dvTemp[0]["DESC"].ToString().Trim() : "";


                    dvTemp = new DataView(dtOcuCode);
                    dvTemp.RowFilter = "CODE = '" + drEmpCLd["OCCUPATION_CODE"].ToString().Trim() + "'";
                    drEmpCLd["OCCUPATION_DESC"] = dvTemp.Count > 0 ? dvTemp[0]["DESC"].ToString().Trim() : "";

                    // Rig, shift and crew group descriptions are looked up only for non-empty
                    // codes and are taken from list item text. Shift and crew group use the page's
                    // own lists, so an unknown code gives "".
                    if (!string.IsNullOrEmpty(drEmpCLd["RIG_CODE"].ToString().Trim()))
                    {
                        drEmpCLd["RIG_DESC"] = ddlRigDesc.Items.FindByValue(drEmpCLd["RIG_CODE"].ToString().Trim()) == null ? "" : ddlRigDesc.Items.FindByValue(drEmpCLd["RIG_CODE"].ToString().Trim()).Text.Trim();
                    }

                    if (!string.IsNullOrEmpty(drEmpCLd["SHIFT_CODE"].ToString().Trim()))
                    {
                        drEmpCLd["SHIFT_DESC"] = ddlShift.Items.FindByValue(drEmpCLd["SHIFT_CODE"].ToString().Trim()) == null ? "" : ddlShift.Items.FindByValue(drEmpCLd["SHIFT_CODE"].ToString().Trim()).Text.Trim();
                    }

                    if (!string.IsNullOrEmpty(drEmpCLd["CREW_GROUP"].ToString().Trim()))
                    {
                        drEmpCLd["CREWGROUP_DESC"] = ddlCrewGroup.Items.FindByValue(drEmpCLd["CREW_GROUP"].ToString().Trim()) == null ? "" : ddlCrewGroup.Items.FindByValue(drEmpCLd["CREW_GROUP"].ToString().Trim()).Text.Trim();
                    }

                    // Status codes become text through the base page helpers; merged rows pass
                    // empty codes.
                    drEmpCLd["PLANSTATUS_DESC"] = BasePage.WorkCodeDesc(drEmpCLd["PLAN_STATUS"].ToString().Trim());
                    drEmpCLd["ACTUALSTATUS_DESC"] = BasePage.WorkCodeDesc(drEmpCLd["ACTUAL_STATUS"].ToString().Trim());
                    drEmpCLd["DETAILSTATUS_DESC"] = BasePage.DetailStatusDesc(drEmpCLd["DETAILS_STATUS"].ToString().Trim());
                   
                                        #endregion
                }
            }

            //Build <DDL PageIndex> if bBindPageIndex=true
            if (bReBindPageIndex && blnResult)
            {
                // Rebuilding the list always returns to page 1.
                ViewState["PageIndex"] = 1;

                int lRecordCount = 0;
                // The zero message is set first, so the label is reset even when no table was
                // loaded.
                valRecordMsg.Text = lRecordCount.ToString() + " records found.";

                //Calculate Record Count
                if (blnResult && dtEmpcld != null)
                {
                    lRecordCount = dtEmpcld.Rows.Count;
                    valRecordMsg.Text = lRecordCount.ToString() + " records found.";

                    if (lRecordCount <= 0)
                    {
                        ddlPageIndex.Items.Clear();
                        ddlPageIndex.Items.Insert(0, new ListItem("1", "1"));
                    }

                    int nPageSize = Convert.ToInt32(ViewState["PageSize"]);
                    int nPageCount = 1;

                    // The page count is a ceiling division kept at least 1. 45 rows at size 20
                    // give 45/20 = 2 plus 1 for the remainder 5, so 3 pages. 15 rows give 0 and
                    // stay at 1, and 40 rows give exactly 2.
                    if (lRecordCount / nPageSize > 0)
                    {
                        nPageCount = lRecordCount / nPageSize;
                        if (lRecordCount % nPageSize > 0) nPageCount++;
                    }

                    valPageCount.Text = nPageCount.ToString();

                    // Rebuilt with one item per page, values "1" to "n"; with zero rows nPageCount
                    // is 1, so it ends with the single page "1".
                    ddlPageIndex.Items.Clear();

                    for (int i = 0; i < nPageCount; i++)
                    {
                        ddlPageIndex.Items.Add(new ListItem((i + 1).ToString(), (i + 1).ToString()));
                    }
                }
            }

            //Manage paging
            if (blnResult)
            {
                //Begin & end record of current page
                int lRecBegin = 0, lRecEnd = 100, lPageIndex, lPageSize;

                // The page size is read from the list itself. After a rebuild the page list starts
                // at its first item, so page 1 is shown.
                lPageIndex = Convert.ToInt32(ddlPageIndex.SelectedValue);
                lPageSize = Convert.ToInt32(ddlPageSize.SelectedValue);
                if (lPageIndex <= 0)
                {
                    lPageIndex = 1;
                }

                // Turns the 1-based page into a 1-based row range: page 3 at size 20 gives rows 41
                // to 60. The end is clamped to the row count below, so with 45 rows page 3 shows
                // rows 41 to 45.
                lRecEnd = lPageIndex * lPageSize;
                lRecBegin = lRecEnd - lPageSize + 1;
                
                if (lRecBegin <= 0)
                {
                    lRecBegin = 1;
                }
                
                // The copy keeps the column layout; its rows are cleared and refilled with the
                // current page. dtViewData is the full result sorted by EMP_NAME, and
                // CopyToDataTable throws on an empty row set, hence the count check.
                DataTable dtExecuterData = dtEmpcld.Copy();
                DataTable dtViewData = dtEmpcld.Rows.Count > 0 ? dtEmpcld.Select("", "EMP_NAME").CopyToDataTable() : new DataTable();

                if (lRecEnd > 0)
                {
                    if (dtViewData != null && dtViewData.Rows.Count > 0)
                    {
                        dtExecuterData.Rows.Clear();

                        trPaging.Visible = true;
                        if (lRecEnd > dtViewData.Rows.Count)
                        {
                            lRecEnd = dtViewData.Rows.Count;
                        }

                        // Row numbers are 1-based, so the loop starts at lRecBegin - 1 and copies
                        // each column by name into the page table.
                        for (int i = lRecBegin - 1; i < lRecEnd; i++)
                        {
                            DataRow drExecuter = dtExecuterData.NewRow();

                            foreach (DataColumn objColumn in dtViewData.Columns)
                            {
                                drExecuter[objColumn.ColumnName] = dtViewData.Rows[i][objColumn.ColumnName];
                            }
                            dtExecuterData.Rows.Add(drExecuter);

                        }
                    }
                    else
                    {
                        // With no rows the paging row is hidden and the empty copy is bound.
                        trPaging.Visible = false;
                    }
                }
                else
                {
                    trPaging.Visible = false;
                }

                if (dtExecuterData != null)
                {
                    grdEmployees.DataSource = dtExecuterData;
                    grdEmployees.DataBind();
                }

                if (dtExecuterData != null)
                {
                    grdEmployees.Visible = dtExecuterData.Rows.Count > 0;
                }
                else
                {
                    grdEmployees.Visible = false;
                }
                // Final visibility follows the number of items actually bound.
                grdEmployees.Visible = grdEmployees.Items.Count > 0;

                // All mode hides the three status columns and Replacement mode shows them. Other
                // modes never reach here, because validation stops them.
                if (ModeType == CrewSearchMode.All)
                {
                    grdEmployees.Columns[_iActualStatus].Visible = false;
                    grdEmployees.Columns[_iDetailStatus].Visible = false;
                    grdEmployees.Columns[_iPlanStatus].Visible = false;
                    grdEmployees.Columns[_iShift].Visible = true;
                    grdEmployees.Columns[_iRig].Visible = true;
                    grdEmployees.Columns[_iCrewGroup].Visible = true;
                }
                else if (ModeType == CrewSearchMode.Replacement)
                {
                    grdEmployees.Columns[_iActualStatus].Visible = true;
                    grdEmployees.Columns[_iDetailStatus].Visible = true;
                    grdEmployees.Columns[_iPlanStatus].Visible = true;
                    grdEmployees.Columns[_iShift].Visible = true;
                    grdEmployees.Columns[_iRig].Visible = true;
                    grdEmployees.Columns[_iCrewGroup].Visible = true;
                }

                #region <Custom Tooltip>

                // Builds one jQuery ready handler that attaches simpletip tooltips naming each
                // field to every label of every shown row, using the labels' client IDs. Crew
                // number and name tips are positioned right, the others left. Each label must
                // exist in every item, since FindControl's result is used directly.
                StringBuilder sbTooltips = new StringBuilder();
                string strJSbegin = "<script type='text/javascript'> $(document).ready(function () {";
                string strJSend = "}); </script>";
                for (int i = 0; i < grdEmployees.Items.Count; i++)
                {

                    Label lblEmpNo = (Label)grdEmployees.Items[i].FindControl("lblEmpNo");
                    Label lblEmpName = (Label)grdEmployees.Items[i].FindControl("lblEmpName");
                    Label lblOccupation = (Label)grdEmployees.Items[i].FindControl("lblOcuDesc");
                    Label lblPlanStatus = (Label)grdEmployees.Items[i].FindControl("lblPlanStatus");
                    Label lblActualStatus = (Label)grdEmployees.Items[i].FindControl("lblActualStatus");
                    Label lblDetailStatus = (Label)grdEmployees.Items[i].FindControl("lblDetailStatus");
                    Label lblRigStatus = (Label)grdEmployees.Items[i].FindControl("lblRigDesc");
                    Label lblCrewGroupStatus = (Label)grdEmployees.Items[i].FindControl("lblCrewGroupDesc");
                    Label lblShiftStatus = (Label)grdEmployees.Items[i].FindControl("lblShiftDesc");

                    string BaseClass = " baseClass: 'popup_gv_tootip', fixed: true, position: 'left' ";
                    string BaseClass2 = " baseClass: 'popup_gv_tootip', fixed: true, position: 'right' ";

                    sbTooltips.Append(" $('#" + lblEmpNo.ClientID + "').simpletip({ " + BaseClass2 + ", content: \"Crew No\"  }); ");
                    sbTooltips.Append(" $('#" + lblEmpName.ClientID + "').simpletip({ " + BaseClass2 + ", content: \"Crew Name\"  });  ");

                    sbTooltips.Append(" $('#" + lblOccupation.ClientID + "').simpletip({ " + BaseClass + ", content: \"Position\"  });  ");
                    sbTooltips.Append(" $('#" + lblPlanStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Plan Status\"  });  ");
                    sbTooltips.Append(" $('#" + lblActualStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Actual Status\"  });  ");
                    sbTooltips.Append(" $('#" + lblDetailStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Detail Status\"  });  ");
                    sbTooltips.Append(" $('#" + lblRigStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Rig\"  });  ");
                    sbTooltips.Append(" $('#" + lblCrewGroupStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Crew Group\"  });  ");
                    sbTooltips.Append(" $('#" + lblShiftStatus.ClientID + "').simpletip({ " + BaseClass + ", content: \"Shift\"  });  ");
                }
                string sTooltipScript = strJSbegin + sbTooltips.ToString() + strJSend;
                // Registered under the key "script"; a second block with the same key in one
                // request is ignored.
                Page.RegisterClientScriptBlock("script", sTooltipScript);

                #endregion

                #region <Page Buttons Enable&disable>

                // All four buttons start enabled. Page 1 disables first and previous, and the last
                // page disables next and last, so a single page disables all four. Each then gets
                // a CSS class, using the _bw variant when disabled.
                btnFirst.Enabled = true;
                btnPrevious.Enabled = true;
                btnNext.Enabled = true;
                btnLast.Enabled = true;

                int Idx, cPageCount = 1;

                if (ViewState["PageIndex"] == null)
                {
                    ViewState["PageIndex"] = 1;
                    Idx = 1;
                }
                else
                {
                    try
                    {
                        // An unreadable stored page index falls back to page 1.
                        Idx = Convert.ToInt32(ViewState["PageIndex"].ToString());
                    }
                    catch
                    {
                        Idx = 1;
                    }
                }

                // valPageCount holds the count from the last rebuild; an empty label counts as one
                // page.
                cPageCount = string.IsNullOrEmpty(valPageCount.Text) ? 1 : Convert.ToInt32(valPageCount.Text);
                if (Idx <= 1)
                {
                    btnFirst.Enabled = false;
                    btnPrevious.Enabled = false;
                }
                if (Idx >= cPageCount)
                {
                    btnNext.Enabled = false;
                    btnLast.Enabled = false;
                }

                btnFirst.CssClass = "";
                btnPrevious.CssClass = "";
                btnNext.CssClass = "";
                btnLast.CssClass = "";


                if (!btnFirst.Enabled)
                {
                    btnFirst.CssClass = "btn_move_first_bw";
                }
                else
                {
                    btnFirst.CssClass = "btn_move_first";
                }

                if (!btnPrevious.Enabled)
                {
                    btnPrevious.CssClass = "btn_move_prev_bw";
                }
                else
                {
                    btnPrevious.CssClass = "btn_move_prev";
                }

                if (!btnNext.Enabled)
                {
                    btnNext.CssClass = "btn_move_next_bw";
                }
                else
                {
                    btnNext.CssClass = "btn_move_next";
                }
                if (!btnLast.Enabled)
                {
                    btnLast.CssClass = "btn_move_last_bw";
                }
                else
                {
                    btnLast.CssClass = "btn_move_last";
                }
                #endregion
            }

            #endregion

        }

        /// <summary>
        /// In All mode the rig list comes from WebUIUtil.FillRigDDL for the query date range, and a
        /// failure is shown as an error prompt. Other modes list every RIG code after a "- ALL -"
        /// item with an empty value. An empty rig value makes BindData skip the reference-row
        /// merge.
        /// </summary>
        private void FillDDLRig()
        {
            if (ModeType == CrewSearchMode.All)
            {
                string strErrMsg = "";
                bool blnResult = WebUIUtil.FillRigDDL(ref DbConn, ref ddlRig, ref  strErrMsg, FromDate, ToDate);

                if (!blnResult)
                {
                    MsgBox.ErrPrompt(this, strErrMsg);
                }
            }
            else
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
                ddlRig.Items.Insert(0, new ListItem("- ALL -", ""));
            }
        }

        /// <summary>
        /// Lists every crew group code after a "- ALL -" item whose empty value reaches the adapter
        /// as an empty crew group filter.
        /// </summary>
        private void FillDDLCrew()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCrewGroup, "CODE", "CODE", "DESC", "CATEGORY", "CRW", false);
            ddlCrewGroup.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// Lists every shift code after a "- ALL -" item with an empty value, the same layout as
        /// the crew group list.
        /// </summary>
        private void FillDDLShift()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlShift, "CODE", "CODE", "DESC", "CATEGORY", "SHF", false);
            ddlShift.Items.Insert(0, new ListItem("- ALL -", ""));
        }
    }

       
}
