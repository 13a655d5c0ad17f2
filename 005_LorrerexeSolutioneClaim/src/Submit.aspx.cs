/*
 * Shows a claim's details for a last check and then submits the claim. On every request, Page_Load
 * renders the claim card HTML and adds the header and footer user controls chosen by the claim
 * template's unique key, which it keeps in ViewState. For travel requests it also adds a travel
 * footer. When the user confirms, btnConfirm_Click copies email settings from the session and
 * applies any approvers the user picked. Then, under a static lock, it submits through
 * ClaimProvider as a resubmit, as a set of records chosen by status, or as a whole transaction.
 * Last, it handles offset claims and registers a script that opens the receipt and redirects. The
 * steps share _provider, DbConn (opened and closed around each locked block) and the
 * eClaimContext.Current keys "ErrorMsg", "IsSupEditEvent" and "RgsOffsetTransNo".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class SubmitPage : FrontEndBasePage
    {
        /// <summary>
        /// Created fresh in Page_Load and again in btnConfirm_Click, so nothing set on it during
        /// load reaches the confirm step.
        /// </summary>
        private ClaimProvider _provider;

        /// <summary>
        /// Static, so it is shared by every request to this page in the process; the locked blocks
        /// below run one request at a time, including their database work.
        /// </summary>
        private static readonly object SequenceLock = new object();

        /// <summary>
        /// ViewState key for the template unique key saved in Page_Load and read in
        /// btnConfirm_Click to save the footer control.
        /// </summary>
        private const String VsUniqueKey = "VsUniqueKey";

        private const String VsTravelExpSetting = "VsTravelExpSetting";

        /// <summary>
        /// Returns the raw "claimApprove" value, or an empty string when it is absent; it is passed
        /// to BuildEmail as given.
        /// </summary>
        private String ClaimApproved
        {
            get
            {
                return Request.Params["claimApprove"] ?? "";
            }
        }

        /// <summary>
        /// True whenever the parameter is present, whatever its value, even an empty one.
        /// </summary>
        public bool IsTravelRequest
        {
            get
            {
                return Request.Params["IsTravelRequest"] != null;
            }
        }

        /// <summary>
        /// Runs before the button handlers on every postback too, so the dynamic header, footer and
        /// travel controls are rebuilt and exist by the time btnConfirm_Click reads
        /// pnlFooterUserControl.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Core.Helper.LogPageEvent("ClaimSubmit Load");
            // Without trans_no, the claim card, labels and custom header and footer are all
            // skipped.
            if (Request.Params["trans_no"] != null)
            {
                lock (SequenceLock)
                {
                    string strTransNo = Request.Params["trans_no"].Trim();
                    OpenDB();

                    _provider = new ClaimProvider();
                    SetProvider(ref _provider);
                    var pm = new PopupManager { IsTravelRequest = IsTravelRequest };
                    string sContent;
                    // Only the presence of "status" matters here: any value becomes "0", and
                    // absence becomes an empty string.
                    string status = Request.Params["status"] != null ? "0" : string.Empty;
                    if (Request.Params["claimapprove"] != null)
                    {
                        sContent = pm.GetClaimCardDetail(ref DbConn, false, strTransNo, true, status,
                            Request.Params["claimapprove"].Trim(), string.Empty, EClaimSession.EnabledStandIn);
                    }
                    else
                    {
                        sContent = pm.GetClaimCardDetail(ref DbConn, false, strTransNo, true, status, string.Empty, string.Empty, EClaimSession.EnabledStandIn);
                    }

                    pnlClaim.Controls.Add(new LiteralControl(sContent));

                    // The "claim" parameter must come with trans_no, because Trim is called on it
                    // without a null check.
                    string strClaimCode = Request.Params["claim"].Trim();
                    // Both values come straight from the request, so they are HTML-encoded before
                    // they are shown in labels.
                    lblTransNo.Text = HttpUtility.HtmlEncode(strTransNo);
                    lblClaimCode.Text = HttpUtility.HtmlEncode(strClaimCode);

                    // retrieve the relevent json form layout.                    
                    _provider.SetClaimCard(ref DbConn, "", strClaimCode, strTransNo, "");

                    // handle header and footer custom form			                  
                    string sUniqueKey = _provider.ClaimCard.ClaimCodeInfo.Template_UniqueKey;

                    // setter
                    SetHeaderUserControlValue(sUniqueKey);
                    SetFooterUserControlValue(sUniqueKey);

                    // viewstate
                    if (ViewState[VsUniqueKey] == null)
                    {
                        // ViewState is restored before Page_Load on a postback, so the key stored
                        // on first load is kept and is not overwritten later.
                        ViewState.Add(VsUniqueKey, sUniqueKey);
                    }

                    CloseDB();
                }
            }

            // Settings must be stored in ViewState under the key first, because
            // GetOriginExpSettingTable reads them back from that same key on the next line.
            if (IsTravelRequest)
            {
                lock (SequenceLock)
                {
                    OpenDB();
                    StoreTravelExpSettingsIntoViewState(VsTravelExpSetting, "REQ");
                    var sm = new SubmitPageManager();
                    sm.LoadTravelFooter(ref DbConn, this, GetOriginExpSettingTable(VsTravelExpSetting), controlsPlaceHolder);
                    CloseDB();
                }
            }

            // Only on first load; the client onclick attributes set there are kept on later
            // postbacks.
            if (!IsPostBack)
            {
                InitializeControl();
            }
            Core.Helper.LogPageEvent("ClaimSubmit Load Done");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        private void InitializeControl()
        {
            WebHelper.SetNoCache(Page);

            if (EClaimSession.SelfSelectApproval)
            {
                // With self-select approval, Submit opens the approver chooser for this
                // transaction (passed as a quoted JavaScript string), and "return false" stops the
                // server postback.
                btnSubmit.Attributes.Add("onclick", "javascript:" + "ShowFancyBox(" + HttpUtility.JavaScriptStringEncode(Request.Params["trans_no"], true) +");" + "return false;");
            }
            else
            {
                btnSubmit.Attributes.Add("onclick", "javascript:" + "showConfirmPrompt();" + " return false;");
            }

            // The button disables itself and btnClose, then posts back through the generated
            // postback reference, so btnConfirm_Click still runs after the button is disabled.
            btnConfirm.Attributes.Add("onclick", "javascript:" +
                "this.disabled = true;" +
                "btnClose.disabled = true;" +
                Page.ClientScript.GetPostBackEventReference(btnConfirm, string.Empty));

            // The CC span is hidden for travel requests and shown otherwise.
            spanCC.Visible = Request.Params["IsTravelRequest"] != null ? false : true;

            if (IsTravelRequest)
            {
                ucPageNavigation1.PageName = "Submit Travel Request";
                ucEntryNavigation1.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the query string from whichever parameters are present. For example,
        /// trans_no=T1, claim=C1, claimapprove=0 and resubmit=1 give
        /// "ClaimInput.aspx?trans_no=T1&amp;claim=C1&amp;claimapprove=0&amp;resubmit=1".
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            string strReturnUrl = string.Empty;
            if (Request.Params["claimapprove"] != null)
                strReturnUrl = "&claimapprove=" + Request.Params["claimapprove"];

            if (Request.Params["edit"] != null)
                strReturnUrl += "&edit=" + Request.Params["edit"];

            if (Request.Params["empno"] != null)
                strReturnUrl += "&empno=" + Request.Params["empno"];

            if (Request.Params["resubmit"] != null)
                strReturnUrl += "&resubmit=" + Request.Params["resubmit"];

            if (Request.Params["role"] != null)
                strReturnUrl += "&role=" + Request.Params["role"];

            if (Request.Params["status"] != null)
                strReturnUrl += "&status=" + Request.Params["status"];

            if (Request.Params["EO"] != null)
            {
                strReturnUrl += "&EO=" + Request.Params["EO"].Trim();
            }
            if (Request.Params["eoname"] != null)
            {
                strReturnUrl += "&eoname=" + Request.Params["eoname"].Trim();

            }

            // A missing trans_no or claim becomes an empty value in the return URL, not an error.
            var transNo = Request.Params["trans_no"] ?? string.Empty;
            var claim = Request.Params["claim"] ?? string.Empty;
            if (IsTravelRequest)
            {
                Response.Redirect("../Employee/Travel/TravelRequestInput.aspx?trans_no=" + transNo + "&claim=" + claim + strReturnUrl);
            }
            else
            {
                Response.Redirect("ClaimInput.aspx?trans_no=" + transNo + "&claim=" + claim + strReturnUrl);
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            Core.Helper.LogPageEvent("ClaimSubmit - Confirm");
            OpenDB();
            // Passed by ref to SubmitClaim below and later replaced through ManageTransNo, so the
            // receipt can show a different number than the request did.
            string strTransNo = Request.Params["trans_no"].Trim();

            var sm = new SubmitPageManager();
            // Filled only from session settings. Only the two claimapprove branches below call
            // BuildEmail; the plain whole-transaction submit sends no email from here.
            var em = new EmailBuilder
                         {
                             TokenLogin = Session["LoginToken"] as LoginToken,
                             IsTravelRequest = IsTravelRequest,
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
                             MailQlink2 = EClaimSession.MailQlink2, // for external_id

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
                             MailAlink2 = EClaimSession.MailAlink2, // for external_id
                         };

            // Manage claim header and footer custom form
            if (ViewState[VsUniqueKey] != null)
            {
                // The footer user control's data is saved before the claim is submitted, and only
                // if Page_Load stored a template key.
                sm.ManageFooterUserControl(ref DbConn, ViewState[VsUniqueKey].ToString(), strTransNo, pnlFooterUserControl);
            }

            _provider = new ClaimProvider();

            // handle self select
            if (EClaimSession.SelfSelectApproval)
            {
                // hidValue is filled by the client-side approver chooser; if it is empty, the user
                // is prompted and nothing is submitted.
                if (string.IsNullOrEmpty(hidValue.Value))
                {
                    MsgBox.MsgPrompt(Page, "Please select your approval flow to submit your claim.");
                    CloseDB();
                    return;
                }

                // The value must have the form "groups#selections", each part split on ';'.
                // sList[1] is read without a check, so the '#' is required. A first group token of
                // "SYS" means the system approval flow is kept.
                string[] sList = hidValue.Value.Split('#');
                if (sList.Length > 0)
                {
                    string[] arrGrpCtrl = sList[0].Split(';');
                    string[] arrSelfSel = sList[1].Split(';');
                    if (arrGrpCtrl.Length > 0)
                    {
                        if (arrGrpCtrl[0].EqualsIgnoreCase("SYS"))
                        {
                            // normal approval. nothing to update.
                        }
                        else
                        {
                            // case of self select
                            DataTable mergeTable = sm.PopulateSelfSelectDataTable(arrGrpCtrl, arrSelfSel);
                            // A self-selected flow replaces the system approvers with the table
                            // built from both token lists.
                            _provider.SelfSelectApproverList = mergeTable;
                        }
                    }

                }
            }


            // ---- db updates event handler ----------------------------------------------------------------

            lock (SequenceLock)
            {
                // Copies the request flags onto the provider before any SubmitClaim call.
                SetProvider(ref _provider);

                StringBuilder sbAdditional = new StringBuilder();

                // Set when a claimapprove branch submits a list of record IDs; it stops the
                // whole-transaction submit below from running as well.
                bool isMultiEventSubmit = false;
                if (Request.Params["edit"] != null && Request.Params["role"] != null)
                {
                    // Flags a supervisor edit for the shared context. It is cleared below only
                    // after a successful submit, and only when isentrybyadmin is absent.
                    eClaimContext.Current["IsSupEditEvent"] = true;
                }

                if (Request.Params["status"] != null)
                {
                    sbAdditional.Append("&status=" + Request.Params["status"]);
                }

                if (IsTravelRequest)
                {
                    em.TravelExpCode = EClaimSession.TravelExpCode;
                    sbAdditional.Append("&IsTravelRequest=1" + "&TemplateFile=" + Request.Params["TemplateFile"]);
                }

                // Even with claimapprove present, if the request is neither a resubmit nor has a
                // status, it falls through to the whole-transaction submit below.
                if (Request.Params["claimapprove"] != null)
                {
                    var adapter = new ClaimCardAdapter();
                    // A resubmit takes its record IDs from the adapter and also forwards
                    // claimapprove and those IDs to the receipt URL.
                    if (IsReSubmitRecord)
                    {
                        // resubmit event
                        isMultiEventSubmit = true;
                        var parm = new ClaimCardAdapter.Parameter();
                        parm.Query.TransNo = strTransNo;
                        parm.Query.IsTravelRequest = IsTravelRequest;
                        sbAdditional.Append("&claimapprove=" + Request.Params["claimapprove"].Trim());
                        var arrRecId = adapter.GetResubmitClaimRecId(ref DbConn, parm);
                        sbAdditional.Append("&recid=" + sm.FormatRecordId(arrRecId));

                        // On failure the message is read from ErrorMsg in the context, the
                        // connection is closed and the handler returns, so no receipt or redirect
                        // script is registered.
                        if (!_provider.SubmitClaim(ref DbConn, arrRecId.ToArray(), ref strTransNo))
                        {
                            MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                            CloseDB();
                            return;
                        }
                        em.BuildEmail(ref DbConn, strTransNo, string.Join(",", arrRecId.ToArray()), "", true, ClaimApproved, "");
                    }
                    else if (Request.Params["status"] != null)
                    {
                        // multi event
                        isMultiEventSubmit = true;
                        // The status value picks which records of the transaction are submitted
                        // together.
                        var arrRecId = sm.GetRecordIdToSubmit(ref DbConn, strTransNo, Request.Params["status"].Trim(), IsTravelRequest);
                        sbAdditional.Append("&recid=" + sm.FormatRecordId(arrRecId));

                        if (!_provider.SubmitClaim(ref DbConn, arrRecId.ToArray(), ref strTransNo))
                        {
                            MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                            CloseDB();
                            return;
                        }
                        // Unlike the resubmit branch, this path also runs the offset-claim handler
                        // after emailing.
                        em.BuildEmail(ref DbConn, strTransNo, string.Join(",", arrRecId.ToArray()), "", false, ClaimApproved, "");

                        // additional claim handler, example resubmit and reopened claim
                        AdditionalClaimHandler();
                    }
                }
                if (!isMultiEventSubmit)
                {
                    // The default path submits the whole transaction by number and then submits
                    // any offset claims.
                    if (!_provider.SubmitClaim(ref DbConn, strTransNo))
                    {
                        MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                        CloseDB();
                        return;
                    }

                    // additional claim handler, example resubmit and reopened claim
                    AdditionalClaimHandler();
                }

                // Done after all submits, so the receipt URL and the travel update use the number
                // the processor issued, if there is one.
                strTransNo = ManageTransNo(_provider, strTransNo);             

                ManageAddRecord();

                if (IsTravelRequest)
                {
                    var h = new ClmMiscHelperAdapter();
                    h.UpdateTravalRequestDetail(ref DbConn, strTransNo);
                }

                // ---- end --------------------------------------------------------------------------

                string sURL = "ClaimReceipt.aspx?trans_no=" + strTransNo + sbAdditional;
                // Default target after submission; the supervisor-edit case below can replace it.
                string sRedirectTo = sm.GetRedirectToUrl(IsTravelRequest);

                bool noSupPopup = false;
                // A supervisor edit by role SUP, when not entered by an admin, goes back to the
                // approval group list and shows no receipt popup.
                if (Request.Params["edit"] != null && Request.Params["role"] != null && Request.Params["isentrybyadmin"] == null)
                {
                    if (Request.Params["role"].EqualsIgnoreCase("SUP"))
                    {
                        sRedirectTo = "../Supervisor/ApproveGroup.aspx";
                        noSupPopup = true;
                    }
                    eClaimContext.Current["IsSupEditEvent"] = false;
                }

                // Only one suffix applies, in the order EO, then role, then admin entry. For
                // example, edit, role=SUP and EO together give
                // "../Supervisor/ApproveGroup.aspx?entryofficer=1&role=entryofficer".
                if (Request.Params["EO"] != null && Request.Params["isentrybyadmin"] == null) // do not pass another role, except entry officer.
                    sRedirectTo = sRedirectTo + "?entryofficer=1&role=entryofficer";
                else if (Request.Params["role"] != null && Request.Params["isentrybyadmin"] == null)
                    sRedirectTo = sRedirectTo + "?role=" + Request.Params["role"];
                else if (Request.Params["isentrybyadmin"] != null)
                    sRedirectTo = sRedirectTo + "?access=admin"; // all persons with firstWorkflowGroup equal employee, except entryofficer and role.

                // The script runs in this order: optional alert, optional receipt popup, then the
                // redirect.
                string sScript = string.Empty;
                if (Request.Params["isentrybyadmin"] != null)
                {
                    sScript += "window.alert('Record added successfully.');";
                }
                if (IsTravelRequest)
                {
                    sURL += "&noprompt=1";
                }
                // IsEntryByAdmin was set from isentrybyadmin by SetProvider, so admin entries get
                // only the alert and the redirect.
                if (!noSupPopup && !_provider.IsEntryByAdmin)
                {
                    // The URL is encoded without added quotes because the script wraps it in
                    // single quotes itself.
                    sScript += "window.open('" + HttpUtility.JavaScriptStringEncode(sURL.Trim()) +
                    "','ClaimReceipt','height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no" +
                    ",menubar=yes,location=no,scrollbars=yes');";
                }
                sScript += "window.location.href='" + HttpUtility.JavaScriptStringEncode(sRedirectTo) + "';";

                CloseDB();

                Core.Helper.LogPageEvent("ClaimSubmit - Confirm Done");
                // Registered through ScriptManager so that the script also runs after a partial
                // postback.
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmitPageScript", sScript, true);
            }
        }

        /// <summary>
        /// Maintain correct transaction number
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public String ManageTransNo(ClaimProvider provider, String sTransNo)
        {
            // Prefers the number the claim processor issued while submitting. For example, an
            // empty NewTransNo keeps "T1", while "T2" replaces it.
            string newTransNo = provider.ClmCardProcessor.NewTransNo;
            if (string.IsNullOrEmpty(newTransNo)) return sTransNo;
            return newTransNo;
        }

        /// <summary>
        /// A custom user control method. General and non-category claim form's header
        /// </summary>
        /// <param name="sUniqueKey"></param>
        public void SetHeaderUserControlValue(string sUniqueKey)
        {
            // Does nothing for an empty key. Each of the three template keys (matched
            // case-insensitively) loads its own control, gives it a fixed ID and fills it from the
            // first row of GetClaimData; any other key adds nothing.
            if (!string.IsNullOrEmpty(sUniqueKey))
            {
                Control ctrl;


                DataTable dt = null;
                var adapter = new ClaimCardAdapter();
                var parm = new ClaimCardAdapter.Parameter();
                parm.Query.TransNo = Request.Params["trans_no"].Trim();
                parm.Query.IsTravelRequest = Request.Params["IsTravelRequest"] != null;
                if (sUniqueKey.EqualsIgnoreCase("CYVEMEX_OVERSEA"))
                {
                    ctrl = Page.LoadControl("../UserControl/ucCyvemexOversea.ascx");
                    ctrl.ID = "ucCyvemexOversea";

                    pnlHeaderUserControl.Controls.Add(ctrl);
                    if (pnlHeaderUserControl.HasControls())
                    {
                        if (Request.Params["trans_no"] != null)
                        {
                            dt = adapter.GetClaimData(ref DbConn, parm);
                        }
                        
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Controls[0] is taken as the control just added. The country is set
                            // only if its code is already in the list, since setting SelectedValue
                            // to a missing value would throw.
                            var ddl = pnlHeaderUserControl.Controls[0].FindControl("ddlCountry") as DropDownList;
                            if (ddl != null && ddl.Items.FindByValue(dt.Rows[0]["COUNTRY_CODE"].ToString().Trim()) != null) ddl.SelectedValue = dt.Rows[0]["COUNTRY_CODE"].ToString().Trim();

                            var txt = pnlHeaderUserControl.Controls[0].FindControl("txtCostCentre") as TextBox;
                            if (txt != null) txt.Text = dt.Rows[0]["COST_CENTRE"].ToString().Trim();
                        }
                    }
                }
                else if (sUniqueKey.EqualsIgnoreCase("CALVOVEL_TRAVEL"))
                {
                    ctrl = Page.LoadControl("../UserControl/ucCalvovelTravel.ascx");
                    ctrl.ID = "ucCalvovelTravel";

                    pnlHeaderUserControl.Controls.Add(ctrl);
                    if (pnlHeaderUserControl.HasControls())
                    {
                        if (Request.Params["trans_no"] != null)
                        {
                            dt = adapter.GetClaimData(ref DbConn, parm);
                        }

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            var ctrlEstCost = pnlHeaderUserControl.Controls[0].FindControl("wceEstimateCost") as WebNumericEdit;
                            // The estimated cost is shown from the CURRENCY2 column of the claim
                            // data.
                            if (ctrlEstCost != null) ctrlEstCost.Text = dt.Rows[0]["CURRENCY2"].ToString().Trim();
                        }
                    }
                }
                else if (sUniqueKey.EqualsIgnoreCase("C21_OVERSEAS"))
                {
                    ctrl = Page.LoadControl("../UserControl/ucC21Overseas.ascx");
                    ctrl.ID = "ucC21Overseas";

                    pnlHeaderUserControl.Controls.Add(ctrl);
                    if (pnlHeaderUserControl.HasControls())
                    {
                        if (Request.Params["trans_no"] != null)
                        {
                            dt = adapter.GetClaimData(ref DbConn, parm);
                        }

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            var txtLessAdv = pnlHeaderUserControl.Controls[0].FindControl("txtLessAdv") as TextBox;
                            if (txtLessAdv != null)
                            {
                                // The advance amount comes from CURRENCY4 and is shown read-only.
                                txtLessAdv.Text = dt.Rows[0]["CURRENCY4"].ToString().Trim();
                                txtLessAdv.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A custom user control method. General and non-category claim form's footer
        /// </summary>
        /// <param name="sUniqueKey"></param>
        public void SetFooterUserControlValue(string sUniqueKey)
        {
            if (!string.IsNullOrEmpty(sUniqueKey))
            {
                // Both keys load the same summary control into the footer panel, which
                // btnConfirm_Click then passes to ManageFooterUserControl.
                if (sUniqueKey.EqualsIgnoreCase("RGS_CPST") || sUniqueKey.EqualsIgnoreCase("RGS_LDS"))
                {
                    var ctrl = Page.LoadControl("../UserControl/ucRgsCpstSummary.ascx");
                    ctrl.ID = "ucRgsCpstSummary";
                    pnlFooterUserControl.Controls.Add(ctrl);
                }
            }
        }

        public void AdditionalClaimHandler()
        {
            // resubmit and reopened claim
            if (eClaimContext.Current["RgsOffsetTransNo"] != null)
            {
                // A separate provider submits each offset transaction. Its submit notifications
                // are turned off, and it is linked to the request's trans_no as the main
                // transaction.
                var offsetProvider = new ClaimProvider();
                offsetProvider.CancelSubmitEventNotification = true;
                offsetProvider.RgsMainTransNo = Request.Params["trans_no"] ?? "";
                SetProvider(ref offsetProvider);
                // Each offset is submitted in list order, and the result of each submit is not
                // checked.
                foreach (string offsetTransNo in (List<string>)eClaimContext.Current["RgsOffsetTransNo"])
                {
                    offsetProvider.SubmitClaim(ref DbConn, offsetTransNo);
                }
            }

        }

        /// <summary>
        /// Manage more dynamic record in UI level.
        /// </summary>
        public void ManageAddRecord()
        {
            if (eClaimContext.Current["RgsOffsetTransNo"] != null)
            {
                // Uses the request's original trans_no, not the number returned by ManageTransNo,
                // along with the same offset list used by AdditionalClaimHandler.
                var offsetTransNo = (List<string>) eClaimContext.Current["RgsOffsetTransNo"];
                var sm = new SubmitPageManager();
                sm.InsertSubMedical(ref DbConn, Request.Params["trans_no"], offsetTransNo);
            }
        }

        /// <summary>
        /// Resubmit event and record allows back dated
        /// </summary>
        private bool IsReSubmitRecord
        {
            get
            {
                // True only when claimapprove is present and ConvertUtil.ConvertObjToBool turns it
                // into false, and resubmit is also present.
                return Request.Params["claimapprove"] != null &&
                    ConvertUtil.ConvertObjToBool(Request.Params["claimapprove"]) == false && Request.Params["resubmit"] != null;
            }
        }

        private void SetProvider(ref ClaimProvider provider)
        {
            // Apart from claimApprove, which is copied as a string, each flag depends only on
            // whether its parameter is present; the values are ignored.
            provider.IsTravelRequest = Request.Params["IsTravelRequest"] != null;
            provider.ClaimApproved = Request.Params["claimApprove"] ?? "";
            provider.IsEntryByAdmin = Request.Params["isentrybyadmin"] != null;
            provider.IsResubmitEvent = Request.Params["resubmit"] != null;
            provider.IsEditRecordEvent = Request.Params["edit"] != null;
        }
    }
}
