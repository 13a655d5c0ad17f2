/*
 * Shows a mobile list of the claims waiting for the signed-in approver and runs approve, reject,
 * edit, search and sort on them. Every request first runs InitControls. Only the "hr" and "sup"
 * roles see content: the first load fills the two filter dropdowns and binds the list. A postback
 * aimed at btnAction carries a JSON ActionItem that DoAction dispatches on. BindData and
 * GetClaimsToApprove are shared by the first load, the filters, sorting and the refresh after
 * approve or reject. Rejection takes two postbacks: "reject" saves the selection in hidden fields
 * and asks for a reason, and "confirm" reads them back.
 */
namespace Lorrerex.Solution.Claim.Web.m
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Shared;
    using Lorrerex.Solution.Claim.Business;
    using Lorrerex.Solution.Claim.Business.Handlers;
    using Lorrerex.Solution.Claim.Business.Managers;
    using Lorrerex.Solution.Claim.Core;
    using Lorrerex.Solution.Claim.Core.Items;
    using Lorrerex.Solution.Claim.Web.Core.Utils;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Managers;
    using Lorrerex.Solution.Shared.Params;
    using EmpManager = Lorrerex.Solution.Shared.Managers.EmpManager;
    using Resource = Lorrerex.Shared.Resource;

    #endregion

    public partial class ClaimApprove : MobileBasePage
    {
        /// <summary>
        /// Plain auto-property, not held in view state, so it is "Default" again on every request.
        /// A "sort" action sets it just before its own BindData, and later searches or refreshes
        /// fall back to the unsorted order.
        /// </summary>
        public string Sort { get; set; } = "Default";
        /// <summary>
        /// Both "admin" and "hr" count as admin here. In the approve and reject loops this drops
        /// the approver level from the record lookup.
        /// </summary>
        private bool IsAdmin => Credential.Role.Equals("admin") || Credential.Role.Equals("hr");

        #region Events

        /// <summary>
        /// Runs InitControls before the role check, so page setup and the supervisor edit check run
        /// for every role, on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
            switch (Credential.Role)
            {
                // Any role other than "hr" or "sup", including an empty one, falls to the default
                // branch and hides the page.
                case "hr":
                case "sup":
                    if (!Page.IsPostBack)
                    {
                        this.FillDdlEmployee();
                        this.FillDdlClaimCode();
                        this.BindData();
                    }
                    else if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                    {
                        var jsSerializer = new JavaScriptSerializer();
                        var eventArguement = Request.Form["__EVENTARGUMENT"];
                        // The event argument is JSON with Action and SortBy, for example
                        // {"Action":"sort","SortBy":"EmpName"}, which DoAction receives as
                        // ("sort", "EmpName").
                        var actionItem = jsSerializer.Deserialize<ActionItem>(eventArguement);
                        this.DoAction(actionItem.Action, actionItem.SortBy);
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs once per list row while lvClaim binds. It turns each data row's link into a
        /// ClaimDetail.aspx URL, so the query values travel encrypted rather than readable.
        /// </summary>
        protected void lvClaim_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType != ListViewItemType.DataItem)
            {
                return;
            }

            var rowView = (DataRowView)e.Item.DataItem;
            var button = (HyperLink)e.Item.FindControl("hplItem");

            if (button != null)
            {
                // The whole name=value string is AES-encrypted as one block and put after "?". The
                // receiving page has to decrypt it before it can split the pairs.
                var parms = "role=" + Credential.Role
                          + "&transno=" + rowView["TRANS_NO"].ToTrim()
                          + "&empno=" + rowView["EMP_NO"].ToTrim()
                          + "&empname=" + rowView["EMP_NAME"].ToTrim()
                          + "&claimcode=" + rowView["CLAIM_CODE"].ToTrim()
                          + "&claimdesc=" + rowView["CLAIM_TYPE"].ToTrim()
                          + "&status=" + rowView["STATUS"].ToTrim()
                          + "&approved=" + rowView["CLAIM_APPROVED"].ToTrim();

                button.NavigateUrl = "ClaimDetail.aspx?" + EncryptUtil.AesEncrypt(parms);
            }
        }

        #endregion

        #region Binding

        /// <summary>
        /// Rebinds the list from the current dropdown filters and the Sort value, then shows how
        /// many rows are pending.
        /// </summary>
        private void BindData()
        {
            // The "- ALL -" item has an empty value, so choosing it passes null instead of a
            // one-item list for that filter.
            var empNos = string.IsNullOrEmpty(this.ddlEmployee.SelectedValue) ? null : new List<string> { this.ddlEmployee.SelectedValue };
            var claimCodes = string.IsNullOrEmpty(ddlClaimCode.SelectedValue) ? null : new List<string>() { ddlClaimCode.SelectedValue };
            var transToApprove = this.GetClaimsToApprove(empNos, claimCodes);
            var view = new DataView(transToApprove);

            // "Default", or any unknown value, leaves view.Sort unset, keeping the row order the
            // table came back in.
            switch (this.Sort)
            {
                case "Date":
                    view.Sort = "CREATE_DATE";
                    break;
                case "EmpNo":
                    view.Sort = "EMP_NO";
                    break;
                case "EmpName":
                    view.Sort = "EMP_NAME";
                    break;
            }

            this.lvClaim.DataSource = view;
            this.lvClaim.DataBind();

            // Counts the rows in the view after the employee and claim-code filters, not every
            // claim the approver has.
            this.lblPending.Text = view.Count.ToTrim();
        }

        /// <summary>
        /// Builds the query for the signed-in user as supervisor and returns the pending claim-card
        /// rows. BindData uses it with the dropdown filters, and the "confirm" action uses it with
        /// no filters to check rejections.
        /// </summary>
        private DataTable GetClaimsToApprove(List<string> empNos, List<string> claimCodes)
        {
            // The role query code for the current role and the "claim" flow is turned into an
            // expression by QueryManager, and that expression becomes the query's RoleQuery.
            var roleQuery = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var query = new TransQueryItem
            {
                EmpNos = empNos,
                SupNo = this.SignInToken.UserId,
                LoginDate = this.SignInToken.LogDateTime.ToDateTime(),
                IsAdminApprove = this.IsAdmin,
                IsTravelExpense = false,
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = Credential.TerminatedDate,
                ClaimCodes = claimCodes,
                RoleQuery = new QueryManager(Credential).GetExpression(roleQuery, null)
            };

            var manager = new MedicalHandler(this.Credential);
            return manager.GetClaimCardToApprove(query);
        }

        /// <summary>
        /// Fills the employee filter with EMP_NO values and EMP_NAME texts. Only the first load
        /// calls it.
        /// </summary>
        private void FillDdlEmployee()
        {
            // The role query code is always looked up for "sup", whatever the signed-in role.
            // GetByRole still gets the real role.
            var roleQuery = ClaimToken.Role.GetRoleQueryCode("sup", "claim");
            var runner = new EmpManager(Credential);
            var param = new EmpParam
            {
                Field = EmpParam.Fields.Full,
                Base =
                {
                    FlowType = "claim",
                    Module = Credential.Module,
                    EmpNo = Credential.EmpNo
                },
                Column =
                {
                    CustomField = "EMP_NO,EMP_NAME"
                },
                Query =
                {
                    TerminationDate = Credential.TerminatedDate
                }
            };

            var empType = runner.GetByRole(Credential.Role, roleQuery, param);
            this.BindDdl(this.ddlEmployee, empType, true, "EMP_NO", "EMP_NAME");

            // Inserted after binding so "- ALL -" stays first. Its empty value is what BindData
            // reads as no employee filter.
            this.ddlEmployee.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        private void FillDdlClaimCode()
        {
            var claimCodes = this.Service.GetClaimCode(AuthToken);
            this.BindDdl(this.ddlClaimCode, claimCodes, false, "CODE", "DESC");

            // Same empty-value "- ALL -" convention as the employee filter, read by BindData as no
            // claim-code filter.
            this.ddlClaimCode.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        #endregion

        #region Control

        /// <summary>
        /// Runs on every request, postbacks included. With an empty role it only hides the page and
        /// skips the supervisor access check.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                this.SignInToken.Location = "Approve Claim";
                // Copies the sign-in time onto the credential before any query runs.
                this.Credential.LogDateTime = this.SignInToken.LogDateTime.ToDateTime();

                // The Apply and View buttons post to their pages with only the encrypted role as
                // the query string.
                this.btnApply.PostBackUrl = "ClaimSelect.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
                this.btnView.PostBackUrl = "ClaimView.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);

                this.ValidateSupervisorAccess();
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// Runs one list action sent from the client. Every path ends with a Prompt or a redirect,
        /// and after a successful approve or reject the list is rebound first.
        /// </summary>
        private void DoAction(string action, string sortBy = null)
        {
            switch (action)
            {
                case "search":
                    this.BindData();
                    break;

                case "sort":
                    this.Sort = sortBy ?? "Default";
                    this.BindData();
                    break;

                case "edit":
                    // Editing needs exactly one checked row. Zero and several checked rows each
                    // get their own prompt.
                    var transNoselect = WebUtil.GetSelectedValue(this.lvClaim, "chkRow");
                    if (transNoselect.Count < 1)
                    {
                        this.Prompt(string.Format(Resource.Messages.Alert.RequireSelect, "Claim"));
                    }
                    else if (transNoselect.Count > 1)
                    {
                        this.Prompt(string.Format(Resource.Messages.Alert.RequireSelect, "one record only"));
                    }
                    else
                    {
                        var selectedId = WebUtil.GetSelectedRow(this.lvClaim, "chkRow");

                        // The data-key values are read by position: 0 approved flag, 1 status, 2
                        // employee number, 3 claim code, 4 employee name, 5 claim description.
                        var dataKey = this.lvClaim.DataKeys[selectedId];
                        if (dataKey != null)
                        {
                            var approvedflag = dataKey.Values[0].ToTrim();

                            // A "FALSE" approved flag blocks editing only when resubmitting
                            // rejected records is turned off and the user is not admin or hr.
                            if (approvedflag != null && approvedflag.EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !this.IsAdmin)
                            {
                                this.Prompt("This claim has been processed and not allowed to edit.");
                                return;
                            }

                            var status = dataKey.Values[1].ToTrimUp();
                            var empNo = dataKey.Values[2].ToTrimUp();
                            var claimCode = dataKey.Values[3].ToTrimUp();
                            var empName = dataKey.Values[4].ToTrimUp();
                            var claimDesc = dataKey.Values[5].ToTrimUp();
                            var supervisorAccess = new SupervisorAccessManager(Credential, ClaimToken);
                            // The status text is converted to an int. SupervisorAccessManager then
                            // decides from it and the claim code whether this supervisor may edit.
                            var isEditableClaim = supervisorAccess.IsEditable(status.ToInt(), claimCode);

                            var parms = new StringBuilder();
                            parms.Append("role=" + Credential.Role);
                            parms.Append("&empno=" + empNo);
                            parms.Append("&empname=" + empName);
                            parms.Append("&transno=" + transNoselect[0].ToTrim());
                            parms.Append("&claimcode=" + claimCode);
                            parms.Append("&claimdesc=" + claimDesc);
                            parms.Append("&status=" + status);
                            parms.Append("&approved=" + approvedflag);

                            if (isEditableClaim)
                            {
                                parms.Append("&action=Edit");
                                // Response.Redirect with one argument ends the response, so
                                // nothing after this line runs on that path.
                                this.Response.Redirect("ClaimInput.aspx?" + EncryptUtil.AesEncrypt(parms.ToString()));
                            }
                            else
                            {
                                this.Prompt("Not allowed to edit current record.");
                            }
                        }

                        this.Prompt("This claim has been processed and not allowed to edit.");
                    }
                    break;

                case "approve":
                    var approveTransNo = WebUtil.GetSelectedValue(this.lvClaim, "chkRow");
                    // The employee numbers are read by index next to the transaction numbers, so
                    // the two lists are taken to line up row for row.
                    var approveEmpNo = WebUtil.GetSelectedValue(this.lvClaim, "chkRow", "lblEmpNo");
                    if (approveTransNo.Count < 1)
                    {
                        this.Prompt(string.Format(Resource.Messages.Alert.RequireSelect, "Claim"));
                    }
                    else
                    {
                        var actor = new Actor(Credential.Role, "Approve");
                        var claimProcessor = new ClaimProvider(Credential) { Actor = actor };
                        var transManager = new TransManager(Credential, ClaimToken);

                        // Transactions are approved one at a time. The first failure or empty
                        // lookup stops the loop with a prompt, and transactions approved before it
                        // stay approved.
                        for (var index = 0; index < approveTransNo.Count; index++)
                        {
                            var query = new TransQueryItem
                            {
                                EmpNo = approveEmpNo[index],
                                SupNo = SignInToken.UserId,
                                TransNo = approveTransNo[index].Trim(),
                                IsEnableStandIn = ClaimToken.EnableStandIn
                            };

                            // The level is read but only used for non-admin users. Admin and hr
                            // look up record ids without a level.
                            var currentLevel = transManager.GetCurrentApproverLevel(string.Empty, approveTransNo[index].Trim(), false);
                            List<string> claimIds;

                            if (this.IsAdmin)
                            {
                                claimIds = transManager.GetClaimRecordId(query);
                            }
                            else
                            {
                                query.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                                claimIds = transManager.GetClaimRecordId(query);
                            }

                            // If nothing matched, the level is read again and the lookup retried
                            // with it set. For admin users this is the first lookup that filters
                            // by level.
                            if (claimIds.Count < 1)
                            {
                                currentLevel = transManager.GetCurrentApproverLevel(string.Empty, approveTransNo[index].Trim(), false);
                                query.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                                claimIds = transManager.GetClaimRecordId(query);
                            }

                            if (claimIds.Count > 0)
                            {
                                // The processor is reset to null before each transaction's call.
                                claimProcessor.ClaimCardProcessor = null;
                                if (!claimProcessor.ProcessAndApproveClaimCard(approveTransNo[index].Trim(), claimIds.ToArray(), SignInToken.UserId))
                                {
                                    this.Prompt("An unexpected error was caught when approving claim record.");
                                    return;
                                }
                            }
                            else
                            {
                                this.Prompt("No records found.");
                                return;
                            }
                        }

                        // The list is rebound only after every selected transaction is approved,
                        // so a stop partway leaves the old list showing.
                        this.BindData();
                        this.Prompt("Record has been approved.");
                    }
                    break;

                case "reject":
                    var rejectTransNo = WebUtil.GetSelectedValue(this.lvClaim, "chkRow");
                    var rejectEmpNo = WebUtil.GetSelectedValue(this.lvClaim, "chkRow", "lblEmpNo");
                    if (rejectTransNo.Count < 1)
                    {
                        this.Prompt(string.Format(Resource.Messages.Alert.RequireSelect, "Claim"));
                    }
                    else
                    {
                        // First step of rejecting: the reason box is cleared and the selection is
                        // saved comma-joined, for example "T1,T2" and "E1,E2". The startup script
                        // then calls the client's PromptRejectReason.
                        this.txtRejectReason.Text = string.Empty;
                        this.hidEmpNos.Value = string.Join(",", rejectEmpNo);
                        this.hidTransNos.Value = string.Join(",", rejectTransNo);
                        this.ClientScript.RegisterStartupScript(typeof(Page), "PromptRejectReason", "<script>PromptRejectReason();</script>");
                    }
                    break;

                case "confirm":
                    // Second step. An empty reason leaves the hidden lists in place and asks
                    // again, so the user can retry.
                    if (!string.IsNullOrEmpty(this.hidRejectReason.Value))
                    {
                        var actor = new Actor(Credential.Role, "Reject");
                        var claimProcessor = new ClaimProvider(Credential) { Actor = actor };
                        var transManager = new TransManager(Credential, ClaimToken);
                        var transNos = hidTransNos.Value.Split(',').ToList();
                        var empNos = hidEmpNos.Value.Split(',').ToList();
                        // The hidden lists are cleared before any check. A failed check, or a
                        // repeated "confirm", then finds them empty.
                        this.hidTransNos.Value = string.Empty;
                        this.hidEmpNos.Value = string.Empty;

                        var pendingClaims = new HashSet<string>();
                        // Builds "TRANS_NO|EMP_NO" keys for every unfiltered claim pending for
                        // this approver, for example "T1|E1".
                        foreach (DataRow row in this.GetClaimsToApprove(null, null).Rows)
                        {
                            pendingClaims.Add(row["TRANS_NO"].ToTrim() + "|" + row["EMP_NO"].ToTrim());
                        }

                        // The whole batch is checked before anything is rejected. A count
                        // mismatch, or any pair that is not pending, aborts with no rejections.
                        if (transNos.Count != empNos.Count)
                        {
                            this.Prompt("No records found.");
                            return;
                        }

                        for (var i = 0; i < transNos.Count; i++)
                        {
                            if (!pendingClaims.Contains(transNos[i].Trim() + "|" + empNos[i].Trim()))
                            {
                                this.Prompt("No records found.");
                                return;
                            }
                        }

                        // Rejects in list order. The first failure shows the processor's own error
                        // message and stops, and earlier transactions stay rejected.
                        for (var i = 0; i < transNos.Count; i++)
                        {
                            var query = new TransQueryItem
                            {
                                IsEnableStandIn = ClaimToken.EnableStandIn,
                                TransNo = transNos[i].Trim(),
                                EmpNo = empNos[i],
                                SupNo = SignInToken.UserId
                            };

                            var currentLevel = transManager.GetCurrentApproverLevel(string.Empty, transNos[i].Trim(), false);
                            List<string> claimIds;
                            if (this.IsAdmin)
                            {
                                claimIds = transManager.GetClaimRecordId(query);
                            }
                            else
                            {
                                query.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                                claimIds = transManager.GetClaimRecordId(query);
                            }

                            if (!claimProcessor.RejectClaimCard(transNos[i].Trim(), claimIds.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                            {
                                this.Prompt(claimProcessor.ClaimCardProcessor.ErrorMessage);
                                return;
                            }
                        }

                        // The reason is cleared only after every rejection has succeeded.
                        hidRejectReason.Value = string.Empty;
                        this.BindData();
                        this.Prompt("Record has been rejected.");
                    }
                    else
                    {
                        this.Prompt(string.Format(Resource.Messages.Alert.RequireInput, "RejectReason"));
                        this.ClientScript.RegisterStartupScript(typeof(Page), "PromptRejectReason", "<script>PromptRejectReason();</script>");
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the Edit button based on the supervisor's edit setup type.
        /// </summary>
        protected void ValidateSupervisorAccess()
        {
            var supervisorEditSetupValidate = new SupervisorAccessManager(Credential, ClaimToken);
            var lapsesType = supervisorEditSetupValidate.GetSupervisorEditSetupType(SignInToken.UserId);

            // The button is shown for any non-zero type, including negative ones, and hidden only
            // for 0.
            if (lapsesType > 0)
            {
                // Type 3 also calls UpdateSupervisorEditType before the button is shown.
                if (lapsesType == 3)
                {
                    supervisorEditSetupValidate.UpdateSupervisorEditType();
                }

                btnEdit.Visible = true;
            }
            else
            {
                btnEdit.Visible = lapsesType != 0;
            }
        }
        #endregion
    }
}
