/*
 * Shows a mobile list of claims filtered by employee, claim code, period year and status, and runs
 * list actions on the checked rows. InitControls runs on every request to hide the page for an
 * empty role and to set button visibility. The first load then fills the filters and binds the
 * list. Later postbacks raised through btnAction carry a JSON argument whose Action picks a branch
 * of DoAction. Most branches check every checked row with ClaimManager before calling
 * ClaimProvider, then rebind. Rejection takes two postbacks: "reject" validates and opens a client
 * reason prompt, and "confirm" checks again and rejects using the reason left in hidRejectReason.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resource = Lorrerex.Shared.Resource.Messages;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.m
{
    public partial class ClaimView : MobileBasePage
    {
        /// <summary>
        /// True for the admin and hr roles. It is passed to GetClaim and decides whether the reject
        /// button shows in place of the submit button.
        /// </summary>
        private bool IsAdmin => Credential.Role.Equals("admin") || Credential.Role.Equals("hr");

        private bool IsEntry => Credential.Role.Equals("entry");

        /// <summary>
        /// This is an ordinary property with no view state, so it is "Default" at the start of
        /// every request. Only the bind run by the "sort" action sees another value.
        /// </summary>
        public string Sort { get; set; } = "Default";

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            if (!IsPostBack)
            {
                // hr and entry get the employee filter, filled from GetEmployee. emp gets a single
                // item for the signed-in employee, so BindData filters on that person. Any other
                // role, admin included, hides the whole page.
                switch (Credential.Role)
                {
                    case "hr":
                    case "entry":
                        divEmployee.Visible = true;
                        FillDdlEmployee();
                        break;
                    case "emp":
                        ddlEmployee.Items.Add(new ListItem(SignInToken.EmpName, SignInToken.EmpNo));
                        break;
                    default:
                        (Page as Page).Visible = false;
                        break;
                }
                // The filters must be filled before BindData, which reads their selected values.
                // The year list selects the current year, and the other lists start on their "-
                // ALL -" item, whose value is empty.
                FillDdlClaimCode();
                FillDdlPeriodYear();
                FillDdlStatus();
                BindData();
            }
            else
            {
                // Only postbacks whose event target is btnAction's client ID are handled.
                // __EVENTARGUMENT holds JSON such as {"Action":"sort","SortBy":"EmpName"}, which
                // becomes DoAction("sort", "EmpName").
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    var js = new System.Web.Script.Serialization.JavaScriptSerializer();
                    var action = Request.Form["__EVENTARGUMENT"];
                    var item = js.Deserialize<ActionItem>(action);
                    DoAction(item.Action, item.SortBy);
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void lvClaim_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            // Header, empty and other item types carry no data row, so only data items get a link.
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var row = (DataRowView)e.Item.DataItem;
                var hplItem = (HyperLink)e.Item.FindControl("hplItem");
                if (hplItem != null)
                {
                    // The whole query string, role included, is encrypted as one value with
                    // AesEncrypt and appended after "?". ClaimDetail.aspx therefore gets one
                    // opaque token rather than readable name/value pairs.
                    var qString = $"role={Credential.Role}" +
                                  $"&transno={row["TRANS_NO"].ToTrim()}" +
                                  $"&empno={row["EMPCODE"].ToTrim()}" +
                                  $"&empname={row["EMP_NAME"].ToTrim()}" +
                                  $"&claimcode={row["MEDICAL_CODE"].ToTrim()}" +
                                  $"&claimdesc={row["CLAIM_TYPE"].ToTrim()}" +
                                  $"&status={row["STATUS"].ToTrim()}" +
                                  $"&approved={row["CLAIM_APPROVED"].ToTrim()}";
                    hplItem.NavigateUrl = "ClaimDetail.aspx?" + qString.AesEncrypt();
                }
            }
        }

        private void BindData()
        {
            // The role's claim code list limits which claims GetClaim returns. The employee filter
            // is passed as a one-item list, or as null when "- ALL -" (empty value) is selected.
            var claimCodes = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            var table = Service.GetClaim(AuthToken, SignInToken.UserId,
                                         ddlClaimCode.SelectedValue, ddlStatus.SelectedValue, ddlPeriodYear.SelectedValue.ToInt(),
                                         (!string.IsNullOrEmpty(ddlEmployee.SelectedValue) ? new List<string> { ddlEmployee.SelectedValue } : null),
                                         claimCodes, IsAdmin, IsEntry);
            var view = new DataView(table);
            // Any Sort value other than Date, EmpNo or EmpName, such as "Default", leaves
            // view.Sort empty, so rows keep the order GetClaim returned.
            switch (Sort)
            {
                case "Date":
                    view.Sort = "APPLY_DATE";
                    break;
                case "EmpNo":
                    view.Sort = "EMPCODE";
                    break;
                case "EmpName":
                    view.Sort = "EMP_NAME";
                    break;
            }
            lvClaim.DataSource = view;
            lvClaim.DataBind();

            // Counts rows of the unsorted table that have no approval decision (CLAIM_APPROVED
            // reads as null) and a status above zero. A row with STATUS 1 and a null approval
            // counts. STATUS 0 or a null STATUS does not, because a null int compared with > 0 is
            // false.
            var pending = table.AsEnumerable().Count(row => row["CLAIM_APPROVED"].ToBooleanNull() == null && row["STATUS"].ToIntNull() > 0);
            lblPending.Text = pending.ToTrim();
        }

        private void FillDdlEmployee()
        {
            var claimCodes = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            var table = Service.GetEmployee(AuthToken, SignInToken.ActiveDate, null, null, null, null, null, null, claimCodes);
            BindDdl(ddlEmployee, table, true, "EMP_NO", "EMP_NAME");
            ddlEmployee.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        private void FillDdlClaimCode()
        {
            var table = Service.GetClaimCode(AuthToken);
            BindDdl(ddlClaimCode, table, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        private void FillDdlPeriodYear()
        {
            // Adds PeriodYearCount years ending at the sign-in year, oldest first. With a count of
            // 3 and year Y, the items are Y-2, Y-1 and Y, and Y is selected.
            var year = SignInToken.Year.ToInt();
            for (var i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((year - i).ToTrim());
            }
            ddlPeriodYear.SelectedValue = year.ToTrim();
        }

        private void FillDdlStatus()
        {
            // The status list comes from the GetClaimStatus resource, not from a service call.
            BindDdl(ddlStatus, Lorrerex.Solution.Claim.Core.Resource.GetClaimStatus, false);
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", string.Empty));
        }

        private void InitControls()
        {
            // This runs before the IsPostBack check, so the role check and button setup apply on
            // every request, postbacks included.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                (Page as Page).Visible = false;
            }
            else
            {
                SignInToken.Location = "View Claim";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                // Admin and hr see reject but not submit, and reject also needs
                // EnableRejectApprovedClaim.
                btnSubmit.Visible = !IsAdmin;
                btnReject.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;
                // Both links post back with the role encrypted into the query string. btnView
                // reloads this same page.
                btnApply.PostBackUrl = "ClaimSelect.aspx?" + $"role={Credential.Role}".AesEncrypt();
                btnView.PostBackUrl = "ClaimView.aspx?" + $"role={Credential.Role}".AesEncrypt();
            }
        }

        private void DoAction(string action, string sortBy = null)
        {
            // An action name that matches no case does nothing.
            switch (action)
            {
                case "search":
                    BindData();
                    break;
                case "sort":
                    Sort = sortBy ?? "Default";
                    BindData();
                    break;
                case "edit":
                    // Exactly one checked row is required, and selectedEdit[0] is used as its
                    // transaction number.
                    var selectedEdit = lvClaim.GetSelectedValue("chkRow");
                    if (selectedEdit.Count < 1) { Prompt(string.Format(Resource.Alert.RequireSelect, "Claim"), null); }
                    else if (selectedEdit.Count > 1) { Prompt(string.Format(Resource.Alert.RequireSelect, "one record only"), null); }
                    else
                    {
                        var selectedIndex = lvClaim.GetSelectedRow("chkRow");
                        var dataKey = lvClaim.DataKeys[selectedIndex];
                        if (dataKey != null)
                        {
                            // Data key values are read by position: 0 approval flag, 1 status, 2
                            // employee number, 3 claim code, 4 employee name, 5 claim description.
                            // The submit, delete and reject branches read positions 0 and 1 the
                            // same way.
                            var isApproved = dataKey.Values[0].ToTrim();
                            var status = dataKey.Values[1].ToTrimUp();
                            var empNo = dataKey.Values[2].ToTrimUp();
                            var claimCode = dataKey.Values[3].ToTrimUp();
                            var empName = dataKey.Values[4].ToTrimUp();
                            var claimDesc = dataKey.Values[5].ToTrimUp();

                            var manager = new ClaimManager(Credential, ClaimToken);
                            // GetStatus turns the numeric status and the nullable approval flag
                            // into a status code. AllowEdit then decides from that code, the claim
                            // code and the numeric status.
                            var strStatus = manager.GetStatus(status.ToIntNull(), isApproved.ToBooleanNull());
                            var canEdit = manager.AllowEdit(claimCode, strStatus, status.ToIntNull());
                            if (!canEdit)
                            {
                                Prompt("This claim has been processed and not allowed to edit.", null);
                                return;
                            }

                            var qString = new StringBuilder();
                            qString.Append("role=" + Credential.Role);
                            qString.Append("&empno=" + empNo);
                            qString.Append("&empname=" + empName);
                            qString.Append("&transno=" + selectedEdit[0].ToTrim());
                            qString.Append("&claimcode=" + claimCode);
                            qString.Append("&claimdesc=" + claimDesc);
                            qString.Append("&status=" + status);
                            qString.Append("&approved=" + isApproved);
                            // A status code of "R" opens ClaimInput as a resubmission. Any other
                            // editable status opens it as an edit.
                            if (strStatus == "R")
                            {
                                qString.Append("&action=Resubmit");
                            }
                            else
                            {
                                qString.Append("&action=Edit");
                            }
                            Response.Redirect("ClaimInput.aspx?" + qString.ToString().AesEncrypt());
                        }
                        // Response.Redirect(url) ends the response, so this line is reached only
                        // when the data key is null.
                        Prompt("This claim has been processed and not allowed to edit.", null);
                    }
                    break;
                case "submit":
                    var selectedSubmit = lvClaim.GetSelectedValue("chkRow");
                    var selectedSubmitIndex = lvClaim.GetSelectedIndex("chkRow");

                    // Every checked row passes AllowSubmit before any claim is submitted. One
                    // failing row stops the whole batch with nothing submitted.
                    if (selectedSubmit.Count < 1)
                    {
                        Prompt(string.Format(Resource.Alert.RequireSelect, "Claim"), null);
                        return;
                    }
                    else
                    {
                        // cnt walks the checked values in step with the data keys, so the message
                        // can name the value of the failing row. It still advances for a null key.
                        var cnt = 0;
                        var dataKeys = selectedSubmitIndex.Select(id => lvClaim.DataKeys[id]);
                        foreach (var dataKey in dataKeys)
                        {
                            if (dataKey != null)
                            {
                                var isApproved = dataKey.Values[0].ToTrim();
                                var status = dataKey.Values[1].ToTrimUp();
                                var manager = new ClaimManager(Credential, ClaimToken);
                                var strStatus = manager.GetStatus(status.ToIntNull(), isApproved.ToBooleanNull());
                                var canSubmit = manager.AllowSubmit(strStatus, 0);
                                if (!canSubmit)
                                {
                                    Prompt("Claim(s) cannot be submitted. (" + selectedSubmit[cnt].Trim() + ")", null);
                                    return;
                                }
                            }
                            cnt++;
                        }
                    }
                    var actor = new Actor(Credential.Role, "Submit", "0");
                    var provider = new ClaimProvider(Credential)
                    {
                        Actor = actor
                    };
                    // One provider serves every transaction number. Any stops at the first
                    // SubmitClaim that returns false, so claims earlier in the list stay submitted
                    // when a later one fails.
                    if (selectedSubmit.Any(transNo => !provider.SubmitClaim(transNo)))
                    {
                        Prompt($"Error Caught when {"Submit Claim"} : {provider.ErrMsg}", null);
                        return;
                    }
                    BindData();
                    Prompt("Record has been submitted.", null);
                    break;
                case "delete":
                    var selectedDelete = lvClaim.GetSelectedValue("chkRow");
                    var selectedDelIndex = lvClaim.GetSelectedIndex("chkRow");

                    // As with submit, AllowDelete is checked for all checked rows first, and the
                    // first failing row aborts with nothing deleted.
                    if (selectedDelete.Count < 1) { Prompt(string.Format(Resource.Alert.RequireSelect, "Claim"), null); return; }
                    else
                    {
                        var cnt = 0;
                        var dataKeys = selectedDelIndex.Select(id => lvClaim.DataKeys[id]);
                        foreach (var dataKey in dataKeys)
                        {
                            if (dataKey != null)
                            {
                                var isApproved = dataKey.Values[0].ToTrim();
                                var status = dataKey.Values[1].ToTrimUp();
                                var manager = new ClaimManager(Credential, ClaimToken);
                                var strStatus = manager.GetStatus(status.ToIntNull(), isApproved.ToBooleanNull());
                                var canDelete = manager.AllowDelete(strStatus);
                                if (!canDelete)
                                {
                                    Prompt("Claim(s) cannot be deleted. There was a transaction already processed. (" + selectedDelete[cnt].Trim() + ")", null);
                                    return;
                                }
                            }
                            cnt++;
                        }
                    }
                    var actorDel = new Actor(Credential.Role, "Delete");
                    var claimProvider = new ClaimProvider(Credential)
                    {
                        Actor = actorDel
                    };
                    // RemoveClaim runs per transaction in order and stops at the first failure.
                    // The error text comes from the provider's ClaimCardProcessor, whereas submit
                    // reads ErrMsg.
                    if (selectedDelete.Any(transNo => !claimProvider.RemoveClaim(transNo)))
                    {
                        Prompt(claimProvider.ClaimCardProcessor.ErrorMessage, null);
                        return;
                    }
                    BindData();
                    Prompt("Record has been deleted.", null);
                    break;
                case "reject":
                    var selectedCode = lvClaim.GetSelectedValue("chkRow");
                    var selectedCodeIndex = lvClaim.GetSelectedIndex("chkRow");

                    if (selectedCode.Count < 1) { Prompt(string.Format(Resource.Alert.RequireSelect, "Claim"), null); return; }
                    else
                    {
                        var cnt = 0;
                        var dataKeys = selectedCodeIndex.Select(id => lvClaim.DataKeys[id]);
                        foreach (var dataKey in dataKeys)
                        {
                            if (dataKey != null)
                            {
                                var isApproved = dataKey.Values[0].ToTrim();
                                var status = dataKey.Values[1].ToTrimUp();
                                var manager = new ClaimManager(Credential, ClaimToken);
                                var strStatus = manager.GetStatus(status.ToIntNull(), isApproved.ToBooleanNull());
                                var canReject = manager.AllowReject(strStatus);
                                if (!canReject)
                                {
                                    Prompt("Claim(s) cannot be rejected. There was a transaction which has not been approved yet. (" + selectedCode[cnt].Trim() + ")", null);
                                    return;
                                }
                            }
                            cnt++;
                        }
                    }
                    // Nothing is rejected here. The reason box is cleared and a startup script
                    // calls the client-side PromptRejectReason. The actual rejection arrives later
                    // as the "confirm" action.
                    txtRejectReason.Text = "";
                    ClientScript.RegisterStartupScript(typeof(Page), "PromptRejectReason",
                        "<script>PromptRejectReason();</script>");
                    break;
                case "confirm":
                    // Confirm makes its own role and setting check, separate from the reject
                    // branch. A non-admin or a disabled setting returns without any message.
                    if (!IsAdmin || !ClaimToken.EnableRejectApprovedClaim)
                    {
                        return;
                    }
                    // The reason is read from the hidden field, not from txtRejectReason. An empty
                    // value shows a required-input alert and reopens the prompt.
                    if (!string.IsNullOrEmpty(hidRejectReason.Value))
                    {
                        var actorRej = new Actor(Credential.Role, "Reject");
                        var compPrv = new ClaimProvider(Credential) { Actor = actorRej };
                        var tManager = new TransManager(Credential, ClaimToken);
                        var selValues = lvClaim.GetSelectedValue("chkRow");
                        // empNo holds the lblEmpNo text of each checked row and is indexed in step
                        // with selValues, so entry i of both lists describes the same row.
                        var empNo = lvClaim.GetSelectedValue("chkRow", "lblEmpNo");
                        var rejManager = new ClaimManager(Credential, ClaimToken);
                        var rejCnt = 0;
                        // AllowReject is checked again for the rows checked at confirm time, which
                        // may differ from those checked when the prompt opened.
                        foreach (var rejKey in lvClaim.GetSelectedIndex("chkRow").Select(id => lvClaim.DataKeys[id]))
                        {
                            if (rejKey != null)
                            {
                                var rejStatus = rejManager.GetStatus(rejKey.Values[1].ToTrimUp().ToIntNull(), rejKey.Values[0].ToTrim().ToBooleanNull());
                                if (!rejManager.AllowReject(rejStatus))
                                {
                                    Prompt("Claim(s) cannot be rejected. There was a transaction which has not been approved yet. (" + selValues[rejCnt].Trim() + ")", null);
                                    return;
                                }
                            }
                            rejCnt++;
                        }
                        for (var i = 0; i < selValues.Count; i++)
                        {
                            // For each checked transaction, TransManager looks up record IDs from
                            // the EnableStandIn setting, the transaction number, the employee
                            // number and the signed-in user as SupNo. Those IDs go to RejectClaim
                            // together with the reason.
                            var queryItem = new TransQueryItem
                            {
                                IsEnableStandIn = ClaimToken.EnableStandIn,
                                TransNo = selValues[i].Trim(),
                                EmpNo = empNo[i],
                                SupNo = SignInToken.UserId
                            };
                            var recordId = tManager.GetClaimRecordId(queryItem);
                            // A failure stops the loop, so earlier transactions stay rejected and
                            // hidRejectReason keeps its value.
                            if (!compPrv.RejectClaim(selValues[i].Trim(), recordId.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                            {
                                Prompt(compPrv.ClaimCardProcessor.ErrorMessage, null);
                                return;
                            }
                        }
                        // Clearing the hidden reason means a later confirm without a new reason
                        // gets the required-input prompt.
                        hidRejectReason.Value = "";
                        BindData();
                        Prompt("Record has been rejected.", null);
                    }
                    else
                    {
                        Prompt(string.Format(Resource.Alert.RequireInput, "RejectReason"), null);
                        ClientScript.RegisterStartupScript(typeof(Page), "PromptRejectReason",
                            "<script>PromptRejectReason();</script>");
                    }
                    break;
            }
        }
    }
}
