/*
 * Runs a web page where a signed-in employee asks to swap working days with a colleague in the
 * same department, previews the result, and submits it for supervisor approval. Page_Load fills
 * the initiator and colleague lists and the first preview. btnView_Click rebuilds the preview, and
 * btnSave_Click stores the request, emails about it and redirects. BindData drives the preview: it
 * reads each person's calendar work code for both dates, lets CheckHoliday override it, and adds
 * the day values into the two balance fields that ValidateSwap compares. The initiator list is
 * filled before the colleague list because the colleague query uses the department code saved
 * along the way.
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

using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.eLeave.Class;

using Lorrerex.eSolution.eLeave.Adapter;



namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveSwapCal : ELeaveBasePage
    {
        protected HtmlForm Form1;
        protected UserControl ucSiteMapBar;
        protected HtmlTable Table1;
        protected HtmlTable Table2;
        protected DropDownList ddlEmpNo1;
        protected DropDownList ddlEmpNo2;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcDate1;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcDate2;
        protected TextBox txtReason;
        protected Button btnView;
        /// <summary>
        /// Holds the initiator's department code between requests; BindDDLEmployee uses it to pick
        /// colleagues from the same department.
        /// </summary>
        protected HiddenField hfEmp1DeptCode;
        /// <summary>
        /// The upper-cased STATE values for both employees, set by BindData before any holiday
        /// lookup, because CheckHoliday chooses its state or public holiday query from them.
        /// </summary>
        protected HiddenField hidEmp1State;
        protected HiddenField hidEmp2State;
        protected HtmlTableRow trStatus;
        protected HtmlTable Table3;
        protected HtmlTable Table4;
        protected Label lblMemo;
        protected Label lblStatus;
        protected Label lblEmpName1;
        protected Label lblEmpName2;
        protected Label lblDate1Status;
        protected Label lblEmpWork1;
        protected Label lblSwapWork1;
        protected Label lblDate2Status;
        protected Label lblEmpWork2;
        protected Label lblSwapWork2;
        protected Label lblSupNote;
        protected Label lblSupList;
        protected Label lblReasonText;
        protected Label lblReason;
        protected Button btnSave;
        protected Button btnCancel;
        protected Label lblSwapSign1;

        // initialize number of maximum supervisor that able to handle swap leave's application
        private int iMaxSup = 4;

        // flag to determine if the used date for swapping is balance with each party
        private double dSwapWorkBalance1 = 0;
        /// <summary>
        /// Day totals used for both dates: balance 1 adds up the initiator's working days and
        /// balance 2 the colleague's, with 1 for "F" and 0.5 for "H". ASP.NET builds a new page
        /// instance per request, so they start at zero on each postback.
        /// </summary>
        private double dSwapWorkBalance2 = 0;
        /// <summary>
        /// Approval chain of up to iMaxSup employee numbers, filled by GetSupervisorList and read
        /// by BindData for display and by btnSave_Click for saving.
        /// </summary>
        private string[] sSupervisorList = new string[4];

        /// <summary>
        /// One adapter serves the whole request; after a failed call its ErrMsg is copied to the
        /// page's ErrMsg.
        /// </summary>
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private LeaveClass objLeaveClass = new LeaveClass();

        /// <summary>
        /// on page initialize event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The designer setup runs before the base page's initialisation.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
    
        }


        /// <summary>
        /// on page load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists and the preview are only built on first load; postbacks keep the list contents
            // and selections in view state.
            if (!IsPostBack)
            {
                OpenDB();

                // to bind employee no for "initiated employee"
                ddlEmpNo1.Items.Clear();

                DataTable dt = null;
                // Looks up the logged-in employee with a department filter built from the session.
                // Single quotes are doubled because the value is joined into the query text.
                if (!adpLeave.OpenTableEmployee(ref DbConn, LoginSession.EmpNo, " AND DEPARTMENT_CODE='" + Convert.ToString(LoginSession.EmpDepartment).Replace("'", "''") + "' ", ref dt, 41))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
                else
                {
                    // Only the first returned row goes into the initiator list, so the list never
                    // holds more than the logged-in employee. With no row the page stops with a
                    // message telling the user to contact HR.
                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];
                        ddlEmpNo1.Items.Add(new ListItem(dr["EMP_NAME"].ToString().Trim(), dr["EMP_NO"].ToString().Trim()));
                        // This department code has to be set before BindDDLEmployee runs, because
                        // the colleague query reads it.
                        hfEmp1DeptCode.Value = dr["DEPARTMENT_CODE"].ToString().Trim();
                    }
                    else
                    {
                        ErrMsg = "Please check with HR staff about your employee data.";
                        CloseDB();
                        return;
                    }

                    // bind the second employee (focus on the employee related to swap leave)
                    if (!BindDDLEmployee())
                    {
                        // This failure takes its message from DbConn, not the adapter, unlike the
                        // other branches.
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                        return;
                    }

                    // bind data for the display table
                    if (!BindData())
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    // The connection is closed on every exit path of this block, including each
                    // early return above.
                    CloseDB();
                }
                
            }            
        }


        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The supervisor chain is rebuilt here because the field array does not keep its
            // values between requests.
            OpenDB();

            if (!GetSupervisorList())
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            // The dates and the colleague are copied into objLeaveClass, which the insert, the ID
            // lookup and the email all read.
            objLeaveClass.wdcStartDate = DateUtil.GetAdsDate(wdcDate1.Text);
            objLeaveClass.wdcEndDate = DateUtil.GetAdsDate(wdcDate2.Text);
            objLeaveClass.ddlEmployee = ddlEmpNo2.SelectedValue.Trim();
            // replace special character
            objLeaveClass.lblReasonFlag = HttpUtility.HtmlDecode(lblReason.Text).Replace("'", "\'\'").Trim();
            objLeaveClass.ddlSup1 = sSupervisorList[0];
            objLeaveClass.ddlSup2 = sSupervisorList[1];
            objLeaveClass.ddlSup3 = sSupervisorList[2];
            objLeaveClass.ddlSup4 = sSupervisorList[3];

            // New requests are saved with status "0", and the same code is passed to SwapEmail
            // below.
            objLeaveClass.Status = "0";

            if (!adpLeave.InsertTableLvSwapCld(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), objLeaveClass, 1))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            DataTable dt = new DataTable();
            string sID = "";

            // Reads the saved request back to get its ID. If no row comes back, sID stays empty
            // and is still passed to SwapEmail.
            if (!adpLeave.OpenTableLvSwapCld(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), objLeaveClass, ref dt, 3))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    sID = dr["ID"].ToString().Trim();
                }

                //Send mail
                if (!adpLeave.SwapEmail(ref DbConn, ref CrossDbConn, sID, "0", objLeaveClass))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    return;
                }

                CloseDB();
                // Redirects to the swap list page under the current solution path. The return
                // after it makes sure nothing else runs.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveViewSwapCal.aspx");
                return;
            }
        }

        /// <summary>
        /// Hides the preview and unlocks the inputs that a successful validation in BindData
        /// locked, so the user can edit the request again.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            trStatus.Visible = false;

            ddlEmpNo1.Enabled = true;
            ddlEmpNo2.Enabled = true;
            wdcDate1.Enabled = true;
            wdcDate2.Enabled = true;
            txtReason.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the preview from the current selections. Any validation messages land in
        /// lblMemo.
        /// </summary>
        protected void btnView_Click(object sender, EventArgs e)
        {
            OpenDB();

            if (!BindData())
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            CloseDB();
        }


        /// <summary>
        /// to bind data and validate swap leave
        /// </summary>
        /// <returns></returns>
        private bool BindData()
        {
            // Builds the whole preview and validates it. It returns false only when a database or
            // adapter call fails; rule failures are reported through lblMemo instead. Side
            // effects: both balance fields and sSupervisorList are filled, labels are set, and
            // Save and the input lock are turned on or off.
            string sName = "";

            // A blank selection (the empty first entry of the colleague list) skips the lookup and
            // leaves the name label empty.
            if (ddlEmpNo1.SelectedValue.Trim() != "")
                if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ddlEmpNo1.SelectedValue.Trim(), out sName)) return false;

            lblEmpName1.Text = sName;

            sName = "";
            if (ddlEmpNo2.SelectedValue.Trim() != "")
                if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ddlEmpNo2.SelectedValue.Trim(), out sName)) return false;

            lblEmpName2.Text = sName;

            DataTable dt = new DataTable();
            // Each employee's STATE goes into a hidden field for CheckHoliday. If no row is found,
            // the field keeps its earlier value.
            if (!adpLeave.OpenTableEmploymt(ref DbConn, ddlEmpNo1.SelectedValue, ref dt, 1))
                return false;

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                hidEmp1State.Value = dr["STATE"].ToString().ToUpper().Trim();
            }

            dt.Clear();
            dt = new DataTable();
            if (!adpLeave.OpenTableEmploymt(ref DbConn, ddlEmpNo2.SelectedValue, ref dt, 1))
                return false;

            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                hidEmp2State.Value = dr["STATE"].ToString().ToUpper().Trim();
            }

            dt.Clear();
            dt.Dispose();

            // The approval chain is only worked out and shown once both employees are chosen.
            if (ddlEmpNo1.SelectedValue.Trim() != "" && ddlEmpNo2.SelectedValue.Trim() != "")
            {
                if (!GetSupervisorList())
                {
                    return false;
                }

                // set the supervisor list
                lblSupList.Text = "";
                // Names are joined with an arrow image between them, and empty slots are skipped.
                // Example: slots [colleague, A, "", ""] show as "colleague-name <img> A-name".
                for (int i = 0; i < iMaxSup; i++)
                {
                    if (sSupervisorList[i] != null && sSupervisorList[i] != "")
                    {
                        sName = "";
                        if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sSupervisorList[i], out sName)) return false;

                        if (lblSupList.Text == "")
                            lblSupList.Text = sName;
                        else
                            lblSupList.Text += " <img src='/" + PathUtil.GetSolutionName() + "/Image/next1.gif'> " + sName;
                    }
                }
            }
            else
                lblSupList.Text = "";

            // The status row stays hidden until at least one date is valid. A hidden row also
            // skips ValidateSwap below, so Save keeps whatever state it had.
            if (!Misc.IsDateTime(wdcDate1.Value) && !Misc.IsDateTime(wdcDate2.Value))
                // if both of the date not set yet, then hide the result table
                trStatus.Visible = false;
            else
            {
                trStatus.Visible = true;

                // Each date is shown with its weekday, for example a Saturday as "Sat,06/Jan/yyyy"
                // with the real year.
                if (Misc.IsDateTime(wdcDate1.Value))
                    lblDate1Status.Text = Convert.ToDateTime(wdcDate1.Value).ToString("ddd,dd/MMM/yyyy");
                else
                    lblDate1Status.Text = "";

                if (Misc.IsDateTime(wdcDate2.Value))
                    lblDate2Status.Text = Convert.ToDateTime(wdcDate2.Value).ToString("ddd,dd/MMM/yyyy");
                else
                    lblDate2Status.Text = "";

                string sWorkCode = "";
                double dCodeValue = 0;

                // The initiator's work on both dates is worked out with the same steps: read the
                // calendar work code, turn it into a day value, let CheckHoliday override that
                // value, turn it back into a code, show its description and add it to balance 1.
                if (ddlEmpNo1.SelectedValue.Trim() != "")
                {
                    DataTable dtEmpCld = new DataTable();
                    if (Misc.IsDateTime(wdcDate1.Value))
                    {
                        // dtEmpCld is reused for both dates. The adapter gets it by ref and fills
                        // it for each call.
                        if (!adpLeave.OpenTableEmpCld(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), DateUtil.GetAdsDate(wdcDate1.Text), ref dtEmpCld, 1))
                            return false;

                        if (dtEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = dtEmpCld.Rows[0];
                            dCodeValue = adpLeave.GetWorkCodeValue(dr["WORKCODE"].ToString().Trim());

                            // The holiday check uses the initiator's state. On a holiday it
                            // overrides the calendar value; if no holiday or off-day matches, the
                            // calendar value is kept.
                            if (!CheckHoliday(wdcDate1.Text, hidEmp1State.Value, ref dCodeValue)) return false;

                            sWorkCode = adpLeave.GetWorkCodeFromValue(dCodeValue);

                            lblEmpWork1.Text = adpLeave.GetWorkCodeCldDesc(sWorkCode);

                            CalculateSwapBalance(sWorkCode, ref dSwapWorkBalance1);
                        }
                    }

                    if (Misc.IsDateTime(wdcDate2.Value))
                    {
                        if (!adpLeave.OpenTableEmpCld(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), DateUtil.GetAdsDate(wdcDate2.Text), ref dtEmpCld, 1))
                            return false;

                        if (dtEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = dtEmpCld.Rows[0];
                            dCodeValue = adpLeave.GetWorkCodeValue(dr["WORKCODE"].ToString().Trim());

                            if (!CheckHoliday(wdcDate2.Text, hidEmp1State.Value, ref dCodeValue)) return false;

                            sWorkCode = adpLeave.GetWorkCodeFromValue(dCodeValue);

                            lblEmpWork2.Text = adpLeave.GetWorkCodeCldDesc(sWorkCode);

                            // This adds to balance 1 again, so the initiator's balance covers both
                            // dates. Example: "F" on date 1 and "H" on date 2 give 1 + 0.5 = 1.5.
                            CalculateSwapBalance(sWorkCode, ref dSwapWorkBalance1);
                        }
                    }
                }
                else
                {
                    lblEmpWork1.Text = "";
                    lblEmpWork2.Text = "";
                }

                // to get working time for "work code for swap in swap emp"
                if (ddlEmpNo2.SelectedValue.Trim() != "")
                {
                    DataTable dtEmpCld = new DataTable();
                    if (Misc.IsDateTime(wdcDate1.Value))
                    {
                        // The colleague goes through the same steps with the colleague's state,
                        // and the result is added to balance 2.
                        if (!adpLeave.OpenTableEmpCld(ref DbConn, ddlEmpNo2.SelectedValue.Trim(), DateUtil.GetAdsDate(wdcDate1.Text), ref dtEmpCld, 1))
                            return false;

                        if (dtEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = dtEmpCld.Rows[0];
                            dCodeValue = adpLeave.GetWorkCodeValue(dr["WORKCODE"].ToString().Trim());

                            if (!CheckHoliday(wdcDate1.Text, hidEmp2State.Value, ref dCodeValue)) return false;

                            sWorkCode = adpLeave.GetWorkCodeFromValue(dCodeValue);

                            lblSwapWork1.Text = adpLeave.GetWorkCodeCldDesc(sWorkCode);

                            CalculateSwapBalance(sWorkCode, ref dSwapWorkBalance2);
                        }
                    }

                    if (Misc.IsDateTime(wdcDate2.Value))
                    {
                        if (!adpLeave.OpenTableEmpCld(ref DbConn, ddlEmpNo2.SelectedValue.Trim(), DateUtil.GetAdsDate(wdcDate2.Text), ref dtEmpCld, 1))
                            return false;

                        if (dtEmpCld.Rows.Count > 0)
                        {
                            DataRow dr = dtEmpCld.Rows[0];
                            dCodeValue = adpLeave.GetWorkCodeValue(dr["WORKCODE"].ToString().Trim());

                            if (!CheckHoliday(wdcDate2.Text, hidEmp2State.Value, ref dCodeValue)) return false;

                            sWorkCode = adpLeave.GetWorkCodeFromValue(dCodeValue);

                            lblSwapWork2.Text = adpLeave.GetWorkCodeCldDesc(sWorkCode);

                            // Example: a colleague with "F" on both dates reaches balance 2 = 2.
                            // Against an initiator at 1.5, ValidateSwap reports that the pattern
                            // is not balanced.
                            CalculateSwapBalance(sWorkCode, ref dSwapWorkBalance2);
                        }
                    }
                }
                else
                {
                    lblSwapWork1.Text = "";
                    lblSwapWork2.Text = "";
                }
            }

            // The reason is stored HTML-encoded for display. btnSave_Click decodes it before
            // saving.
            lblReason.Text = HttpUtility.HtmlEncode(txtReason.Text.Trim());

            if (trStatus.Visible)
            {
                // to validate the requested swap app
                ValidateSwap();

                // An empty memo means every rule passed. Save is then enabled and the inputs are
                // locked, so the saved request matches the preview; Cancel unlocks them again.
                if (lblMemo.Text.Trim() == "")
                {
                    btnSave.Enabled = true;

                    ddlEmpNo1.Enabled = false;
                    ddlEmpNo2.Enabled = false;
                    wdcDate1.Enabled = false;
                    wdcDate2.Enabled = false;
                    txtReason.Enabled = false;
                    btnCancel.Visible = true;
                }
                else
                {
                    btnSave.Enabled = false;
                    btnCancel.Visible = false;
                }
            }

            return true;
        }


        /// <summary>
        /// to calculate the working code day for balance
        /// </summary>
        /// <param name="sWorkCode"></param>
        private void CalculateSwapBalance(string sWorkCode, ref double dSwapBal)
        {
            // Only "F" (adds 1) and "H" (adds 0.5) change the balance. Any other code, including
            // an empty one, adds nothing.
            if (sWorkCode == "F")
                dSwapBal = dSwapBal + 1;
            else if (sWorkCode == "H")
                dSwapBal = dSwapBal + 0.5;

        }

        /// <summary>
        /// to perform relevant validation for the swap app
        /// </summary>
        private void ValidateSwap()
        {
            // Clears the memo, then adds one "<BR>"-ended line for each rule that fails. BindData
            // treats an empty memo as valid. The last step also needs the database connection to
            // be open.
            lblMemo.Text = "";

            // validate employee swap emp
            if (ddlEmpNo1.SelectedValue.Trim() == "")
                lblMemo.Text += "- please select employee<BR>";
            if (ddlEmpNo2.SelectedValue.Trim() == "")
                lblMemo.Text += "- please select swap employee<BR>";

            // validate swap date check
            if (wdcDate1.Text == "Null")
                lblMemo.Text += "- please select date 1.<BR>";
            else if (!Misc.IsDateTime(wdcDate1.Text))
                lblMemo.Text += "- please input date 1 with the correct date.<BR>";

            if (wdcDate2.Text == "Null")
                lblMemo.Text += "- please select date 2.<BR>";
            else if (!Misc.IsDateTime(wdcDate2.Text))
                lblMemo.Text += "- please input date 2 with the correct date.<BR>";

            // Same-date detection compares the two date texts exactly as entered.
            if (wdcDate1.Text != "Null" && Misc.IsDateTime(wdcDate1.Text) && wdcDate1.Text == wdcDate2.Text)
                lblMemo.Text += "- can not swap at the same date.<BR>";

            //check wheter date is saturday
            if (Misc.IsDateTime(wdcDate1.Text) && Misc.IsDateTime(wdcDate2.Text) && !(DateUtil.IsSaturday(Convert.ToDateTime(wdcDate1.Text)) && DateUtil.IsSaturday(Convert.ToDateTime(wdcDate2.Text))))
                lblMemo.Text += "- you are only allowed to swap on a saturday.<BR>";


            // For two different employees, the pattern on date 1 must differ and the two day
            // totals must match. Example: 1.5 against 2 fails the balance check.
            if (ddlEmpNo1.SelectedValue.Trim() != ddlEmpNo2.SelectedValue.Trim())
            {
                // check if both of the working pattern is same
                if (lblEmpWork1.Text != "" && lblEmpWork1.Text == lblSwapWork1.Text)
                    lblMemo.Text += "- the working time pattern is same.<BR>";

                // check if both of the working pattern is unbalance
                if (dSwapWorkBalance1 != dSwapWorkBalance2)
                    lblMemo.Text += "- the working time pattern is not balance.<BR>";
            }
            else if (ddlEmpNo1.SelectedValue.Trim() == ddlEmpNo2.SelectedValue.Trim())
            {
                // check if both of the working pattern is same
                if (lblEmpWork1.Text == lblSwapWork1.Text && lblEmpWork2.Text == lblSwapWork2.Text && lblEmpWork1.Text == lblEmpWork2.Text)
                    lblMemo.Text += "- the working time pattern is same.<BR>";
            }

            if (txtReason.Text.Trim() == "")
                lblMemo.Text += "- please input reason.<BR>";

            //Check in-process application exist
            objLeaveClass.wdcStartDate = DateUtil.GetAdsDate(wdcDate1.Text);
            objLeaveClass.wdcEndDate = DateUtil.GetAdsDate(wdcDate2.Text);
            objLeaveClass.Status = "Y";

            DataTable dt = new DataTable();

            // to check if this employee(creator) having any in-process application of this period
            if (!adpLeave.OpenTableLvSwapCld(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), objLeaveClass, ref dt, 4)) return;

            if (dt.Rows.Count > 0)
            {
                lblMemo.Text += "- you still have in-process swap application on that date.<BR>";
            }
        }

        /// <summary>
        /// to bind employee name for swap app
        /// </summary>
        /// <returns></returns>
        private bool BindDDLEmployee()
        {
            // Fills the colleague list from the saved department code. The empty first entry
            // stands for no choice, which BindData and ValidateSwap check with == "".
            DataTable dt = new DataTable();

            if (!adpLeave.OpenTableEmployee(ref DbConn, "", hfEmp1DeptCode.Value, ref dt, 42))
                return false;

            ddlEmpNo2.Items.Clear();
            ddlEmpNo2.Items.Add("");

            foreach (DataRow dr in dt.Rows)
            {
                ddlEmpNo2.Items.Add(new ListItem(dr["EMP_NAME"].ToString().Trim(), dr["EMP_NO"].ToString().Trim()));
            }

            return true;
        }


        /// <summary>
        /// to get supervisor list for the selected employee
        /// </summary>
        private bool GetSupervisorList()
        {
            // Slot 0 holds the colleague, so the colleague approves first. When the initiator
            // picked themselves, slot 0 is cleared and filling starts at 0 again.
            int i = 0;

            // set the sup1=selected emp no
            sSupervisorList[i] = ddlEmpNo2.SelectedValue.Trim();

            // set counter to "1"
            i = 1;

            // check user id = sup1
            if (ddlEmpNo2.SelectedValue.Trim() == ddlEmpNo1.SelectedValue.Trim())
            {
                sSupervisorList[0] = "";
                i = 0;
            }

            // Pass 1 reads the initiator's employee row and pass 2 the colleague's. Their
            // supervisor codes are added in that order.
            for (int j = 1; j <= 2; j++)
            {
                DataTable dt = new DataTable();

                if (j == 1)
                {
                    if (!adpLeave.OpenTableEmployee(ref DbConn, ddlEmpNo1.SelectedValue.Trim(), "", ref dt, 41)) return false;
                }
                else if (j == 2)
                {
                    if (!adpLeave.OpenTableEmployee(ref DbConn, ddlEmpNo2.SelectedValue.Trim(), "", ref dt, 41)) return false;
                }

                if (dt.Rows.Count > 0)
                {
                    // get supervisor list
                    DataRow dr = dt.Rows[0];

                    //if supervisor 1 not = "" & sup1 not in (user id, sup0)
                    if (dr["SUPERVISOR_CODE"].ToString().Trim() != "")
                    {
                        // A code is added only if both CheckNoDuplicateString calls pass (each
                        // given the list and the current count i) and the code is not the
                        // initiator. This keeps the initiator from approving their own request.
                        if (adpLeave.CheckNoDuplicateString(sSupervisorList, dr["SUPERVISOR_CODE"].ToString().Trim()
                            , i) && adpLeave.CheckNoDuplicateString(sSupervisorList, ddlEmpNo1.SelectedValue.Trim(), i) && dr["SUPERVISOR_CODE"].ToString().Trim() != ddlEmpNo1.SelectedValue.Trim())
                        {
                            sSupervisorList[i] = dr["SUPERVISOR_CODE"].ToString().Trim();
                            i++;
                            // break leaves the outer j loop, so once iMaxSup slots are full no
                            // more rows are read. Example: colleague plus three supervisors of the
                            // initiator fills all four slots before pass 2.
                            if (i == iMaxSup)
                            {
                                break;
                            }
                        }


                        //if supervisor 2 not = "" & sup2 not in (user id, sup0, sup1)
                        if (dr["SUPERVISOR_CODE2"].ToString().Trim() != "")
                        {
                            if (adpLeave.CheckNoDuplicateString(sSupervisorList, dr["SUPERVISOR_CODE2"].ToString().Trim()
                            , i) && adpLeave.CheckNoDuplicateString(sSupervisorList, ddlEmpNo1.SelectedValue.Trim(), i) && dr["SUPERVISOR_CODE2"].ToString().Trim() != ddlEmpNo1.SelectedValue.Trim())
                            {
                                sSupervisorList[i] = dr["SUPERVISOR_CODE2"].ToString().Trim();
                                i++;
                                if (i == iMaxSup)
                                {
                                    break;
                                }
                            }

                            //if supervisor 3 not = "" & sup3 not in (user id, sup0, sup1, sup3)
                            if (dr["SUPERVISOR_CODE3"].ToString().Trim() != "")
                            {
                                if (adpLeave.CheckNoDuplicateString(sSupervisorList, dr["SUPERVISOR_CODE3"].ToString().Trim()
                                    , i) && adpLeave.CheckNoDuplicateString(sSupervisorList, ddlEmpNo1.SelectedValue.Trim(), i) && dr["SUPERVISOR_CODE3"].ToString().Trim() != ddlEmpNo1.SelectedValue.Trim())
                                {
                                    sSupervisorList[i] = dr["SUPERVISOR_CODE3"].ToString().Trim();
                                    i++;
                                    if (i == iMaxSup)
                                    {
                                        break;
                                    }
                                }

                                //if supervisor 4 not = "" & sup2 not in (user id, sup0, sup1, sup2, sup3)
                                if (dr["SUPERVISOR_CODE4"].ToString().Trim() != "")
                                {
                                    if (adpLeave.CheckNoDuplicateString(sSupervisorList, dr["SUPERVISOR_CODE4"].ToString().Trim()
                                        , i) && adpLeave.CheckNoDuplicateString(sSupervisorList, ddlEmpNo1.SelectedValue.Trim(), i) && dr["SUPERVISOR_CODE4"].ToString().Trim() != ddlEmpNo1.SelectedValue.Trim())
                                    {
                                        sSupervisorList[i] = dr["SUPERVISOR_CODE4"].ToString().Trim();
                                        i++;
                                        if (i == iMaxSup)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            return true;
        }


        /// <summary>
        /// check if "state" is having any relation with "date"
        /// </summary>
        /// <param name="sDate"></param>
        /// <param name="sState"></param>
        private bool CheckHoliday(string sDate, string sState, ref double dReturn)
        {
            // Sets dReturn to the day value for sDate and returns false only when a query fails.
            // It checks in this order: a special state date, then a public holiday, then a weekly
            // off day. If none matches, dReturn keeps the value it came in with.
            bool bReturn;
            DataTable dtTable = new DataTable();

            // A blank or "NONE" state uses the query without a state. Any other state is joined
            // into the query with its quotes doubled.
            if (sState == "" || sState == "NONE")
                bReturn = adpLeave.OpenTableStDate(ref DbConn, DateUtil.GetAdsDate(sDate), sState, ref dtTable, 1);
            else
                bReturn = adpLeave.OpenTableStDate(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref dtTable, 2);

            if (!bReturn)
                return false;

            if (dtTable.Rows.Count > 0)
            {
                // having special holiday
                DataRow dr = dtTable.Rows[0];
                string sCode = dr["WORKCODE"].ToString().Trim();

                // set the return result after checking
                if (sCode == "O")
                    dReturn = 0;
                else if (sCode == "H")
                    dReturn = 0.5;
                else if (sCode == "F")
                    dReturn = 1;
                else
                    dReturn = 1;

                return true;
            }
            else
            {
                // to check from general public holiday
                DataTable dtTable2 = new DataTable();

                // if state is blank, then return with general holiday only
                if (sState == "" || sState == "NONE")
                    bReturn = adpLeave.OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref dtTable2, 1);
                else
                    if (ELeaveSession.PHIncBlank == "1")
                        bReturn = adpLeave.OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref dtTable2, 3);
                    else
                        bReturn = adpLeave.OpenTablePublic(ref DbConn, DateUtil.GetAdsDate(sDate), sState.Replace("'", "''"), ref dtTable2, 2);

                if (!bReturn)
                    return false;

                if (dtTable2.Rows.Count > 0)
                {
                    // Public holidays listed in the comma-separated PHWorkDayStr count as full
                    // working days (1). The match is an exact text compare with the date string as
                    // entered, and empty entries are skipped.
                    string[] sList = ELeaveSession.PHWorkDayStr.Split(',');

                    // checked if the date is whether is a "working" public holiday
                    for (int f = 0; f < sList.Length; f++)
                    {
                        if (sList[f].Trim() != "")
                        {
                            if (sList[f] == sDate)
                            {
                                dReturn = 1;
                                return true;
                            }
                        }
                    }

                    // by default all public holiday is off
                    dReturn = -1;
                    return true;
                }
                else
                {
                    // check if the day is a weekly off day
                    string[] sList = ELeaveSession.OffDayStr.Split(',');

                    for (int f = 0; f < sList.Length; f++)
                    {
                        if (sList[f].Trim() != "")
                        {
                            if (sList[f] == sDate)
                            {
                                dReturn = 0;
                                return true;
                            }
                        }
                    }

                    // No holiday or off-day matched, so dReturn keeps the calendar value from the
                    // caller.
                    return true;
                }
            }
        }
    }
}
