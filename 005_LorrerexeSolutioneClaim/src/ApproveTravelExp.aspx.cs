/*
 * Lists the travel expense claims waiting on the signed-in supervisor, or on the eClaim
 * administrator when the query string has access=Admin, and lets them approve, reject with a
 * reason, or open one claim for editing. A second path runs the action from a token link:
 * InitializeControl turns TokenLogin's autoClose value into a confirm prompt or a redirect with
 * autoclose=1, and Page_Load then approves or rejects the claim named by TokenLogin's transno.
 * That path ends with a redirect carrying autoclose=99 and a status, and InitializeControl here
 * turns that status into an alert that closes the window. Every write first finds the current
 * approver level and the matching claim record ids through ClaimCardAdapter, then hands them to a
 * ClaimProvider. The page's DbConn is opened and closed around each step, and Page_Unload disposes
 * the provider. GetPopupDetail is a static page method that builds the popup detail text for one
 * listed claim.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Data.SqlClient;
using System.Text;
using System.Globalization;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ApproveTravelExp : FrontEndBasePage
    {
        #region "Private Declaration"

        /// <summary>
        /// Created only by the handlers that approve or reject, then disposed in Page_Unload; it
        /// stays null on requests that only display the list.
        /// </summary>
        private ClaimProvider _provider;
        /// <summary>
        /// Set in InitializeControl from the access parameter. It changes the list query, skips the
        /// level filter when approving, and sets the navigation module name.
        /// </summary>
        private bool _bIsAdminApprove;

        /// <summary>
        /// Grid column positions read by WebHelper.GetSelectedValue and by gvTravel_RowDataBound.
        /// EmpNoCol is the column right after TransNoCol, so 4. They must match the column order in
        /// the grid markup.
        /// </summary>
        private const int TransNoCol = 3;
        private const int EmpNoCol = TransNoCol + 1;
        private const int TotalCol = 6;
        private const int EmployerAmountCol = 7;

        #endregion

        #region "Events"
        /// <summary>
        /// Runs on every request, postbacks included, and stores the current time to the second as
        /// "unikey" in session.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseApprove Load");
            // Runs before the IsPostBack check. It may redirect, or register a closing script and
            // return early, before the grid and buttons are set up.
            InitializeControl();

            if (!IsPostBack)
            {
                // The grid is bound on every first load, including the token-link path that later
                // redirects away.
                BindData();

                string status = "";
                bool bSuccess = false;

                // The token-link action runs only when a mail approve or reject value is in
                // session and the request carries autoclose=1, which InitializeControl's redirect
                // adds.
                if (!String.IsNullOrEmpty(EClaimSession.MailAppr) || !String.IsNullOrEmpty(EClaimSession.MailRjct))
                {
                    if (HttpContext.Current.Request.Params["autoclose"] == "1")
                    {
                        string transno;

                        // Needs trans set to "Approve" and a non-empty transno; without them this
                        // block is skipped, bSuccess stays false, and the redirect reports
                        // status=false.
                        if (TokenLogin.Params.ContainsKey("trans"))
                            if (TokenLogin.Params["trans"].Equals("Approve"))
                                if (TokenLogin.Params.ContainsKey("transno"))
                                    if (!(String.IsNullOrEmpty(TokenLogin.Params["transno"])))
                                    {
                                        transno = TokenLogin.Params["transno"];
                                        status = "Y";

                                        OpenDB();

                                        _provider = new ClaimProvider
                                        {
                                            IsTravelExpenses = true,
                                            IsApproveByAdmin = _bIsAdminApprove,
                                            IsApprovingClaim = true
                                        };

                                        ClaimCardAdapter adapter = new ClaimCardAdapter();
                                        ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter
                                        {
                                            Query =
                                            {
                                                IsTravelExpenses = true,
                                                IsEnableStandIn = EClaimSession.EnabledStandIn,
                                                TransNo = transno,
                                                SupervisorCode = LoginSession.EmpNo
                                            }
                                        };

                                        DataTable dtTravelClaim = adapter.GetClaimData(ref DbConn, param);

                                        // The claim is handled only if it is found, CLAIM_APPROVED
                                        // is still blank, and CURR_SUPERVISOR_CODE is the
                                        // signed-in employee. Otherwise nothing is written, and
                                        // the final redirect shows "already been processed".
                                        if (dtTravelClaim.Rows.Count > 0 && String.IsNullOrEmpty(dtTravelClaim.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) && dtTravelClaim.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo))
                                        {
                                            // The level lookup below needs the claimant's employee
                                            // number, taken from the fetched row.
                                            param.Query.EmpNo = dtTravelClaim.Rows[0]["EMPCODE"].ToStringTrim();
                                            int currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                                            List<String> claimRecList;

                                            // An admin approval fetches record ids without a
                                            // level, while a supervisor's fetch is limited to
                                            // their current approver level.
                                            if (_bIsAdminApprove)
                                            {
                                                claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                                            }
                                            else
                                            {
                                                param.Query.Level = currLevel.ToString();
                                                claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                                            }

                                            // ObjParam stays set on param after this fallback, so
                                            // both the level and the record ids come from the
                                            // repeated query.
                                            if (claimRecList.Count < 1)
                                            {
                                                //check for least Approval level
                                                param.Query.ObjParam = new object[] { "true" };
                                                currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                                                param.Query.Level = currLevel.ToString(CultureInfo.InvariantCulture);
                                                claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                                            }

                                            if (claimRecList.Count > 0)
                                            {
                                                // On failure the error prompt is shown and the
                                                // method returns without redirecting, so trans and
                                                // transno stay in TokenLogin.Params.
                                                if (!_provider.ProcessAndApproveClaimCard(ref DbConn, transno, claimRecList.ToArray(), LoginSession.EmpNo))
                                                {
                                                    MsgBox.ErrPrompt(Page, "An unexpected error was caught when approving claim record.");
                                                    CloseDB();
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                // When no record ids are found, the script alerts
                                                // and closes the parent window. The trans parameters
                                                // are not removed on this return.
                                                CloseDB();
                                                ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('No record found.');parent.window.close();</script>");
                                                return;
                                            }

                                            CloseDB();

                                            bSuccess = true;
                                        }

                                        // The trans keys are removed whether or not the claim
                                        // qualified, so a later request cannot repeat the action.
                                        // It also means the Reject block below cannot run in the
                                        // same request after an approval.
                                        TokenLogin.Params.Remove("trans");
                                        TokenLogin.Params.Remove("transno");
                                    }

                        if (TokenLogin.Params.ContainsKey("trans"))
                            if (TokenLogin.Params["trans"].Equals("Reject"))
                                if (TokenLogin.Params.ContainsKey("transno"))
                                    if (!(String.IsNullOrEmpty(TokenLogin.Params["transno"])))
                                    {
                                        transno = TokenLogin.Params["transno"];
                                        // Unlike the approve branch, there is no fallback to the
                                        // least approval level here. An empty current-level result
                                        // closes the window with "No record found."
                                        status = "N";

                                        OpenDB();

                                        // The rejecting provider sets only IsTravelExpenses; no
                                        // admin or approving flags are set.
                                        _provider = new ClaimProvider
                                        {
                                            IsTravelExpenses = true
                                        };

                                        ClaimCardAdapter adapter = new ClaimCardAdapter();
                                        ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter
                                        {
                                            Query =
                                            {
                                                IsEnableStandIn = EClaimSession.EnabledStandIn,
                                                TransNo = transno,
                                                SupervisorCode = LoginSession.EmpNo
                                            }
                                        };

                                        DataTable dtTravelClaim = adapter.GetClaimData(ref DbConn, param);

                                        if (dtTravelClaim.Rows.Count > 0 && String.IsNullOrEmpty(dtTravelClaim.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) && dtTravelClaim.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo))
                                        {
                                            param.Query.EmpNo = dtTravelClaim.Rows[0]["EMPCODE"].ToStringTrim();
                                            int currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                                            param.Query.Level = currLevel.ToString();
                                            List<String> claimRecList = adapter.GetClaimRecId(ref DbConn, param);

                                            if (claimRecList.Count > 0)
                                            {
                                                if (!_provider.RejectClaimCard(ref DbConn, transno, claimRecList.ToArray(), LoginSession.EmpNo, txtReason.Text))
                                                {
                                                    CloseDB();
                                                    MsgBox.ErrPrompt(Page, "Error caught in reject Travel Expenses.");
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CloseDB();
                                                ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('No record found.');parent.window.close();</script>");
                                                return;
                                            }

                                            CloseDB();

                                            bSuccess = true;
                                        }

                                        TokenLogin.Params.Remove("trans");
                                        TokenLogin.Params.Remove("transno");
                                    }

                        CloseDB();
                        Helper.LogPageEvent("TravelExpenseApprove Load Done");

                        // status is "Y" or "N" only after a successful write; every other outcome
                        // sends "false". InitializeControl on this page maps these values to the
                        // closing alert text.
                        if (bSuccess)
                            Response.Redirect(String.Format("/{0}/eClaim.New/Supervisor/Travel/ApproveTravel.aspx?autoclose=99&status={1}", PathUtil.GetSolutionName(), status));
                        else
                            Response.Redirect(String.Format("/{0}/eClaim.New/Supervisor/Travel/ApproveTravel.aspx?autoclose=99&status=false", PathUtil.GetSolutionName()));

                    }
                }
            }
        }

        /// <summary>
        /// Disposes the provider only when a handler in this request created one.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            if (_provider != null)
            {
                _provider.Dispose();
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Checks three token-link modes in order, each ending the method early, before the normal
        /// page setup runs.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            // Maps status "Y" to approved, "N" to rejected, "false" to already processed, and any
            // other value to "Failed.". It then alerts, closes the parent window, and skips the
            // rest of the setup.
            if (HttpContext.Current.Request.Params["autoclose"] == "99")
            {
                string sMsg = HttpContext.Current.Request.Params["status"] == "Y" ? "Expenses have been approved." :
                              HttpContext.Current.Request.Params["status"] == "N" ? "Expenses have been rejected." :
                              HttpContext.Current.Request.Params["status"] == "false" ? "Failed! Expenses have already been processed." :
                              "Failed.";

                ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('" + sMsg + "');parent.window.close();</script>");
                return;
            }

            // autoClose=1 is removed before redirecting so the reloaded page does not redirect
            // again. The autoclose=1 query it adds is what Page_Load's token-link path checks for.
            if (TokenLogin.Params != null && TokenLogin.Params.ContainsKey("autoClose") && TokenLogin.Params["autoClose"] == "1")
            {
                TokenLogin.Params.Remove("autoClose");
                Response.Redirect(String.Format("/{0}/eClaim.New/Supervisor/Travel/ApproveTravelExp.aspx?autoclose=1", PathUtil.GetSolutionName()));
                return;
            }

            // autoClose=2 asks the user in the browser. OK reloads with autoclose=1 to perform the
            // action, and Cancel closes the window. The prompt text stays empty when trans is
            // neither "Approve" nor "Reject".
            if (TokenLogin.Params != null && TokenLogin.Params.ContainsKey("autoClose") && TokenLogin.Params["autoClose"] == "2")
            {
                string sMsg = "";

                if (TokenLogin.Params.ContainsKey("trans"))
                {
                    if (TokenLogin.Params["trans"].Equals("Approve"))
                    {
                        sMsg = "Approve the expenses?";
                    }
                    if (TokenLogin.Params["trans"].Equals("Reject"))
                    {
                        sMsg = "Reject the expenses?";
                    }
                }

                TokenLogin.Params.Remove("autoClose");
                ClientScript.RegisterClientScriptBlock(GetType(), "confirm", "<script>if(confirm('" + sMsg + "')){window.location = 'ApproveTravelExp.aspx?autoclose=1';}else{parent.window.close();}</script>");
                return;
            }

            // The popup control calls the static GetPopupDetail method below through PageMethods.
            pPopup.PopupMethod = "PageMethods.GetPopupDetail";

            _bIsAdminApprove = Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("Admin");

            hidLoginEmp.Value = LoginSession.EmpNo;

            // This must run before jsDisableBtn is built, because that script reads
            // btnEdit.Visible.
            ValidateSupervisorAccess();

            // Clicking Approve disables Approve, Reject, and Edit if it is visible, so a second
            // click cannot be sent. The explicit postback reference appended below still raises
            // the server click after the button is disabled.
            string jsDisableBtn = "this.disabled=true;" + btnReject.ClientID + ".disabled=true;";

            if (btnEdit.Visible)
            {
                jsDisableBtn += btnEdit.ClientID + ".disabled = true;";
            }

            btnApprove.Attributes.Add("onclick", "javascript:" + jsDisableBtn + ClientScript.GetPostBackEventReference(btnApprove, ""));

            ucPageNavigation1.ModuleName = _bIsAdminApprove ? "Admin Functions" : "Supervisor";
        }

        /// <summary>
        /// Sets Edit visibility from the setup type: below 1 shows it only when the value is not 0
        /// (for example -1 shows, 0 hides). Any value of 1 or more shows it, and 3 also calls
        /// UpdateSupEditType first.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            SupervisorAccessAdapter adapter = new SupervisorAccessAdapter();
            SupervisorAccessAdapter.Parameter param = new SupervisorAccessAdapter.Parameter();
            param.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            param.Query.EmpNo = LoginSession.EmpNo;

            OpenDB();
            int supEditType = adapter.GetSupEditSetupType(ref DbConn, param);

            if (supEditType < 1)
            {
                btnEdit.Visible = (supEditType != 0);
            }
            else
            {
                if (supEditType == 3)
                {
                    adapter.UpdateSupEditType(ref DbConn);
                }

                btnEdit.Visible = true;
            }

            CloseDB();
        }

        #endregion

        #region "Button Methods"

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseApprove - Approve");

            // A grid row still in edit mode blocks approval until it is saved.
            if (gvTravel.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save record before proceed to approve.");
                return;
            }

            // Get selected row transaction number
            List<String> sTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);

            if (sTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to approve.");
                return;
            }

            _provider = new ClaimProvider
            {
                IsTravelExpenses = true,
                IsApproveByAdmin = _bIsAdminApprove,
                IsApprovingClaim = true
            };

            ClaimCardAdapter adapter = new ClaimCardAdapter();
            // Read from the same checked rows as sTransNo, so index i in both lists refers to the
            // same grid row.
            List<String> sEmpNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", EmpNoCol);

            OpenDB();

            for (int i = 0; i < sTransNo.Count; i++)
            {
                ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();

                param.Query.IsTravelExpenses = true;
                param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                param.Query.TransNo = sTransNo[i].Trim();
                param.Query.EmpNo = sEmpNo[i];
                param.Query.SupervisorCode = LoginSession.EmpNo;
                // Here the admin flag is also passed to the query, which the token-link approval
                // does not do.
                param.Query.IsAdmin = _bIsAdminApprove;

                // Each selected claim repeats the lookup from Page_Load: current level, record
                // ids, then the least-level fallback when nothing is found.
                int currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                List<String> claimRecList;

                if (_bIsAdminApprove)
                {
                    claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                }
                else
                {
                    param.Query.Level = currLevel.ToString();
                    claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                }

                if (claimRecList.Count < 1)
                {
                    //check for least Approval level
                    param.Query.ObjParam = new object[] { "true" };
                    currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                    param.Query.Level = currLevel.ToString();
                    claimRecList = adapter.GetClaimRecId(ref DbConn, param);
                }

                if (claimRecList.Count > 0)
                {
                    // The loop stops at the first failure or empty result. Claims earlier in the
                    // selection stay approved, and the grid is not rebound on those returns.
                    if (!_provider.ProcessAndApproveClaimCard(ref DbConn, sTransNo[i].Trim(), claimRecList.ToArray(), LoginSession.EmpNo))
                    {
                        MsgBox.ErrPrompt(Page, "An unexpected error was caught when approving claim record.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "No Record Found.");
                    CloseDB();
                    return;
                }
            }

            CloseDB();

            // Rebinding after the connection is closed lets BindData open its own connection and
            // reload the list.
            BindData();

            MsgBox.MsgPrompt(Page, "Claim(s) has been approved.");

            Helper.LogPageEvent("TravelExpenseApprove - Approve Done");
        }

        /// <summary>
        /// Only checks that rows are selected and opens the client-side reason prompt. The
        /// rejection itself happens in btnSubmit_Click, which reads the checked rows again.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseApprove - Reject");

            if (gvTravel.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save the record before proceed to reject.");
                return;
            }

            List<String> sTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);

            if (sTransNo.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select a record to reject.");
                return;
            }

            Helper.LogPageEvent("TravelExpenseApprove - Reject Done");
            ClientScript.RegisterStartupScript(typeof(ApproveTravelExp), "On_Load", "<script>PromptReasonForAmendment()</script>");
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseApprove - Edit");

            // Get selected row transaction number
            List<String> sTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);

            // Only the first selected transaction number is used, together with the row
            // WebHelper.GetSelectedRow returns for the DataKeys lookup.
            if (sTransNo.Count > 0)
            {
                int selectedRow = WebHelper.GetSelectedRow(gvTravel);
                DataKey selectKey = gvTravel.DataKeys[selectedRow];

                if (selectKey != null)
                {
                    // The grid's DataKey values at index 1 and 2 are read as the claimant's
                    // employee number and the claim code.
                    string empNo = selectKey.Values[1].ToString().Trim();
                    string claimCode = selectKey.Values[2].ToString().Trim();

                    OpenDB();

                    SupervisorAccessAdapter adapter = new SupervisorAccessAdapter();
                    SupervisorAccessAdapter.Parameter param = new SupervisorAccessAdapter.Parameter();
                    param.Query.EmpNo = empNo;
                    param.Query.ClaimCode = claimCode;
                    param.Query.SupervisorCode = LoginSession.EmpNo;
                    param.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

                    Helper.LogPageEvent("TravelExpenseApprove - Edit Done");

                    // If editing is allowed, the travel request number is fetched, the connection
                    // is closed, and the user is sent to the employee input page with role=sup and
                    // edit set to the signed-in employee.
                    if (adapter.IsEditable(ref DbConn, param))
                    {
                        string reqFormTransNo = new ClmTravelExpensesAdapter().GetTravelRequestNo(ref DbConn, sTransNo[0].Trim());
                        CloseDB();

                        StringBuilder sbEditUrl = new StringBuilder();
                        sbEditUrl.Append(String.Format("../../Employee/Travel/TravelExpInput.aspx?trans_no={0}", sTransNo[0].Trim()));
                        sbEditUrl.Append(String.Format("&claim={0}", claimCode));
                        sbEditUrl.Append(String.Format("&edit={0}", LoginSession.EmpNo));
                        sbEditUrl.Append(String.Format("&role=sup&empno={0}", empNo));
                        sbEditUrl.Append(String.Format("&reqtransno={0}", reqFormTransNo));
                        Response.Redirect(sbEditUrl.ToString());
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "You are not allowed to edit this record.");
                    }
                }

                // Reached after the "not allowed" prompt, or when no DataKey was found for the
                // selected row.
                CloseDB();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select a record to edit.");
            }
        }

        /// <summary>
        /// Performs the rejection once a reason is entered. An empty reason brings back the prompt
        /// through the same client script btnReject_Click registers.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelExpenseApprove - Submit Reject");

            if (!String.IsNullOrEmpty(txtReason.Text))
            {
                _provider = new ClaimProvider
                {
                    IsTravelExpenses = true
                };

                ClaimCardAdapter adapter = new ClaimCardAdapter();

                OpenDB();

                List<String> sTransNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
                List<String> sEmpNo = WebHelper.GetSelectedValue(gvTravel, "cbRow", EmpNoCol);

                for (int i = 0; i < sTransNo.Count; i++)
                {
                    ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();
                    param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                    param.Query.TransNo = sTransNo[i].Trim();
                    param.Query.EmpNo = sEmpNo[i];
                    param.Query.SupervisorCode = LoginSession.EmpNo;
                    param.Query.IsAdmin = _bIsAdminApprove;

                    // Rejection uses only the current approver level's record ids, with no
                    // least-level fallback.
                    int currLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                    param.Query.Level = currLevel.ToString();

                    List<String> claimRecList = adapter.GetClaimRecId(ref DbConn, param);

                    // The typed reason is passed with each claim. The first failure stops the
                    // loop, and earlier claims stay rejected.
                    if (!_provider.RejectClaimCard(ref DbConn, sTransNo[i].Trim(), claimRecList.ToArray(), LoginSession.EmpNo, txtReason.Text))
                    {
                        CloseDB();
                        MsgBox.ErrPrompt(Page, "Error caught in reject Travel Expenses.");
                        return;
                    }
                }

                CloseDB();

                BindData();

                MsgBox.MsgPrompt(Page, "Travel Expenses has been rejected.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please input Reason for rejection.");
                ClientScript.RegisterStartupScript(typeof(ApproveTravelExp), "On_Load", "<script>PromptReasonForAmendment()</script>");
            }

            Helper.LogPageEvent("TravelExpenseApprove - Submit Reject Done");
        }

        #endregion

        #region "Private Methods"

        private void BindData()
        {
            OpenDB();

            ClaimCardAdapter adapter = new ClaimCardAdapter();
            ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();

            param.Query.SupervisorCode = LoginSession.EmpNo;
            param.Query.LoginDate = LoginSession.LoginDate.ToDateTime();
            param.Query.EnabledTravelReqClaim = EClaimSession.EnabledTravelReqClaim;
            param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;

            param.Query.IsAdminApprove = _bIsAdminApprove;

            param.Query.IsTravelExpenses = true;

            DataTable dt = adapter.GetClaimCardToApprove(ref DbConn, param);

            custPager.PageSize = gvTravel.PageSize;

            custPager.SetPager(dt, null, gvTravel);

            gvTravel.DataSource = dt;
            gvTravel.DataBind();

            // Sortable headers are added only when the current page has rows.
            if (gvTravel != null && gvTravel.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvTravel);
            }

            CloseDB();
        }

        /// <summary>
        /// Rounds TOTAL and ER_AMOUNT to two decimals before formatting, for example 1234.567
        /// becomes 1234.57. The columns are set by index, so they must match TotalCol and
        /// EmployerAmountCol.
        /// </summary>
        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Cells[TotalCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "TOTAL").ToDouble(), 2).ToString(), "");
                e.Row.Cells[EmployerAmountCol].Text = DataFormat.GetDoubleFormat(Math.Round(DataBinder.Eval(e.Row.DataItem, "ER_AMOUNT").ToDouble(), 2).ToString(), "");
            }
        }

        #endregion

        #region "Page Navigation Events"

        /// <summary>
        /// The pager's page number starts at 1 while GridView.PageIndex starts at 0, so page 3
        /// becomes index 2, and any value below 1 becomes 0.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTravel.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            gvTravel.PageIndex = e.CurrentPageNumber < 1 ? 0 : (e.CurrentPageNumber - 1);
            BindData();
        }

        #endregion

        #region "Page Methods"

        [WebMethod(EnableSession = true)]
        public static String GetPopupDetail(string sTransNo, string sReqFormTransNo, string sClaimApproved, string sEmpNo, string sStatus)
        {
            // Being static, the method cannot use the page's DbConn. It opens its own connection
            // from the session's DbToken and closes it on both return paths.
            var dbconn = new DbUtil.DbConnect();
            dbconn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbUtil.DbToken);

            // Only an expense claim (and its request) the page lists for the signed-in approver (or, on its admin list, for the eClaim administrator) is shown.
            DataTable dtListed = new ClaimCardAdapter().GetClaimCardToApprove(ref dbconn, new ClaimCardAdapter.Parameter { Query = { SupervisorCode = LoginSession.EmpNo,
                EnabledTravelReqClaim = true, IsEnableStandIn = EClaimSession.EnabledStandIn, IsTravelExpenses = true } });
            // Users who are not "ADMIN", an admin user, or a profile administrator need a listed
            // row whose trimmed TRANS_NO, EMP_NO and TRAVEL_REQ_TRANS_NO all match the arguments.
            // Otherwise an empty string is returned.
            if (!(LoginSession.EmpNo.EqualsIgnoreCase("ADMIN") || EClaimSession.IsAdminUser || new SecurityRole().IsAdministrator(LoginSession.IsProfileAdminOfeClaim))
                && (dtListed == null || !dtListed.AsEnumerable().Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim()
                && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim() && r["TRAVEL_REQ_TRANS_NO"].ToString().Trim() == sReqFormTransNo.Trim())))
            {
                dbconn.CloseConnection();
                return string.Empty;
            }

            //Travel Request Detail - Popup
            string sTravelReqDetail = new PopupManager
            {
                IsTravelRequest = true,
                IsTravelRequestDetail = false
            }.GetPopupClaimCardDetail(ref dbconn, false, sReqFormTransNo, "true", sEmpNo, sStatus, EClaimSession.EnabledStandIn, false);

            //Travel Line Item Details - under Travel Request
            TravelExpensesProvider tmpProvider = new TravelExpensesProvider();

            // This provider renders the line items of the travel request, so both the provider and
            // the item use the request-detail flags with the request number as TransNo.
            tmpProvider.IsTravelRequest = false;
            tmpProvider.IsTravelRequestDetail = true;

            PopupClaimCardItem tmpItem = new PopupClaimCardItem()
            {
                IsTravelRequest = false,
                IsTravelRequestDetail = true,
                TravelExpCode = EClaimSession.TravelExpCode,
                TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName,
                ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                TransNo = sReqFormTransNo,
                ReqFormTransNo = sReqFormTransNo,
                ClaimApproved = sClaimApproved,
                EmpNo = sEmpNo,
                Status = sStatus
            };

            string sTravelReqClaim = tmpProvider.GetPopupClaimCardDetail(ref dbconn, tmpItem);

            //Travel Expenses - Popup
            TravelExpensesProvider provider = new TravelExpensesProvider();

            // The same item is reused for the expense claim itself. Only the transaction number
            // and flags change, while the settings, employee number and status carry over.
            tmpItem.TransNo = sTransNo;
            tmpItem.ReqFormTransNo = sReqFormTransNo;
            tmpItem.IsTravelRequestDetail = false;
            tmpItem.IsTravelExpenses = true;
            tmpItem.ClaimApproved = sClaimApproved;

            string sTravelExp = provider.GetPopupClaimCardDetail(ref dbconn, tmpItem);

            dbconn.CloseConnection();

            // The popup text is the request detail, then the request's line items, then the
            // expense claim detail, in that order.
            return sTravelReqDetail + sTravelReqClaim + sTravelExp;
        }

        #endregion

    }
}
