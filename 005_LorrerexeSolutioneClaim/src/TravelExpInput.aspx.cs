/*
 * Lets an employee enter travel expenses against an approved travel request, then save them, copy
 * the request's detail lines in as expenses, and submit the claim. Page_Load calls
 * InitializeControl to fix the expense transaction number, the expense settings and the employee
 * whose claim is handled. On the first load it fills the request dropdown. InitialVStyleControl
 * then wires the vExpenses holder to a TravelExpensesProvider whenever TravelReqTransNo yields a
 * request number. Values kept across postbacks live in ViewState under the Vs constants, and
 * Page_Load opens the database connection that Page_Unload closes. Save, copy and submit report
 * back through client scripts that show a message and navigate.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using System.Data.Common;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class TravelExpInput : FrontEndBasePage
    {
        /// <summary>
        /// Built in InitialVStyleControl only when a travel request number is known; it supplies
        /// the expression and before-update callbacks handed to vExpenses.
        /// </summary>
        private TravelExpensesProvider _expProvider;
        private const string VsCode = "VsCode";
        private const string VsSubClaim = "VsSubClaim";
        /// <summary>
        /// Holds the expense transaction number chosen on the first request, so every postback
        /// reuses it instead of the newly generated one.
        /// </summary>
        private const string VsTransNo = "VsTransNo";
        /// <summary>
        /// Both setting keys are filled from the "EXP" settings once; the first feeds
        /// vExpenses.Initialize, the second is passed as DtOriginTravelExp and used as the template
        /// when copying.
        /// </summary>
        private const string VsTravelExpSetting = "VsTravelExpSetting";
        private const string VsOriginTravelExpSetting = "VsOriginTravelExpSetting";
        protected const string WatermarkText = "Search Approved Travel Expenses Here";
        /// <summary>
        /// Cell indexes rewritten in gvTravel_RowDataBound; they must match the column order of
        /// gvTravel.
        /// </summary>
        private const int DepartureCol = 1;
        private const int DestinationCol = 2;
        /// <summary>
        /// Set by InitializeControl on every request, before FillDdl, btnSearch_Click and
        /// InitialVStyleControl read it.
        /// </summary>
        private string _sEmpNo = string.Empty;

        private string ClaimApproved
        {
            // Empty when absent; passed on to the detail popup and to the email builder.
            get { return Request.Params["claimApprove"] ?? ""; }
        }

        /// <summary>
        /// Returns the edit parameter's value itself, while IsEditEvent only checks that it exists.
        /// </summary>
        private string AmendedBy
        {
            get { return Request.Params["edit"] ?? string.Empty; }
        }

        private bool IsEditEvent
        {
            // These flags test only whether the parameter is present; its value is ignored.
            get { return Request.Params["edit"] != null; }
        }

        private bool IsApprover
        {
            get { return Request.Params["role"] != null; }
        }

        private bool IsReSubmit
        {
            get { return Request.Params["resubmit"] != null; }
        }

        private bool IsReSubmitRecord
        {
            get
            {
                // True only when claimapprove is present and converts to false and resubmit is
                // present. Example: ?claimapprove=0&resubmit=1 gives true; without claimapprove it
                // gives false.
                return Request.Params["claimapprove"] != null
                       && !ConvertUtil.ConvertObjToBool(Request.Params["claimapprove"])
                       && Request.Params["resubmit"] != null;
            }
        }

        protected string TravelReqTransNo
        {
            get
            {
                // The query string wins over the dropdown, which wins over the search box.
                // Example: with reqtransno=T9 in the URL and T5 chosen in the dropdown, the result
                // is T9.
                if (Request.Params["reqtransno"] != null)
                    return Request.Params["reqtransno"];

                // Index 0 is the blank entry FillDdl inserts, so only a real request counts.
                if (ddlTravelReq.SelectedIndex > 0)
                    return ddlTravelReq.SelectedValue.Trim();

                if (!string.IsNullOrEmpty(txtSearchTrvReq.Text))
                    return txtSearchTrvReq.Text;

                return "";
            }
        }

        protected string SearchType
        {
            get
            {
                // "TXT" is returned whenever no dropdown entry is chosen, even if the search box
                // is empty; the value goes into the copy redirect as serchtype.
                if (ddlTravelReq.SelectedIndex > 0)
                    return "DDL";

                return "TXT";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseInput Load");
            // The connection opened here stays open for the whole request, because
            // InitializeControl and the binding steps use DbConn, and Page_Unload closes it.
            OpenDB();

            // Runs before FillDdl because the pending-request list is filtered by the employee
            // number that InitializeControl sets.
            InitializeControl();
            if (!IsPostBack)
            {
                FillDdl();
                // On the first load TravelReqTransNo can only come from the query string, because
                // the dropdown was just filled and nothing is selected yet.
                ControlUtil.SelectByValue(ddlTravelReq, TravelReqTransNo);
                // VsCode is read by gvTravel_RowDataBound to turn departure and destination codes
                // into descriptions; VsSubClaim becomes vExpenses.dtSubCode.
                GetCode(VsCode, "CTY", "");
                GetCode(VsSubClaim, "SUB", "");
            }

            // A request number in the URL locks the selection and rebinds the request grid on
            // every load, postbacks included.
            if (Request.Params["reqtransno"] != null)
            {
                DisableSelection();
                BindTravelRequestFormData();
            }
            
            // Page_Load runs before control event handlers, so vExpenses is initialized before any
            // button handler of this postback uses it.
            InitialVStyleControl();
            Helper.LogPageEvent("TravelExpenseInput Load Done");
        }
        
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            var cardDataMgr = new ClaimCardDataManager();
            // CreateNewTransNo is called on every request without trans_no, but only the value
            // from the first request is stored below.
            string sTransNo = Request.Params["trans_no"] ??
                              cardDataMgr.CreateNewTransNo(EClaimSession.PostGenerateTransNo);
            if (ViewState[VsTransNo] == null)
            {
                ViewState.Add(VsTransNo, sTransNo);
            }

            if (ViewState[VsTravelExpSetting] == null)
                StoreTravelExpSettingsIntoViewState(VsTravelExpSetting, "EXP");

            if (ViewState[VsOriginTravelExpSetting] == null)
                StoreTravelExpSettingsIntoViewState(VsOriginTravelExpSetting, "EXP");

            // The employee is taken from EO, then from empno when editing, then from the login
            // token; the check below can replace it with the logged-in employee.
            if (Request.Params["EO"] != null)
                _sEmpNo = Request.Params["EO"].Trim();
            else if (Request.Params["edit"] != null)
                _sEmpNo = Request.Params["empno"].Trim();
            else
                _sEmpNo = ((LoginToken)Session["LoginToken"]).EmpNo;

            // Another employee's claim only for an approver (role) or the eClaim administrator, or for his entry officer.
            if (!(Request.Params["EO"] == null && IsApprover && EClaimSession.IsApprover) && !IsListedEmp(ref DbConn, _sEmpNo))
                _sEmpNo = LoginSession.EmpNo;

            if (Request.Params["reqtransno"] != null)
            {
                ChangeSearchBtnStatus("CLEAR", "Clear Selection");

                // SelectedIndex is below zero only when the dropdown holds no items, so the search
                // box shows the request number instead.
                if (ddlTravelReq.SelectedIndex < 0 && Request.Params["reqtransno"] != null && string.IsNullOrEmpty(txtSearchTrvReq.Text))
                {
                    txtSearchTrvReq.Text = Request.Params["reqtransno"];
                }
            }

            // An approver editing gets the "SAVE" command, which btnSaveExpenses_Click uses to
            // return to the approval page; submitting is hidden.
            if (((Request.Params["edit"] != null)) && (Request.Params["role"] != null)) // Is Approver
            {
                btnSaveExpenses.CommandName = "SAVE";
                btnSubmit.Visible = false;
            }
        }

        protected void InitialVStyleControl()
        {
            DropDownListDataManager dataMgr = new DropDownListDataManager();
            string sTransNo = ViewState[VsTransNo].ToString();

            // Filters the holder's rows by transaction number, doubling single quotes inside the
            // literal. Example: O'1 becomes TRANS_NO ='O''1'.
            string sClause = "TRANS_NO ='" + sTransNo.Replace("'", "''") + "'";
            string sDefaultCategory = EClaimSession.TravelExpCode;

            // The detail HTML is generated on every load, even when no request number is known.
            GenerateTravelRequestDetail(TravelReqTransNo);

            if (!string.IsNullOrEmpty(TravelReqTransNo))
                sClause = sClause + " AND TRAVEL_REQ_TRANS_NO = '" + TravelReqTransNo.Replace("'", "''") + "'";

            lblTransNo.Text = sTransNo;
            // Without a request number the holder is left uninitialized, which is the state the
            // Clear path in btnSearch_Click returns to.
            if (!string.IsNullOrEmpty(TravelReqTransNo))
            {
                _expProvider = new TravelExpensesProvider
                                   {
                                       IsReSubmitEvent = IsReSubmit,
                                       IsEditRecordEvent = IsEditEvent,
                                       IsApproverEdit = (IsEditEvent && IsApprover)
                                   };

                // The provider gets the employee, category, transaction number and amending user
                // before its callbacks are handed to vExpenses.
                _expProvider.SetClaimCard(ref DbConn, _sEmpNo, sDefaultCategory, sTransNo, AmendedBy);
                vExpenses.EmpNo = _sEmpNo;
                vExpenses.IsTravelExpenses = true;
                vExpenses.dbToken = Session["DbToken"] as DbToken;
                vExpenses.dtSubCode = (DataTable)ViewState[VsSubClaim];
                vExpenses.ReqFormTransNo = TravelReqTransNo;
                vExpenses.TransNo = sTransNo;
                vExpenses.ClaimCode = sDefaultCategory;
                vExpenses.QueryCondition = sClause;
                vExpenses.TemplateFileName = PathHelper.AssembleTemplatePath(EClaimSession.TravelExpTemplateFileName);

                vExpenses.DelegateGetExpression = _expProvider.GetExpressionDelegate;

                vExpenses.ToSetControlStatusDelegate =
                    new GroupFieldAdapter().GetControlStatus;
                vExpenses.DtOriginTravelExp = GetOriginExpSettingTable(VsOriginTravelExpSetting);

                // Initialize receives the working settings table, the provider's before-update
                // callback and the category dropdown source; every other vExpenses property must
                // be set before this call.
                vExpenses.Initialize(ref DbConn, GetExpSettingTable(VsTravelExpSetting),
                                     _expProvider.BeforeUpdate, dataMgr.GetDropDownListCat);
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the connection opened in Page_Load.
            CloseDB();
        }

       protected void FillDdl()
        {
            // Lists pending travel requests of _sEmpNo under the travel expense code; on failure
            // the database error is shown and the dropdown stays empty.
            if (!new ClmTravelRequestAdapter().GetPendingClaimTravelReq(ref DbConn, "dtTravel", _sEmpNo, EClaimSession.TravelExpCode))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            
            var dtTravel = DbConn.dbDataSet.Tables["dtTravel"];
            if (dtTravel != null && dtTravel.Rows.Count > 0)
            {
                // transno [ departure - destination ]
                foreach (DataRow dr in dtTravel.Rows)
                {
                    // DEPARTURE_FROM and DESTINATION are optional columns guarded by Contains,
                    // while TRANS_NO and REMARK are read directly.
                    string sDeparture = dr.Table.Columns.Contains("DEPARTURE_FROM") ? dr["DEPARTURE_FROM"].ToString().Trim() : "";
                    string sDestination = dr.Table.Columns.Contains("DESTINATION") ? dr["DESTINATION"].ToString().Trim() : "";
                    string sTransNo = dr["TRANS_NO"].ToString().Trim();

                    // For a MULTIPLE destination, the stops in REMARK are shown as a chain.
                    // Example: "KL,SG/HK" becomes "KL > SG > HK".
                    if (sDestination.EqualsIgnoreCase("MULTIPLE"))
                    {
                        var sbMultiple = new StringBuilder(dr["REMARK"].ToString());
                        sbMultiple.Replace(",", " > ");
                        sbMultiple.Replace(@"/", " > ");
                        sbMultiple.Replace("-", " > ");
                        sbMultiple.Replace("&", " > ");
                        sbMultiple.Replace(";", " > ");
                        sDestination = sbMultiple.ToString();
                    }

                    // Both parts are needed for a route. Example: T001 from KL to SG gives "T001 [
                    // KL - SG ] ", and a missing part gives "T001 [  ] ".
                    string sTravelDetail = !string.IsNullOrEmpty(sDeparture) && !string.IsNullOrEmpty(sDestination)
                                               ? sDeparture + " - " + sDestination
                                               : "";

                    ddlTravelReq.Items.Add(new ListItem(sTransNo + " [ " + sTravelDetail + " ] ", sTransNo));
                }
                // The blank first entry is added only when rows exist, so with no pending requests
                // the dropdown has no items at all.
                ddlTravelReq.Items.Insert(0, new ListItem("", ""));
            }

        }

        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView) e.Row.DataItem;

                // The stored code is replaced by its description from VsCode.
                if (!string.IsNullOrEmpty(drv["DEPARTURE_FROM"].ToString()))
                {
                    e.Row.Cells[DepartureCol].Text = Helper.GetCodeDesc((DataTable) ViewState[VsCode], drv["DEPARTURE_FROM"].ToString().Trim());
                }

                string sCountryTo = drv["DESTINATION"].ToString();
                if (!string.IsNullOrEmpty(sCountryTo))
                {
                    if (sCountryTo.EqualsIgnoreCase("MULTIPLE"))
                    {
                        // The remark is HTML-encoded because a cell's Text is written to the page
                        // as raw HTML.
                        string sRemarks = " [" + HttpUtility.HtmlEncode(drv["REMARK"].ToString().Trim()) + "]";
                        e.Row.Cells[DestinationCol].Text = "MULTIPLE" + sRemarks;
                    }
                    else
                    {
                    e.Row.Cells[DestinationCol].Text = Helper.GetCodeDesc((DataTable) ViewState[VsCode], sCountryTo);
                }
            }
        }
        }
        protected void gvExpenses_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// The input and button areas are hidden first; BindTravelRequestFormData shows them again
        /// only when a request number resolves.
        /// </summary>
        protected void ddlTravelReq_SelectedIndexChanged(object sender, EventArgs e)
        {
            divInput.Visible = false;
            divButton.Visible = false;
            tblTravelRequestDetail.Visible = true;
            spMultiple1.Visible = false;
            spMultiple2.Visible = false;

            OpenDB();
            BindTravelRequestFormData();
            CloseDB();
            DisableSelection();
            // The search box is cleared so that picking the blank entry later cannot fall back to
            // old search text in TravelReqTransNo.
            txtSearchTrvReq.Text = "";
            ChangeSearchBtnStatus("CLEAR", "Clear Selection");
            WebHelper.ClearSession("SessionToAdd");
        }

        protected void btnSaveExpenses_Click(object sender, EventArgs e)
        {
            // UpdateData runs before the reason check, and SaveData runs after it.
            vExpenses.UpdateData(sender, e);
            if (IsEditEvent && IsApprover)
            {
                // An approver must give an amendment reason; without one the client prompt is
                // shown and nothing is saved.
                if (string.IsNullOrEmpty(txtReason.Text))
                {
                    ScriptManager.RegisterStartupScript(Page, GetType(), "On_Load", "PromptReasonForAmendment();", true);
                    return;
                }

                vExpenses.ReasonAmendment = txtReason.Text;
            }
            vExpenses.SaveData(sender, e);

            if (!vExpenses.IsValid)
                return;

            WebHelper.ClearSession("SessionToAdd");
            // The command is "SAVE" only when InitializeControl set it for an approver edit.
            if (btnSaveExpenses.CommandName != "SAVE")
            {
                // reqtransno is added when missing, so the reload reopens the same request.
                // Example: ...aspx?trans_no=1 becomes ...aspx?trans_no=1&reqtransno=T001.
                string rawUrl = Request.RawUrl.IndexOf("reqtransno") != -1 ? Request.RawUrl : (Request.RawUrl + (Request.RawUrl.IndexOf('?') != -1 ? "&" : "?") + "reqtransno=" + TravelReqTransNo);
                ScriptMgrMsgPrompt("Record Saved successfully.", true,
                                                   rawUrl);
            }
            else if (IsApprover)
            {
                ScriptMgrMsgPrompt("Record Saved successfully.", true,
                                   "../../Supervisor/Travel/ApproveTravelExp.aspx");
            }
        }

        /// <summary>
        /// Saves the current input first and stops when it is invalid, then copies the request's
        /// detail lines into this expense transaction.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            OpenDB();
            vExpenses.SaveData(sender, e);
            if (!vExpenses.IsValid)
                return;

            if (!string.IsNullOrEmpty(TravelReqTransNo))
            {
                var gh = new GridHelper();
                string[] qfCol = GetColumns();
                // Marks the page as having copied, before the detail query runs.
                ViewState.Add("VsCopied", true);

                #region Query Travel Request

                //Get Travel Request
                var ta = new ClmTravelRequestDetailAdapter();
                var prm = new ClmTravelRequestDetailAdapter.Parameter();
                prm.Query.QueryField = qfCol;
                prm.Query.TransNo = TravelReqTransNo;
                // Only detail lines of expense category "EXP" are loaded, for the columns from
                // GetColumns.
                prm.Query.ExpensesCategory = "EXP";
                if (!ta.Open(ref DbConn, "dtTravelReqDetail", prm))
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                #endregion

#region Copy Query Data

                var dtMedicalReq = DbConn.dbDataSet.Tables["dtTravelReqDetail"];
                if (dtMedicalReq != null && dtMedicalReq.Rows.Count > 0)
                {
                    var primaryCol = gh.GetPrimaryColumns(DbConn, "MEDICAL").ToArray();
                    // Identifies the target rows by this expense transaction and the request
                    // number, with single quotes doubled.
                    string sPrimaryCriteria = "TRANS_NO = '" + ViewState[VsTransNo].ToString().Replace("'", "''") + "' AND TRAVEL_REQ_TRANS_NO = '" + TravelReqTransNo.Replace("'", "''") + "'";

                    // The copy uses the settings table kept under VsOriginTravelExpSetting as its
                    // template.
                    var dtOriginTemplate = GetOriginExpSettingTable(VsOriginTravelExpSetting);
                    Helper.TrimDt(dtOriginTemplate);
                    
                    new TravelExpensesManager().CopyDataToExpenses(ref DbConn, dtMedicalReq, dtOriginTemplate,
                                                                   EClaimSession.TravelExpCode, primaryCol, qfCol,
                                                                   ViewState[VsTransNo].ToString(),
                                                                   TravelReqTransNo, sPrimaryCriteria,
                                                                   "");
                }
#endregion
                
                WebHelper.ClearSession("SessionToAdd");

                // When reqtransno is already present, only disable_copy and serchtype are
                // appended. Otherwise the '?' or '&' separator is chosen first. Example: ...aspx
                // gives ...aspx?disable_copy=1&reqtransno=T001&serchtype=DDL.
                string sRedirectPage = Request.RawUrl.IndexOf("reqtransno") != -1
                                  ? Request.RawUrl + "&disable_copy=1&serchtype=" + SearchType
                                  : Request.RawUrl + (Request.RawUrl.IndexOf('?') != -1 ? "&" : "?") + "disable_copy=1&reqtransno=" + TravelReqTransNo + "&serchtype=" + SearchType;
                ScriptMgrMsgPrompt("Record copied successfully.", true,
                                   sRedirectPage);
            }
            CloseDB();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseInput - Submit");
            // Saves pending input first; a total that parses to 0 then stops submission.
            vExpenses.SaveData(sender, e);

            if (!vExpenses.IsValid)
                return;

            if (lblTotal.Text.ToDouble() == 0)
            {
                MsgBox.MsgPrompt(this.Page, "Travel expenses are not allowed to submit. Please check your total claimable amount or it must be greater than 0.");
                return;
            }
            OpenDB();

            // The trans_no parameter is preferred over the ViewState number, and both are trimmed.
            string sTransNo = (Request.Params["trans_no"] ?? ViewState[VsTransNo].ToString()).Trim();

            var clmProvider = new ClaimProvider
                                        {
                                            ClaimApproved = Request.Params["claimApprove"] ?? "",
                                            IsResubmitEvent = Request.Params["resubmit"] != null,
                                            IsEditRecordEvent =
                                                Request.Params["edit"] != null,
                                        };

            var emailBuilder = new EmailBuilder
            {
                TravelExpCode = EClaimSession.TravelExpCode,
                ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach,
                DisableOnSubmitEmailAlert = EClaimSession.DisableOnSubmitEmailAlert,
                EnabledStandIn = EClaimSession.EnabledStandIn,
                EnabledEmailCc = EClaimSession.EnabledEmailCc,
                AdminEmail = EClaimSession.AdminEmail,
                AdminUserEmailAddress = EClaimSession.AdminUserEmailAddress,
                HrEmailAddress = EClaimSession.HrEmailAddress,
                SmtpAddr = EClaimSession.SMTPAddr,
                MailQlink = EClaimSession.MailQlink,
                MailQlink2 = EClaimSession.MailQlink2,
                TokenLogin = Session["LoginToken"] as LoginToken,
                IsTravelRequest = false,
                IsTravelExpenses = true,
                SmtpAuth = EClaimSession.SMTPAuth,
                EnabledSsl = EClaimSession.EnableSSL,
                SmtpPort = EClaimSession.SMTP_Port,
                SmtpAuthId = EClaimSession.SMTP_AuthId,
                SmtpAuthPwd = EClaimSession.SMTP_AuthPwd,
                ApplySender = EClaimSession.ApplySender,
                ApproveSender = EClaimSession.ApproveSender,
                MailAppr = EClaimSession.MailAppr,
                MailApprMth = EClaimSession.MailApprMth,
                MailRjct = EClaimSession.MailRjct,
                MailRjctMth = EClaimSession.MailRjctMth,
                MailAlink = EClaimSession.MailAlink,
                MailAlink2 = EClaimSession.MailAlink2
            };

            // The provider takes the builder's travel flags, so both handle this as travel
            // expenses and not as a travel request.
            clmProvider.IsTravelRequest = emailBuilder.IsTravelRequest;
            clmProvider.IsTravelExpenses = emailBuilder.IsTravelExpenses;

            var cardAdapter = new ClaimCardAdapter();
            var prm = new ClaimCardAdapter.Parameter();
            prm.Query.TransNo = sTransNo;
            prm.Query.IsTravelRequest = false;

            // For a resubmission with claimapprove below 1, the record is first set to status "1",
            // and only that case sends an email. Resubmit record ids are submitted either way.
            if (IsReSubmitRecord)
            {
                if (Request.Params["claimapprove"] != null && Request.Params["claimapprove"].ToInt() < 1)
                {
                    var prm2 = new ClaimCardAdapter.Parameter();
                    prm2.Query.TransNo = sTransNo;
                    prm2.Query.Status = "1";
                    prm2.Query.IsTravelRequest = false;

                    cardAdapter.UpdateResubmitRecord(ref DbConn, prm2);
                }

                var recIdList = cardAdapter.GetResubmitClaimRecId(ref DbConn, prm);
                // SubmitClaim takes sTransNo by ref, and the receipt URL below uses its value
                // after the call.
                clmProvider.SubmitClaim(ref DbConn, recIdList.ToArray(), ref sTransNo);

                if (!string.IsNullOrEmpty(Request.Params["claimapprove"]) &&
                    Request.Params["claimapprove"].ToInt() < 1)
                    emailBuilder.BuildEmail(ref DbConn, sTransNo, string.Join(",", recIdList.ToArray()), "", true, ClaimApproved, ddlTravelReq.SelectedValue.Trim());
            }
            else
            {
                // Draft record ids are filtered by the status parameter, or by an empty status
                // when absent.
                prm.Query.Status = Request.Params["status"] ?? string.Empty;

                var recIdList = cardAdapter.GetDraftClaimRecId(ref DbConn, prm);
                clmProvider.SubmitClaim(ref DbConn, recIdList.ToArray(), ref sTransNo);
                emailBuilder.BuildEmail(ref DbConn, lblTransNo.Text, string.Join(",", recIdList.ToArray()), "", false, ClaimApproved, ddlTravelReq.SelectedValue.Trim());
            }
            CloseDB();

            WebHelper.ClearSession("SessionToAdd");

            var sbMedicalExp = new StringBuilder();
            sbMedicalExp.Append("TravelExpList.aspx");
            // Request.Params keys are case-insensitive, so "eo" matches the EO parameter used in
            // InitializeControl.
            if (Request.Params["eo"] != null)
                sbMedicalExp.Append("?role=entryofficer");

            var sbClaimReceipt = new StringBuilder();
            sbClaimReceipt.Append("../ClaimReceipt.aspx");
            sbClaimReceipt.Append("?IsTravelExp=1");
            sbClaimReceipt.Append("&trans_no=" + sTransNo);
            sbClaimReceipt.Append("&reqTransNo=" + TravelReqTransNo);

            var sbScript = new StringBuilder();
            sbScript.Append("window.alert('Record Submitted successfully.');");
            // The receipt URL is JavaScript-encoded because it sits inside a single-quoted string.
            // The script alerts, opens the receipt window and then goes to the list page.
            sbScript.Append("window.open('" + HttpUtility.JavaScriptStringEncode(sbClaimReceipt.ToString()) +
                            "','ClaimReceipt','height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');");
            sbScript.Append(string.Format("window.location.href='{0}';", sbMedicalExp));

            Helper.LogPageEvent("TravelExpenseInput - Submit Done");
            ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmittedScript", sbScript.ToString(), true);
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Only opens the client dialog; the row data comes back through btnAddRowData_Click in
            // hidValue.
            ScriptManager.RegisterStartupScript(Page, GetType(), "ShowFancyBox",
                                                "ShowFancyBox();", true);
        }

        protected void btnAddRowData_Click(object sender, EventArgs e)
        {
            // The holder is looked up by ID; the UI is unblocked even when it is not found.
            var vStyleHolder = FindControl("vExpenses") as VStyleHolder;

            if (vStyleHolder != null)
            {
                vStyleHolder.IsTravelExpenses = true;
                vStyleHolder.AddNewRowData(hidValue.Value);
            }

            ScriptManager.RegisterStartupScript(Page, typeof(Page), "unBlock", "$.unblockUI();", true);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // The button switches between search and clear through CommandName, which
            // ChangeSearchBtnStatus sets.
            if (btnSearch.CommandName != "CLEAR")
            {
                if (!string.IsNullOrEmpty(txtSearchTrvReq.Text))
                {
                    OpenDB();

                    // Looks for an approved request of _sEmpNo matching the typed number; when the
                    // query itself fails, nothing is shown.
                    if (new ClmTravelRequestAdapter().GetApprovedTravelReq(ref DbConn, "dtApprovedTravelRequest", _sEmpNo, txtSearchTrvReq.Text))
                    {
                        var dt = DbConn.dbDataSet.Tables["dtApprovedTravelRequest"];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            tblTravelRequestDetail.Visible = true;
                            BindTravelRequestFormData();
                            DisableSelection();
                            ChangeSearchBtnStatus("CLEAR", "Clear Selection");
                            WebHelper.ClearSession("SessionToAdd");
                        }
                        else
                        {
                            divInput.Visible = false;
                            divButton.Visible = false;
                            tblTravelRequestDetail.Visible = false;
                            MsgBox.MsgPrompt(this, "No Record Found.");
                        }
                    }

                    CloseDB();
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Please input approved travel request's transaction no.");
                }
            }
            else
            {
                // Clear returns to the blank entry, unlocks both inputs, hides the input areas and
                // removes the holder's controls.
                ddlTravelReq.SelectedIndex = 0;
                txtSearchTrvReq.Text = string.Empty;
                ddlTravelReq.Enabled = true;
                txtSearchTrvReq.Enabled = true;
                divInput.Visible = false;
                divButton.Visible = false;
                tblTravelRequestDetail.Visible = false;
                vExpenses.Controls.Clear();
                ChangeSearchBtnStatus("SEARCH", "Search");
                WebHelper.ClearSession("SessionToAdd");
            }
        }

        public void BindTravelRequestFormData()
        {
            // Loads the request into gvTravel, shows the input areas and lists any other expense
            // transactions of the same request; an empty number just clears the grid.
            if (!string.IsNullOrEmpty(TravelReqTransNo))
            {
                var ta = new ClmTravelRequestAdapter();
                var prm = new ClmTravelRequestAdapter.Parameter();
                prm.Query.TransNo = TravelReqTransNo;
                if (!ta.Open(ref DbConn, "dtTravel", prm))
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    // On failure the connection is closed here, and the caller's own CloseDB then
                    // runs on a closed connection.
                    CloseDB();
                    return;
                }

                var dt = DbConn.dbDataSet.Tables["dtTravel"];
                gvTravel.DataSource = dt;
                gvTravel.DataBind();

                divInput.Visible = true;
                divButton.Visible = true;

                var travelExpMgr = new TravelExpensesProvider();
                // Any non-empty text returned is shown in the two spMultiple spans.
                string sMultiTransNo = travelExpMgr.GetExpensesOfSameTravelRequest(ref DbConn, ViewState[VsTransNo].ToString(), TravelReqTransNo);

                if (!string.IsNullOrEmpty(sMultiTransNo))
                {
                    spMultiple1.Visible = true;
                    spMultiple2.Visible = true;
                    lblMultipleTrvExpNo.InnerText = sMultiTransNo;
                }
            }
            else
            {
                gvTravel.DataSource = null;
                gvTravel.DataBind();
            }
        }

        protected void GenerateTravelRequestDetail(string sTransNo)
        {
            var popupManager = new PopupManager { IsTravelRequestDetail = true, TravelExpCode = EClaimSession.TravelExpCode };
            string recid = Request.Params["recid"] ?? "";
            // The recid parameter and ClaimApproved are passed through, and the HTML is added as a
            // literal to the placeholder.
            string html = popupManager.GetHtmlData(ref DbConn, false, string.Empty, sTransNo, ClaimApproved, recid, EClaimSession.EnabledStandIn);
            phTravelRequestDetail.Controls.Add(new LiteralControl(html));
        }

        private string[] GetColumns()
        {
            // Template columns plus the eClaim columns; Distinct removes duplicates. The result
            // serves as both query fields and copy columns.
            var columns = Helper.GetColumns(EClaimSession.TravelExpTemplateFileName, false);
            UserControlsHelper.GeteClaimColumns(ref columns, false, false);

            return columns.Distinct().ToArray();
        }

        private void DisableSelection()
        {
            ddlTravelReq.Enabled = false;
            txtSearchTrvReq.Enabled = false;
        }

        private void ChangeSearchBtnStatus(string sCommandName, string sText)
        {
            btnSearch.CommandName = sCommandName;
            btnSearch.Text = sText;
        }

        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string sCurrencyCode, string sClientId, string sMedDate)
        {
            if (!string.IsNullOrEmpty(sMedDate) && !string.IsNullOrEmpty(sCurrencyCode))
            {
                var ca = new CurrencyAdapter();
                var dbConnect = new DbConnect();
                dbConnect.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                string sTransAmt = ca.GetCurrencyRate(ref dbConnect, sCurrencyCode, Convert.ToDateTime(sMedDate));
                if (!string.IsNullOrEmpty(sTransAmt))
                {
                    dbConnect.CloseConnection();
                    return "wneEXG_RATE" + sClientId + "@" + sTransAmt;
                }
                dbConnect.CloseConnection();
            }
            return "wneEXG_RATE" + sClientId + "@0.00";
        }
    }
}
