/*
 * Links crew employees to a rig, shift and crew group over a date range, and builds each
 * employee's daily calendar rows from the shift pattern. Page_Load fills the lookup and filter
 * lists on first load and derives the page date range from the selected year into hidden fields.
 * BindData then merges each employee with their latest linkage into the grid. Row commands switch
 * a row between display and edit mode through its hidMode field and save a new linkage, and Save
 * All does the same for every checked row. The progress task regenerates calendar rows day by day
 * for each checked row, Clear Entries removes them, and handlers that touch the database reopen
 * the shared DbConn because Page_Load closes it before they run.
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
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.Class;
using System.Text;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebSchedule;
using FLEXCELCore = FlexCel.Core;
using Lorrerex.eSolution.eCrew.Class;
using WebDateChooser = Lorrerex.eSolution.Controls.WebDateChooser;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew.Setup
{
    public partial class ShiftLinkageSetup : BasePage
    {
        #region Field

        /// <summary>
        /// Cell indexes into each grid row; every Cells[...] lookup below depends on them matching
        /// the column order of gvShiftLinkage, so adding or moving a column means updating these
        /// values together.
        /// </summary>
        int _iEditbtnCol = 0;
        int _iCancelCol = 1;
        int _iChkCol = 2;
        int _iIsGenerateTimeSheetCol = 3;
        int _iPrgBarCol = 4;
        int _iEmpNoCol = 5;
        int _iEmpNameCol = 6;
        int _iPositionCol = 7;
        int _iRigCol = 8;
        int _iShfCodeCol = 9;
        int _iCrewCol = 10;
        int _iFromDate = 11;
        int _iToDate = 12;
        int _iWrkPatternCol = 13;
        int _iBackupInfoCol = 14;

        /// <summary>
        /// Adapters are created once per page instance, so they live for a single request. Each
        /// call reports failure by returning false and leaves its text in ErrMsg, which the
        /// handlers read right after the call.
        /// </summary>
        CrewEmpCalendarAdapter adpCrewEmpCld = new CrewEmpCalendarAdapter();
        EmpAdapter adpEmp = new EmpAdapter();
        CrewShiftPatternDailyAdapter adpShiftDaily = new CrewShiftPatternDailyAdapter();
        CrewShiftLinkageAdapter adpCrewShiftLinkage = new CrewShiftLinkageAdapter();
        CrewShiftPatternAdapter adpShift = new CrewShiftPatternAdapter();
        CrewTrainingInfoAdapter adpTrainingInfo = new CrewTrainingInfoAdapter();
        CodeAdapter adpCode = new CodeAdapter();
        /// <summary>
        /// Names of the client-side JavaScript arrays. GetListOfDescFromDDL declares each list
        /// under one of these names, and the autocomplete scripts use the same names as their
        /// source, so both sides must use identical strings.
        /// </summary>
        string sArrNameForOcu = "arrOcu";
        string sArrNameForRig = "arrRig";
        string sArrNameForCrew = "arrCrew";
        string sArrNameForShift = "arrShift";
        /// <summary>
        /// Script text declaring the suggestion arrays. Page_Load rebuilds it on every request
        /// because instance fields do not survive a postback, and RowCommand and RegisterHeaderJS
        /// put it in front of the scripts they emit.
        /// </summary>
        string sOccupationList = "";//follow the selected cells
        string sRigList = "";//follow the selected cells
        string sCrewList = "";//follow the selected cells
        string sShiftList = "";//follow the selected cells

        #endregion

        #region EventHandle

        /// <summary>
        /// Runs in a fixed order: the lists are filled before the suggestion scripts are built from
        /// them, the hidden date range is derived before BindData reads it, and the header script
        /// is registered after binding because it needs the grid's header row. The connection is
        /// closed at the end, so event handlers that run later in the same request open it again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Refresh every time browser page is loaded.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            OpenDB();

            // First load only: dropdown contents are kept in view state between postbacks, and the
            // filters are filled with Items.Add without clearing, so filling them again would
            // duplicate their items.
            if (!IsPostBack)
            {
                elEmpFilter.empNameSize = 30;
                // Focusing either employee box blurs it at once, so the user cannot type into it;
                // with the read-only style, the boxes only display a value set by other means.
                elEmpFilter.empNoAddAttribute("onFocus", "blur();");
                elEmpFilter.empNameAddAttribute("onFocus", "blur();");
                elEmpFilter.empNoCSS("ctl_read_only");
                elEmpFilter.empNameCSS("ctl_read_only");
                elEmpFilter.empNo = "";
                elEmpFilter.empName = "";
                elEmpFilter.NeedDefaultAssignEmp = false;

                FillDDLYear();
                // An empty year list (FillDDLYear failed or found no years) leaves SelectedValue
                // empty, so the visible start and end choosers are then left unset.
                if (!string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
                {
                    SetFromToDateWithExtraTwoMthsByYear(wdcStartDate, wdcEndDate, int.Parse(ddlYear.SelectedValue)); 
                }
                FillDDLOccupation();
                FillDDLRig();
                FillDDLCrew();
                FillDDLShift();

                // The employee filter's inner text boxes are found by their IDs inside the user
                // control, so their client IDs can be handed to client script through the two
                // hidden fields.
                TextBox txtEmpNo = (TextBox)elEmpFilter.FindControl("txtCode");
                TextBox txtEmpName = (TextBox)elEmpFilter.FindControl("txtValue");

                hidEmpNoCtrl.Value = txtEmpNo.ClientID;
                hidEmpNameCtrl.Value = txtEmpName.ClientID;
                // The clear button empties both boxes in the browser and returns false, which
                // cancels the postback; the cleared filter takes effect on the next search.
                this.ibtnClearEmpFilter.OnClientClick = "javascript:document.getElementById('" + txtEmpNo.ClientID + "').value = ''; document.getElementById('" + txtEmpName.ClientID + "').value = ''; return false;";


            }
            // Runs on every request, after the lists exist (filled above on first load, restored
            // from view state afterwards), so the arrays always match the dropdown items.
            sOccupationList = ECrewUtil.GetListOfDescFromDDL(ddlOccupations, sArrNameForOcu);
            sRigList = ECrewUtil.GetListOfDescFromDDL(ddlRigs, sArrNameForRig);
            sCrewList = ECrewUtil.GetListOfDescFromDDL(ddlCrews, sArrNameForCrew);
            sShiftList = ECrewUtil.GetListOfDescFromDDL(ddlShifts, sArrNameForShift);

            // Recomputed on each request from the posted year, so by the time
            // ddlYear_SelectedIndexChanged or btnSearch_Click call BindData, the hidden range
            // already matches the newly chosen year.
            GetStartDateAndEndDateToReDirect(); 

            // Postbacks do not bind here. Each handler that changes data or filters rebinds
            // itself, and otherwise the grid restores its rows from view state.
            if (!IsPostBack)
                BindData();

            // Registered after binding because it looks up controls in the header row; when the
            // grid has no header row yet the call does nothing.
            RegisterHeaderJS();

            CloseDB();
        }

        /// <summary>
        /// Closes the connection again when the page unloads, which covers a handler that did not
        /// reach its own CloseDB call.
        /// </summary>
        private void Page_Unload(object sender, System.EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Left empty; the edit and cancel row buttons are handled in gvShiftLinkage_RowCommand,
        /// which switches rows between modes itself.
        /// </summary>
        protected void gvShiftLinkage_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvShiftLinkage_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        /// <summary>
        /// For EDIT and CANCEL, every row is first put back into display mode, and then the clicked
        /// row is acted on. EDIT on a row in mode "0" opens it for editing, EDIT on a row in mode
        /// "1" saves a new linkage from its hidden codes, and CANCEL only resets the mode.
        /// BACKUPINFO leaves for the backup page with the employee number.
        /// </summary>
        protected void gvShiftLinkage_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.ToUpper() == "EDIT" || e.CommandName.ToUpper() == "CANCEL")
            {
                // The command argument is the clicked row's index within gvShiftLinkage.Rows, so
                // it is matched against the loop counter and then used to fetch that row
                // afterwards.
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                int index = 0;
                // Resets all rows to display mode so that at most one row is ever in edit mode.
                // The edit texts are reloaded from the original codes, which discards anything
                // typed into a row that was not saved.
                foreach (GridViewRow row in gvShiftLinkage.Rows)
                {
                    //NonEdit
                    Label lblRigDesc = (Label)row.Cells[_iRigCol].FindControl("lblRigDesc");
                    Label lblCrewGroupDesc = (Label)row.Cells[_iCrewCol].FindControl("lblCrewGroupDesc");
                    Label lblShiftDesc = (Label)row.Cells[_iShfCodeCol].FindControl("lblShiftDesc");
                    //Edit
                    TextBox txtRigDesc = (TextBox)row.Cells[_iRigCol].FindControl("txtRigDesc");
                    TextBox txtShiftDesc = (TextBox)row.Cells[_iShfCodeCol].FindControl("txtShiftDesc");
                    TextBox txtCrewGroupDesc = (TextBox)row.Cells[_iCrewCol].FindControl("txtCrewGroupDesc");

                    //Code
                    HiddenField hidOriRigCode = (HiddenField)row.Cells[_iRigCol].FindControl("hidOriRigCode");
                    HiddenField hidOriShiftCode = (HiddenField)row.Cells[_iShfCodeCol].FindControl("hidOriShiftCode");
                    HiddenField hidOriCrewGroup = (HiddenField)row.Cells[_iCrewCol].FindControl("hidOriCrewGroup");

                    //Mode
                    HiddenField hidMode = (HiddenField)row.Cells[_iEmpNoCol].FindControl("hidMode");

                    //btn
                    ImageButton imgbtnEdit = (ImageButton)row.Cells[_iEditbtnCol].Controls[0];
                    ImageButton imgbtnCancel = (ImageButton)row.Cells[_iCancelCol].Controls[0];

                    //Change image
                    imgbtnEdit.ImageUrl = this.imgbtnEdit.ImageUrl;
                    imgbtnEdit.AlternateText = this.imgbtnEdit.AlternateText;

                    //Hide Cancel btn
                    imgbtnCancel.Visible = false;

                    lblRigDesc.Visible = true;
                    lblCrewGroupDesc.Visible = true;
                    lblShiftDesc.Visible = true;
                    txtRigDesc.Visible = false;
                    txtShiftDesc.Visible = false;
                    txtCrewGroupDesc.Visible = false;

                    // Each description is looked up by the row's original code in the hidden full
                    // list; a code missing from the list gives an empty text instead of an error.
                    ListItem liRig = ddlRigs.Items.FindByValue(hidOriRigCode.Value.ToString().Trim());
                    txtRigDesc.Text = (liRig != null) ? liRig.Text.Trim() : "";

                    ListItem liShift = ddlShifts.Items.FindByValue(hidOriShiftCode.Value.ToString().Trim());
                    txtShiftDesc.Text = (liShift != null) ? liShift.Text.Trim() : "";

                    ListItem liCrew = ddlCrews.Items.FindByValue(hidOriCrewGroup.Value.ToString().Trim());
                    // After the crew text, the mode is set: other rows always return to "0", while
                    // the clicked row keeps its current mode unless hidChangeAll is "1", so a
                    // second EDIT click on an open row reaches the save branch.
                    txtCrewGroupDesc.Text = (liCrew != null) ? liCrew.Text.Trim() : "";

                    //When click on diff row button.
                    if (index != rowIndex)
                    {
                        //Set NonEdit
                        hidMode.Value = "0";
                    }
                    //When click on same row button.
                    else if (index == rowIndex && hidChangeAll.Value.Trim().Equals("1"))
                    {
                        //Set NonEdit
                        hidMode.Value = "0";
                    }
                    index++;
                }

                // Cleared after one use, so it forces the clicked row back to mode "0" for a
                // single row command only.
                hidChangeAll.Value = "0";

                // The clicked row is fetched again after the loop. Its controls are already in
                // display mode, and the branches below change only what the command needs.
                GridViewRow grdRow = gvShiftLinkage.Rows[rowIndex];

                //NonEdit
                Label lblCrewNo = (Label)grdRow.Cells[_iEmpNoCol].FindControl("lblCrewNo");
                Label lblRigDesc2 = (Label)grdRow.Cells[_iRigCol].FindControl("lblRigDesc");
                Label lblCrewGroupDesc2 = (Label)grdRow.Cells[_iCrewCol].FindControl("lblCrewGroupDesc");
                Label lblShiftDesc2 = (Label)grdRow.Cells[_iShfCodeCol].FindControl("lblShiftDesc");

                //btn
                ImageButton imgbtnEdit2 = (ImageButton)grdRow.Cells[_iEditbtnCol].Controls[0];
                ImageButton imgbtnCancel2 = (ImageButton)grdRow.Cells[_iCancelCol].Controls[0];

                //Edit
                WebDateChooser wdcFromDate2 = (WebDateChooser)grdRow.Cells[_iFromDate].FindControl("wdcFromDate");
                WebDateChooser wdcToDate2 = (WebDateChooser)grdRow.Cells[_iToDate].FindControl("wdcToDate");
                TextBox txtRigDesc2 = (TextBox)grdRow.Cells[_iRigCol].FindControl("txtRigDesc");
                TextBox txtShiftDesc2 = (TextBox)grdRow.Cells[_iShfCodeCol].FindControl("txtShiftDesc");
                TextBox txtCrewGroupDesc2 = (TextBox)grdRow.Cells[_iCrewCol].FindControl("txtCrewGroupDesc");

                //Code
                HiddenField hidRigCode = (HiddenField)grdRow.Cells[_iRigCol].FindControl("hidRigCode");
                HiddenField hidShiftCode = (HiddenField)grdRow.Cells[_iShfCodeCol].FindControl("hidShiftCode");
                HiddenField hidCrewGroupCode = (HiddenField)grdRow.Cells[_iCrewCol].FindControl("hidCrewGroupCode");

                //Mode
                HiddenField hidMode2 = (HiddenField)grdRow.Cells[_iEmpNoCol].FindControl("hidMode");

                if (e.CommandName.ToUpper() == "EDIT")
                {
                    // Mode "0" opens the row for editing: the labels give way to the text boxes,
                    // the edit button takes the save image and the cancel button appears, so the
                    // next EDIT click on this row saves.
                    if (hidMode2.Value.Trim() == "0")
                    {
                        //NonEdit
                        lblRigDesc2.Visible = false;
                        lblCrewGroupDesc2.Visible = false;
                        lblShiftDesc2.Visible = false;
                        //Edit
                        txtRigDesc2.Visible = true;
                        txtShiftDesc2.Visible = true;
                        txtCrewGroupDesc2.Visible = true;

                        //Change Mode
                        hidMode2.Value = "1";

                        //Change image
                        imgbtnEdit2.ImageUrl = this.imgbtnSave.ImageUrl;
                        imgbtnEdit2.AlternateText = this.imgbtnSave.AlternateText;

                        //Show Cancel btn
                        imgbtnCancel2.Visible = true;

                        // Builds a document-ready script that first declares the suggestion arrays
                        // and then attaches jQuery UI autocomplete to the row's three text boxes.
                        StringBuilder sbScript = new StringBuilder();
                        string sStart = "<script type='text/javascript'> $(document).ready(function () {";
                        string sEnd = "}); </script>";

                        sbScript.Append(sOccupationList);
                        sbScript.Append(sCrewList);
                        sbScript.Append(sRigList);
                        // Each autocomplete draws from the array named by its sArrNameFor field.
                        // It opens on focus, because minLength is 0 and focus fires a keydown. On
                        // select it writes the item's value (the code) into the row's hidden code
                        // field and its label into the text box; preventDefault stops the widget
                        // from writing the value into the box itself.
                        sbScript.Append(sShiftList);


                        // lastly add the script to see the results, notice simulate a user pressing arrow
                        if (txtRigDesc2 != null)
                            sbScript.Append(" $('input#" + txtRigDesc2.ClientID + "').autocomplete({ source: " + sArrNameForRig
                                    + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidRigCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });    \n"
                               );

                        if (txtShiftDesc2 != null)
                            sbScript.Append(" $('input#" + txtShiftDesc2.ClientID + "').autocomplete({ source: " + sArrNameForShift
                               + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidShiftCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });   \n"
                               );

                        if (txtCrewGroupDesc2 != null)
                            sbScript.Append(" $('input#" + txtCrewGroupDesc2.ClientID + "').autocomplete({ source: " + sArrNameForCrew
                                + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidCrewGroupCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); } }).focus(function () { $(this).keydown(); });  \n"
                                );

                        // Wrapped in document ready, so the autocompletes are attached only after
                        // the row's inputs exist in the page.
                        string csName = sStart + sbScript.ToString() + sEnd;
                        //Register the startup script
                        this.Page.RegisterClientScriptBlock("Script", csName);
                    }
                    else if (hidMode2.Value.Trim() == "1")
                    {
                        // Mode "1" saves. The connection is opened again because Page_Load closed
                        // it, and the row returns to mode "0" whether or not the save succeeds.
                        OpenDB();
                        //Change Mode
                        hidMode2.Value = "0";

                        // The codes come from the hidden fields that the autocomplete select
                        // handler fills, not from the visible text; typing a description without
                        // picking a suggestion leaves the code unchanged.
                        if (string.IsNullOrEmpty(hidRigCode.Value.Trim()) || string.IsNullOrEmpty(hidShiftCode.Value.Trim()) || string.IsNullOrEmpty(hidCrewGroupCode.Value.Trim()))
                        {
                            MsgBox.MsgPrompt(this, "Please fill-in all the codes.");
                        }
                        else
                        {
                            // A new linkage record is inserted instead of updating the existing
                            // one. BindData reads only the first row under LastestEntry ordering
                            // for each employee, and that row is what the grid then shows.
                            CrewShiftLinkageItem item = new CrewShiftLinkageItem();
                            item.RigCode = hidRigCode.Value.Trim();
                            item.ShiftCode = hidShiftCode.Value.Trim();
                            item.CrewGroup = hidCrewGroupCode.Value.Trim();
                            item.EmpNo = lblCrewNo.Text.Trim();
                            // Dates are passed as the choosers' value text, or as an empty string
                            // when a chooser has no value.
                            item.StartDate = (wdcFromDate2.Value != null) ? wdcFromDate2.Value.ToString() : "";
                            item.EndDate = (wdcToDate2.Value != null) ? wdcToDate2.Value.ToString() : "";

                            // On failure the insert's error message is shown and the grid is not
                            // rebound.
                            bool bResult = adpCrewShiftLinkage.Insert(ref DbConn, item);
                            if (!bResult)
                                MsgBox.ErrPrompt(this, adpCrewShiftLinkage.ErrMsg);
                            else
                                BindData();

                        }
                        CloseDB();
                    }
                }
                // CANCEL needs only the mode reset, because the loop above has already restored
                // the display state of every row.
                if (e.CommandName.ToUpper() == "CANCEL")
                {
                    hidMode2.Value = "0";
                }
            }
            else if (e.CommandName.ToUpper().Trim() == "BACKUPINFO")
            {
                // For BACKUPINFO the command argument carries the employee number. It is
                // URL-encoded into the query string, and the true argument ends the current
                // response after the redirect.
                string empNo = e.CommandArgument.ToString().Trim();
                LoginSession.Page = "Crew's Detail Backup Info";
                Response.Redirect("../CrewBackupedInfo.aspx?emp_no=" + Server.UrlEncode(empNo), true);

            }
        }

        /// <summary>
        /// Removes generated calendar data for each checked row over its chosen dates by calling
        /// BackUpAndDelete for each employee. It stops at the first failure, which leaves later
        /// rows untouched, and rebinds the grid and reports success only when every call succeeded.
        /// </summary>
        protected void btnClearEntries_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool bResult = true;
            if (bResult)
            {
                for (int index = 0; index < gvShiftLinkage.Rows.Count; index++)
                {
                    Label lblCrewNo = (Label)gvShiftLinkage.Rows[index].Cells[_iCrewCol].FindControl("lblCrewNo");
                    CheckBox chkSelect = (CheckBox)gvShiftLinkage.Rows[index].Cells[_iChkCol].FindControl("chkSelect");

                    WebDateChooser wdcFromDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iFromDate].FindControl("wdcFromDate");
                    WebDateChooser wdcToDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iToDate].FindControl("wdcToDate");

                    if (chkSelect.Checked)
                    {
                        // Rows with either date missing or blank are passed over without a
                        // message.
                        if (wdcFromDate.Value != null && wdcToDate.Value != null)
                        {
                            if (!string.IsNullOrEmpty(wdcFromDate.Value.ToString().Trim()) && !string.IsNullOrEmpty(wdcToDate.Value.ToString().Trim()))
                            {
                                DateTime dtFromDate = (chkReplaceOldRecords.Checked) ? wdcFromDate.Value.ToDateTime() : System.DateTime.Now; //If you select replace old records now then we db slowly that's why i set current date
                                DateTime dtToDate = wdcToDate.Value.ToDateTime();

                                // A to date earlier than the from date skips the row. With replace
                                // old records off, this happens whenever the chosen to date has
                                // already passed, because the from date is then the current
                                // moment.
                                if (dtToDate.CompareTo(dtFromDate) == -1)
                                    continue;
                                string sEmpNo = lblCrewNo.Text.Trim();

                                bResult = adpCrewEmpCld.BackUpAndDelete(ref DbConn, true, dtFromDate, dtToDate, sEmpNo, true, true);
                                if (!bResult)
                                {
                                    MsgBox.ErrPrompt(this, adpCrewEmpCld.ErrMsg);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (bResult)
                {
                    BindData();
                    MsgBox.MsgPrompt(this, "Successfully cleared.");
                }
            }
            CloseDB();
        }

        /// <summary>
        /// Progress-bar task that regenerates each checked row's calendar. For each row it finds
        /// approvers and computes the day count, loads the shift pattern's daily rows and updates
        /// the linkage dates. It then undoes and removes earlier generated data for the range, and
        /// inserts one calendar row per pattern day while reporting progress. The first failure
        /// reports "Error : " with its message and stops; a clean run ends with "Final".
        /// </summary>
        protected void prgbarMain_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            OpenDB();
            bool bResult = true;
            string sErrMsg = "";
            // Rows are processed in grid order. The overall bar value is based on the row index,
            // so it shows the share of rows finished before the current one.
            for (int index = 0; index < gvShiftLinkage.Rows.Count; index++)
            {
                CheckBox chkSelect = (CheckBox)gvShiftLinkage.Rows[index].Cells[_iChkCol].FindControl("chkSelect");
                HiddenField hidID = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iChkCol].FindControl("hidID");

                EO.Web.ProgressBar pgbarStatus = (EO.Web.ProgressBar)gvShiftLinkage.Rows[index].Cells[_iPrgBarCol].FindControl("pgbar");
                Label lblCrewNo = (Label)gvShiftLinkage.Rows[index].Cells[_iEmpNoCol].FindControl("lblCrewNo");
                HiddenField hidMode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iEmpNoCol].FindControl("hidMode");
                HiddenField hidOriShiftCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iShfCodeCol].FindControl("hidOriShiftCode");
                HiddenField hidOriRigCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iRigCol].FindControl("hidOriRigCode");
                HiddenField hidOriCrewGroup = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iCrewCol].FindControl("hidOriCrewGroup");

                //For Reference
                Label lblTotalDays = (Label)gvShiftLinkage.Rows[index].Cells[_iIsGenerateTimeSheetCol].FindControl("lblTotalDays");
                Label lblTotalGeneratedDays = (Label)gvShiftLinkage.Rows[index].Cells[_iIsGenerateTimeSheetCol].FindControl("lblTotalGeneratedDays");


                WebDateChooser wdcFromDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iFromDate].FindControl("wdcFromDate");
                WebDateChooser wdcToDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iToDate].FindControl("wdcToDate");

                string sRigCode = hidOriRigCode.Value.Trim();

                string sApprover1 = "";
                string sApprover2 = "";
                string sApprover3 = "";

                if (ECrewSession.ApprovalFlowSetupBy.Trim() == "RIG")//RIG in flow ==> based on lower level(selectedcode level) code find up to 3 level 
                {
                    sRigCode = hidOriRigCode.Value.Trim();
                }

                // Up to two attempts. When the error text contains MaxNoOfWorkExceeded or
                // QueryTblFull, the connection is closed, opened again and the call retried once;
                // any other failure, or success, ends the loop. The same retry pattern recurs for
                // the later database calls.
                for (int count = 0; count < 2; count++)
                {
                    bResult = ECrewUtil.GetApprovers(ref DbConn,
                                                        sRigCode,
                                                        ref sErrMsg,
                                                        ref sApprover1,
                                                        ref sApprover2,
                                                        ref sApprover3);
                    if (bResult == false)
                    {
                        if (sErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                            sErrMsg.Contains(DBErrorMsg.QueryTblFull))
                        {
                            CloseDB();
                            OpenDB();
                        }
                        else
                            break;
                    }
                    else
                        break;
                }

                // Inclusive day count of the chosen range. Adding a day to the to date before
                // subtracting makes a range from day 1 to day 10 count 10, and a single-day range
                // count 1.
                DateTime dtSysFromDate = wdcToDate.Value.ToDateTime().AddDays(1);
                TimeSpan TS = dtSysFromDate.Subtract(wdcFromDate.Value.ToDateTime());
                lblTotalDays.Text = TS.Days.ToString();

                int iTotalProcessedTasks = TS.Days;
                int iCountProceededTasks = 0;

                // DataSet table name for the shift pattern's daily rows. Later steps read this
                // table again, while the other queries in between use their own table names.
                string dtCrewGrpDay = "dtCrewGrpDay";

                // A stop request is checked once per row before any work on that row, so a row
                // whose days are already being inserted is finished first.
                if (e.IsStopped) break;

                // The year comes from the page's year list. If it does not parse, the row is
                // skipped and the error branch below reports "Invalid Year." and ends the task.
                int iYear = DateTime.Now.Year;
                bool bParseResult = true;
                try
                {
                    iYear = int.Parse(ddlYear.SelectedValue.Trim());
                }
                catch
                {
                    bParseResult = false;
                    bResult = false;
                    sErrMsg = "Invalid Year.";
                }

                // A row is generated only when it is checked, has an employee number, is in
                // display mode ("0"), and has all three original codes. The work uses the hidOri
                // codes from the last binding, not codes being edited in the row.
                if (chkSelect.Checked && !string.IsNullOrEmpty(lblCrewNo.Text.Trim()) && hidMode.Value.Trim().Equals("0")
                    && !string.IsNullOrEmpty(hidOriShiftCode.Value.Trim()) && !string.IsNullOrEmpty(hidOriRigCode.Value.Trim()) && !string.IsNullOrEmpty(hidOriCrewGroup.Value.Trim())
                    && bParseResult)
                {


                    CrewShiftPatternDailyAdapter.Parameter dailyParameter = new CrewShiftPatternDailyAdapter.Parameter();
                    DateTime dtFromDate = wdcFromDate.Value.ToDateTime();
                    DateTime dtToDate = wdcToDate.Value.ToDateTime();
                    // Today's date without its time part, obtained by a round trip through
                    // yyyy-MM-dd text.
                    DateTime dtSysDate = System.DateTime.Now.ToString("yyyy-MM-dd").ToDateTime();

                    //IF (Crew Shift Linkage date started in past and allow replace old records is false)
                    bool isPastDateModified = false;
                    // Without replace old records, a range that starts before today is cut to
                    // start today, and isPastDateModified makes the progress updates send the new
                    // from date back to the row's chooser.
                    if (dtFromDate.CompareTo(dtSysDate) == -1 && chkReplaceOldRecords.Checked == false)
                    {
                        dtFromDate = dtSysDate;
                        isPastDateModified = true;
                    }
                    // Day count recomputed for the possibly shortened range, so the bar's total
                    // matches the days that are generated. Example: a 30-day range that began 10
                    // days ago becomes 20 days.
                    dtSysFromDate = wdcToDate.Value.ToDateTime().AddDays(1);
                    TS = dtSysFromDate.Subtract(dtFromDate);
                    lblTotalDays.Text = TS.Days.ToString();
                    iTotalProcessedTasks = TS.Days;

                    // Loads the shift's daily pattern rows for the range and year into
                    // dtCrewGrpDay, ordered by date; that ordering lets the first and last rows
                    // give the actual range below.
                    dailyParameter.Query.FromDate = dtFromDate.ToString("yyyy-MM-dd");
                    dailyParameter.Query.ToDate = dtToDate.ToString("yyyy-MM-dd");
                    dailyParameter.Query.ShiftCode = hidOriShiftCode.Value.Trim();
                    dailyParameter.Query.Year = ddlYear.SelectedValue.Trim();
                    dailyParameter.OrderBy = CrewShiftPatternDailyAdapter.OrderBy.Date;
                    bResult = adpShiftDaily.Open(ref DbConn, dtCrewGrpDay, dailyParameter);
                    // When the query returns no rows, everything that follows is skipped, so the
                    // row generates nothing and no error is raised.
                    if (!bResult)
                        sErrMsg = adpShiftDaily.ErrMsg.ToString().Trim();
                    else if (DbConn.dbDataSet.Tables[dtCrewGrpDay] != null && DbConn.dbDataSet.Tables[dtCrewGrpDay].Rows.Count > 0)
                    {
                        // The actual range runs from the first to the last pattern date found,
                        // which can be narrower than the chosen range. The clean-up steps below
                        // work on this actual range.
                        DateTime actualFromDate = DateTime.Parse(DbConn.dbDataSet.Tables[dtCrewGrpDay].Rows[0]["DATE"].ToString());
                        DateTime actualToDate = DateTime.Parse(DbConn.dbDataSet.Tables[dtCrewGrpDay].Rows[DbConn.dbDataSet.Tables[dtCrewGrpDay].Rows.Count - 1]["DATE"].ToString());

                        //Check for duplicate dates
                        if (bResult)
                        {
                            // Groups a copy of the pattern rows by DATE, and any date appearing
                            // more than once fails the row with a message. Field<DateTime> throws
                            // if DATE holds another type, and that exception's text then becomes
                            // the error.
                            DataTable dt0 = DbConn.dbDataSet.Tables[dtCrewGrpDay].Copy();
                            try
                            {
                                var q = (from c in dt0.AsEnumerable()
                                         group c by new { DATE = c.Field<DateTime>("DATE") } into g
                                         where g.Count() > 1
                                         select new
                                         {
                                             DATE = g.Key.DATE,
                                             Count = g.Count()
                                         });
                                int qCount = q.ToList().Count;
                                if (qCount > 0)
                                {
                                    bResult = false;
                                    sErrMsg = "There is duplicate dates in crew shift pattern.";
                                }
                            }
                            catch (Exception ex)
                            {
                                bResult = false;
                                sErrMsg = ex.ToString();
                            }

                        }

                        if (bResult)
                        {
                            // Stores the possibly shortened from date in the linkage record found
                            // by its ID, so the saved range matches what is generated.
                            CrewShiftLinkageItem cslItem = new CrewShiftLinkageItem();
                            cslItem.ID = hidID.Value.Trim();

                            cslItem.StartDate = dtFromDate.ToString();
                            cslItem.EndDate = dtToDate.ToString();
                            bResult = adpCrewShiftLinkage.UpdateCrewShftLinkFromToDateByID(ref DbConn, false,cslItem);
                            if (!bResult)
                                sErrMsg = adpCrewShiftLinkage.ErrMsg;
                        }

                        bool isShiftChanged = false;
                        string dtShfDate = "dtIsShiftChanged";
                        if (bResult) //Check if original shift changed
                        {
                            // Loads the employee's existing calendar rows in the range into
                            // dtIsShiftChanged. Those rows supply the reference employee numbers
                            // handled below.
                            CrewEmpCalendarAdapter.Parameter calendarParameter = new CrewEmpCalendarAdapter.Parameter();
                            calendarParameter.Query.EmpNo = lblCrewNo.Text.Trim();
                            calendarParameter.Query.FromDate = dtFromDate.ToString("yyyy-MM-dd");
                            calendarParameter.Query.ToDate = dtToDate.ToString("yyyy-MM-dd");
                            bResult = adpCrewEmpCld.Open(ref DbConn, dtShfDate, calendarParameter);
                            if (!bResult)
                                sErrMsg = adpCrewEmpCld.ErrMsg;
                            else
                            {
                                if (DbConn.dbDataSet.Tables[dtShfDate].Rows.Count > 0)
                                {
                                    string sOriShifCode = DbConn.dbDataSet.Tables[dtShfDate].Rows[0]["SHIFT_CODE"].ToString().Trim();
                                    if (!hidOriShiftCode.Value.Trim().Equals(sOriShifCode))
                                    {
                                        isShiftChanged = true;
                                    }
                                }
                            }
                        }
                        if (bResult)
                        {
                            if (bResult)
                            {
                                // Keeps only rows with a non-empty REF_EMP_NO and reduces them to
                                // distinct (EMP_NO, REF_EMP_NO) pairs; anonymous types compare by
                                // value, so Distinct drops repeats. Example: five calendar days
                                // that reference the same employee give one pair, so that
                                // reference is handled once.
                                DataTable dtRef = new DataView(DbConn.dbDataSet.Tables[dtShfDate], " REF_EMP_NO IS NOT NULL AND REF_EMP_NO <> '' ", "REF_EMP_NO", DataViewRowState.CurrentRows).ToTable();
                                var q2 = (from DataRow dRow in dtRef.Rows
                                          select new
                                          {
                                              EMP_NO = dRow["EMP_NO"],
                                              REF_EMP_NO = dRow["REF_EMP_NO"]
                                          }).Distinct();

                                DataTable dt1 = new DataTable();

                                ECrewUtil.LINQToDataTable(q2, ref dt1);

                                // For each referenced employee, RollBackCrewAdj is called for this
                                // crew over the actual range with the reference as the first
                                // reference number. DeleteIsRefRecordByDateRange then follows for
                                // that reference over the same range, and a call that still fails
                                // after its retry stops the loop and the row.
                                for (int yy = 0; yy < dt1.Rows.Count; yy++)
                                {
                                    string sRefEmpNo = dt1.Rows[yy]["REF_EMP_NO"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(sRefEmpNo))
                                    {
                                        for (int count = 0; count < 2; count++)
                                        {
                                            bResult = adpCrewEmpCld.RollBackCrewAdj(ref DbConn, false, lblCrewNo.Text.Trim(),
                                                actualFromDate.ToString("yyyy-MM-dd"), actualToDate.ToString("yyyy-MM-dd"), sRefEmpNo, "");
                                            if (!bResult)
                                            {
                                                if (adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                                    adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                                {
                                                    CloseDB();
                                                    OpenDB();
                                                }
                                                else
                                                {
                                                    sErrMsg = adpCrewEmpCld.ErrMsg;
                                                    break;
                                                }
                                            }
                                            else
                                                break;
                                        }
                                        if (!bResult)
                                            break;
                                        for (int count = 0; count < 2; count++)
                                        {
                                            bResult = adpCrewEmpCld.DeleteIsRefRecordByDateRange(ref DbConn, false, sRefEmpNo, actualFromDate.ToString("yyyy-MM-dd"), actualToDate.ToString("yyyy-MM-dd"));
                                            if (!bResult)
                                            {
                                                if (adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                                    adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                                {
                                                    CloseDB();
                                                    OpenDB();
                                                }
                                                else
                                                {
                                                    sErrMsg = adpCrewEmpCld.ErrMsg;
                                                    break;
                                                }
                                            }
                                            else
                                                break;
                                        }
                                        if (!bResult)
                                            break;
                                    }
                                }

                            }
                            if (bResult)
                            {
                                // Same pass for REF2_EMP_NO, passing the reference as the second
                                // reference number; here only RollBackCrewAdj is called.
                                DataTable dtRef0 = new DataView(DbConn.dbDataSet.Tables[dtShfDate], " REF2_EMP_NO IS NOT NULL AND REF2_EMP_NO <> '' ", "REF2_EMP_NO", DataViewRowState.CurrentRows).ToTable();
                                var q20 = (from DataRow dRow in dtRef0.Rows
                                           select new
                                           {
                                               EMP_NO = dRow["EMP_NO"],
                                               REF2_EMP_NO = dRow["REF2_EMP_NO"]
                                           }).Distinct();

                                DataTable dt10 = new DataTable();
                                ECrewUtil.LINQToDataTable(q20, ref dt10);

                                for (int yy = 0; yy < dt10.Rows.Count; yy++)
                                {
                                    string sRefEmpNo = dt10.Rows[yy]["REF2_EMP_NO"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(sRefEmpNo.Trim()))
                                    {
                                        for (int count = 0; count < 2; count++)
                                        {
                                            bResult = adpCrewEmpCld.RollBackCrewAdj(ref DbConn, false, lblCrewNo.Text.Trim(),
                                                actualFromDate.ToString("yyyy-MM-dd"), actualToDate.ToString("yyyy-MM-dd"), "", sRefEmpNo);
                                            if (!bResult)
                                            {
                                                if (adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                                    adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                                {
                                                    CloseDB();
                                                    OpenDB();
                                                }
                                                else
                                                {
                                                    sErrMsg = adpCrewEmpCld.ErrMsg;
                                                    break;
                                                }
                                            }
                                            else
                                                break;
                                        }
                                        if (!bResult)
                                            break;
                                    }
                                }
                            }
                        }
                        if (true && bResult)
                        {
                            // Only after the references are handled do the employee's calendar
                            // rows over the actual range go through BackUpAndDelete, before the
                            // new rows are inserted below.
                            bResult = adpCrewEmpCld.BackUpAndDelete(ref DbConn, true, actualFromDate, actualToDate, lblCrewNo.Text.Trim(), true, true);
                            if (!bResult)
                                sErrMsg = adpCrewEmpCld.ErrMsg;
                        }
                        if (bResult)
                        {
                            //Start Worked days in past delete from crew_training_info
                            CrewTrainingInfoItem item = new CrewTrainingInfoItem();
                            item.EmpNo = lblCrewNo.Text.Trim();
                            item.StartDate = actualFromDate.ToString("yyyy-MM-dd");
                            item.EndDate = actualToDate.ToString("yyyy-MM-dd");
                            // Deletes CrewTrainingInfo for the employee over the actual range,
                            // using the same two-attempt retry.
                            for (int count = 0; count < 2; count++)
                            {
                                bResult = adpTrainingInfo.DeleteCrewTrainingInfo(ref DbConn, item);
                                if (bResult)
                                    break;
                                else if (adpTrainingInfo.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                         adpTrainingInfo.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                {
                                    CloseDB();
                                    OpenDB();
                                }
                                else
                                {
                                    sErrMsg = adpTrainingInfo.ErrMsg;
                                    break;
                                }
                            }
                            //End
                        }

                        if (bResult)
                        {
                            // Inserts one calendar row for each pattern day in date order. The
                            // row's bar uses y + 1 over the day count; for example, with 20 days,
                            // day 5 gives 25 and day 20 gives 100.
                            DataTable dtCrewDetail = DbConn.dbDataSet.Tables[dtCrewGrpDay];
                            int iTempCountRow = (dtCrewDetail).Rows.Count;
                            for (int y = 0; y < iTempCountRow; y++)
                            {
                                int iPercentage = CalculatePercentage(y + 1, iTotalProcessedTasks);
                                // Extra data for the progress update: comma-separated
                                // id@value@kind entries for the row's bar, its total-days label
                                // and its generated-days label. Example: the 5th day of 20 sends
                                // bar 25, total 20 and generated 5.
                                string sLabelCtrl = pgbarStatus.ClientID + "@" + iPercentage + "@pgbar"
                                                    + "," + lblTotalDays.ClientID + "@" + iTotalProcessedTasks.ToString() + "@label"
                                                    + "," + lblTotalGeneratedDays.ClientID + "@" + (iCountProceededTasks + 1) + "@label";
                                if (isPastDateModified)
                                {
                                    // When the start was moved to today, the row's from-date
                                    // chooser is added as well; its month is sent one lower (month
                                    // 3 as 2), in zero-based month numbering.
                                    sLabelCtrl = sLabelCtrl
                                                    + "," + wdcFromDate.ClientID + "@" + dtFromDate.ToString("yyyy") + "-" + (dtFromDate.Month - 1).ToString() + "-" + dtFromDate.ToString("dd") + "@datetimechooser"; 
                                }

                                // The overall value uses index, the number of rows before this
                                // one; for example, row 3 of 4 (index 2) gives 50.
                                int iTotalPercentage = CalculatePercentage(index, gvShiftLinkage.Rows.Count);


                                string sDayOfWeek = "";
                                if (bResult)
                                {
                                    for (int count = 0; count < 2; count++)
                                    {
                                        // The day of week is looked up for every pattern day,
                                        // using that day's YEAR and the original shift, with the
                                        // usual retry. A failure here skips the remaining days and
                                        // ends the row with an error.
                                        bResult = adpShift.GetDayOfWeekByYearAndShift(ref DbConn, ref sDayOfWeek, dtCrewDetail.Rows[y]["YEAR"].ToString(), hidOriShiftCode.Value.Trim());
                                        if (bResult)
                                            break;
                                        else if (adpShift.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                                 adpShift.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                        {
                                            CloseDB();
                                            OpenDB();
                                        }
                                        else
                                            break;
                                    }
                                }

                                if (bResult)
                                {
                                    bool isFound = false;

                                    //ORI
                                    CrewEmpCalendarItem arItem = new CrewEmpCalendarItem();
                                    arItem.EmpNo = lblCrewNo.Text.Trim();
                                    arItem.RigCode = hidOriRigCode.Value.Trim();
                                    arItem.ShiftCode = hidOriShiftCode.Value.Trim();
                                    arItem.CrewGroup = hidOriCrewGroup.Value.Trim();
                                    arItem.Date = dtCrewDetail.Rows[y]["DATE"].ToString();
                                    arItem.PlanStatus = dtCrewDetail.Rows[y]["WORK_CODE"].ToString();
                                    arItem.ActualStatus = dtCrewDetail.Rows[y]["WORK_CODE"].ToString();
                                    arItem.Year = dtCrewDetail.Rows[y]["YEAR"].ToString();
                                    arItem.Approver1 = sApprover1;
                                    arItem.Approver2 = sApprover2;
                                    arItem.Approver3 = sApprover3;
                                    arItem.IsOriginalInfo = 1;
                                    arItem.StartDate = dtCrewDetail.Rows[y]["START_DATE"].ToString();
                                    arItem.EndDate = dtCrewDetail.Rows[y]["END_DATE"].ToString();
                                    arItem.WeekStartDate = dtCrewDetail.Rows[y]["WEEK_START_DATE"].ToString();
                                    arItem.WeekEndDate = dtCrewDetail.Rows[y]["WEEK_END_DATE"].ToString();
                                    arItem.IsApproved = 0;
                                    arItem.DayOfWeek = sDayOfWeek;

                                    //INSERT CrewEmpCalendar
                                    if (bResult)
                                    {
                                        if (!isFound)
                                        {
                                            for (int count = 0; count < 2; count++)
                                            {
                                                bResult = adpCrewEmpCld.InsertEmpCalendar(ref DbConn, arItem);//ORI
                                                if (bResult)
                                                    break;
                                                else if (adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.MaxNoOfWorkExceeded) ||
                                                         adpCrewEmpCld.ErrMsg.Contains(DBErrorMsg.QueryTblFull))
                                                {
                                                    CloseDB();
                                                    OpenDB();
                                                }
                                                else
                                                    break;
                                            }
                                        }

                                        // The progress update is sent only after a successful
                                        // insert, so the figures sent never count a failed day. A
                                        // failed insert ends the day loop with the insert's error
                                        // message.
                                        iCountProceededTasks = iCountProceededTasks + 1;
                                        if (!bResult)
                                        {
                                            sErrMsg = adpCrewEmpCld.ErrMsg;
                                            break;
                                        }

                                        e.UpdateProgress(iTotalPercentage, sLabelCtrl);
                                    }
                                }
                            }//End for
                        }
                    }
                }
                else
                {
                    // Rows that are not generated still move the overall bar, with no extra data.
                    int iTotalPercentage = CalculatePercentage(index, gvShiftLinkage.Rows.Count);
                    e.UpdateProgress(iTotalPercentage, "");
                }
                // Any failure, including one from a skipped row such as an invalid year, reports
                // 100 with the error text and abandons the remaining rows.
                if (!bResult)
                {
                    e.UpdateProgress(100, "Error : " + sErrMsg);
                    break;
                }
            }
            // A stopped or failed run does not send "Final".
            if (!e.IsStopped && bResult)
                e.UpdateProgress(100, "Final");
            CloseDB();
        }

        /// <summary>
        /// Rebinds with the current filters; the date range comes from the hidden fields set in
        /// Page_Load.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Inserts a new linkage for each checked row that has an employee number and all three
        /// codes in its hidden fields. A missing grid control or the first failed insert stops the
        /// loop, while checked rows lacking a code are collected into a message instead. The grid
        /// is always rebound afterwards.
        /// </summary>
        protected void btnSaveAll_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool bResult = true;
            string sErrMsg = "";

            for (int index = 0; index < gvShiftLinkage.Rows.Count; index++)
            {
                Label lblCrewNo = (Label)gvShiftLinkage.Rows[index].Cells[_iEmpNoCol].FindControl("lblCrewNo");
                HiddenField hidRigCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iRigCol].FindControl("hidRigCode");
                HiddenField hidShiftCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iShfCodeCol].FindControl("hidShiftCode");
                HiddenField hidCrewGroupCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iCrewCol].FindControl("hidCrewGroupCode");
                CheckBox chkSelect = (CheckBox)gvShiftLinkage.Rows[index].Cells[_iChkCol].FindControl("chkSelect");

                WebDateChooser wdcFromDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iFromDate].FindControl("wdcFromDate");
                WebDateChooser wdcToDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iToDate].FindControl("wdcToDate");

                // A null here means a row lacks a control the loop relies on, so the whole save
                // stops instead of skipping that row.
                if (lblCrewNo == null ||
                    hidRigCode == null ||
                    hidShiftCode == null ||
                    hidCrewGroupCode == null ||
                    chkSelect == null)
                {
                    MsgBox.ErrPrompt(this, "Controls missing.");
                    break;
                }

                if (chkSelect.Checked)
                {
                    if (!string.IsNullOrEmpty(lblCrewNo.Text.Trim())
                        && !string.IsNullOrEmpty(hidRigCode.Value.Trim())
                        && !string.IsNullOrEmpty(hidShiftCode.Value.Trim())
                        && !string.IsNullOrEmpty(hidCrewGroupCode.Value.Trim()))
                    {
                        CrewShiftLinkageItem item = new CrewShiftLinkageItem();
                        item.RigCode = hidRigCode.Value.Trim();
                        item.ShiftCode = hidShiftCode.Value.Trim();
                        item.CrewGroup = hidCrewGroupCode.Value.Trim();
                        item.EmpNo = lblCrewNo.Text.Trim();
                        item.StartDate = (wdcFromDate.Value != null) ? wdcFromDate.Value.ToString() : "";
                        item.EndDate = (wdcToDate.Value != null) ? wdcToDate.Value.ToString() : "";

                        bResult = adpCrewShiftLinkage.Insert(ref DbConn, item);
                        if (!bResult)
                        {
                            MsgBox.ErrPrompt(this, adpCrewShiftLinkage.ErrMsg);
                            break;
                        }

                    }
                    else
                    {
                        // Builds a list such as "E1, E3, " for the prompt below, with each number
                        // followed by a comma and a space.
                        sErrMsg = sErrMsg + lblCrewNo.Text.Trim() + ", ";
                    }

                }
            }

            if (!string.IsNullOrEmpty(sErrMsg))
            {
                MsgBox.MsgPrompt(this, "Please setup the codes for those crew no : " + sErrMsg);
            }
            BindData();
            // Resets the flag that RowCommand uses to force the clicked row out of edit mode.
            hidChangeAll.Value = "0";
            CloseDB();
        }

        /// <summary>
        /// Page_Load has already put the new year's range into the hidden fields that BindData
        /// reads; this handler also moves the visible start and end choosers to that range.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (!string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
            {
                SetFromToDateWithExtraTwoMthsByYear(wdcStartDate, wdcEndDate, int.Parse(ddlYear.SelectedValue));
            }
            BindData();
            CloseDB();
        }

        #endregion

        #region Function

        /// <summary>
        /// Fills the year list from the distinct years in the shift pattern data and preselects the
        /// login session's year when it is present; otherwise the first year stays selected. On a
        /// failed query it records ErrMsg and leaves the list empty. LoginSession.Year must parse
        /// as an integer, or this throws before anything is loaded.
        /// </summary>
        private void FillDDLYear()
        {
            int iCurYear = int.Parse(LoginSession.Year);
            ddlYear.Items.Clear();
            CrewShiftPatternAdapter.Parameter p = new CrewShiftPatternAdapter.Parameter();
            p.Field = CrewShiftPatternAdapter.Field.Distinct_Year;
            bool bResult = adpShift.Open(ref DbConn, "dtYearList", p);
            if (bResult)
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtYearList"].Rows)
                {
                    ddlYear.Items.Add(new ListItem(dr["YEAR"].ToString().Trim(), dr["YEAR"].ToString().Trim()));
                }
            }
            else
            {
                ErrMsg = adpShift.ErrMsg;
                return;
            }
            if (ddlYear.Items.FindByValue(iCurYear.ToString()) != null)
                ddlYear.SelectedValue = iCurYear.ToString();
        }

        /// <summary>
        /// Fills two lists. ddlOccupations gets all OCU codes and serves as a code-to-description
        /// lookup, for example in BindData. The position filter gets "- ALL -" (empty value)
        /// followed by the codes that OpenActiveCodeByEmployee returns.
        /// </summary>
        private void FillDDLOccupation()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlOccupations, "CODE", "CODE", "DESC", "CATEGORY", "OCU", false);
            bool bResult = adpCode.OpenActiveCodeByEmployee(ref DbConn, "dtDepList", "OCU", "OCCUPATION_CODE",
                                                        LoginSession.EApplication, "", "admin", " 1 = 1 ", "");
            ddlPositionFilter.Items.Add(new ListItem("- ALL -", ""));
            for (int index = 0; index < DbConn.dbDataSet.Tables["dtDepList"].Rows.Count; index++)
            {
                string sText = DbConn.dbDataSet.Tables["dtDepList"].Rows[index]["DESC"].ToString().Trim();
                string sValue = DbConn.dbDataSet.Tables["dtDepList"].Rows[index]["CODE"].ToString().Trim();
                ddlPositionFilter.Items.Add(new ListItem(sText, sValue));

            }
        }

        /// <summary>
        /// The rig filter gets "- ALL -" plus every rig from ddlRigs, and the first rig is
        /// preselected. With no rigs, index 1 does not exist and setting it throws; the empty catch
        /// then keeps "- ALL -" selected.
        /// </summary>
        private void FillDDLRig()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRigs, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
            ddlRigFilter.Items.Add(new ListItem("- ALL -", ""));
            for (int index = 0; index < ddlRigs.Items.Count; index++)
            {
                ddlRigFilter.Items.Add(new ListItem(ddlRigs.Items[index].Text.Trim(), ddlRigs.Items[index].Value.Trim()));
            }
            try
            {
                ddlRigFilter.SelectedIndex = 1;
            }
            catch
            {

            }
        }

        /// <summary>
        /// ddlCrews is the hidden lookup for crew groups, and the multi-select crew filter is bound
        /// to the same CRW codes by DESC and CODE.
        /// </summary>
        private void FillDDLCrew()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlCrews, "CODE", "CODE", "DESC", "CATEGORY", "CRW", false);
            bool bResult = adpCode.OpenTableCode(ref DbConn, false, "dtCrewGroup", "CRW");
            this.mddlCrewGroup.TextFieldName = "DESC";
            this.mddlCrewGroup.ValueFieldName = "CODE";
            this.mddlCrewGroup.DataBind(DbConn.dbDataSet.Tables["dtCrewGroup"]);
        }

        /// <summary>
        /// Same arrangement for shifts: ddlShifts is the hidden lookup, and the multi-select shift
        /// filter is bound to the SHF codes.
        /// </summary>
        private void FillDDLShift()
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlShifts, "CODE", "CODE", "DESC", "CATEGORY", "SHF", false);
            bool bResult = adpCode.OpenTableCode(ref DbConn, false, "dtShifts", "SHF");
            this.mddlShift.TextFieldName = "DESC";
            this.mddlShift.ValueFieldName = "CODE";
            this.mddlShift.DataBind(DbConn.dbDataSet.Tables["dtShifts"]);

        }

        /// <summary>
        /// Derives the page's date range from the selected year through
        /// SetFromToDateWithExtraTwoMthsByYear, using throwaway choosers so the visible ones keep
        /// their values. Both ends are stored as yyyy-MM-dd in hidden fields for BindData, and with
        /// no year selected the hidden fields keep their previous values.
        /// </summary>
        private void GetStartDateAndEndDateToReDirect()
        {
            if (!string.IsNullOrEmpty(ddlYear.SelectedValue.Trim()))
            {
                WebDateChooser tmpStart = new WebDateChooser();
                WebDateChooser tmpEnd = new WebDateChooser();

                SetFromToDateWithExtraTwoMthsByYear(tmpStart, tmpEnd, int.Parse(ddlYear.SelectedValue));

                hidStartDate.Value = (tmpStart.Value != null) ? tmpStart.Value.ToDateTime().ToString("yyyy-MM-dd") : "";
                hidEndDate.Value = (tmpEnd.Value != null) ? tmpEnd.Value.ToDateTime().ToString("yyyy-MM-dd") : "";
            }
        }

        /// <summary>
        /// Returns done over total as a whole percent. A count at or above the total gives 100, so
        /// a zero total also gives 100 without any division. Math.Round rounds halves to even: 1 of
        /// 8 is 12.5 and gives 12, while 3 of 8 is 37.5 and gives 38.
        /// </summary>
        private int CalculatePercentage(int iCountProceededTasks, int iTotalTasks)
        {
            int iPercentage = 0;
            if (iCountProceededTasks < iTotalTasks)
            {
                string sResult = Math.Round((iCountProceededTasks / (iTotalTasks * 1.0)) * 100, 0).ToString();
                try
                {
                    iPercentage = int.Parse(sResult);
                }
                catch
                {
                    iPercentage = 0;
                }
            }
            else
            {
                iPercentage = 100;
            }
            return iPercentage;
        }

        /// <summary>
        /// Rebuilds the grid. It loads employees for the position and employee filters, adds each
        /// one's latest linkage as extra columns and filters by rig, shift and crew group in
        /// memory. After binding, it sets each row's dates, day counts and progress from the
        /// calendar. The grid is hidden when the employee query fails or nothing remains after
        /// filtering.
        /// </summary>
        protected void BindData()
        {
            string dtEmp = "dtEmployee";
            string dtCrewShfLink = "dtCrewShfLink";
            string dtCrewEmpCld = "dtCrewEmpCld";

            bool bResult = true;
            // Both ends come from the hidden fields filled by GetStartDateAndEndDateToReDirect. If
            // either is empty, nothing is bound and the grid keeps what it showed before.
            if (string.IsNullOrEmpty(hidStartDate.Value.Trim()) || string.IsNullOrEmpty(hidEndDate.Value.Trim()))
            {
                MsgBox.MsgPrompt(this, "Start Date / End Date is missing.");
            }
            else
            {
                DateTime dtStart = DateTime.Parse(hidStartDate.Value);

                DateTime dtEnd = DateTime.Parse(hidEndDate.Value);
                if (bResult)
                {
                    // CompareTo returns -1 only when the end is earlier than the start, so equal
                    // dates are accepted.
                    if (dtEnd.CompareTo(dtStart) == -1)
                    {
                        MsgBox.MsgPrompt(this, "Start date shouldn't be larger than End date.");
                        bResult = false;
                    }
                }

                if (bResult)
                {
                   
                    // Employees are selected by position and employee number; the year and month
                    // come from the session's system date, not from the year list.
                    EmpAdapter.Parameter p = new EmpAdapter.Parameter();
                    p.Query.OccuCode = this.ddlPositionFilter.SelectedValue.Trim();
                    p.Query.EmpNo = elEmpFilter.empNo.Trim();
                    p.Query.Year = DateTime.Parse(ECrewSession.SystemDate).ToString("yyyy");
                    p.Query.Month = DateTime.Parse(ECrewSession.SystemDate).ToString("MM");
                    bool isTableQueryEmpty = false;
                    bResult = adpEmp.Open(ref DbConn, dtEmp, p);
                    if (!bResult)
                    {
                        MsgBox.ErrPrompt(this, adpEmp.ErrMsg);
                        isTableQueryEmpty = true;
                    }
                    else
                    {
                        DataTable dtEmployee = DbConn.dbDataSet.Tables[dtEmp];
                        // Columns filled from each employee's latest linkage; employees without a
                        // linkage keep them empty.
                        dtEmployee.Columns.Add("SHF_LINKAGE_ID");
                        dtEmployee.Columns.Add("CREW_GROUP_DESC");
                        dtEmployee.Columns.Add("CREW_GROUP");
                        dtEmployee.Columns.Add("SHIFT_CODE");
                        dtEmployee.Columns.Add("SHIFT_DESC");
                        dtEmployee.Columns.Add("RIG_CODE");
                        dtEmployee.Columns.Add("RIG_DESC");
                        dtEmployee.Columns.Add("OCCUPATION_DESC");
                        dtEmployee.Columns.Add("START_DATE");
                        dtEmployee.Columns.Add("END_DATE");
                        if (dtEmployee != null && dtEmployee.Rows.Count > 0)
                        {
                            for (int index = 0; index < dtEmployee.Rows.Count; index++)
                            {
                                ListItem li = ddlOccupations.Items.FindByValue(dtEmployee.Rows[index]["OCCUPATION_CODE"].ToString().Trim());
                                if (li != null)
                                {
                                    dtEmployee.Rows[index]["OCCUPATION_DESC"] = li.Text.Trim();
                                }

                                // One linkage query per employee, reading only the first row under
                                // LastestEntry ordering. A failed query shows its error and stops
                                // the filling, so later employees are bound without linkage
                                // values.
                                CrewShiftLinkageAdapter.Parameter pCrewShfLinkage = new CrewShiftLinkageAdapter.Parameter();
                                pCrewShfLinkage.Field = CrewShiftLinkageAdapter.Field.FirstTopField;
                                pCrewShfLinkage.OrderBy = CrewShiftLinkageAdapter.OrderBy.LastestEntry;
                                pCrewShfLinkage.Query.EmpNo = dtEmployee.Rows[index]["EMP_NO"].ToString().Trim();
                                bResult = adpCrewShiftLinkage.Open(ref DbConn, dtCrewShfLink, pCrewShfLinkage);
                                if (bResult && DbConn.dbDataSet.Tables[dtCrewShfLink] != null && DbConn.dbDataSet.Tables[dtCrewShfLink].Rows.Count > 0)
                                {
                                    dtEmployee.Rows[index]["SHF_LINKAGE_ID"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["ID"].ToString().Trim();
                                    dtEmployee.Rows[index]["CREW_GROUP_DESC"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["CREW_GROUP_DESC"].ToString().Trim();
                                    dtEmployee.Rows[index]["CREW_GROUP"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["CREW_GROUP"].ToString().Trim();
                                    dtEmployee.Rows[index]["SHIFT_CODE"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["SHIFT_CODE"].ToString().Trim();
                                    dtEmployee.Rows[index]["SHIFT_DESC"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["SHIFT_DESC"].ToString().Trim();
                                    dtEmployee.Rows[index]["RIG_CODE"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["RIG_CODE"].ToString().Trim();
                                    dtEmployee.Rows[index]["RIG_DESC"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["RIG_DESC"].ToString().Trim();
                                    dtEmployee.Rows[index]["START_DATE"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["START_DATE"].ToString().Trim();
                                    dtEmployee.Rows[index]["END_DATE"] = DbConn.dbDataSet.Tables[dtCrewShfLink].Rows[0]["END_DATE"].ToString().Trim();
                                }
                                else if (!bResult)
                                {
                                    MsgBox.ErrPrompt(this, adpCrewShiftLinkage.ErrMsg);
                                    break;
                                }
                                // Employees with no rig from a linkage fall back to their
                                // DIVISION_CODE, so the rig filter can still match them.
                                if (string.IsNullOrEmpty(dtEmployee.Rows[index]["RIG_CODE"].ToString().Trim()))
                                {
                                    dtEmployee.Rows[index]["RIG_CODE"] = dtEmployee.Rows[index]["DIVISION_CODE"].ToStringTrim();
                                }
                            }
                            // Builds a DataView filter joined with AND. Single quotes are doubled
                            // for the filter syntax, and each comma in a multi-select value
                            // becomes ',' so "A,B" turns into SHIFT_CODE IN ('A','B').
                            string sRowFilterOri = "";
                            if (!string.IsNullOrEmpty(this.ddlRigFilter.SelectedValue))
                            {
                                sRowFilterOri = sRowFilterOri + ((sRowFilterOri.Length > 0) ? " AND " : "");
                                sRowFilterOri = sRowFilterOri + " RIG_CODE = '" + ddlRigFilter.SelectedValue.Trim().Replace("'", "''") + "' ";

                            }
                            if (!string.IsNullOrEmpty(this.mddlShift.Value.Trim()))
                            {
                                sRowFilterOri = sRowFilterOri + ((sRowFilterOri.Length > 0) ? " AND " : "");
                                sRowFilterOri = sRowFilterOri + " SHIFT_CODE IN ('" + mddlShift.Value.Trim().Replace("'", "''").Replace(",", "','") + "') ";
                            }
                            if (!string.IsNullOrEmpty(this.mddlCrewGroup.Value.Trim()))
                            {
                                sRowFilterOri = sRowFilterOri + ((sRowFilterOri.Length > 0) ? " AND " : "");
                                sRowFilterOri = sRowFilterOri + " CREW_GROUP IN ('" + mddlCrewGroup.Value.Trim().Replace("'", "''").Replace(",", "','") + "') ";
                            }
                            DataView dv = new DataView(dtEmployee);
                            if (!string.IsNullOrEmpty(sRowFilterOri))
                            {
                                dv.RowFilter = sRowFilterOri;
                            }

                            int iCount = dv.ToTable().Rows.Count;
                            if (iCount == 0)
                            {
                                isTableQueryEmpty = true;
                            }
                            // The filtered copy is bound, so grid row positions follow the
                            // filtered rows, not dtEmployee.
                            gvShiftLinkage.DataSource = dv.ToTable();
                            gvShiftLinkage.DataBind();

                            // For each bound row: restore the button images, wire the detail popup
                            // and set the date choosers. Each chooser defaults to the page range
                            // and switches to the row's stored linkage dates only when both exist
                            // and lie inside that range.
                            for (int index = 0; index < gvShiftLinkage.Rows.Count; index++)
                            {
                                Label lblCrewNo = (Label)gvShiftLinkage.Rows[index].Cells[_iEmpNoCol].FindControl("lblCrewNo");
                                Label lblCrewName = (Label)gvShiftLinkage.Rows[index].Cells[_iEmpNameCol].FindControl("lblCrewName");
                                HiddenField hidMode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iEmpNoCol].FindControl("hidMode");
                                HiddenField hidShiftCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iShfCodeCol].FindControl("hidOriShiftCode");
                                HiddenField hidRigCode = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iRigCol].FindControl("hidOriRigCode");
                                HiddenField hidCrewGroup = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iCrewCol].FindControl("hidOriCrewGroup");
                                Label lblTotalGeneratedDays = (Label)gvShiftLinkage.Rows[index].Cells[_iIsGenerateTimeSheetCol].FindControl("lblTotalGeneratedDays");
                                Label lblTotalDays = (Label)gvShiftLinkage.Rows[index].Cells[_iIsGenerateTimeSheetCol].FindControl("lblTotalDays");
                                EO.Web.ProgressBar pgbarStatus = (EO.Web.ProgressBar)gvShiftLinkage.Rows[index].Cells[_iPrgBarCol].FindControl("pgbar");
                                ImageButton imgbtnCancel = (ImageButton)gvShiftLinkage.Rows[index].Cells[_iCancelCol].Controls[0];
                                ImageButton imgbtnEdit = (ImageButton)gvShiftLinkage.Rows[index].Cells[_iEditbtnCol].Controls[0];
                                WebDateChooser wdcFromDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iFromDate].FindControl("wdcFromDate");
                                WebDateChooser wdcToDate = (WebDateChooser)gvShiftLinkage.Rows[index].Cells[_iToDate].FindControl("wdcToDate");
                                HiddenField hidFromDate = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iFromDate].FindControl("hidFromDate");
                                HiddenField hidToDate = (HiddenField)gvShiftLinkage.Rows[index].Cells[_iToDate].FindControl("hidToDate");
                                LinkButton lbtnDetailInfo = (LinkButton)gvShiftLinkage.Rows[index].Cells[_iWrkPatternCol].FindControl("lbtnDetailInfo");

                                imgbtnCancel.ImageUrl = this.imgbtnCancel.ImageUrl;
                                imgbtnCancel.AlternateText = this.imgbtnCancel.AlternateText;
                                imgbtnEdit.ImageUrl = this.imgbtnEdit.ImageUrl;
                                imgbtnEdit.AlternateText = this.imgbtnEdit.AlternateText;
                                // The employee name is JavaScript-string-encoded because it goes
                                // inside a quoted script argument.
                                lbtnDetailInfo.OnClientClick = "javascript:return ShowEmpDetailSchedu('../DailySchedule.aspx?mode=popup&emp_no="
                                    + lblCrewNo.Text.Trim() + "','"
                                    + HttpUtility.JavaScriptStringEncode(lblCrewName.Text.Trim()) + "');";
                                wdcFromDate.Value = hidStartDate.Value;
                                wdcToDate.Value = hidEndDate.Value;

                                DateTime dtTempFromDate = DateTime.Now;
                                DateTime dtTempToDate = DateTime.Now;
                                try
                                {
                                    dtTempFromDate = DateTime.Parse(hidFromDate.Value);
                                }
                                catch
                                {

                                }
                                try
                                {
                                    dtTempToDate = DateTime.Parse(hidToDate.Value);
                                }
                                catch
                                {

                                }

                                // Example: a stored linkage that ends after the page's end date is
                                // ignored, and the row shows the page range instead.
                                if (!string.IsNullOrEmpty(hidFromDate.Value.ToString().Trim()) &&
                                    !string.IsNullOrEmpty(hidToDate.Value.ToString().Trim()) &&
                                    dtStart<=dtTempFromDate && dtEnd>=dtTempToDate)
                                {
                                    wdcFromDate.Value = hidFromDate.Value;
                                    wdcToDate.Value = hidToDate.Value;
                                }
                                // Passes the initial from and to dates as six numbers (year, month
                                // and day of each) to the client-side ValidateStartDateAndEndDate,
                                // which is wired to both choosers.
                                string sValueChanged = wdcFromDate.Value.ToDateTime().Year + " , "
                                                     + wdcFromDate.Value.ToDateTime().Month + " , "
                                                     + wdcFromDate.Value.ToDateTime().Day + " , "
                                                     + wdcToDate.Value.ToDateTime().Year + " , "
                                                     + wdcToDate.Value.ToDateTime().Month + " , "
                                                     + wdcToDate.Value.ToDateTime().Day;

                                wdcFromDate.ClientSideEvents.ValueChanged = "ValidateStartDateAndEndDate('" + wdcFromDate.ClientID + "','" + wdcToDate.ClientID + "' , " + sValueChanged + ");";
                                wdcToDate.ClientSideEvents.ValueChanged = "ValidateStartDateAndEndDate('" + wdcFromDate.ClientID + "','" + wdcToDate.ClientID + "' , " + sValueChanged + ");";
                                

                                // Inclusive day count, as in the progress task; a 365-day range
                                // shows 365.
                                DateTime dtSysFromDate = wdcToDate.Value.ToDateTime().AddDays(1);
                                TimeSpan TDiff = dtSysFromDate.Subtract(wdcFromDate.Value.ToDateTime());
                                lblTotalDays.Text = TDiff.Days.ToString();
                                lblTotalGeneratedDays.Text = "0";
                                imgbtnCancel.Visible = false;
                                // Counts the employee's calendar rows for the row's dates and
                                // original codes; the bar shows generated days over total days, so
                                // 73 of 365 gives 20.
                                CrewEmpCalendarAdapter.Parameter pcrewEmpCld = new CrewEmpCalendarAdapter.Parameter();
                                pcrewEmpCld.Field = CrewEmpCalendarAdapter.Field.CountRow;
                                pcrewEmpCld.OrderBy = CrewEmpCalendarAdapter.OrderBy.CountRow;
                                pcrewEmpCld.Query.FromDate = (wdcFromDate.Value != null) ? wdcFromDate.Value.ToDateTime().ToString("yyyy-MM-dd") : dtStart.ToString("yyyy-MM-dd");
                                pcrewEmpCld.Query.ToDate = (wdcToDate.Value != null) ? wdcToDate.Value.ToDateTime().ToString("yyyy-MM-dd") : dtEnd.ToString("yyyy-MM-dd");
                                pcrewEmpCld.Query.EmpNo = lblCrewNo.Text.Trim();
                                pcrewEmpCld.Query.RigCode = hidRigCode.Value.Trim();
                                pcrewEmpCld.Query.ShiftCode = hidShiftCode.Value.Trim();
                                pcrewEmpCld.Query.CrewGroup = hidCrewGroup.Value.Trim();

                                bResult = adpCrewEmpCld.Open(ref DbConn, dtCrewEmpCld, pcrewEmpCld);
                                if (bResult && DbConn.dbDataSet.Tables[dtCrewEmpCld] != null && DbConn.dbDataSet.Tables[dtCrewEmpCld].Rows.Count > 0)
                                {
                                    // TOTAL is read from the first row. When the query fails the
                                    // label is blanked instead, and when it returns no rows the
                                    // label stays "0".
                                    lblTotalGeneratedDays.Text = DbConn.dbDataSet.Tables[dtCrewEmpCld].Rows[0]["TOTAL"].ToString().Trim();
                                    int iCountGeneratedDays = int.Parse(lblTotalGeneratedDays.Text);
                                    int iTotalDays = int.Parse(lblTotalDays.Text);
                                    pgbarStatus.Value = CalculatePercentage(iCountGeneratedDays, iTotalDays);
                                }
                                else if (!bResult)
                                    lblTotalGeneratedDays.Text = "";
                            }
                        }
                        else
                        {
                            isTableQueryEmpty = true;
                        }
                        if (isTableQueryEmpty)
                        {
                            gvShiftLinkage.Visible = false;
                        }
                        else
                        {
                            gvShiftLinkage.Visible = true;
                        }
                    }
                }

                // The copy buttons are only wired when the grid has rows. They call client
                // functions with the grid's client ID and the header chooser's client ID.
                if (gvShiftLinkage.Rows.Count > 0)
                {
                    Button btnFromDateCopy = (Button)gvShiftLinkage.HeaderRow.FindControl("btnFromDateCopy");
                    Button btnToDateCopy = (Button)gvShiftLinkage.HeaderRow.FindControl("btnToDateCopy");
                    WebDateChooser wdcMainFromDate = (WebDateChooser)gvShiftLinkage.HeaderRow.FindControl("wdcMainFromDate");
                    WebDateChooser wdcMainToDate = (WebDateChooser)gvShiftLinkage.HeaderRow.FindControl("wdcMainToDate");
                    btnFromDateCopy.Attributes.Add("onclick", "javascript:return CopyMainFromDateToAll('" + gvShiftLinkage.ClientID + "', '" + wdcMainFromDate.ClientID + "'); return false;");
                    btnToDateCopy.Attributes.Add("onclick", "javascript:return CopyMainToDateToAll('" + gvShiftLinkage.ClientID + "', '" + wdcMainToDate.ClientID + "'); return false;");
                }
            }
        }

        /// <summary>
        /// Emits the suggestion arrays and autocompletes for the header's rig, shift and crew group
        /// boxes. It also records the client IDs of those boxes and their hidden code fields in
        /// page-level hidden fields for client script. It runs on every request because the
        /// registered script is not kept between requests.
        /// </summary>
        protected void RegisterHeaderJS()
        {
            if (gvShiftLinkage.HeaderRow != null)
            {
                StringBuilder sbScript = new StringBuilder();
                string sStart = "<script type='text/javascript'> $(document).ready(function () {";
                string sEnd = "}); </script>";
                TextBox txtMainRigDesc = (TextBox)gvShiftLinkage.HeaderRow.FindControl("txtMainRigDesc");
                TextBox txtMainShiftDesc = (TextBox)gvShiftLinkage.HeaderRow.FindControl("txtMainShiftDesc");
                TextBox txtMainCrewGroupDesc = (TextBox)gvShiftLinkage.HeaderRow.FindControl("txtMainCrewGroupDesc");
                HiddenField hidMainRigCode = (HiddenField)gvShiftLinkage.HeaderRow.FindControl("hidMainRigCode");
                HiddenField hidMainShiftCode = (HiddenField)gvShiftLinkage.HeaderRow.FindControl("hidMainShiftCode");
                HiddenField hidMainCrewGroupCode = (HiddenField)gvShiftLinkage.HeaderRow.FindControl("hidMainCrewGroupCode");

                // The header controls' client IDs are generated from the grid's naming container,
                // so they are published through hidden fields.
                hidMainRigDescCtrName.Value = txtMainRigDesc.ClientID;
                hidMainShiftDescCtrName.Value = txtMainShiftDesc.ClientID;
                hidMainCrewGroupDescCtrName.Value = txtMainCrewGroupDesc.ClientID;
                hidMainRigCodeCtrName.Value = hidMainRigCode.ClientID;
                hidMainShiftCodeCtrName.Value = hidMainShiftCode.ClientID;
                hidMainCrewGroupCodeCtrName.Value = hidMainCrewGroupCode.ClientID;

                sbScript.Append(sOccupationList);
                sbScript.Append(sCrewList);
                sbScript.Append(sRigList);
                sbScript.Append(sShiftList);
                // lastly add the script to see the results, notice simulate a user pressing arrow

                sbScript.Append("$('input#" + txtMainRigDesc.ClientID + "').autocomplete({ source: " + sArrNameForRig + " "
                                + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainRigCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); }  }).focus(function () { $(this).keydown(); }); \n "
                                );
                sbScript.Append("$('input#" + txtMainShiftDesc.ClientID + "').autocomplete({ source: " + sArrNameForShift + " "
                                + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainShiftCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); }  }).focus(function () { $(this).keydown(); }); \n "
                                );
                sbScript.Append("$('input#" + txtMainCrewGroupDesc.ClientID + "').autocomplete({ source: " + sArrNameForCrew + " "
                                + " , minLength: 0, select: function (event, ui) {   event.preventDefault();    $('input#" + hidMainCrewGroupCode.ClientID + "').val(ui.item.value);   $(this).val(ui.item.label); }  }).focus(function () { $(this).keydown(); }); \n "
                                );

                string csName = sStart + sbScript.ToString() + sEnd;
                ClientScript.RegisterClientScriptBlock(GetType(), "Script", csName);
            }
        }
        #endregion
    }
}
