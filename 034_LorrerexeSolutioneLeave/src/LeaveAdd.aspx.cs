/*
 * Builds the leave entry form, used both to apply for new leave and to edit an existing leave when
 * the query string carries an id. It injects the calendar and date-mask scripts, then switches
 * between the employee search control and the employee dropdown. On the first request only, it
 * fills the form from session settings and the database: the employee list is chosen by access
 * role, and the shift, time, hour, travel and remark-option fields are set up. For edits, it reads
 * the stored EMPLEAVE row and re-selects each value. Everything runs over the shared DbConn opened
 * by OpenDB, and the error paths that show a message call CloseDB before returning.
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
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// The order of steps matters: the employee control visibility set first decides every
        /// later branch, the employee selection happens before FillDDLLeaveCode, and
        /// ddlLeaveCode.SelectedValue then drives the time and remark-option checks further down.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The client script block is only registered when the AjaxRefresh setting is "2"; with
            // any other value the page emits none of these scripts.
            if (ELeaveSession.AjaxRefresh == "2")
            {
                // Each script line ends in CRLF so the emitted block stays readable in the page
                // source; the content is plain text passed through unchanged.
                string Scripts = "\r\n";

                // JQuery library
                Scripts += "<script language=javascript type=text/javascript src='../js/jquery.min.js'></script>\r\n";
                // Date mask plugin
                Scripts += "<script language=javascript type=text/javascript src='../js/jquery.maskedinput.js'></script>\r\n";
                // The calendar script comes after jQuery and the mask plugin. The mask plugin
                // needs jQuery already loaded, so the first two tags must keep their order.
                Scripts += "<script language=javascript type=text/javascript src='../js/PopCalendar.js'></script>\r\n";
                Scripts += "<script language=JavaScript type=text/javascript>\r\n";
                // The calendar instance must be created and all its options set before
                // initCalendar is called, because the options are assigned on the object first.
                Scripts += "PopCalendar = getCalendarInstance();\r\n";
                Scripts += "PopCalendar.showTime = 0;\r\n";
                Scripts += "PopCalendar.fade = .2;\r\n";
                Scripts += "PopCalendar.move = 1;\r\n";
                Scripts += "PopCalendar.saveMovePos = 1;\r\n";
                Scripts += "PopCalendar.centuryLimit = 40;\r\n";
                Scripts += "PopCalendar.language = 1;\r\n";
                Scripts += "PopCalendar.initCalendar();\r\n";
                // CalendarSet takes an isRange argument but never uses it. It always opens the
                // calendar with the dd/mm/yyyy format, matching the masks applied below.
                Scripts += "function CalendarSet(elm, isRange)\r\n";
                Scripts += "{\r\n";
                Scripts += "PopCalendar.show(elm, 'dd/mm/yyyy', null, null, null, '11')\r\n";
                Scripts += "}\r\n";

                Scripts += "\r\n";
                // The masks are applied inside a document-ready handler so both date inputs exist
                // when the plugin attaches to them.
                Scripts += "jQuery(document).ready(function() {";

                Scripts += "jQuery(function($) {";
                // Apply mask on the required fields
                Scripts += "jQuery('#txtStartDate').mask('99/99/9999');";
                Scripts += "jQuery('#txtEndDate').mask('99/99/9999');";
                Scripts += "});";

                Scripts += "});";
                Scripts += "</script>\r\n";
                // The block is registered under the key "PopupCalendarScript"; a second
                // registration with the same type and key is ignored, so the script is written
                // once per page.
                this.ClientScript.RegisterClientScriptBlock(GetType(), "PopupCalendarScript", Scripts);
            }

            // The connection is opened on every request, postbacks included, and is closed at the
            // end of the method or on the error returns.
            OpenDB();

            // The EmpSearch setting picks the employee picker. "1" uses EmployeeList1 with its
            // search button, and any other value uses ddlEmployee. Later code branches on
            // EmployeeList1.Visible, so this has to run before the first-request block.
            if (ELeaveSession.EmpSearch == "1")
            {
                ddlEmployee.Visible = false;
                EmployeeList1.Visible = true;
                ibtnEmpSearch.Visible = true;

                // In search mode the employee control is switched to read-only, so the employee
                // can only change through the search button.
                EmployeeList1.ReadOnly();
            }

            else
            {
                ddlEmployee.Visible = true;
                EmployeeList1.Visible = false;
                ibtnEmpSearch.Visible = false;
            }

            // The apply-leave message row is shown on every request whenever the setting is
            // non-empty. The panel is cleared first, so only this one red label appears in it.
            if (ELeaveSession.ApplyLvMsg != "")
            {
                trLvMsg.Visible = true;

                Label lbl = new Label();
                lbl.ForeColor = System.Drawing.Color.Red;
                lbl.Text = ELeaveSession.ApplyLvMsg;

                pnlLvMsg.Controls.Clear();
                pnlLvMsg.Controls.Add(lbl);
            }


            // Everything inside runs on the first request only. On postbacks the controls keep
            // their values and items from view state, so none of this is rebuilt.
            if (!IsPostBack)
            {
                // Label
                if (ELeaveSession.LBLAuthText != "") lblAuthoriser.Text = ELeaveSession.LBLAuthText;
                // Each label caption is replaced only when its session text is non-empty;
                // otherwise the caption from the markup stays.
                if (ELeaveSession.CDOfficerText != "") lblCoverDutyOfficer.Text = ELeaveSession.CDOfficerText;
                if (ELeaveSession.LBL1stSupText != "") lbl1stSup.Text = ELeaveSession.LBL1stSupText;
                if (ELeaveSession.LBL2ndSupText != "") lbl2ndSup.Text = ELeaveSession.LBL2ndSupText;
                if (ELeaveSession.LBL3rdSupText != "") lbl3rdSup.Text = ELeaveSession.LBL3rdSupText;
                if (ELeaveSession.LBL4thSupText != "") lbl4thSup.Text = ELeaveSession.LBL4thSupText;
                if (ELeaveSession.LBL5thSupText != "") lbl5thSup.Text = ELeaveSession.LBL5thSupText;
                if (ELeaveSession.LBLRefNoText != "")
                {
                    // The same caption goes to both the reference label and the type label,
                    // because HidReference "2" swaps the reference row for the type row further
                    // down.
                    lblReference.Text = ELeaveSession.LBLRefNoText;
                    lblType.Text = ELeaveSession.LBLRefNoText;
                }
                if (ELeaveSession.LblReasonText != "") lblRemarks.Text = ELeaveSession.LblReasonText;
                if (ELeaveSession.LblDeptText != "") lblDept.Text = ELeaveSession.LblDeptText;

                // ShowEmpInfo "1" shows the employee info and working-day rows, "2" shows only the
                // info image, and any other value shows neither.
                if (ELeaveSession.ShowEmpInfo == "1")
                {
                    trEmpInfo.Visible = true;
                    trInfoWorkingDay.Visible = true;
                }

                else if (ELeaveSession.ShowEmpInfo == "2")
                    imgInfo.Visible = true;

                // The block-leave status row also turns on the employee info row, so that row can
                // be visible even when ShowEmpInfo is not "1".
                if (ELeaveSession.BlockLvStatus == "1")
                {
                    trEmpInfo.Visible = true;
                    trBlockLeaveStatus.Visible = true;
                }

                // Both dates default to now. The text boxes are then given the chooser's formatted
                // Text, so the masked inputs start in the same format the chooser displays.
                wdcStartDate.Value = DateTime.Now;
                wdcEndDate.Value = DateTime.Now;

                txtStartDate.Value = wdcStartDate.Text;
                txtEndDate.Value = wdcEndDate.Text;

                // These hidden values start at "1" (value-changed flag and current page), and the
                // attachment link and country start blank; an edit overwrites the attachment link
                // and country below.
                lblValueChange.Text = "1";
                valAttachment1.Text = "";

                valPage.Text = "1";
                lblCountry.Text = "";
                // Page 2 (travel)
                if (Request["page"] != null)
                {
                    // The "page" query value is stored as given, but only "2" changes the layout.
                    // It hides the leave panels and shows Table2, the travel page, offset 72 from
                    // the top.
                    valPage.Text = Request["page"];

                    if (valPage.Text == "2")
                    {
                        // Page 1
                        pnlLeaveInfo.Visible = false;
                        Table1.Visible = false;
                        Table3.Visible = false;
                        // Page 2
                        Table2.Visible = true;
                        Table2.Style.Add("top", "72");
                    }
                }

                // The connection is opened again here inside the first-request block, and adpLeave
                // is linked to it before any adapter queries run.
                OpenDB();
                adpLeave.FixLinkage(ref DbConn);

                // Employee
                if (EmployeeList1.Visible)
                {
                    // Fixed
                    EmployeeList1.NeedDefaultAssignEmp = false;

                    // A non-empty emp_no query value loads that employee into the search control.
                    // Otherwise BindEmpInfo fills its default employee; NeedDefaultAssignEmp is
                    // switched off just before.
                    if (!string.IsNullOrEmpty(Request["emp_no"]))
                        EmployeeList1.SetEmpInfo(ref DbConn, Request["emp_no"]);

                    else
                    {
                        EmployeeList1.BindEmpInfo(ref DbConn);
                    }
                }

                else
                {
                    // In dropdown mode the list is filled only for the five access roles checked
                    // below. Any other ELeaveAccess value leaves ddlEmployee empty and skips the
                    // query.
                    DataTable dtEmployee = new DataTable();

                    if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp" ||
                        Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup" ||
                        Lorrerex.WebUtil.LoginSession.ELeaveAccess == "entry" ||
                        Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sa" ||
                        Lorrerex.WebUtil.LoginSession.ELeaveAccess == "admin")
                    {
                        // The starting query lists only the logged-in employee. It is what "emp",
                        // "sup" and "admin" users get when no on-behalf option applies, and also
                        // what "sa" users get when IsSA is not "1".
                        strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where EMP_NO = '" +
                                 Lorrerex.WebUtil.LoginSession.EmpNo + "' order by " + ELeaveSession.LvSortEmpNo;

                        if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp" ||
                            Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup" ||
                            (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "admin"))
                        {
                            // Listing all employees needs both an admin-type identity and
                            // AdmAppBehalf "1". That identity can be the ADMIN or ADMINISTRATOR
                            // login, a profile admin flag, or the "admin" role, so a "sup" user
                            // with IsProfileAdmin "1" also qualifies.
                            if ((Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() == "ADMIN" ||
                                 Lorrerex.WebUtil.LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" ||
                                 Lorrerex.WebUtil.LoginSession.IsProfileAdmin == "1" ||
                                 Lorrerex.WebUtil.LoginSession.ELeaveAccess == "admin")
                                && ELeaveSession.AdmAppBehalf == "1")
                            {
                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " +
                                         adpLeave.GetTerminationQuery("default");

                                // Optional filters are ANDed after the termination condition:
                                // first the defined query, then the user access query, each turned
                                // into a subquery by QueryAdapter.
                                if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                                    strSQL += (" AND " + (new Lorrerex.eSolution.Adapter.QueryAdapter()).GetSubQuery(ref DbConn, ELeaveSession.DefineQuery));

                                if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                                    strSQL += (" AND " + (new Lorrerex.eSolution.Adapter.QueryAdapter()).GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery));

                                // AccessCompany is a comma list turned into an IN list by quoting
                                // around each comma, e.g. "C1,C2" becomes COMPANY_CODE in
                                // ('C1','C2').
                                if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany)) // Validate company access
                                    strSQL += (" AND COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')");

                                strSQL += ("order by " + ELeaveSession.LvSortEmpNo);
                            }

                            else if (ELeaveSession.SupAppBehalf == "1")
                            {
                                // For supervisors applying on behalf, the list is the user's own
                                // record plus anyone who has the user in any of the five
                                // supervisor columns. The parenthesis opened here is closed by the
                                // order-by line below.
                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and ";
                                strSQL += "(EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE2 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' ";
                                strSQL += " or SUPERVISOR_CODE3 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE4 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "' or SUPERVISOR_CODE5 = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";

                                // With group supervision on and a non-empty EmpSupGrp, anyone
                                // whose supervisor is in that comma list is added too, using the
                                // same quoting as the company list.
                                if (ELeaveSession.LvGrpSup == "1")
                                {
                                    if (Lorrerex.WebUtil.LoginSession.EmpSupGrp != "")
                                    {
                                        strSQL += " OR SUPERVISOR_CODE IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        strSQL += " OR SUPERVISOR_CODE2 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        strSQL += " OR SUPERVISOR_CODE3 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        strSQL += " OR SUPERVISOR_CODE4 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        strSQL += " OR SUPERVISOR_CODE5 IN ( '" + Lorrerex.WebUtil.LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    }
                                }

                                if (ELeaveSession.LvGrpAppQuery != "")
                                {
                                    // LvGrpAppQuery is appended as is inside the open parenthesis,
                                    // so it has to begin with its own OR or AND connector to join
                                    // the conditions above.
                                    strSQL += ELeaveSession.LvGrpAppQuery;
                                }

                                strSQL += (") order by " + ELeaveSession.LvSortEmpNo);
                            }
                        }

                        else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "entry")
                        {
                            // For the "entry" role the first matching rule wins: AllIsEntry "1"
                            // limits to the user's department, then LvGrpAppQuery2, then
                            // IsEntryQuery, and last the APPLYSTP list from IsEntry.
                            if (ELeaveSession.AllIsEntry == "1")
                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and DEPARTMENT_CODE = '" +
                                        Lorrerex.WebUtil.LoginSession.EmpDepartment + "' order by " + ELeaveSession.LvSortEmpNo;

                            else if (ELeaveSession.LvGrpAppQuery2 != "")
                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " " +
                                        ELeaveSession.LvGrpAppQuery2 + " order by " + ELeaveSession.LvSortEmpNo;

                            else if (Lorrerex.WebUtil.LoginSession.IsEntryQuery != "")
                            {
                                string sqlConditions = "";

                                // GetSqlQuery turns the IsEntryQuery setting into a condition
                                // string. If it fails, its error is shown and the page stops
                                // loading with the connection closed.
                                if (!adpQuery.GetSqlQuery(ref DbConn, Lorrerex.WebUtil.LoginSession.IsEntryQuery,
                                    out sqlConditions))
                                {
                                    Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, adpQuery.ErrMsg);
                                    CloseDB();
                                    return;
                                }

                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and " +
                                    sqlConditions + " order by " + ELeaveSession.LvSortEmpNo;
                            }

                            else
                                strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and APPLYSTP in ('" +
                                        Lorrerex.WebUtil.LoginSession.IsEntry.Replace(",", "','") + "') order by " + ELeaveSession.LvSortEmpNo;
                        }

                        else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sa" && Lorrerex.WebUtil.LoginSession.IsSA == "1")
                        {
                            // System administrators get every employee that passes the termination
                            // condition, with no further filter.
                            strSQL = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where " + adpLeave.GetTerminationQuery("default");
                            strSQL += "order by " + ELeaveSession.LvSortEmpNo;
                        }

                        // OpenTable loads the result into DbConn.dbDataSet under the given name,
                        // and the table is read from there; the result flag is checked only
                        // afterwards.
                        blnResult = DbConn.OpenTable(strSQL, "dtEmployee");
                        dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];

                        if (!blnResult)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Each row adds one dropdown entry from its trimmed number, alias and
                        // name. The first failure shows an error and stops the page loading.
                        foreach (DataRow drEmployee in dtEmployee.Rows)
                        {
                            if (!adpLeave.FillDDLEmployee(drEmployee["EMP_NO"].ToString().Trim(), drEmployee["EMP_ALIAS"].ToString().Trim(),
                                    drEmployee["EMP_NAME"].ToString().Trim(), ref ddlEmployee))
                            {
                                Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, "Error : LeaveAdapter >> FillDDLEmployee");
                                CloseDB();
                                return;
                            }
                        }

                        // The default selection is the logged-in employee, replaced by a non-empty
                        // emp_no query value. It is applied only if that number is in the list, so
                        // an unknown number leaves the first item selected.
                        string strDefaultEmpNo = Lorrerex.WebUtil.LoginSession.EmpNo;

                        if (!string.IsNullOrEmpty(Request["emp_no"]))
                            strDefaultEmpNo = Request["emp_no"];

                        if (ddlEmployee.Items.FindByValue(strDefaultEmpNo) != null)
                            ddlEmployee.SelectedValue = strDefaultEmpNo;
                    }
                }

                // The leave codes are filled only after the employee list is built and selected;
                // the time and remark-option checks below compare against
                // ddlLeaveCode.SelectedValue.
                FillDDLLeaveCode(Selected_Emp);

                // The cover duty officer row stays visible only when CDOfficer is "1".
                if (ELeaveSession.CDOfficer == "1")
                {
                }

                // If not neither one, hide the Cover Duty Officer row
                else trCDOfficer.Visible = false;



                // Unless SelfDefSup is "1", all five self-defined supervisor rows are hidden.
                if (ELeaveSession.SelfDefSup == "1")
                {
                }
                else
                {
                    trSup1.Visible = false;
                    trSup2.Visible = false;
                    trSup3.Visible = false;
                    trSup4.Visible = false;
                    trSup5.Visible = false;
                }


                // Select SHIFT - Bind : dropdownlist
                if (ELeaveSession.SelectShift == "1" || ELeaveSession.SelectShift == "ampm")
                {
                    strSQL = "select SHIFT,SHIFT_DESCR from LV_PAYGRP_SHIFT order by SHIFT";
                    blnResult = DbConn.OpenTable(strSQL, "dtLvPayGrpShift");
                    DataTable dtLvPayGrpShift = DbConn.dbDataSet.Tables["dtLvPayGrpShift"];

                    if (!blnResult)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // A blank first item lets the shift stay unselected when no stored shift
                    // matches.
                    ddlShift.Items.Add("");

                    foreach (DataRow dr in dtLvPayGrpShift.Rows)
                    {
                        ListItem lsi = new ListItem();
                        lsi.Value = dr["SHIFT"].ToString().Trim();
                        lsi.Text = dr["SHIFT_DESCR"].ToString().Trim();
                        ddlShift.Items.Add(lsi);
                    }

                    if (ELeaveSession.SelectShift == "1") trShift.Visible = true;
                }

                // Time lists are filled when SelectTime is "1" or "2", or when it is a comma list
                // containing the currently selected leave code.
                if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ',') || ELeaveSession.SelectTime == "2")
                {
                    /* --- Start --- Time In --- Time Out --- */
                    strSQL = "select TIMEIN,HOUR from LV_PAYGRP_SHIFT where (PAY_GROUP is null or PAY_GROUP = '') and TIMEIN is not null order by TIMEIN";
                    // The table name "dtLvPayGrpShift" is reused, so the shift rows read above are
                    // replaced by this time query's rows in the dataset.
                    blnResult = DbConn.OpenTable(strSQL, "dtLvPayGrpShift");
                    DataTable dtLvPayGrpShift1 = DbConn.dbDataSet.Tables["dtLvPayGrpShift"];
                    if (!blnResult)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    foreach (DataRow dr in dtLvPayGrpShift1.Rows)
                    {
                        // Two separate ListItem objects are made from each row so the in and out
                        // lists do not share an item, and a selection in one list does not mark
                        // the other.
                        ListItem lsi = new ListItem();
                        lsi.Value = dr["TIMEIN"].ToString().Trim();
                        lsi.Text = dr["TIMEIN"].ToString().Trim();

                        ListItem lsi1 = new ListItem();
                        lsi1.Value = dr["TIMEIN"].ToString().Trim();
                        lsi1.Text = dr["TIMEIN"].ToString().Trim();

                        // SelectTime "1" or a matching leave code fills the time-in and time-out
                        // lists, while "2" fills the start and end time lists instead.
                        if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        {
                            ddlTimeIn.Items.Add(lsi);
                            ddlTimeOut.Items.Add(lsi1);
                        }

                        else if (ELeaveSession.SelectTime == "2")
                        {
                            ddlStartTime.Items.Add(lsi);
                            ddlEndTime.Items.Add(lsi1);
                        }

                        // The label is overwritten on every row, so it ends up with the HOUR of
                        // the last row, the one with the latest TIMEIN.
                        lblHourPerDay.Text = (dr["HOUR"].ToString().Trim());
                    }
                    /* --- End --- Time In --- Time Out --- */

                    if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        ddlTimeOut.SelectedIndex = ddlTimeOut.Items.Count - 1;

                    else if (ELeaveSession.SelectTime == "2")
                        ddlEndTime.SelectedIndex = ddlEndTime.Items.Count - 1;
                }

                /* --- Start --- Hour --- */
                ddlHour.Items.Clear();
                // The hour choices run from DDLHrMax down to DDLHrMin in DDLHrInc steps. For
                // example, min 0.5, max 4 and increment 0.5 give 4, 3.5, 3 … 0.5, eight items with
                // the largest first.
                double hrMin = System.Convert.ToDouble(ELeaveSession.DDLHrMin);
                double hrMax = System.Convert.ToDouble(ELeaveSession.DDLHrMax);
                double hrInc = System.Convert.ToDouble(ELeaveSession.DDLHrInc);

                while (hrMax >= hrMin)
                {
                    ddlHour.Items.Add(hrMax.ToString());
                    hrMax -= hrInc;
                }
                /* --- End --- hours --- */


                string sRemOptInput = "";

                // Editing leave
                if ((Request.QueryString["id"] != null) && (Request.QueryString["id"] != ""))
                {
                    // A non-empty id puts the form in edit mode. The id is kept in lblID so later
                    // postbacks know which leave is edited, and lblUnchanged starts at "1".
                    lblID.Text = Request.QueryString["id"].ToString();
                    lblUnchanged.Text = "1";

                    long leaveId;
                    // TryParse leaves leaveId at 0 for a non-numeric id, so the queries below then
                    // look up AUTOINC 0 and the travel ID 0.
                    long.TryParse(lblID.Text, out leaveId);

                    // [AdvanceEdit] 0 - Cannot edit, 1 - Edit except employee, 2 - Edit everything
                    if (ELeaveSession.AdvanceEdit == "1" || ELeaveSession.AdvanceEdit == "2")
                    {
                    }
                    else ddlLeaveCode.Enabled = false;

                    // Advance editing
                    if (EmployeeList1.Visible)
                    {
                        ibtnEmpSearch.Visible = false;
                        EmployeeList1.Disabled();
                    }
                    else
                        ddlEmployee.Enabled = false;

                    // The child, copy-to-group, cover duty officer and supervisor fields are fixed
                    // once a leave exists, so they are disabled or hidden while editing.
                    ddlChild.Enabled = false;
                    lblCcEmpGrp.Visible = false;
                    chkCcEmpGrp.Visible = false;
                    lnkSetupEmpGrp.Visible = false;
                    ddlCDOfficer.Enabled = false;
                    ddlSup1.Enabled = false;
                    ddlSup2.Enabled = false;
                    ddlSup3.Enabled = false;
                    ddlSup4.Enabled = false;
                    ddlSup5.Enabled = false;

                    strSQL = "select EMPCODE,START_DATE,END_DATE,REMARKS,REFERENCE,AMPM,MATE,DAY,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,TEMP1,TEMP2,TEMP3,TEMP4,HOUR,SHIFT,ATTACHMENT1,OVERSEAS,HOSPITAL,COUNTRY,CTY_REMARKS,PATIENTS,FAMILYACCOMPANIED,AUTHORISER,TIMEIN,TIMEOUT from EMPLEAVE where AUTOINC = " + leaveId;
                    blnResult = DbConn.OpenTable(strSQL, "dtEmpLeave");
                    DataTable dtEmpLeave = DbConn.dbDataSet.Tables["dtEmpLeave"];

                    if (!blnResult)
                    {
                        Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // If no row matches, the form keeps its defaults but still goes on to the
                    // leave codes, travel data and remark options below.
                    if (dtEmpLeave.Rows.Count > 0)
                    {
                        DataRow drEmpLeave = dtEmpLeave.Rows[0];
                        string strEmpno = drEmpLeave["EMPCODE"].ToString().Trim();

                        wdcStartDate.Value = drEmpLeave["START_DATE"];
                        wdcEndDate.Value = drEmpLeave["END_DATE"];
                        // The text boxes get the stored values' own string form, not the chooser's
                        // formatted Text as on a new entry.
                        txtStartDate.Value = drEmpLeave["START_DATE"].ToString().Trim();
                        txtEndDate.Value = drEmpLeave["END_DATE"].ToString().Trim();

                        txtRemarks.Value = drEmpLeave["REMARKS"].ToString().Trim();

                        // With HidReference "2" the REFERENCE column holds a type choice, selected
                        // in ddlType only if present. Otherwise it goes into the reference text
                        // box.
                        if (ELeaveSession.HidReference == "2")
                        {
                            if (ddlType.Items.FindByValue(drEmpLeave["REFERENCE"].ToString().Trim()) != null)
                                ddlType.SelectedValue = drEmpLeave["REFERENCE"].ToString().Trim();
                        }
                        else
                            txtReference.Value = drEmpLeave["REFERENCE"].ToString().Trim();

                        ddlAMPM.SelectedValue = drEmpLeave["AMPM"].ToString().Trim();

                        valChild.Text = drEmpLeave["MATE"].ToString().Trim();
                        valNoOfDay.Text = drEmpLeave["DAY"].ToString().Trim();
                        // The SUPERVISOR_CODE column is read into sCDOfficer, and the TEMP columns
                        // into page fields; none of them is applied to a control here.
                        sCDOfficer = drEmpLeave["SUPERVISOR_CODE"].ToString().Trim();
                        sTemp1 = drEmpLeave["TEMP1"].ToString().Trim();
                        sTemp2 = drEmpLeave["TEMP2"].ToString().Trim();
                        sTemp3 = drEmpLeave["TEMP3"].ToString().Trim();
                        sTemp4 = drEmpLeave["TEMP4"].ToString().Trim();

                        string strHour = drEmpLeave["HOUR"].ToString().Trim();
                        string strShift = drEmpLeave["SHIFT"].ToString().Trim();
                        string fileName = drEmpLeave["ATTACHMENT1"].ToString().Trim();
                        string strTimeIn = drEmpLeave["TIMEIN"].ToString().Trim();
                        string strTimeOut = drEmpLeave["TIMEOUT"].ToString().Trim();

                        //[Added 29/09/07] Overseas Travel Form
                        for (int i = 0; i < rblSecondPage1.Items.Count; i++)
                            if (rblSecondPage1.Items[i].Value == drEmpLeave["OVERSEAS"].ToString().Trim())
                                rblSecondPage1.SelectedIndex = i;

                        for (int i = 0; i < rblSecondPage2.Items.Count; i++)
                            if (rblSecondPage2.Items[i].Value == drEmpLeave["HOSPITAL"].ToString().Trim())
                                rblSecondPage2.SelectedIndex = i;

                        lblCountry.Text = drEmpLeave["COUNTRY"].ToString().Trim();
                        txtSecondPage1.Text = drEmpLeave["CTY_REMARKS"].ToString().Trim();
                        txtSecondPage2.Text = drEmpLeave["PATIENTS"].ToString().Trim();
                        txtFamily.Text = drEmpLeave["FAMILYACCOMPANIED"].ToString().Trim();

                        sAuthoriser = drEmpLeave["AUTHORISER"].ToString().Trim();

                        // A stored attachment name turns the link on. Names containing ".ZIP" (any
                        // case) open in a new window through GenerateDownloadUrl, and other files
                        // link straight into the eLeave/Upload folder under the solution path.
                        if (fileName != "")
                        {
                            valAttachment1.Text = "View Attachment";
                            if (fileName.ToUpper().Contains(".ZIP"))
                            {
                                valAttachment1.Target = "_blank";
                                valAttachment1.NavigateUrl = "/" + PathUtil.GetSolutionName() + "/" + GenerateDownloadUrl(fileName);
                            }
                            else
                            {
                                valAttachment1.NavigateUrl = "/" + PathUtil.GetSolutionName() + "/eLeave/Upload/" + fileName;
                            }
                        }

                        // These section will select the employee for editing leave
                        bool b_SelectRequired = false;		// True will run selectedValue

                        // In search mode SetEmpInfo always counts as a selection. In dropdown mode
                        // the leave's employee is selected only if it is already in the list.
                        if (EmployeeList1.Visible)
                        {
                            EmployeeList1.SetEmpInfo(ref DbConn, strEmpno);
                            b_SelectRequired = true;
                        }

                        else
                        {
                            if (ddlEmployee.Items.FindByValue(drEmpLeave["EMPCODE"].ToString().Trim()) != null)
                            {
                                b_SelectRequired = true;
                                ddlEmployee.SelectedValue = drEmpLeave["EMPCODE"].ToString().Trim();
                            }
                        }

                        if (!b_SelectRequired)
                        {
                            // When the leave's employee is not in the user's list, its name is
                            // looked up and a single entry is added for it, so the form can still
                            // show whose leave is being edited.
                            string empName = "";
                            // If the name lookup fails, the page stops loading here without
                            // showing a message or closing the connection.
                            if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, strEmpno, out empName))
                                return;

                            // The looked-up name is passed as both alias and name, since only one
                            // name value is fetched.
                            if (!adpLeave.FillDDLEmployee(strEmpno, empName, empName, ref ddlEmployee))
                            {
                                Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, "Error : LeaveAdapter >> FillDDLEmployee");
                                CloseDB();
                                return;
                            }

                            if (EmployeeList1.Visible)
                            {
                                EmployeeList1.empNo = strEmpno;
                                EmployeeList1.empName = empName;
                            }
                            else
                                ddlEmployee.SelectedValue = strEmpno;
                        }

                        // Select Hour
                        if (ddlHour.Items.FindByValue(strHour) != null)
                            ddlHour.SelectedValue = strHour;

                        // Select Shift
                        if (ddlShift.Items.FindByValue(strShift) != null)
                            ddlShift.SelectedValue = strShift;

                        // Select TimeIn
                        if (ddlTimeIn.Items.FindByValue(strTimeIn) != null)
                            ddlTimeIn.SelectedValue = strTimeIn;

                        // Select TimeOut
                        if (ddlTimeOut.Items.FindByValue(strTimeOut) != null)
                            ddlTimeOut.SelectedValue = strTimeOut;

                        if (ELeaveSession.SelectTime == "2")
                        {
                            // Start and end times are matched by text; with these lists each
                            // item's text and value are the same TIMEIN string.
                            if (ddlStartTime.Items.FindByText(strTimeIn) != null)
                                ddlStartTime.SelectedValue = ddlStartTime.Items.FindByText(strTimeIn).Value;

                            if (ddlEndTime.Items.FindByText(strTimeOut) != null)
                                ddlEndTime.SelectedValue = ddlEndTime.Items.FindByText(strTimeOut).Value;
                        }
                    }

                    // The leave codes are filled again now that the edited leave's employee has
                    // been selected.
                    FillDDLLeaveCode(Selected_Emp);
                    
                    // Travel details are loaded only when a travel leave code is configured; all
                    // travel rows for this leave are read in TRAVELID order.
                    if (ELeaveSession.TravelLvCode != "")
                    {
                        strSQL = "select TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE,TRAVEL_REASON,TRAVEL_DEPARTURE,TRAVEL_RETURN,TRAVEL_CLASS,TRAVEL_ROUTE,TRAVEL_TRANSPORT,TRAVEL_TICKET,FLIGHT_INSURANCE,CAR_TRANSFER,OTHER_SERVICE,HOTEL_INFO,ADVANCE_CASH,TRAVEL_REMARK from LEAVETRAVELINFO where ID = " + leaveId + " order by TRAVELID";
                        blnResult = DbConn.OpenTable(strSQL, "dtLeaveTravelInfo");
                        DataTable dtTravelInfo = DbConn.dbDataSet.Tables["dtLeaveTravelInfo"];

                        if (!blnResult)
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Travel form "1" uses only the first travel row, filling the single set
                        // of travel fields.
                        if (ELeaveSession.TravelForm == "1")	// Form 1
                        {
                            if (dtTravelInfo.Rows.Count > 0)
                            {
                                DataRow drTravelInfo = dtTravelInfo.Rows[0];

                                txtTravelDestination.Text = drTravelInfo["TRAVELPLACE"].ToString().Trim();
                                txtTravelReason.Text = drTravelInfo["TRAVEL_REASON"].ToString().Trim();
                                txtTravelDeparture.Text = drTravelInfo["TRAVEL_DEPARTURE"].ToString().Trim();
                                txtTravelReturn.Text = drTravelInfo["TRAVEL_RETURN"].ToString().Trim();

                                if (ddlTravelClass.Items.FindByValue(drTravelInfo["TRAVEL_CLASS"].ToString().Trim()) != null)
                                    ddlTravelClass.SelectedValue = drTravelInfo["TRAVEL_CLASS"].ToString().Trim();

                                txtTravelRoute.Text = drTravelInfo["TRAVEL_ROUTE"].ToString().Trim();
                                txtTravelTransport.Text = drTravelInfo["TRAVEL_TRANSPORT"].ToString().Trim();
                                txtTravelTicket.Text = drTravelInfo["TRAVEL_TICKET"].ToString().Trim();

                                if (ddlFlightInsurance.Items.FindByValue(drTravelInfo["FLIGHT_INSURANCE"].ToString().Trim()) != null)
                                    ddlFlightInsurance.SelectedValue = drTravelInfo["FLIGHT_INSURANCE"].ToString().Trim();

                                if (ddlCarTransfer.Items.FindByValue(drTravelInfo["CAR_TRANSFER"].ToString().Trim()) != null)
                                    ddlCarTransfer.SelectedValue = drTravelInfo["CAR_TRANSFER"].ToString().Trim();

                                txtOtherService.Text = drTravelInfo["OTHER_SERVICE"].ToString().Trim();
                                txtHotelInfo.Text = drTravelInfo["HOTEL_INFO"].ToString().Trim();
                                txtAdvanceCash.Text = drTravelInfo["ADVANCE_CASH"].ToString().Trim();
                                txtTravelRemark.Text = drTravelInfo["TRAVEL_REMARK"].ToString().Trim();
                            }
                        }

                        else  // Default Form
                        {
                            // The default form writes travel rows into DataGrid1 rows by position,
                            // first travel row to first grid row, and so on.
                            int idx = 0;

                            foreach (DataRow drTravelInfo in dtTravelInfo.Rows)
                            {
                                ((Infragistics.WebUI.WebSchedule.WebDateChooser)DataGrid1.Items[idx].Cells[0].FindControl("wdcTravelDate")).Value = System.Convert.ToDateTime(drTravelInfo["TRAVELDATE"]);
                                ((TextBox)DataGrid1.Items[idx].Cells[0].FindControl("txtPlace")).Text = drTravelInfo["TRAVELPLACE"].ToString().Trim();
                                ((TextBox)DataGrid1.Items[idx].Cells[0].FindControl("txtTravelInfo")).Text = drTravelInfo["TRAVELINFO"].ToString().Trim();
                                ((TextBox)DataGrid1.Items[idx].Cells[0].FindControl("txtTravelAddr")).Text = drTravelInfo["TRAVELADDR"].ToString().Trim();
                                ((TextBox)DataGrid1.Items[idx].Cells[0].FindControl("txtTravelPhone")).Text = drTravelInfo["TRAVELPHONE"].ToString().Trim();

                                idx++;

                                // set how many default row
                                if (idx == System.Convert.ToInt16(ELeaveSession.TravelCount))
                                {
                                    break;
                                }

                            }
                        }

                    }


                    // Stored remarks may begin with the chosen option. For option "1", "Other :
                    // text" gives "Other" and leaves "text". For a list "A,B", "(B) text" gives
                    // "B" and leaves "text".
                    if (ELeaveSession.RemarkOptLvCd == ddlLeaveCode.SelectedValue &&
                        ELeaveSession.RemarkOption != "" &&
                        ELeaveSession.RemarkOptMth != "")
                    {
                        // Extract from Remarks
                        /* ---------------------------------------------------
						 * [For time reason] - it must exist like this - ", xxx)"
						 * [For remark option] - it must exist like this - "xxx)"
						 * --------------------------------------------------- */
                        if (ELeaveSession.RemarkOption == "1")
                        {
                            if (txtRemarks.Value.StartsWith("Other : "))
                            {
                                sRemOptInput = "Other";
                                txtRemarks.Value = txtRemarks.Value.Replace("Other : ", "");
                            }
                            else
                                sRemOptInput = txtRemarks.Value;
                        }

                        else
                        {
                            // split options
                            string[] _select = ELeaveSession.RemarkOption.Split(',');

                            for (int _idx = 0; _idx < _select.Length; _idx++)
                                if (txtRemarks.Value.StartsWith("(" + _select[_idx] + ") "))
                                {
                                    sRemOptInput = _select[_idx];
                                    txtRemarks.Value = txtRemarks.Value.Replace("(" + _select[_idx] + ") ", "");
                                }
                        }
                    }

                    // The cancel button is shown only when editing an existing leave.
                    btnCancel.Visible = true;
                }


                // AM AND PM ENABLE
                if (ELeaveSession.HidAmPm == "1")
                    trAMPM.Visible = false;
                else
                    if (ELeaveSession.HidAmPm == "2")
                    {
                        // if the employee is SHIFT WORKER, don't display the AMPM option.
                        DataTable table = new DataTable();
                        // The employment row of the selected employee is read. A failure shows the
                        // adapter's error and stops the page loading.
                        if (!adpLeave.OpenTableEmploymt(ref DbConn, Selected_Emp, ref table, 1))
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, adpLeave.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            if (table.Rows.Count > 0)
                            {
                                DataRow dr = table.Rows[0];
                                if (dr["SHIFT_WORKER"].ToString().Trim() == "T")
                                {
                                    trAMPM.Visible = false;
                                }
                            }
                        }
                    }

                // AM PM TEXT
                if (ELeaveSession.AmText != "")
                    ddlAMPM.Items[1].Text = ELeaveSession.AmText;
                if (ELeaveSession.PmText != "")
                    ddlAMPM.Items[2].Text = ELeaveSession.PmText;

                // HIDE VIEW DETAIL OPTION
                if (ELeaveSession.HidDtlGrid == "1")
                    chkViewDetails.Visible = false;

                // VIEW DETAIL TEXT
                if (ELeaveSession.ViewDtl != "")
                    chkViewDetails.Text = ELeaveSession.ViewDtl;

                // VIEW DETAIL TOOL TIP
                if (ELeaveSession.ViewDtlTip != "")
                    chkViewDetails.ToolTip = ELeaveSession.ViewDtlTip;

                // HIDE REFERENCE NO
                if (ELeaveSession.HidReference == "1")
                    trReference.Visible = false;

                // IF HIDEREFERENCE IS 2, THEN DISPLAY THIS TRAIL
                if (ELeaveSession.HidReference == "2")
                {
                    trReference.Visible = false;
                    trType.Visible = true;
                }

                // HIDE REMARK
                if (ELeaveSession.HidRemarks == "1")
                    trRemarks.Visible = false;

                // Save Supervisor button
                if (ELeaveSession.SelfSaveSup == "1")
                    lnkSaveSup.Visible = true;

                // Display Attach info message
                string strAttMsg = "";
                // On failure the adapter's error is copied to ErrMsg without a prompt, and the
                // page stops loading.
                if (!adpLeave.GetAttachInfoMessage(ref strAttMsg))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                // A non-empty message is shown in brackets, e.g. "xyz" becomes "( xyz )".
                if (strAttMsg != "")
                    lblInfo.Text = "( " + strAttMsg + " )";

                // Remark Option
                if (ELeaveSession.RemarkOptLvCd == ddlLeaveCode.SelectedValue && ELeaveSession.RemarkOption != "" && ELeaveSession.RemarkOptMth != "")
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;

                    ddlRemarkOption.Items.Clear();
                    ddlTimeReason.Items.Clear();

                    // Option "1" fills reasons from the code table rows in category ROP. Each
                    // reason's text is also its value, after a "-Please Select-" placeholder whose
                    // value is empty.
                    if (ELeaveSession.RemarkOption == "1")
                    {
                        trRemarkOption.Visible = true;
                        lblRemarkOption.Text = "Reason:";
                        trDescription.Visible = true;

                        // fill data 
                        DataTable dtCOMPANY = new DataTable();
                        string sSQL = "Select APY_MSG , [DESC] from code where CATEGORY='ROP' ORDER BY APY_MSG";
                        if (!DbConn.OpenTable(sSQL, ref dtCOMPANY))
                        {
                            Lorrerex.WebUtil.MsgBox.MsgPrompt((Page)this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        ddlRemarkOption.Items.Add(new ListItem("-Please Select-", ""));
                        foreach (DataRow rowit in dtCOMPANY.Rows)
                            ddlRemarkOption.Items.Add(rowit["APY_MSG"].ToString().Trim());

                        dtCOMPANY.Clear();
                        dtCOMPANY.Dispose();

                        lbRemarkDesc.Text = ddlRemarkOption.SelectedValue;
                    }

                    else
                    {
                        // Any other RemarkOption is a comma list of time ranges, each added as one
                        // item, e.g. "A,B" gives two items.
                        trTimeReason.Visible = true;
                        lblTimeReason.Text = "Time Range:";
                        string[] _select = ELeaveSession.RemarkOption.Split(',');

                        for (int _idx = 0; _idx < _select.Length; _idx++)
                            ddlTimeReason.Items.Add(_select[_idx]);
                    }

                    // RemarkOptMth "2" hides the free remarks; for option "1" this is decided
                    // again just below from the selected reason.
                    if (ELeaveSession.RemarkOptMth == "2")
                        trRemarks.Visible = false;

                    if (ELeaveSession.RemarkOption == "1")
                    {
                        // The reason taken out of stored remarks is re-selected by text. Only
                        // "Other" keeps the free remarks row visible.
                        if (ddlRemarkOption.Items.FindByText(sRemOptInput) != null)
                            ddlRemarkOption.SelectedValue = ddlRemarkOption.Items.FindByText(sRemOptInput).Value;

                        if (ddlRemarkOption.SelectedValue == "Other")
                            trRemarks.Visible = true;
                        else
                            trRemarks.Visible = false;

                        trDescription.Visible = true;

                        // An edited "Other" leave keeps the remarks read back above.
                        if (ddlRemarkOption.SelectedValue != "Other") txtRemarks.Value = "";

                        // The description label shows the adapter's description for the selected
                        // reason, replacing the value set when the list was filled.
                        lbRemarkDesc.Text = adpLeave.GetRemarkOptionDescription(ddlRemarkOption.SelectedValue);
                    }

                    else
                        if (ddlTimeReason.Items.FindByValue(sRemOptInput) != null)
                            ddlTimeReason.SelectedValue = sRemOptInput;
                }

                else	// cannot make only for the category
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;

                    if (ELeaveSession.HidRemarks == "1")
                        trRemarks.Visible = false;

                    else
                        trRemarks.Visible = true;
                }

                // Always Call this to check whether has Sub record.
                BindData();

            }

            // The connection is closed at the end of every request that reaches this point,
            // postbacks included.
            CloseDB();

        }
    }
}
