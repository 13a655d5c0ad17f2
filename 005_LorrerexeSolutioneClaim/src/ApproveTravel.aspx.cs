/*
 * Lists the travel requests waiting on the signed-in supervisor, or on an admin when the query
 * string has access=Admin, and lets them approve, reject with a reason, edit one request, or open
 * a popup with its details. A second path comes from a tokenised email link: InitializeControl
 * reads TokenLogin.Params and redirects or confirms toward autoclose=1. Page_Load then approves or
 * rejects the single request named by the token and redirects to autoclose=99, where
 * InitializeControl shows the outcome and closes the window. Handlers share the page's DbConn
 * through OpenDB, CloseDB and ReleaseResources. The _provider field carries the approving
 * ClaimProvider from the approve paths to Page_Unload, which disposes it.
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
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Web.Services;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ApproveTravel : FrontEndBasePage
    {
        /// <summary>
        /// Set only by the two approve paths (the email approve in Page_Load and btnApprove_Click),
        /// so Page_Unload disposes it only after an approval attempt.
        /// </summary>
        private ClaimProvider _provider;
        /// <summary>
        /// Assigned in InitializeControl from the access query value. It stays false on any request
        /// that returns from InitializeControl before that assignment.
        /// </summary>
        private bool _bIsAdminApprove;
        /// <summary>
        /// ViewState key for the CTY code table. Page_Load passes it to GetCode before BindData,
        /// and gvTravel_RowDataBound casts ViewState[VsCode] back to a DataTable to turn codes into
        /// descriptions.
        /// </summary>
        private const string VsCode = "VsCode";
        /// <summary>
        /// Cell indexes into gvTravel rows. They must match the column layout in the page markup,
        /// or the selected values and the translated departure and destination cells land in the
        /// wrong columns.
        /// </summary>
        private const int TransNoCol = 3;
        private const int EmpNoCol = 4;
        private const int DepartureCol = 6;
        private const int DestinationCol = 7;

        protected void Page_Init(object sender, EventArgs e)
        {
            // Stamped on every request with second resolution, so two requests within the same
            // second get the same value.
            System.Web.HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestApprove Load");

            // Runs on postbacks too, and before the first-load branch. It can end the request
            // early with a redirect or a client script, and it sets _bIsAdminApprove and
            // hidLoginEmp, which the code below depends on.
            InitializeControl();
            if (!IsPostBack)
            {
                OpenDB();

                // Loads the country code table before BindData, because row binding reads it to
                // show descriptions.
                GetCode(VsCode, "CTY", "");

                BindData();

                string approve = "";
                bool bModified = false;
                // The email flow runs only when the session carries an approve or reject mail
                // marker and InitializeControl has routed the browser to autoclose=1.
                if (!String.IsNullOrEmpty(EClaimSession.MailAppr) || !String.IsNullOrEmpty(EClaimSession.MailRjct))
                {
                    if (HttpContext.Current.Request.Params["autoclose"] == "1")
                    {
                        string transNo;

                        // Approve action: requires trans=Approve and a non-empty transno in the
                        // token.
                        if (TokenLogin.Params.ContainsKey("trans") && TokenLogin.Params["trans"].Equals("Approve") && TokenLogin.Params.ContainsKey("transno") && !string.IsNullOrEmpty(TokenLogin.Params["transno"]))
                        {
                            transNo = TokenLogin.Params["transno"];                            
                            approve = "Y";

                            // Stored in the field rather than a local so that Page_Unload disposes
                            // it at the end of the request.
                            _provider = new ClaimProvider { IsTravelRequest = true, IsApproveByAdmin = this._bIsAdminApprove, IsApprovingClaim = true };
                            var adapter = new ClaimCardAdapter();
                            ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter { Query = { IsTravelRequest = true, IsEnableStandIn = EClaimSession.EnabledStandIn, TransNo = transNo, SupervisorCode = LoginSession.EmpNo } };
                            DataTable dt = adapter.GetClaimData(ref DbConn, param);
                            // Acts only if the request exists, CLAIM_APPROVED is still blank and
                            // the current supervisor is the signed-in user. Otherwise bModified
                            // stays false and the redirect reports status=false, shown as already
                            // processed.
                            if (dt.Rows.Count > 0 && String.IsNullOrEmpty(dt.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) && dt.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo))
                            {
                                param.Query.EmpNo = dt.Rows[0]["EMPCODE"].ToStringTrim();
                                // The level is derived for the claim owner taken from the fetched
                                // row, so EmpNo must be set first.
                                int approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);

                                List<string> ctRecIdArr;
                                // Admin approval fetches the record ids without a level filter,
                                // while a supervisor's fetch is limited to the current approver
                                // level.
                                if (this._bIsAdminApprove)
                                {
                                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                                }
                                else
                                {
                                    param.Query.Level = approverLevel.ToString();
                                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                                }

                                // When no ids came back, it retries once with ObjParam set to
                                // "true", recomputes the level and fetches again. What that flag
                                // changes is decided inside the adapter.
                                if (ctRecIdArr.Count < 1)
                                {
                                    param.Query.ObjParam = new object[] { "true" };
                                    approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                                    param.Query.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                                }

                                if (ctRecIdArr.Count > 0)
                                {
                                    // A false result stops everything: the error is prompted and
                                    // the DB closed, and no redirect follows.
                                    if (
                                        !_provider.ProcessAndApproveClaimCard(ref DbConn, TokenLogin.Params["transno"],
                                                                              ctRecIdArr.ToArray(), LoginSession.EmpNo))
                                    {
                                        ReleaseResources("An unexpected error was caught when approving claim record.");
                                        return;
                                    }

                                    // Insert work leave
                                    var eTravelLeaveCode = EClaimSession.ETravelLeaveCode;
                                    var adp = new ClmTravelRequestAdapter();
                                    // A leave entry is written only when a travel leave code is
                                    // configured and the signed-in user is the final approver for
                                    // the first record id. The dates come from the fetched request
                                    // row.
                                    if (!String.IsNullOrEmpty(eTravelLeaveCode) && adapter.IsFinalApprover(ref DbConn, LoginSession.EmpNo, ctRecIdArr[0]))
                                    {
                                        adp.InsertIntoELeave(ref DbConn, dt.Rows[0]["EMPCODE"].ToStringTrim(),
                                            Extensionz.ToDateTime(dt.Rows[0]["START_DATE"]),
                                            Extensionz.ToDateTime(dt.Rows[0]["END_DATE"]), eTravelLeaveCode, "");
                                    }

                                }
                                else
                                {
                                    // Ends the request with an alert and closes the window, so no
                                    // autoclose=99 redirect is made for this case.
                                    ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('No record found.');parent.window.close();</script>");
                                    return;
                                }

                                bModified = true;
                            }

                            // The token keys are cleared whether or not the request qualified, so
                            // a reload cannot repeat the action. Clearing trans here also keeps
                            // the reject check below from matching in the same request.
                            TokenLogin.Params.Remove("trans");
                            TokenLogin.Params.Remove("transno");
                        }

                        // Reject action mirrors the approve checks, but the reason comes from the
                        // session's MailRjctRsn.
                        if (TokenLogin.Params.ContainsKey("trans") && TokenLogin.Params["trans"].Equals("Reject") && TokenLogin.Params.ContainsKey("transno") && !string.IsNullOrEmpty(TokenLogin.Params["transno"]))
                        {
                            transNo = TokenLogin.Params["transno"];
                            approve = "N";

                            // A local provider is used here, so Page_Unload does not see it.
                            var i_provider = new ClaimProvider { IsTravelRequest = true };
                            var adapter = new ClaimCardAdapter();
                            ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter { Query = { IsTravelRequest = true, IsEnableStandIn = EClaimSession.EnabledStandIn, TransNo = transNo, SupervisorCode = LoginSession.EmpNo } };
                            DataTable dt = adapter.GetClaimData(ref DbConn, param);
                            if (dt.Rows.Count > 0 && String.IsNullOrEmpty(dt.Rows[0]["CLAIM_APPROVED"].ToStringTrim()) && dt.Rows[0]["CURR_SUPERVISOR_CODE"].ToStringTrim().Equals(LoginSession.EmpNo))
                            {
                                param.Query.EmpNo = dt.Rows[0]["EMPCODE"].ToStringTrim();
                                int approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                                // Unlike approval, rejection always filters by the current level
                                // and makes no fallback retry.
                                param.Query.Level = approverLevel.ToString(CultureInfo.InvariantCulture);

                                var ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                                if (ctRecIdArr.Count > 0)
                                {
                                    if (!i_provider.RejectClaimCard(ref DbConn, TokenLogin.Params["transno"], ctRecIdArr.ToArray(), LoginSession.EmpNo, EClaimSession.MailRjctRsn))
                                    {
                                        ReleaseResources("An unexpected error was caught when approving claim record.");
                                        return;
                                    }
                                }
                                else
                                {
                                    ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('No record found.');parent.window.close();</script>");
                                    return;
                                }

                                bModified = true;
                            }

                            TokenLogin.Params.Remove("trans");
                            TokenLogin.Params.Remove("transno");
                        }

                        // Only the email path reaches this point. It closes the connection before
                        // redirecting, because Response.Redirect ends the request. status is Y or
                        // N on success, else false; InitializeControl turns it into the closing
                        // message.
                        CloseDB();
                        if (bModified)
                        {
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/Travel/ApproveTravel.aspx?autoclose=99&status=" + approve);
                        }
                        else
                        {
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/Travel/ApproveTravel.aspx?autoclose=99&status=false");
                        }
                    }
                }
                // Ordinary first load: the list is bound, so the connection opened above is
                // released.
                CloseDB();
            }

            Helper.LogPageEvent("TravelRequestApprove Load Done");
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            // Final step of the email flow. status Y gives approved, N gives rejected, false gives
            // already processed, and any other value gives a plain failure. The method returns
            // before access checks and admin detection run.
            if (HttpContext.Current.Request.Params["autoclose"] == "99")
            {
                string sMsg = (HttpContext.Current.Request.Params["status"] == "Y")
                                 ? "Request has been approved."
                                 : (HttpContext.Current.Request.Params["status"] == "N")
                                       ? "Request has been rejected."
                                       : (HttpContext.Current.Request.Params["status"] == "false")
                                             ? "Failed! Request has already been processed."
                                             : "Failed.";

                ClientScript.RegisterClientScriptBlock(GetType(), "Close", "<script>alert('" + sMsg + "');parent.window.close();</script>");
                return;
            }
            // Token autoClose=1 means no confirmation is needed. The key is removed before
            // redirecting to autoclose=1, so the next request does not loop back here.
            if (TokenLogin.Params != null && TokenLogin.Params.ContainsKey("autoClose") && TokenLogin.Params["autoClose"] == "1")
            {
                TokenLogin.Params.Remove("autoClose");

                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/Travel/ApproveTravel.aspx?autoclose=1");
                return;
            }
            // Token autoClose=2 asks the user first. OK navigates to autoclose=1, which runs the
            // action in Page_Load, and Cancel closes the window. If trans is neither Approve nor
            // Reject, the prompt text is empty.
            if (TokenLogin.Params != null && TokenLogin.Params.ContainsKey("autoClose") && TokenLogin.Params["autoClose"] == "2")
            {
                string sMsg = "";
                if (TokenLogin.Params.ContainsKey("trans"))
                {
                    if (TokenLogin.Params["trans"].Equals("Approve"))
                    {
                        sMsg = "Approve the request?";
                    }
                    if (TokenLogin.Params["trans"].Equals("Reject"))
                    {
                        sMsg = "Reject the request?";
                    }
                }
                TokenLogin.Params.Remove("autoClose");

                ClientScript.RegisterClientScriptBlock(GetType(), "confirm", "<script>if(confirm('" + sMsg + "')){window.location = 'ApproveTravel.aspx?autoclose=1';}else{parent.window.close();}</script>");
                return;
            }

            // ValidateSupervisorAccess runs after this and assigns btnEdit.Visible in every
            // branch, so its result sets the final visibility.
            if (!String.IsNullOrEmpty(LoginSession.CrossDatabase) && LoginSession.CrossDatabase.EqualsIgnoreCase("Yes"))
            {
                btnEdit.Visible = false;
            }

            ValidateSupervisorAccess();

            // The popup control calls the static GetPopupClaimCardDetail web method at the end of
            // this class.
            pPopup.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            // Case-insensitive match, so access=admin also turns on admin mode.
            _bIsAdminApprove = Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("Admin");

            // BindData reads this hidden field as the supervisor code, so it must be filled before
            // the first-load bind in Page_Load.
            hidLoginEmp.Value = LoginSession.EmpNo;

            // Disables both Approve and Reject on click to block a second submit. A disabled
            // button no longer posts the form, so the script fires the postback itself through
            // GetPostBackEventReference.
            string userInteractivityScript = "this.disabled=true;" +
                  btnReject.ClientID + ".disabled=true;";
            btnApprove.Attributes.Add("onclick", "javascript:" + userInteractivityScript + ClientScript.GetPostBackEventReference(btnApprove, ""));

            // The navigation trail names the admin area or the supervisor area depending on the
            // mode.
            ucPageNavigation1.ModuleName = (this._bIsAdminApprove ? "Admin Functions" : "Supervisor");
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Null unless an approve path ran during this request.
            if (_provider != null)
            {
                _provider.Dispose();
            }
        }

        /// <summary>
        /// Decides whether the Edit button shows, from the supervisor's edit setup type. For
        /// example, -1 shows it, 0 hides it, 2 shows it, and 3 first calls UpdateSupEditType and
        /// then shows it. It opens and closes its own connection on every request.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            var adapter = new SupervisorAccessAdapter();
            var param = new SupervisorAccessAdapter.Parameter();

            param.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;
            param.Query.EmpNo = LoginSession.EmpNo;

            OpenDB();

            int editSetupType = adapter.GetSupEditSetupType(ref DbConn, param);
            if (editSetupType < 1)
            {
                btnEdit.Visible = (editSetupType != 0);
            }
            else
            {
                if (editSetupType == 3)
                {
                    adapter.UpdateSupEditType(ref DbConn);
                }
                btnEdit.Visible = true;
            }

            CloseDB();
        }

        /// <summary>
        /// Performs the rejection after the reason popup opened by btnReject_Click. An empty reason
        /// prompts the user and reopens the popup instead.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestApprove - Submit Reject");

            if (!String.IsNullOrEmpty(txtReason.Text))
            {
                OpenDB();

                var provider = new ClaimProvider { IsTravelRequest = true };
                var adapter = new ClaimCardAdapter();
                ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();

                param.Query.IsTravelRequest = true;
                param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;

                // Both lists come from the same checkbox column, and index i must refer to the
                // same row in each. A request is paired with its employee only by position.
                List<string> transNoArr = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
                List<string> empNoArr = WebHelper.GetSelectedValue(gvTravel, "cbRow", EmpNoCol);
                for (int i = 0; i < transNoArr.Count; i++)
                {
                    param.Query.TransNo = transNoArr[i].Trim();
                    param.Query.EmpNo = empNoArr[i];
                    param.Query.SupervisorCode = LoginSession.EmpNo;
                    // IsAdmin is passed to the adapter, but the level filter is applied either
                    // way, as in the email reject.
                    param.Query.IsAdmin = _bIsAdminApprove;

                    int approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                    param.Query.Level = approverLevel.ToString();

                    var ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                    // Rows are processed in order and the loop stops at the first failure. With
                    // three rows selected and the second failing, the first stays rejected and the
                    // third is untouched.
                    if (!provider.RejectClaimCard(ref DbConn, transNoArr[i].Trim(), ctRecIdArr.ToArray(), LoginSession.EmpNo, txtReason.Text))
                    {
                        ReleaseResources("An unexpected error was caught when approving claim record.");
                        return;
                    }
                }

                Helper.LogPageEvent("TravelRequestApprove - Submit Reject Done");

                ReleaseResources("");

                // Reloading the same URL rebinds the list, so the rejected requests drop out.
                MsgBox.PromptAndRedirect(Page, "Travel Request(s) has been rejected.", Request.RawUrl);
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please input Reason for rejection.");
                ClientScript.RegisterStartupScript(typeof(ApproveTravel), "On_Load", "<script>PromptReasonForAmendment()</script>");
            }
        }

        /// <summary>
        /// Editing works on a single request: only the first checked transaction number is used,
        /// and the employee and claim code come from the selected row's data keys.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestApprove - Edit");
            // Edit Record

            List<string> transNoArr = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
            if (transNoArr.Count > 0)
            {
                int index = WebHelper.GetSelectedRow(gvTravel);
                // Data key order is fixed by the grid markup: Values[1] is the employee number and
                // Values[2] the claim code.
                DataKey key = gvTravel.DataKeys[index];

                if (key != null)
                {
                    string empNo = key.Values[1].ToString().Trim();
                    string claimCode = key.Values[2].ToString().Trim();                    

                    OpenDB();

                    var adapter = new SupervisorAccessAdapter();
                    SupervisorAccessAdapter.Parameter param = new SupervisorAccessAdapter.Parameter();

                    param.Query.EmpNo = empNo;
                    param.Query.ClaimCode = claimCode;
                    param.Query.SupervisorCode = LoginSession.EmpNo;
                    param.Query.IsLimitApprovalFlowApproach = EClaimSession.IsLimitApprovalFlowApproach;

                    // Logged before the editability check, so it appears whether or not the edit
                    // is allowed.
                    Helper.LogPageEvent("TravelRequestApprove - Edit Done");

                    if (adapter.IsEditable(ref DbConn, param))
                    {
                        // Closed before Response.Redirect, because the redirect ends the request
                        // and the CloseDB below would not run.
                        CloseDB();

                        StringBuilder sb = new StringBuilder();
                        // Opens the employee's own input page in supervisor mode, passing the
                        // editor's number so the target page can tell the supervisor editing apart
                        // from the owner.
                        sb.Append("../../Employee/Travel/TravelRequestInput.aspx?trans_no=" + transNoArr[0].Trim());
                        sb.Append("&claim=" + claimCode);
                        sb.Append("&edit=" + LoginSession.EmpNo);
                        sb.Append("&role=sup&empno=" + empNo);
                        Response.Redirect(sb.ToString());
                    }
                    else
                    {
                        MsgBox.MsgPrompt(Page, "You are not allowed to edit this record.");
                    }
                }
                CloseDB();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select a record to edit.");
            }
        }
        /// <summary>
        /// Grid version of the email approval: each checked row gets its level and record ids, is
        /// approved, and may get a leave entry.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestApprove - Approve");

            List<string> transNoArr = WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol);
            if (transNoArr.Count < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select record to approve.");
                return;
            }

            // Assigned to the field so that Page_Unload disposes it.
            _provider = new ClaimProvider { IsTravelRequest = true, IsApproveByAdmin = this._bIsAdminApprove, IsApprovingClaim = true };

            List<string> empNoArr = WebHelper.GetSelectedValue(gvTravel, "cbRow", EmpNoCol);
            var adapter = new ClaimCardAdapter();

            OpenDB();

            for (int i = 0; i < transNoArr.Count; i++)
            {
                // A fresh parameter per row, so ObjParam and Level set during a fallback for one
                // row do not carry over to the next.
                ClaimCardAdapter.Parameter param = new ClaimCardAdapter.Parameter();

                param.Query.IsTravelRequest = true;
                param.Query.IsEnableStandIn = EClaimSession.EnabledStandIn;
                param.Query.TransNo = transNoArr[i].Trim();
                param.Query.EmpNo = empNoArr[i];
                param.Query.SupervisorCode = LoginSession.EmpNo;
                param.Query.IsAdmin = this._bIsAdminApprove;

                int approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                List<string> ctRecIdArr;
                // As in the email path, admin approval does not narrow the ids by level.
                if (this._bIsAdminApprove)
                {
                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                }
                else
                {
                    param.Query.Level = approverLevel.ToString();
                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                }

                if (ctRecIdArr.Count < 1)
                {
                    param.Query.ObjParam = new object[] {"true"};
                    approverLevel = adapter.GetCurrentApproverLevel(ref DbConn, param);
                    param.Query.Level = approverLevel.ToString();
                    ctRecIdArr = adapter.GetClaimRecId(ref DbConn, param);
                }

                if (ctRecIdArr.Count > 0)
                {
                    // The first failure stops the loop, leaving the rows before it approved.
                    if (!_provider.ProcessAndApproveClaimCard(ref DbConn, transNoArr[i].Trim(), ctRecIdArr.ToArray(), LoginSession.EmpNo))
                    {
                        ReleaseResources("An unexpected error was caught when approving claim record.");
                        return;
                    }

                    // Start and end dates for the checked rows are read through
                    // GetGridViewDataKeysValue. startDates[i] and endDates[i] match empNoArr[i]
                    // only if the helpers list checked rows in the same order.
                    List<string> startDates = WebHelper.GetGridViewDataKeysValue(gvTravel, "cbRow", TransNoCol);
                    List<string> endDates = WebHelper.GetGridViewDataKeysValue(gvTravel, "cbRow", EmpNoCol);

                    // Insert work leave
                    var eTravelLeaveCode = EClaimSession.ETravelLeaveCode;
                    var adp = new ClmTravelRequestAdapter();
                    if (!String.IsNullOrEmpty(eTravelLeaveCode) && adapter.IsFinalApprover(ref DbConn, LoginSession.EmpNo, ctRecIdArr[0]))
                    {
                        adp.InsertIntoELeave(ref DbConn, empNoArr[i], startDates[i].ToDateTime(), endDates[i].ToDateTime(), eTravelLeaveCode, "");
                    }
                        
                }
                else
                {
                    // A row with no record ids even after the retry stops the whole batch. Earlier
                    // rows remain approved.
                    ReleaseResources("No record found.");
                    return;
                }
            }

            ReleaseResources("");

            Helper.LogPageEvent("TravelRequestApprove - Approve Done");

            // Reloading the URL rebinds the list so approved requests disappear.
            MsgBox.PromptAndRedirect(Page, "Travel Request approved successfully.", Request.RawUrl);

        }
        /// <summary>
        /// Only validates and opens the reason popup. The rejection itself happens in
        /// btnSubmit_Click once a reason is submitted.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            Helper.LogPageEvent("TravelRequestApprove - Reject");

            // A row in edit mode must be saved first, so unsaved edits are not lost behind the
            // popup.
            if (gvTravel.EditIndex > -1)
            {
                MsgBox.MsgPrompt(Page, "Please save the record before proceed to reject.");
                return;
            }

            if (WebHelper.GetSelectedValue(gvTravel, "cbRow", TransNoCol).Count < 1)
            {                
                MsgBox.MsgPrompt(Page, "Please select record to reject.");
                return;
            }

            Helper.LogPageEvent("TravelRequestApprove - Reject Done");

            // Show popup panel
            ClientScript.RegisterStartupScript(typeof(ApproveTravel), "On_Load", "<script>PromptReasonForAmendment();</script>");
        }

        /// <summary>
        /// Replaces the departure and destination codes in each data row with descriptions from the
        /// CTY table kept in ViewState.
        /// </summary>
        protected void gvTravel_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dr = (DataRowView)e.Row.DataItem;
                if (!String.IsNullOrEmpty(dr["DEPARTURE_FROM"].ToString()))
                {
                    e.Row.Cells[DepartureCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCode], dr["DEPARTURE_FROM"].ToString().Trim());
                }
                if (!String.IsNullOrEmpty(dr["DESTINATION"].ToString()))
                {
                    string destination = dr["DESTINATION"].ToString().Trim();
                    // The trimmed value is checked again, so a destination of spaces leaves the
                    // cell as it is.
                    if (!String.IsNullOrEmpty(destination))
                    {
                        // The literal MULTIPLE, in any case, is shown as MULTIPLE rather than
                        // looked up, since it is not a single country code.
                        if (destination.EqualsIgnoreCase("MULTIPLE"))
                        {
                            e.Row.Cells[DestinationCol].Text = "MULTIPLE";
                        }
                        else
                        {
                            e.Row.Cells[DestinationCol].Text = Helper.GetCodeDesc((DataTable)ViewState[VsCode], destination);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects DbConn to be open already. Callers open it first, and it closes the connection
        /// only on failure.
        /// </summary>
        protected void BindData()
        {
            ClmTravelRequestAdapter adapter = new ClmTravelRequestAdapter();
            ClmTravelRequestAdapter.Parameter param = new ClmTravelRequestAdapter.Parameter();

            param.Query.SupervisorCode = hidLoginEmp.Value.Trim();
            // Limits the list to the year of the login date.
            param.Query.ApplyYear = Extensionz.ToDateTime(LoginSession.LoginDate).Year;
            // Recomputed from the query string here rather than read from _bIsAdminApprove, so it
            // gives the same answer even on a request that skipped that assignment.
            param.Query.ApproveByAdmin = Request.Params["access"] != null && Request.Params["access"].EqualsIgnoreCase("Admin");
            param.Query.IsEnabledStandIn = EClaimSession.EnabledStandIn;

            if (!adapter.OpenApproveTravel(ref DbConn, "dtApproveTravel", param))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables["dtApproveTravel"];

            custPager.PageSize = gvTravel.PageSize;
            // The pager gets the grid's page size and the full table before the grid binds, so
            // both agree on paging.
            custPager.SetPager(dt, null, gvTravel);

            gvTravel.DataSource = dt;
            gvTravel.DataBind();

            // Sortable headers are set only when rows exist, so an empty list keeps plain headers.
            if (gvTravel != null && gvTravel.Rows.Count > 0)
            {
                WebHelper.SetSortableHeader("GV", gvTravel);
            }

        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTravel.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager's page number starts at 1 and the grid's index at 0. Page 3 gives index 2,
            // while 0 or a negative number gives index 0.
            gvTravel.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            // BindData needs an open connection, and a postback has none of its own, so this
            // handler opens and closes one around the call.
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Shared exit for handlers: shows the message if one is given, then always closes the
        /// connection. An empty message just closes it.
        /// </summary>
        public void ReleaseResources(string sPromptMsg)
        {
            if (!String.IsNullOrEmpty(sPromptMsg))
            {
                MsgBox.MsgPrompt(Page, sPromptMsg);
            }
            CloseDB();
        }

        /// <summary>
        /// Static page method, so it has no page instance or DbConn. It opens its own connection
        /// from the session's DbToken and closes it on every return shown.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string sTransNo, string sClaimCode, string sClaimApproved, string sEmpNo, string sStatus)
        {
            var dbConn = new DbConnect();
            dbConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);

            // Only a request the page lists for the signed-in approver is shown.
            var listParam = new ClmTravelRequestAdapter.Parameter { Query = { SupervisorCode = LoginSession.EmpNo, IsEnabledStandIn = EClaimSession.EnabledStandIn } };
            if (!new ClmTravelRequestAdapter().OpenApproveTravel(ref dbConn, "dtApproveTravel", listParam) || !dbConn.dbDataSet.Tables["dtApproveTravel"].AsEnumerable()
                .Any(r => r["TRANS_NO"].ToString().Trim() == sTransNo.Trim() && r["EMP_NO"].ToString().Trim() == sEmpNo.Trim()))
            {
                dbConn.CloseConnection();
                return string.Empty;
            }

            // Shared input for the detail part. The flags on it are switched to detail mode before
            // it is used.
            var param = new PopupClaimCardItem
            {
                IsTravelRequest = true,
                TravelExpCode = EClaimSession.TravelExpCode,
                TravelExpTemplateFileName = EClaimSession.TravelExpTemplateFileName,
                ExgRateDecimalPoint = EClaimSession.ExgRateDecimalPoint,
                TransNo = sTransNo,
                ReqFormTransNo = sTransNo,
                ClaimApproved = sClaimApproved,
                EmpNo = sEmpNo,
                Status = sStatus,
            };

            // TravelRequest
            string sReturnHtm1 = new PopupManager { IsTravelRequest = true, IsTravelRequestDetail = false }.GetPopupClaimCardDetail1(ref dbConn, false, sTransNo, sClaimCode, sClaimApproved, sEmpNo, string.Empty, EClaimSession.EnabledStandIn, false);

            // TravelRequestDetail
            var travelProvider = new TravelExpensesProvider();
            // Flipped to ask the travel provider for the detail section rather than the request
            // header, which came from PopupManager above.
            param.IsTravelRequest = false;
            param.IsTravelRequestDetail = true;
            string sReturnHtm2 = travelProvider.GetPopupClaimCardDetail(ref dbConn, param);

            dbConn.CloseConnection();

            // The popup shows the request header HTML followed by the detail HTML.
            return sReturnHtm1 + sReturnHtm2;
        }
    }
}
