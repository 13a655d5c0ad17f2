/*
 * Lists the claim cards waiting for the signed-in supervisor to approve, or for an admin when the
 * query string has access=Admin, and approves, rejects or opens them for editing. For each
 * selected transaction it finds the current approver level and the claim record ids for that
 * level, then passes them to ClaimProvider; on approval it retries the lookup with an extra
 * parameter when nothing is found. A mail-driven path also runs here: the LoginToken in session
 * carries trans, transno and autoClose values, InitializeControl turns them into a confirm prompt
 * or a redirect, and Page_Load then approves or rejects and redirects again with a status that
 * InitializeControl shows before closing the window. The grid, filters and pager all rebind
 * through BindData, and each database step wraps its work in OpenDB and CloseDB on the page's
 * shared DbConn. A static lock lets only one batch approval or rejection run at a time, and a page
 * method returns popup detail HTML only for claims the caller may see.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class ApproveGroup : BasePage
    {
        /// <summary>
        /// One lock object shared by every request in the application domain, so batch approvals
        /// (btnApprove_Click) and rejections (btnSubmit_Click) run one at a time and never
        /// interleave within this process.
        /// </summary>
        private static readonly object SequenceLockApprove = new object();
              
        /// <summary>
        /// Read from Session["LoginToken"] on every load. Its Params dictionary carries the trans,
        /// transno and autoClose values that drive the mail approval flow, and each entry is
        /// removed once used so a later load does not repeat the action.
        /// </summary>
        private LoginToken _tokenLogin;

        /// <summary>
        /// Cell indexes in gvClaim: WebHelper.GetSelectedValue reads the transaction and employee
        /// numbers of checked rows from the first two, and gvClaim_RowDataBound rewrites the amount
        /// cells at the other two, so these must match the grid's column order.
        /// </summary>
        private const int TransNoCol = 3;
        private const int EmpNoCol = 5;
        private const int TotalAmountCol = 7;
        private const int EmployerAmountCol = 8;
        /// <summary>
        /// Set in InitializeControl from access=Admin in the query string; when true, record ids
        /// are fetched without a level filter and the role dropdown is hidden.
        /// </summary>
        private bool _bIsAdminApprove;
        

        protected void Page_Init(object sender, EventArgs e)
        {
            // Overwrites the session's unikey on every request with the current time to the
            // second, before Page_Load runs.
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimApprove Load");
            // Runs first on every request, postbacks included: it may emit a close script or
            // redirect for the autoclose flow, and it sets _bIsAdminApprove and the button state
            // that the rest of the page reads.
            InitializeControl();
            if (!IsPostBack)
            {
                // Only on first load, so the three role items are not appended again on each
                // postback.
                FillDdlRole();
                // A remembered search column is preselected only when a dropdown item has exactly
                // that text, so a stale value is ignored.
                if (!string.IsNullOrEmpty(EClaimSession.SearchDefault) && ddlSearch.Items.FindByText(EClaimSession.SearchDefault) != null)
                {
                    ddlSearch.ClearSelection();
                    ddlSearch.Items.FindByText(EClaimSession.SearchDefault).Selected = true;
                }

                BindData();

                // sIsApproved becomes Y or N depending on which action ran and is sent back as
                // status; bIsSuccessfullyApproved stays false when the claim was already handled
                // or is now with another supervisor.
                string sIsApproved = "";
                var bIsSuccessfullyApproved = false;
                // The automatic path runs only when a mail approval or rejection value is in
                // session and the URL has autoclose=1, the address InitializeControl redirects to
                // after the token check or the confirm prompt.
                if (!string.IsNullOrEmpty(EClaimSession.MailAppr) || !string.IsNullOrEmpty(EClaimSession.MailRjct))
                {
                    if (HttpContext.Current.Request.Params["autoclose"] == "1")
                    {
                        // Approve branch: needs trans=Approve and a non-empty transno in the login
                        // token.
                        if (_tokenLogin.Params.ContainsKey("trans") &&
                            _tokenLogin.Params["trans"].Equals("Approve") &&
                            _tokenLogin.Params.ContainsKey("transno") &&
                            !string.IsNullOrEmpty(_tokenLogin.Params["transno"]))
                        {
                            string sTransNo = _tokenLogin.Params["transno"];
                            sIsApproved = "Y";

                            OpenDB();

                            ClaimProvider oClaimProvider = new ClaimProvider()
                            {
                                IsApproveByAdmin = _bIsAdminApprove,
                                IsApprovingClaim = true
                            };
                            ClaimCardAdapter oClaimAdapter = new ClaimCardAdapter();
                            ClaimCardAdapter.Parameter oParam = new ClaimCardAdapter.Parameter()
                            {
                                Query =
                                {
                                    IsEnableStandIn = EClaimSession.EnabledStandIn,
                                    TransNo = sTransNo,
                                    SupervisorCode = LoginSession.EmpNo
                                }
                            };
                            DataTable dt = oClaimAdapter.GetClaimData(ref DbConn, oParam);
                            // Acts only when the claim is still unapproved (CLAIM_APPROVED blank)
                            // and its current supervisor is the signed-in employee; otherwise
                            // nothing changes and the redirect sends status=false, which is shown
                            // as already processed.
                            if (dt.Rows.Count > 0 && string.IsNullOrEmpty(dt.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) &&
                                dt.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo)
                               )
                            {
                                // The claim owner's employee code from the first row must be set
                                // before the level and record-id lookups.
                                oParam.Query.EmpNo = dt.Rows[0]["EMPCODE"].ToStringTrim();
                                var iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                                List<string> arrRecId;
                                // Admins get record ids without a level filter; everyone else is
                                // limited to the level GetCurrentApproverLevel returned.
                                if (_bIsAdminApprove)
                                {
                                    arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                                }
                                else
                                {
                                    oParam.Query.Level = iLevel.ToString();
                                    arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                                }

                                // When the first lookup finds no ids, the level and the ids are
                                // looked up again with ObjParam set to true, and the new level
                                // replaces the old one.
                                if (arrRecId.Count < 1)
                                {
                                    oParam.Query.ObjParam = new object[] {"true"};
                                    iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                                    oParam.Query.Level = iLevel.ToString();
                                    arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                                }
                                if (arrRecId.Count > 0)
                                {
                                    oClaimProvider.ClmCardProcessor = null;

                                    // On failure, a message that the approval code left in
                                    // eClaimContext is shown; without one, a generic error is
                                    // shown and the connection is closed. Either way the method
                                    // returns before the redirect.
                                    if (!oClaimProvider.ProcessAndApproveClaimCard(ref DbConn, sTransNo,arrRecId.ToArray(), LoginSession.EmpNo))
                                    {
                                        if (eClaimContext.Current["ErrorMsg"] != null)
                                        {
                                            MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                                            return;
                                        }
                                        else
                                        {
                                            ReleaseResources("An unexpected error was caught when approving claim record.");
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // Optional step after a successful approval: when the
                                        // batch read back has at least one card and status 2, a
                                        // report template is loaded by GL company code, and its
                                        // RecordTypeSetting table is passed with the first card's
                                        // claim code to UpdateBatchAfterApproved.
                                        if (EClaimSession.GarvovanUpdateAfterApproved)
                                        {
                                            ClaimCardBatchItem oClaimCardBatch = new ClaimDataProvider().GetClaimCardBatch(ref DbConn, sTransNo, "", false, false);
                                            if (oClaimCardBatch != null && oClaimCardBatch.ClaimCards.Any() && oClaimCardBatch.Status == 2)
                                            {
                                                var oMiscHelper = new ClmMiscHelperAdapter();
                                                var oTemplateHelper = new TemplateHelper();
                                                // Maps GARVOVAN to DbGarvovan_GL and CYRARIA to
                                                // CYRARIA_GL, ignoring case; any other company code
                                                // gives an empty key.
                                                var sGarvovanDbCode = EClaimSession.GlCompanyCode.EqualsIgnoreCase("GARVOVAN") ? "DbGarvovan_GL" : EClaimSession.GlCompanyCode.EqualsIgnoreCase("CYRARIA") ? "CYRARIA_GL" : "";
                                                var reportTemplateDataSet = oTemplateHelper.GetReportTemplate(sGarvovanDbCode);
                                                // The batch update is skipped when the template set
                                                // has no tables.
                                                if (reportTemplateDataSet.Tables.Count > 0)
                                                {
                                                    var oRecordTypeSettingTable = reportTemplateDataSet.Tables["RecordTypeSetting"];
                                                    var sClaimCode = oClaimCardBatch.ClaimCards.ToArray()[0].Claim_Code;
                                                    oMiscHelper.UpdateBatchAfterApproved(ref DbConn, sTransNo, sClaimCode, oRecordTypeSettingTable);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No record ids even after the retry: the user is alerted, the
                                    // window is closed, and the method returns before the
                                    // redirect.
                                    ClientScript.RegisterClientScriptBlock(GetType(), "Close",
                                        "<script>alert('No record found.');parent.window.close();</script>");
                                    return;
                                }
                                bIsSuccessfullyApproved = true;
                            }
                            CloseDB();

                            // Removing the used keys stops a later load with the same token from
                            // running the approval again.
                            _tokenLogin.Params.Remove("trans");
                            _tokenLogin.Params.Remove("transno");
                        }

                        // Reject branch follows the approve branch, except that it has no retry
                        // lookup when no record ids are found.
                        if (_tokenLogin.Params.ContainsKey("trans") &&
                            _tokenLogin.Params["trans"].Equals("Reject") &&
                            _tokenLogin.Params.ContainsKey("transno") &&
                            !string.IsNullOrEmpty(_tokenLogin.Params["transno"]))
                        {
                            string sTransNo = _tokenLogin.Params["transno"];
                            sIsApproved = "N";

                            OpenDB();
                            ClaimProvider oClaimProvider = new ClaimProvider()
                            {
                                IsApproveByAdmin = _bIsAdminApprove
                            };
                            ClaimCardAdapter oClaimAdapter = new ClaimCardAdapter();
                            ClaimCardAdapter.Parameter oParam = new ClaimCardAdapter.Parameter()
                            {
                                Query =
                                {
                                    IsEnableStandIn = EClaimSession.EnabledStandIn,
                                    TransNo = sTransNo,
                                    SupervisorCode = LoginSession.EmpNo
                                }
                            };

                            DataTable dt = oClaimAdapter.GetClaimData(ref DbConn, oParam);
                            if (dt.Rows.Count > 0 && string.IsNullOrEmpty(dt.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) &&
                                dt.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo))
                            {
                                oParam.Query.EmpNo = dt.Rows[0]["EMPCODE"].ToStringTrim();
                                var iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                                List<string> arrRecId;
                                if (_bIsAdminApprove)
                                {
                                    arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                                }
                                else
                                {
                                    oParam.Query.Level = iLevel.ToString(CultureInfo.InvariantCulture);
                                    arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                                }

                                if (arrRecId.Count > 0)
                                {
                                    // The rejection reason comes from EClaimSession.MailRjctRsn. A
                                    // false result shows a generic error and returns before the
                                    // redirect.
                                    if (!oClaimProvider.RejectClaimCard(ref DbConn, sTransNo,arrRecId.ToArray(), LoginSession.EmpNo, EClaimSession.MailRjctRsn))
                                    {
                                        ReleaseResources("An unexpected error was caught when rejecting claim record.");
                                        return;
                                    }
                                }
                                else
                                {
                                    ClientScript.RegisterClientScriptBlock(GetType(), "Close",
                                        "<script>alert('No record found.');parent.window.close();</script>");
                                    return;
                                }
                                bIsSuccessfullyApproved = true;
                            }
                            CloseDB();
                            _tokenLogin.Params.Remove("trans");
                            _tokenLogin.Params.Remove("transno");
                        }

                        // Redirects back to this page with autoclose=99 so that InitializeControl
                        // shows the outcome and closes the window; status is Y, N or false.
                        if (bIsSuccessfullyApproved)
                        {
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/ApproveGroup.aspx?autoclose=99&status=" + sIsApproved);
                        }
                        else
                        {
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/ApproveGroup.aspx?autoclose=99&status=false");
                        }
                    }
                }
            }
            Helper.LogPageEvent("ClaimApprove Load Done");

        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Prepares the page on every request. The autoclose=99 check and the two autoClose token
        /// checks come first and return early, so on those requests the admin flag, role visibility
        /// and button scripts are not set.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            _tokenLogin = Session["LoginToken"] as LoginToken;

            // Maps the status from the Page_Load redirect to a message (Y approved, N rejected,
            // false already processed, anything else a plain failure), then shows an alert and
            // closes the window.
            if (HttpContext.Current.Request.Params["autoclose"] == "99")
            {
                string sMessageBoxText = HttpContext.Current.Request.Params["status"] == "Y" ? "Request has been approved." :
                    HttpContext.Current.Request.Params["status"] == "N" ? "Request has been rejected." :
                    HttpContext.Current.Request.Params["status"] == "false" ? "Failed! Request has already been processed." :
                    "Failed.";
                ClientScript.RegisterClientScriptBlock(GetType(), "Close",
                    "<script>alert('" + sMessageBoxText + "');parent.window.close();</script>");
                return;
            }

            // autoClose=1 in the token skips the prompt and goes straight to the autoclose=1 URL
            // that Page_Load processes; the key is removed first so it is not acted on twice.
            if (_tokenLogin.Params != null && _tokenLogin.Params.ContainsKey("autoClose") && _tokenLogin.Params["autoClose"] == "1")
            {
                _tokenLogin.Params.Remove("autoClose");
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/ApproveGroup.aspx?autoclose=1");
                return;
            }

            // autoClose=2 asks for confirmation first: OK goes to autoclose=1 and Cancel closes
            // the window. With no trans value, or one that is neither Approve nor Reject, the
            // prompt text is empty.
            if (_tokenLogin.Params != null && _tokenLogin.Params.ContainsKey("autoClose") && _tokenLogin.Params["autoClose"] == "2")
            {
                string sMessageBoxText = "";
                if (_tokenLogin.Params.ContainsKey("trans"))
                {
                    if (_tokenLogin.Params["trans"].Equals("Approve"))
                    {
                        sMessageBoxText = "Approve the request?";
                    }
                    if (_tokenLogin.Params["trans"].Equals("Reject"))
                    {
                        sMessageBoxText = "Reject the request?";
                    }
                }
                _tokenLogin.Params.Remove("autoClose");
                ClientScript.RegisterClientScriptBlock(GetType(), "confirm", "<script>if(confirm('" + sMessageBoxText + "')){window.location = 'ApproveGroup.aspx?autoclose=1';}else{parent.window.close();}</script>");
                return;
            }

            // Points the popup control at the static GetPopupClaimCardDetail page method at the
            // end of this class.
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            hidLoginEmp.Value = LoginSession.EmpNo;
            // The match ignores case, so access=admin also turns on admin mode.
            _bIsAdminApprove = Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("Admin");
            if (_bIsAdminApprove || !EClaimSession.EnabledStandIn)
            {
                lblRole.Visible = false;
                ddlRole.Visible = false;
            }
            // The year and claim-type filters are read only for Valrobex (BindData).
            trFilter.Visible = EClaimSession.IsValrobex;

            // Must run before the script below, which reads the btnEditClaim.Visible value this
            // call sets.
            ValidateSupervisorAccess();

            // The client click handler disables Approve, Reject and, when visible, Edit before
            // posting back, so the batch is not submitted twice from the same page.
            string sEnableControl = "this.disabled=true;" + btnReject.ClientID + ".disabled=true;";
            if (btnEditClaim.Visible)
            {
                sEnableControl = sEnableControl + btnEditClaim.ClientID + ".disabled = true;";
            }

            btnApprove.Attributes.Add("onclick", "javascript:" + sEnableControl + ClientScript.GetPostBackEventReference(btnApprove, ""));

            ucPageNavigation1.ModuleName = _bIsAdminApprove ? "Admin Functions" : "Supervisor";
        }

        /// <summary>
        /// Sets Edit button visibility from the setup type returned for the signed-in employee.
        /// Below 1 the button is visible unless the value is exactly 0 (so -1 shows it and 0 hides
        /// it). At 1 or more it is always shown, and a value of 3 first calls UpdateSupEditType on
        /// the open connection.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            var oEditChecker = new SupervisorAccessAdapter();
            var oEditCheckerParam = new SupervisorAccessAdapter.Parameter();
            oEditCheckerParam.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            oEditCheckerParam.Query.EmpNo = LoginSession.EmpNo;

            OpenDB();

            var iSupEditType = oEditChecker.GetSupEditSetupType(ref DbConn, oEditCheckerParam);
            if (iSupEditType < 1)
            {
                btnEditClaim.Visible = iSupEditType != 0;
            }
            else
            {
                if (iSupEditType == 3)
                {
                    oEditChecker.UpdateSupEditType(ref DbConn);
                }

                btnEditClaim.Visible = true;
            }

            CloseDB();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Approves every checked row. A row in edit mode blocks the action, the selection is read
        /// from the grid columns, and the loop runs inside the shared lock on one open connection.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            var arrHasOverOtEmpNo = new List<string>();
            Helper.LogPageEvent("ClaimApprove - Approve");
            if (gvClaim.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save record before proceed to approve.");
                return;
            }
            List<string> arrTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            if (arrTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to approve.");
                return;
            }
            lock (SequenceLockApprove)
            {
                ClaimProvider oClaimProvider = new ClaimProvider()
                {
                    IsApproveByAdmin = _bIsAdminApprove,
                    IsApprovingClaim = true
                };

                // Transaction and employee numbers come from the same checked rows in the same
                // order, so index i pairs them.
                List<string> arrEmpNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", EmpNoCol);
                ClaimCardAdapter oClaimAdapter = new ClaimCardAdapter();
                #region Approving claim process

                OpenDB();

                // Count is taken before the loop. ManageRgsClaim may append sub-medical
                // transactions to both lists, and because the loop re-reads Count, those entries
                // are processed too, at indexes above this value.
                int iLastUniKey = arrTransNo.Count - 1;
                ClmEmployeeAdapter oClmEmployeeAdapter = new ClmEmployeeAdapter();
                for (int i = 0; i < arrTransNo.Count; i++)
                {
                    ManageRgsClaim(ref arrTransNo, ref arrEmpNo, i);

                    // True only for entries appended during the loop. For example, 2 selected rows
                    // give iLastUniKey 1, so an appended third entry at i = 2 suppresses the
                    // submit event notification.
                    oClaimProvider.CancelSubmitEventNotification = i > iLastUniKey;

                    ClaimCardAdapter.Parameter oParam = new ClaimCardAdapter.Parameter();
                    oParam.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                    oParam.Query.TransNo = arrTransNo[i].Trim();
                    oParam.Query.EmpNo = arrEmpNo[i];
                    oParam.Query.SupervisorCode = LoginSession.EmpNo;
                    oParam.Query.IsAdmin = _bIsAdminApprove;
                    // Same two-step lookup as the mail path: first the current level, then the
                    // record ids for that level, or all ids for an admin.
                    var iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                    List<string> arrRecId;
                    if (_bIsAdminApprove)
                    {
                        arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                    }
                    else
                    {
                        oParam.Query.Level = iLevel.ToString();
                        arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                    }


                    // Retry with ObjParam set to true, as in the mail approval path.
                    if (arrRecId.Count < 1)
                    {
                        oParam.Query.ObjParam = new object[] {"true"};
                        iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                        oParam.Query.Level = iLevel.ToString();
                        arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                    }

                    if (arrRecId.Count > 0)
                    {
                        oClaimProvider.ClmCardProcessor = null;
                        // A failure stops the batch at this entry: the remaining entries are not
                        // processed and the grid is not rebound.
                        if (!oClaimProvider.ProcessAndApproveClaimCard(ref DbConn, arrTransNo[i].Trim(), arrRecId.ToArray(), LoginSession.EmpNo))
                        {
                            if (eClaimContext.Current["ErrorMsg"] != null)
                            {
                                MsgBox.MsgPrompt(Page, eClaimContext.Current["ErrorMsg"].ToString());
                                return;
                            }
                            else
                            {
                                ReleaseResources("An unexpected error was caught when approving claim record.");
                                return;
                            }

                        }
                        else
                        {
                            // Same status-2 batch update as the mail approval path.
                            if (EClaimSession.GarvovanUpdateAfterApproved)
                            {
                                ClaimCardBatchItem oClaimCardBatch =
                                    new ClaimDataProvider().GetClaimCardBatch(ref DbConn, arrTransNo[i], "", false, false);
                                if (oClaimCardBatch != null && oClaimCardBatch.ClaimCards.Any() && oClaimCardBatch.Status == 2)
                                {
                                    var oMiscHelper = new ClmMiscHelperAdapter();
                                    var oTemplateHelper = new TemplateHelper();
                                    var sGarvovanDbCode = EClaimSession.GlCompanyCode.EqualsIgnoreCase("GARVOVAN")
                                                            ? "DbGarvovan_GL"
                                                            : EClaimSession.GlCompanyCode.EqualsIgnoreCase("CYRARIA")
                                                            ? "CYRARIA_GL"
                                                            : "";
                                    var reportTemplateDataSet = oTemplateHelper.GetReportTemplate(sGarvovanDbCode);
                                    if (reportTemplateDataSet.Tables.Count > 0)
                                    {
                                        var oRecordTypeSettingTable = reportTemplateDataSet.Tables["RecordTypeSetting"];
                                        var sClaimCode = oClaimCardBatch.ClaimCards.ToArray()[0].Claim_Code;
                                        oMiscHelper.UpdateBatchAfterApproved(ref DbConn, arrTransNo[i], sClaimCode, oRecordTypeSettingTable);
                                    }
                                }
                            }
                        }

                        // Valrobex only: after approval the transaction's OT hours are read, and
                        // the employee is collected when they exceed 72. For example, 73.5 is
                        // reported and 72 is not.
                        if (EClaimSession.IsValrobex)
                        {
                            var sEmpNo = arrEmpNo[i].Trim();
                            var fUsedOTHoursCurMonth = oClmEmployeeAdapter.GetOtHours(ref DbConn, arrTransNo[i].Trim());
                            if (fUsedOTHoursCurMonth > 72)
                            {
                                arrHasOverOtEmpNo.Add(sEmpNo);
                            }
                        }
                    }
                    else
                    {
                        // An entry with no ids after the retry ends the batch with a No Record
                        // Found prompt.
                        ReleaseResources("No Record Found.");
                        return;
                    }

                    // Clears the offset table that ManageRgsClaim may have stored, so the next
                    // entry starts without it.
                    eClaimContext.Current["RgsOffsetDataTable"] = null;

                }
                // The OT warning lists every collected employee number, joined by commas, and is
                // shown along with the approved message.
                if (arrHasOverOtEmpNo.Count > 0)
                {
                    MsgBox.MsgPrompt(Page, string.Format("OT hours per month for employee {0} exceeds the limit [72 Hours/Month].", string.Join(",", arrHasOverOtEmpNo)));
                }
                CloseDB();

                // BindData opens and closes its own connection, so the grid reloads after the
                // batch even though the connection was just closed.
                BindData();

                MsgBox.MsgPrompt(Page, "Claim(s) has been approved.");
                #endregion
            }
            Helper.LogPageEvent("ClaimApprove - Approve Done");

        }
        /// <summary>
        /// Only checks that something is selected, then runs the client script
        /// PromptReasonForAmendment; the rejection itself happens in btnSubmit_Click once a reason
        /// is entered. For Valrobex, ids in txtSelectedId count as a selection even when no grid
        /// row is checked.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimApprove - Reject");
            if (gvClaim.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save the record before proceed to reject.");
                return;
            }
            List<string> arrTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);

            if (EClaimSession.IsValrobex)
            {
                if (arrTransNo.Count < 1 && txtSelectedId.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Length == 0)
                {
                    MsgBox.MsgPrompt(Page, "Please select a record to reject.");
                    return;
                }
            }
            else
            {
                if (arrTransNo.Count < 1)
                {
                    MsgBox.MsgPrompt(Page, "Please select a record to reject.");
                    return;
                }
            }

            Helper.LogPageEvent("ClaimApprove - Reject Done");
            ClientScript.RegisterStartupScript(typeof(ApproveGroup), "On_Load", "<script>PromptReasonForAmendment()</script>");
        }

        /// <summary>
        /// Opens the claim input page for the selected row. The transaction number comes from the
        /// first checked row, while the employee number and claim code come from DataKeys of the
        /// row GetSelectedRow returns, at key positions 1 and 2.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimApprove - Edit");
            List<string> arrTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
            if (arrTransNo.Count > 0)
            {
                var iRow = WebHelper.GetSelectedRow(gvClaim);
                DataKey objKey = gvClaim.DataKeys[iRow];
                if (objKey != null)
                {
                    string sEmpNo = objKey.Values[1].ToString().Trim();
                    string sClaimCode = objKey.Values[2].ToString().Trim();

                    OpenDB();

                    SupervisorAccessAdapter oChecker = new SupervisorAccessAdapter();
                    SupervisorAccessAdapter.Parameter args = new SupervisorAccessAdapter.Parameter();
                    args.Query.EmpNo = sEmpNo;
                    args.Query.ClaimCode = sClaimCode;
                    args.Query.SupervisorCode = LoginSession.EmpNo;
                    args.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

                    Helper.LogPageEvent("ClaimApprove - Edit Done");

                    // Admins skip the IsEditable check.
                    if (oChecker.IsEditable(ref DbConn, args) || _bIsAdminApprove)
                    {
                        CloseDB();
                        StringBuilder oEditParams = new StringBuilder();
                        // The edit URL carries the transaction number, the claim code, the
                        // editor's employee number, role=sup and the claim owner's employee
                        // number.
                        oEditParams.Append("../Employee/ClaimInput.aspx?trans_no=" + arrTransNo[0].Trim());
                        oEditParams.Append("&claim=" + sClaimCode);
                        oEditParams.Append("&edit=" + LoginSession.EmpNo);
                        oEditParams.Append("&role=sup&empno=" + sEmpNo);
                        Response.Redirect(oEditParams.ToString());
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "You are not allowed to edit this record.");
                    }
                }
                // Reached when the key is null or editing is not allowed; the redirect branch has
                // already closed the connection.
                CloseDB();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select a record to edit.");
                return;
            }
        }

        /// <summary>
        /// Performs the rejection after the reason prompt. An empty reason shows a message and
        /// reopens the prompt; otherwise the selected entries are rejected one by one with the
        /// reason text, inside the shared lock.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("ClaimApprove - Submit Reject");
            if (!string.IsNullOrEmpty(txtReason.Text))
            {
                lock (SequenceLockApprove)
                {
                    ClaimProvider oClaimProvider = new ClaimProvider()
                    {
                        IsApproveByAdmin = _bIsAdminApprove
                    };

                    ClaimCardAdapter oClaimAdapter = new ClaimCardAdapter();
                    List<string> arrTransNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", TransNoCol);
                    var arrEmpNo = WebHelper.GetSelectedValue(gvClaim, "cbRow", EmpNoCol);

                    OpenDB();

                    // Valrobex with no checked row: the comma-separated values in txtSelectedId
                    // are moved onto a newly created transaction number by RenameClaimTransNo, and
                    // that single transaction is then rejected with the employee number it
                    // returns. An empty result ends the handler without a message.
                    if (EClaimSession.IsValrobex && arrTransNo.Count == 0)
                    {
                        ClaimCardDataManager dm = new ClaimCardDataManager();

                        var arrEmpNos = txtSelectedId.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        var sNewTransNo = dm.CreateNewTransNo(false);
                        var sEmpNo = oClaimAdapter.RenameClaimTransNo(ref DbConn, arrEmpNos.ToList(), sNewTransNo);
                        if (string.IsNullOrEmpty(sEmpNo))
                        {
                            return;
                        }

                        arrTransNo.Add(sNewTransNo);
                        arrEmpNo.Add(sEmpNo.Trim());
                    }

                    // As in approval, entries that ManageRgsClaim appends sit above this index and
                    // have CancelSubmitEventNotification set.
                    int iLastUniKey = arrTransNo.Count - 1;
                    for (int i = 0; i < arrTransNo.Count; i++)
                    {
                        ManageRgsClaim(ref arrTransNo, ref arrEmpNo, i);
                        oClaimProvider.CancelSubmitEventNotification = i > iLastUniKey;
                        #region Rejecting claim process
                        ClaimCardAdapter.Parameter oParam = new ClaimCardAdapter.Parameter();
                        oParam.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                        oParam.Query.TransNo = arrTransNo[i].Trim();
                        oParam.Query.EmpNo = arrEmpNo[i];
                        oParam.Query.SupervisorCode = LoginSession.EmpNo;
                        oParam.Query.IsAdmin = _bIsAdminApprove;
                        var iLevel = oClaimAdapter.GetCurrentApproverLevel(ref DbConn, oParam);
                        List<string> arrRecId;
                        if (_bIsAdminApprove)
                        {
                            arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                        }
                        else
                        {
                            oParam.Query.Level = iLevel.ToString();
                            arrRecId = oClaimAdapter.GetClaimRecId(ref DbConn, oParam);
                        }
                        // Unlike approval there is no retry lookup here, so the id array passed on
                        // can be empty.
                        if (!oClaimProvider.RejectClaimCard(ref DbConn, arrTransNo[i].Trim(),arrRecId.ToArray(), LoginSession.EmpNo, txtReason.Text))
                        {
                            ReleaseResources("An unexpected error was caught when rejecting claim record.");
                            return;
                        }
                        #endregion
                    }

                    // The reason is cleared and the connection closed (ReleaseResources shows
                    // nothing for an empty message) before the grid rebinds.
                    txtReason.Text = string.Empty;

                    ReleaseResources("");

                    BindData();

                    MsgBox.MsgPrompt(Page, "Claim(s) has been rejected.");
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please input Reason for reject claim.");
                ClientScript.RegisterStartupScript(typeof(ApproveGroup), "On_Load",
                    "<script>PromptReasonForAmendment()</script>");
            }

            Helper.LogPageEvent("ClaimApprove - Submit Reject Done");
        }

        
        /// <summary>
        /// An empty value means all roles; BindData passes sup or stin to the claim query through
        /// ddlRole.SelectedValue.
        /// </summary>
        private void FillDdlRole()
        {
            ddlRole.Items.Add(new ListItem("- ALL -", ""));
            ddlRole.Items.Add(new ListItem("Supervisor", "sup"));
            ddlRole.Items.Add(new ListItem("Stand In", "stin"));
        }

        /// <summary>
        /// Reloads gvClaim from GetClaimCardToApprove for the signed-in approver, using the session
        /// switches, the role, and the Valrobex-only year and claim-type filters, then applies the
        /// text search and the pager.
        /// </summary>
        private void BindData()
        {
            string sYearFilter = "";
            string sClaimType = "";
            if (EClaimSession.IsValrobex)
            {
                sYearFilter = ddlYearFilter.SelectedValue;
                sClaimType = ddlClaimType.SelectedValue;
            }

            OpenDB();

            ClaimCardAdapter oClaimAdapter = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter oParam = new ClaimCardAdapter.Parameter();
            oParam.Query.SupervisorCode = LoginSession.EmpNo;
            oParam.Query.LoginDate = LoginSession.LoginDate.ToDateTime();
            oParam.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            oParam.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
            oParam.Query.IsAdminApprove = _bIsAdminApprove;
            oParam.Query.IsTravelExpenses = false;
            // Sub-medical transactions are left out of the list whenever an Rgs flexi deduction
            // code is configured; the approve and reject loops add them through ManageRgsClaim
            // instead.
            oParam.Query.ExcludeSubMedicalTransNo = !string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode);
            oParam.Query.Role = ddlRole.SelectedValue;
            oParam.Query.YearFilter = sYearFilter;
            oParam.Query.ClaimType = sClaimType;
            DataTable dtOutput = oClaimAdapter.GetClaimCardToApprove(ref DbConn, oParam);
            if (EClaimSession.IsValrobex && dtOutput != null)
            {
                // Valrobex lists are sorted by EMP_NO, and ToTable copies the sorted view into a
                // new table.
                DataView dv = dtOutput.DefaultView;
                dv.Sort = "EMP_NO";
                dtOutput = dv.ToTable();
            }

            // The search runs only when a column is chosen and the search text is not blank.
            if (!string.IsNullOrEmpty(ddlSearch.SelectedValue) && !string.IsNullOrEmpty(txtSearch.Text.Trim()) && dtOutput != null)
            {
                DataView dv = new DataView(dtOutput);
                // Builds a DataView LIKE filter on the column named by the dropdown value. Single
                // quotes are doubled, and *, %, [ and ] are wrapped in brackets so they match
                // literally; for example, 5%'s becomes like '%5[%]''s%'.
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
                dtOutput = dv.ToTable();
            }
            // Pager state is set from the full filtered table before the grid is bound to it.
            custPager.SetPager(dtOutput, null, gvClaim);

            gvClaim.DataSource = dtOutput;
            gvClaim.DataBind();

            CloseDB();
        }

        /// <summary>
        /// Formats TOTAL and ER_AMOUNT in data rows rounded to two decimals with thousands
        /// grouping; for example, 1234.567 shows as 1,234.57 under a culture that groups with
        /// commas.
        /// </summary>
        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[TotalAmountCol].Text = string.Format(
                    "{0:#,##0.00}",
                    Math.Round(
                        DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(),
                        2));
                e.Row.Cells[EmployerAmountCol].Text = string.Format(
                    "{0:#,##0.00}",
                    Math.Round(
                        DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(),
                        2));

                var sClaimCode = DataBinder.Eval(e.Row.DataItem, "Claim_Code").ToString().Trim();
                // For Valrobex, the OTRDPH claim code shows zero in both amount cells, replacing
                // the formatted values.
                if (EClaimSession.IsValrobex
                    && sClaimCode == "OTRDPH")
                {
                    e.Row.Cells[TotalAmountCol].Text = "0";
                    e.Row.Cells[EmployerAmountCol].Text = "0";
                }
            }
        }
                
        /// <summary>
        /// Any role or filter change reloads the grid with the new selection.
        /// </summary>
        protected void ddlRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
                
        /// <summary>
        /// CurrentPageNumber is 1-based: page 3 becomes index 2, and 0 or a negative number becomes
        /// index 0. The page size is copied to both the grid and the pager before rebinding.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            custPager.PageSize = e.CurrentPageSize;

            BindData();
        }

        /// <summary>
        /// Shows the message only when it is non-empty, then closes the page connection. It is used
        /// after failures and, with an empty message, after a successful rejection batch.
        /// </summary>
        public void ReleaseResources(string sPromptMsg)
        {
            if (!string.IsNullOrEmpty(sPromptMsg))
            {
                MsgBox.MsgPrompt(Page, sPromptMsg);
            }

            CloseDB();
        }

        /// <summary>
        /// Looks up the sub-medical rows for the entry at index i and appends each row's TRANS_NO
        /// and EMPCODE to the end of both lists, so they stay the same length. The table is
        /// returned through dtOutMedtSub only when it has rows; otherwise the caller's value is
        /// left unchanged.
        /// </summary>
        public void GetSubMedicalTransNo(
           ref DbConnect dbConn,
           ref List<string> lstTransNo,
           ref List<string> lstEmpNo,
           ref DataTable dtOutMedtSub,
           int i)
        {

            DataTable dt = new SubMedicalManager().GetSubMedicalData(ref dbConn, lstTransNo[i]);
            if (dt != null && dt.Rows.Count > 0)
            {
                dtOutMedtSub = dt;
                foreach (DataRow row in dt.Rows)
                {
                    lstTransNo.Add(row["TRANS_NO"].ToString().Trim());
                    lstEmpNo.Add(row["EMPCODE"].ToString().Trim());
                }
            }

        }

        /// <summary>
        /// Does nothing unless an Rgs flexi deduction code is configured. Otherwise it appends
        /// entry i's sub-medical transactions to both lists through GetSubMedicalTransNo and, when
        /// rows were found, stores an offset table built from them in reverse row order under
        /// RgsOffsetDataTable in eClaimContext. It uses the page's DbConn, so the connection must
        /// already be open.
        /// </summary>
        public void ManageRgsClaim(
        ref List<string> lstTransNo,
        ref List<string> lstEmpNo,
        int i)
        {
            if (!string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode))
            {
                ClaimCardDataManager oDataManager = new ClaimCardDataManager();
                DataTable dtMedSub = null;
                GetSubMedicalTransNo(ref DbConn, ref lstTransNo, ref lstEmpNo, ref dtMedSub, i);
                if (dtMedSub != null && dtMedSub.Rows.Count > 0)
                {
                    dtMedSub = dtMedSub.ReverseOrder();
                    eClaimContext.Current["RgsOffsetDataTable"] = oDataManager.GenerateRgsOffsetDataTable(dtMedSub);
                }
            }
        }

        /// <summary>
        /// Page method that the popup calls. Session is enabled so it can read the login, the
        /// eClaim session values and the DbToken. It opens its own connection and closes it on both
        /// return paths.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(
            string sTransNo,
            string sClaimCode,
            string sClaimApproved,
            string sEmpNo,
            string sStatus)
        {
            DbConnect dbConn = new DbConnect();
            // DbConnection Session Start
            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            // Only a claim the page lists for the signed-in approver (or, on its admin list, for the eClaim administrator) is shown.
            DataTable dtListed = new ClaimCardAdapter().GetClaimCardToApprove(ref dbConn, new ClaimCardAdapter.Parameter { Query = { SupervisorCode = LoginSession.EmpNo,
                EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim, IsEnableStandIn = EClaimSession.EnabledStandIn, ExcludeSubMedicalTransNo = !string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode) } });
            // The check is skipped when the login is ADMIN in any case, the user is an eClaim
            // admin user, or the user is an eClaim profile administrator. Anyone else gets an
            // empty string unless a listed row matches both TRANS_NO and EMP_NO after trimming.
            if (!(LoginSession.EmpNo.EqualsIgnoreCase("ADMIN") || EClaimSession.IsAdminUser || new SecurityRole().IsAdministrator(LoginSession.IsProfileAdminOfeClaim))
                && (dtListed == null || !dtListed.AsEnumerable().Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim() && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim())))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            PopupManager oProvider = new PopupManager();
            oProvider.IsTravelRequest = false;
            oProvider.IsTravelRequestDetail = false;
            string sHtmlTable = oProvider.GetPopupClaimCardDetail1(
                ref dbConn,
                false,
                sTransNo,
                sClaimCode,
                sClaimApproved,
                sEmpNo,
                string.Empty,
                EClaimSession.EnabledStandIn,
                true);

            // With an Rgs flexi deduction code configured, the Rgs section is added after the
            // claim card detail HTML.
            if (!string.IsNullOrEmpty(EClaimSession.RgsFlexiDeductionCode))
            {
                sHtmlTable += oProvider.GetRgsPopup(
                    ref dbConn,
                    false,
                    sTransNo,
                    sClaimApproved,
                    sEmpNo,
                    EClaimSession.EnabledStandIn);
            }

            // DbConnection Session End
            dbConn.CloseConnection();

            return sHtmlTable;
        }
    }
  }
