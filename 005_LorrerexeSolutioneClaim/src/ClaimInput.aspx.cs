/*
 * Code-behind for a claim entry page that loads a claim transaction into an editable data grid,
 * decides whose claim is shown, and hands off to a submit page. Each request first resolves the
 * target employee in InitializeControl. Page_Load then turns query-string flags (edit, role,
 * resubmit, editdraft, claimapprove, EO and others) into a ClaimProvider and a ClmEventFlag, loads
 * the claim card and grid through ClaimDataGridManager, and adds header, legend and footer user
 * controls chosen by the claim code's template unique key. The _sEmpNo field and the inherited
 * DbConn connection are shared state, so InitializeControl must run before anything that reads
 * _sEmpNo, and database calls sit between OpenDB and CloseDB. Submit rebuilds the query string and
 * redirects to Submitpage.aspx, while the static web methods answer client-script lookups, each
 * opening its own connection from the session's DbToken.
 */
using System;
using System.Data.OleDb;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Web.UI.WebControls;
using System.Web.Services;

using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Uses OpenDB, CloseDB and the DbConn connection from BasePage, passing DbConn by reference to
    /// the managers and adapters it calls.
    /// </summary>
    public class ClaimInput : BasePage
    {
        /// <summary>
        /// Employee number whose claim the page works on; InitializeControl sets it from the EO or
        /// empno parameter or the logged-in user, and Page_Load, CheckUserControl and
        /// btnSubmit_Click read it, so it is null until InitializeControl has run.
        /// </summary>
        private string _sEmpNo;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        /// <summary>
        /// Cleared before each new grid row is created, both on the first load and from the New
        /// button.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSubCode;
        /// <summary>
        /// Holds a query-string fragment written on the client; btnSubmit_Click appends it to the
        /// redirect URL after removing "&amp;canceledit", and a "canceledit" marker in it makes
        /// submit drop the grid's edit state.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSubCatCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnParentChildCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnDropDownCode;
        protected ucPageNavigation ucPageNavigation1;
        protected ucEntryNavigation ucEntryNavigation1;
        protected global::System.Web.UI.WebControls.Panel pnlHeaderUserControl;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEntitlement;
        protected ucEntitlementRow ucEntitlementRow;
        protected global::System.Web.UI.WebControls.Label lblTransNo;
        protected global::System.Web.UI.WebControls.Label lblClaimCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanEntryEmployee;
        protected global::System.Web.UI.WebControls.Label lblEntryEmployee;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblGrid;
        protected global::Lorrerex.eSolution.eClaim.Core.TSDataGrid TSDataGrid1;
        protected global::Lorrerex.eSolution.Controls.TSButton btnNew;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSubmit;
        protected global::System.Web.UI.WebControls.Panel pnlFooterUserControl;
        protected ucClaimGuide ucClaimGuide1;
        protected global::System.Web.UI.WebControls.Panel pnlUserControl;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.WebControls.Button btnSave;

        private string TransNo
        {
            // Needs a trans_no parameter on every request: Request.Params returns null when it is
            // missing and Trim then throws, which would stop InitializeControl on its first use.
            get { return Request.Params["trans_no"].Trim(); }
        }
        private string AmendedBy
        {
            // Returns the raw value of the edit parameter, for example "admin" for ?edit=admin, or
            // an empty string when the page is not in edit mode.
            get
            {
                if (Request.Params["edit"] != null)
                {
                    return Request.Params["edit"];
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// These flags only test whether a parameter is present, so a parameter with an empty
        /// value, such as ?edit=, still counts as set.
        /// </summary>
        private bool IsEditEvent
        {
            get { return Request.Params["edit"] != null; }
        }

        private bool IsApprover
        {
            get { return Request.Params["role"] != null; }
        }

        private bool IsResubmit
        {
            get { return Request.Params["resubmit"] != null; }
        }

        private bool IsEditDraft
        {
            get { return Request.Params["editdraft"] != null; }
        }

        public bool IsReSubmitRejected
        {
            get
            {
                // True only when edit and ReSubmit are present and claimapprove equals "0"
                // ignoring case; edit=1&ReSubmit=1&claimapprove=0 gives true, while claimapprove=1
                // gives false.
                return Request.Params["edit"] != null
                    && Request.Params["ReSubmit"] != null
                    && Request.Params["claimapprove"] != null
                    && Request.Params["claimapprove"].EqualsIgnoreCase("0");
            }
        }

        /// <summary>
        /// Check if the Edit event is invoke by Admin.
        /// </summary>
        public bool IsEditByAdmin
        {
            get
            { 
                // Needs edit to equal "admin" ignoring case and a role parameter to be present;
                // edit=admin without role gives false.
                return Request.Params["edit"] != null
                    && Request.Params["edit"].EqualsIgnoreCase("admin")
                    && Request.Params["role"] != null;
            }
        }

        public int PageLoadCount
        {
            get
            {
                // On the first read the FirstLoad entry is absent, so 1 is stored and 1 is
                // returned. The stored value is never incremented, so later reads, including
                // postbacks where ViewState is restored, return 1 + 1 = 2; the value only tells
                // the first load from the others.
                if(this.ViewState["FirstLoad"] == null)
                {
                    this.ViewState.Add("FirstLoad", 1);
                    return 1;
                }            

                return (int)this.ViewState["FirstLoad"] + 1;
            }
        }

        /// <summary>
        /// Like ClaimStatus and ClaimCode below, returns the parameter's raw value or an empty
        /// string, so callers never get null.
        /// </summary>
        private string ClaimApproved
        {
            get
            {
                if(Request.Params["claimapprove"] != null)
                {
                    return Request.Params["claimapprove"];
                }

                return "";
            }
        }

        private string ClaimStatus
        {
            get
            {
                if(Request.Params["status"] != null)
                {
                    return Request.Params["status"];
                }

                return "";
            }
        }

        private string ClaimCode
        {
            get
            {
                if(Request.Params["claim"] != null)
                {
                    return Request.Params["claim"];
                }

                return "";
            }
        }
     
        protected void Page_Load(object sender, EventArgs e)
        {
            // PLSD-10
            Helper.LogPageEvent("ClaimInput Load");

            // Initialize Control(s)
            InitializeControl();
           
            // Opens the shared DbConn used by the manager and provider calls below; it stays open
            // until CloseDB after the user controls have been added.
            base.OpenDB();

            string strError = string.Empty;
            ClaimDataGridManager bizDatagridManager = new ClaimDataGridManager();

            // IsResubmitEvent and IsApproverEdit are only set when the edit parameter is also
            // present; resubmit or role on its own leaves them false.
            ClaimProvider claimPrvd = new ClaimProvider
            {
                IsEntryByAdmin = Request.Params["isentrybyadmin"] != null,
                IsResubmitEvent = IsEditEvent && IsResubmit,
                IsApproverEdit = IsEditEvent && IsApprover,
                IsEditRecordEvent = IsEditEvent,
                ClaimApproved = ClaimApproved
            };
                     
            if (IsEditEvent)
            {
                // In edit mode the status and approved values from the query string go to the
                // manager first, and any problem is written into strError, which is later handed
                // to InitialDataGrid.
                bizDatagridManager.ManageClaimApprovedStatus(ref strError, ClaimStatus, ClaimApproved);

                string strClmCode = bizDatagridManager.GetMedicalCode(ref DbConn, TransNo);
                // An empty code from the lookup keeps the label's existing text instead of
                // clearing it.
                lblClaimCode.Text = !string.IsNullOrEmpty(strClmCode) ? strClmCode : lblClaimCode.Text;

                // Runs for approvers editing a claim (role present) but not on a resubmit;
                // IsEditByAdmin and AmendedBy tell the manager who amended it.
                if (!IsResubmit && IsApprover)
                {

                    string strAmendedBy = AmendedBy;

                    bizDatagridManager.ManageReSubmitEvent(ref DbConn, IsEditByAdmin, _sEmpNo, TransNo, strAmendedBy, ref strError);                    
                }
            }
            else
            {
                // A new claim takes its code straight from the claim parameter, or "" when that
                // parameter is absent.
                lblClaimCode.Text = ClaimCode;
            }

            // Get drop down list configuration.
            DropDownListDataManager ddlManager = new DropDownListDataManager();
            TsGridHelper helper = new TsGridHelper();            

            // Must run before the ClaimCard's template unique key is read further down, because
            // that key comes from the card loaded here for the employee, claim code and
            // transaction.
            claimPrvd.SetClaimCard(ref DbConn, _sEmpNo, lblClaimCode.Text.Trim(), TransNo, AmendedBy);

            // For Template Control event
            ClmEventFlag templCtrlEvtStatus = new ClmEventFlag
            {
                IsApprover = this.IsApprover,
                IsApproverEdit = this.IsApprover,
                IsEditRecordEvent = this.IsEditEvent,
                IsEditDraftRecordEvent = this.IsEditDraft,
                IsResubmitRejected = this.IsReSubmitRejected,
                IsResubmit = this.IsResubmit,
                IsTravelRequest = false
            };

            // Session-level settings (GST formula, future-date rule, exchange-rate decimals) and
            // the helpers below are set on the manager before InitialDataGrid is called.
            bizDatagridManager.GstFormula = EClaimSession.GSTFormula;
            bizDatagridManager.ApplicationName = LoginSession.EApplication;
            bizDatagridManager.DisabledFutureDateEntry = EClaimSession.DisabledClaimFutureDate;
            bizDatagridManager.ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint;

            bizDatagridManager.DdlManager = ddlManager;
            // The grid's required-field check and control-status callbacks are bound to the
            // TsGridHelper instance created above.
            bizDatagridManager.DelegateCheckRequiredField = new TSDataGrid.CheckRequiredFieldDelegate(helper.CheckRequiredField);
            bizDatagridManager.DelegateControlStatus = new TSDataGrid.SetControlStatusDelegate(helper.SetControlStatus);
            // Physical path of the xml_attachments folder one level above the page, resolved
            // through Server.MapPath.
            bizDatagridManager.ServerMapPath = Server.MapPath("../xml_attachments/");

            // A false result is reported only after CloseDB, through a message prompt built from
            // eClaimContext's ErrorMsg entry.
            bool gridLoaded = bizDatagridManager.InitialDataGrid(ref DbConn
                                                                   , TSDataGrid1
                                                                   , Session["DbToken"] as Lorrerex.DbUtil.DbToken
                                                                   , lblClaimCode.Text
                                                                   , LoginSession.EmpNo
                                                                   , _sEmpNo
                                                                   , strError
                                                                   , claimPrvd
                                                                   , templCtrlEvtStatus
                                                                   , false
                                                                   , IsReSubmitRejected);

            /*
             * Base on spec CLM_0032v0.1 No.2, Should always pre-fill one blank claim line when the claim bill is newly created.
             * There is an error on page when user clicks on new button eClaim is not really allow an user to create a new entry instead it always load existing grid load details.
             * As for the workaround the check below will invoke the datagrid manager's method when the page load count is less than 2, false direct user entry, user will not be able to load twice or more as Page Load Count has bee manually inserted on the view state
             */
            if (PageLoadCount < 2)
            {
                //ABIM-9 Read setup on app.config, WebUtil.Setting.cs
                if (Request.Params["new"] != null && EClaimSession.ShowClaimRow)
                {
                    // Initial data grid - Sub Cat Dropdown
                    hdnSubCode.Value = string.Empty;

                    // Adds the pre-filled blank line only on the very first load (PageLoadCount
                    // 1), only for a new claim, and only when the ShowClaimRow setting is on;
                    // postbacks read 2 and skip it.
                    TSDataGrid1.DataGrid_NewRow();
                }
            }

            SetPageName();
            // Template key of the loaded claim code; it decides which header, legend and footer
            // controls the two calls below add, and an empty key adds none.
            string clm_unique_key = claimPrvd.ClaimCard.ClaimCodeInfo.Template_UniqueKey;

            // Bind User Control based on value of CLAIM_CODE.TEMPLATE_UNIQUE_KEY
            CheckUserControl(clm_unique_key);

            // Set value for Footer User Control
            SetFooterUserControlValue(clm_unique_key);

            base.CloseDB();

            if(!gridLoaded)
            {
                MsgBox.MsgPrompt(this, eClaimContext.Current["ErrorMsg"].ToString());
            } 
         
            // PLSD-10
            Helper.LogPageEvent("ClaimInput Load Done");
        }        

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        private void SetPageName()
        {
            // Approver takes precedence over edit, so ?edit=1&role=x shows the Supervisor module
            // with Approve Claim; only new claims tell an entry officer (EO present) apart from an
            // employee.
            if (IsApprover)
            {
                ucPageNavigation1.ModuleName = "Supervisor";
                ucPageNavigation1.PageName = "Approve Claim";
            }
            else if (IsEditEvent)
            {
                ucPageNavigation1.ModuleName = "Existing Claim";
                ucPageNavigation1.PageName = "Edit Claim";
            }
            else
            {
                if (Request.Params["EO"] != null)
                {
                    ucPageNavigation1.ModuleName = "Entry Officer";
                }
                else
                {
                    ucPageNavigation1.ModuleName = "Employee";
                }
                ucPageNavigation1.PageName = "New Claim";
            }
        }

        /// <param name="sUniqueKey">CLAIM_CODE.TEMPLATE_UNIQUE_KEY</param>
        private void CheckUserControl(string sUniqueKey)
        {
            if (!string.IsNullOrEmpty(sUniqueKey))
            {
                // Keys are compared ignoring case; CYVEMEX_TRANS adds its legend to the body
                // panel, while the oversea, travel and overseas keys load header controls with
                // fixed IDs.
                if (sUniqueKey.EqualsIgnoreCase("CYVEMEX_TRANS"))
                {
                    Control ucCyvemex = Page.LoadControl("../UserControl/ucCyvemexLegend.ascx");

                    pnlUserControl.Controls.Add(ucCyvemex);
                }
                else if (sUniqueKey.EqualsIgnoreCase("CYVEMEX_OVERSEA"))
                {
                    Control ucCyvemexOversea = Page.LoadControl("../UserControl/ucCyvemexOversea.ascx");
                    ucCyvemexOversea.ID = "ucCyvemexOversea";
                    pnlHeaderUserControl.Controls.Add(ucCyvemexOversea);
                }
                else if (sUniqueKey.EqualsIgnoreCase("CALVOVEL_TRAVEL"))
                {
                    Control ucCalvovel = Page.LoadControl("../UserControl/ucCalvovelTravel.ascx");
                    ucCalvovel.ID = "ucCalvovelTravel";
                    pnlHeaderUserControl.Controls.Add(ucCalvovel);
                }
                else if (sUniqueKey.EqualsIgnoreCase("C21_OVERSEAS"))
                {
                    Control ucC21Overseas = Page.LoadControl("../UserControl/ucC21Overseas.ascx");
                    ucC21Overseas.ID = "ucC21Overseas";
                    pnlHeaderUserControl.Controls.Add(ucC21Overseas);
                }
                else
                {
                    // For any other key the ShowInfoLegend setting wins: when it is on, the
                    // generic legend is added and the VALROBEX_TRANS and VALROBEX_OT branches are
                    // never reached.
                    if (EClaimSession.ShowInfoLegend)
                    {
                        Control ucInfoLegend = Page.LoadControl("../UserControl/ucInfoLegend.ascx");
                        pnlUserControl.Controls.Add(ucInfoLegend);
                    }
                    else if (sUniqueKey.EqualsIgnoreCase("VALROBEX_TRANS"))
                    {
                        // Builds an inline header showing the employee's home-base mileage instead
                        // of loading a control; the value fills the {0} placeholder in front of
                        // "km".
                        Literal ucValrobex = new Literal();
                        ucValrobex.ID = "valrobex_trans";

                        // Opens its own database scope around the mileage lookup for _sEmpNo.
                        base.OpenDB();
                        ClmEmployeeAdapter adapter = new ClmEmployeeAdapter();
                        double mil = adapter.GetMileage(ref DbConn, _sEmpNo);
                        base.CloseDB();
                        string tempMil = "<div id='abc'><b>" +
                                            "<span style='color:red'>Home Base Mileage:</span>" +
                                            "<span> {0}km</span>" +
                                        "<b></div>";
                        ucValrobex.Text = string.Format(tempMil, mil);
                        pnlHeaderUserControl.Controls.Add(ucValrobex);                         
                    }
                    else if (sUniqueKey.EqualsIgnoreCase("VALROBEX_OT"))
                    {
                        Control ucValrobexOT = Page.LoadControl("../UserControl/ucValrobexOTHeaderBar.ascx");
                        ucValrobexOT.ID = "ucValrobexOT";
                        pnlHeaderUserControl.Controls.Add(ucValrobexOT);
                    }
                }               
            }
        }

        /// <param name="sUniqueKey">CLAIM_CODE.TEMPLATE_UNIQUE_KEY</param>
        private void SetFooterUserControlValue(string sUniqueKey)
        {
            if (!string.IsNullOrEmpty(sUniqueKey))
            {
                // RGS_CPST and RGS_LDS share one summary control in the footer panel; any other
                // key, or an empty one, adds nothing.
                if (sUniqueKey.EqualsIgnoreCase("RGS_CPST") ||
                    sUniqueKey.EqualsIgnoreCase("RGS_LDS"))
                {
                    Control ucRgsCpstSummary = Page.LoadControl("../UserControl/ucRgsCpstSummary.ascx");
                    ucRgsCpstSummary.ID = "ucRgsCpstSummary";

                    pnlFooterUserControl.Controls.Add(ucRgsCpstSummary);
                }
            }
        }
       
        protected void InitializeControl()
        {
            // Turns off browser caching of the page through WebHelper.
            WebHelper.SetNoCache(Page);

            // The transaction number is HTML-encoded before display, as is the entry-employee text
            // below.
            lblTransNo.Text = HttpUtility.HtmlEncode(TransNo);

            // The target employee is chosen in this order: the EO parameter (an entry officer
            // entering for someone else, whose name from eoname is also shown), then the empno
            // parameter in edit mode, which must then be present, and otherwise the logged-in
            // user.
            if (Request.Params["EO"] != null)
            {
                _sEmpNo = Request.Params["EO"].Trim();
                lblEntryEmployee.Text =  HttpUtility.HtmlEncode("[" + _sEmpNo + "] " + Request.Params["eoname"]);
                lblEntryEmployee.Visible = true;
                spanEntryEmployee.Attributes.Add("style", "display:");
            }
            else if (IsEditEvent)
            {
                _sEmpNo = Request.Params["empno"].Trim();
            }
            else
            {
                _sEmpNo = TokenLogin.EmpNo;
            }

            // Another employee's claim only for an approver (role) or the eClaim administrator, or for his entry officer.
            if (!_sEmpNo.EqualsIgnoreCase(TokenLogin.EmpNo) && !(Request.Params["EO"] == null && IsApprover && EClaimSession.IsApprover))
            {
                // Reached when the target is not the logged-in user, unless there is no EO
                // parameter, a role parameter is present and the session marks the user as an
                // approver; an employee that IsListedEmp rejects is replaced by the logged-in
                // user, so later loads show the user's own claims.
                base.OpenDB();
                if (!FrontEndBasePage.IsListedEmp(ref DbConn, _sEmpNo))
                {
                    _sEmpNo = TokenLogin.EmpNo;
                }
                base.CloseDB();
            }

            if (Request.Params["edit"] != null && Request.Params["role"] != null && Request.Params["resubmit"] == null && Request.Params["editdraft"] == null)
            {
                // An approver editing an existing claim (edit and role present, not a resubmit or
                // draft edit) gets no New or Submit button.
                btnNew.Visible = false;
                btnSubmit.Visible = false;
            }

            divEntitlement.Visible = EClaimSession.ShowEntitlementRow;
        }

        #region Events of UI

        protected void btnNew_Click(object sender, EventArgs e)
        {
            // EditItemIndex -1 means no row is open for editing; a new row is refused while one is
            // open.
            if (TSDataGrid1.EditItemIndex > -1)
            {
                MsgBox.ErrPrompt(this.Page, "Please save your record before add new record.");
                return;
            }

            hdnSubCode.Value = string.Empty;
            TSDataGrid1.DataGrid_NewRow();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // PLSD-10
            Helper.LogPageEvent("ClaimInput - Submit");

            // Disabled at the start and re-enabled on each early return, so it stays disabled only
            // when the request goes on to the redirect.
            btnSubmit.Enabled = false;

            // A cancel-edit marker from the client closes the open row, so the pending-edit check
            // below lets submission continue.
            if (hidValue.Value.Contains("canceledit"))
            {
                TSDataGrid1.EditItemIndex = -1;
            }

            if (TSDataGrid1.EditItemIndex > -1)
            {
                MsgBox.MsgPrompt(this.Page, "Please save your record before proceed to next step.");
                 
                btnSubmit.Enabled = true;
                return;
            }

            // Refuses submission when the grid's table source holds no rows.
            if(TSDataGrid1.TableSource.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(this.Page, "No record to submit.");

                btnSubmit.Enabled = true;
                return;
            }          

            // Each known parameter present on this request is trimmed and appended as &name=value,
            // e.g. edit=admin and role=SUP give "&edit=admin&role=SUP"; absent ones are skipped.
            string pms = string.Empty;
            if (Request.Params["edit"] != null)
            {
                pms = "&edit=" + Request.Params["edit"].Trim();
            }

            if (Request.Params["role"] != null)
            {
                pms += "&role=" + Request.Params["role"].Trim();
            }

            if (Request.Params["claimapprove"] != null)
            {
                pms += "&claimapprove=" + Request.Params["claimapprove"].Trim();
            }

            if (Request.Params["status"] != null)
            {
                pms += "&status=" + Request.Params["status"].Trim();
            }

            if (Request.Params["EO"] != null)
            {
                pms += "&EO=" + Request.Params["EO"].Trim();
            }

            if (Request.Params["eoname"] != null)
            {
                pms += "&eoname=" + Request.Params["eoname"].Trim();
            }

            if (Request.Params["resubmit"] != null)
            {
                pms += "&resubmit=" + Request.Params["resubmit"].Trim();
            }
            

            if (!string.IsNullOrEmpty(hidValue.Value))
            {
                // The cancel-edit marker must not be passed on to the Submit page, or the user
                // is sent back and forth between the input and submit pages.
                pms += hidValue.Value.Replace("&canceledit", "");
            }

            // Passes on _sEmpNo as empno, which after the listing check in InitializeControl may
            // differ from the incoming empno parameter.
            if (!string.IsNullOrEmpty(_sEmpNo))
            {
                pms += "&empno=" + _sEmpNo.Trim();
            }

            if (Request.Params["isentrybyadmin"] != null)
            {
                pms += "&isentrybyadmin=1";
            }

            //PLSD-20. Release db resource for doing overlap checking in another page later
            TSDataGrid1.SetDispose();

            Helper.LogPageEvent("ClaimInput - Submit Done");

            // Built before the overtime check so that the prompt path and the plain path both lead
            // to the same URL.
            String redirect = "Submitpage.aspx?trans_no=" + TransNo + "&claim=" + lblClaimCode.Text.Trim() + pms;

            // Only OTRDPH claims with IsValrobex are checked; more than 72 overtime hours on the
            // transaction shows a prompt before redirecting, while exactly 72 redirects directly.
            if (lblClaimCode.Text.Trim() == "OTRDPH" && EClaimSession.IsValrobex)
            {
                base.OpenDB();

                ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
                double otHours = empAdapter.GetOtHours(ref DbConn, TransNo);
                if (otHours > 72)
                {

                    // CloseDB is called on both paths before leaving.
                    base.CloseDB();
                    MsgBox.PromptAndRedirect(this.Page , "OT hours per month exceeds the Limit [72 Hours/Month].", redirect);
                    return;

                }

                base.CloseDB();
            }

            Response.Redirect(redirect); 
            
        }

        protected void btnSave_Click(object sender, EventArgs e)
        { 
        }

        [WebMethod(EnableSession = true)]
        public static string CheckSubCode(string sSubCode, string sClaimCode, string sClientId)
        {
            // Page method callable from client script with session state; being static it has no
            // page DbConn, so it opens a connection from the session's DbToken and closes it
            // before returning the adapter's result unchanged.
            ClmMiscHelperAdapter miscAdpter = new ClmMiscHelperAdapter();
            DbConnect objConn = new DbConnect();
            objConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string result = miscAdpter.CheckSubCode(ref objConn, sSubCode, sClaimCode.Trim(), sClientId);
            objConn.CloseConnection();
            return result;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckDayOfWeek(string sDate, string sClientId)
        {
            string str = string.Empty;
            //MKT266 Server machine is formated to display day of the week in German, correct it to get day name in English.
            string key = LoginSession.Company.EqualsIgnoreCase("COH") ? "STRING10" : "DAYOFWEEK";
            return sClientId + "" + key + "@" + sDate + "" + str;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string sCurrencyCode, string sClientId, string sMedDate)
        {
            if (!string.IsNullOrEmpty(sMedDate) && !string.IsNullOrEmpty(sCurrencyCode))
            {
                CurrencyAdapter currencyAdapter = new CurrencyAdapter();
                DbConnect objConn = new DbConnect();

                objConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                string results = currencyAdapter.GetCurrencyRate(ref objConn, sCurrencyCode, 
                    Convert.ToDateTime(sMedDate));
                if (!string.IsNullOrEmpty(results))
                {
                    objConn.CloseConnection();
                    return sClientId + "EXG_RATE@" + results;
                }

                objConn.CloseConnection();
            }

            return sClientId + "EXG_RATE@0.00";
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubClaimDefaultValue(string sSubCode, string sClaimCode, string sClientId)
        {
            // Same connection pattern as CheckSubCode, but the adapter result is prefixed with
            // sClientId and "CURRENCY1@".
            ClmMiscHelperAdapter miscAdpter = new ClmMiscHelperAdapter();
            DbConnect objConn = new DbConnect();
            objConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string result = miscAdpter.GetSubClaimDefaultValue(ref objConn, sSubCode, sClaimCode.Trim(), sClientId);
            objConn.CloseConnection();
            return sClientId + "CURRENCY1@" + result;
        }

        [WebMethod(EnableSession = true)]
        public static string GetSubCodeDefaultValue(string sSubCode, string sClaimCode, string sClientId)
        {
            // Uses the same "CURRENCY1@" prefix as GetSubClaimDefaultValue and differs only in the
            // adapter method it calls.
            ClmMiscHelperAdapter miscAdpter = new ClmMiscHelperAdapter();
            DbConnect objConn = new DbConnect();
            objConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            string result = miscAdpter.GetSubCodeDefaultValue(ref objConn, sSubCode, sClaimCode.Trim(), sClientId);
            objConn.CloseConnection();
            return sClientId + "CURRENCY1@" + result; 
        }

        #endregion
    }
}
