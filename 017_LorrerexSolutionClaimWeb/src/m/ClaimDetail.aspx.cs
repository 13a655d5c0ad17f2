/*
 * Shows one claim transaction on a mobile page and runs the workflow actions on it: edit, submit,
 * delete, approve, reject and reject-approved. On every request, InitControls first sets link
 * targets and role-based visibility, then BindData loads the claim by TransNo into Item, binds all
 * lists and narrows button visibility by claim state. On a postback aimed at btnAction, the JSON
 * event argument names an action, and DoAction runs it. DoAction relies on that order, because it
 * reads Item and the button visibility set earlier in the same request. The record lists nest
 * their detail and approver-status lists through the ItemDataBound handlers, and GetTitle formats
 * approver names for the status flow.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Items.Service;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers.Approval;
using static Lorrerex.Solution.Shared.Resource;
using Lorrerex.Solution.Claim.Web.Base;
using Lorrerex.Misc;

#endregion

namespace Lorrerex.Solution.Claim.Web.m
{
    public class ClaimDetail : MobileBasePage
    {
        #region Controls

        /// <summary>
        /// Holds the reject reason supplied on the client after PromptRejectReason runs; only the
        /// "confirm" action reads it, and it is cleared after a successful rejection.
        /// </summary>
        protected HiddenField hidRejectReason;
        /// <summary>
        /// Its ClientID is the __EVENTTARGET value that Page_Load compares against to recognise an
        /// action postback.
        /// </summary>
        protected Button btnAction;
        protected LinkButton btnApply;
        protected LinkButton btnView;
        protected HtmlGenericControl divEntitlementTitle;
        protected HtmlGenericControl divEntitlement;
        protected ListView lvEntitlement;
        protected ListView lvSubEntitlement;
        protected ListView lvClaim;
        protected HtmlGenericControl divMailTitle;
        protected HtmlGenericControl divMail;
        protected ListView lvMail;
        protected LinkButton btnEdit;
        protected HtmlButton btnConfirmDelete;
        protected LinkButton btnSubmit;
        protected LinkButton btnApprove;
        protected LinkButton btnReject;
        protected LinkButton btnRejectApproved;
        protected TextBox txtRejectReason;
        protected LinkButton btnDelete;

        #endregion

        #region Properties

        /// <summary>
        /// Matches the exact lower-case role strings "admin" or "hr"; any other casing is not
        /// treated as admin.
        /// </summary>
        private bool IsAdmin
        {
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        private bool IsSup
        {
            get { return Credential.Role.Equals("sup"); }
        }

        /// <summary>
        /// Read from RequestKeys on every access; only the approve path trims it before querying
        /// the approver level.
        /// </summary>
        public string TransNo
        {
            get { return RequestKeys["transno"]; }
        }

        /// <summary>
        /// Reloaded by BindData on every request, so DoAction always works on the claim as it
        /// stands on the server, not on values carried in view state.
        /// </summary>
        public TransItem Item { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// InitControls must run before BindData, because BindData combines its button visibility
        /// with the role-based values InitControls set; both run before DoAction so that Item and
        /// those flags are ready.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            BindData();

            if (!Page.IsPostBack)
            {
                // Only on the first request: roles other than the four listed, including "admin",
                // hide the whole page. Postbacks skip this check.
                switch (Credential.Role)
                {
                    case "hr":
                    case "entry":
                    case "sup":
                    case "emp":
                        break;
                    default:
                        Page.Visible = false;
                        break;
                }
            }
                // Handle Mobile Post Back
            else
            {
                // Only postbacks raised for btnAction dispatch an action; the link buttons with a
                // PostBackUrl cross-post to other pages instead. The argument is JSON whose Action
                // member, such as "approve", selects the case in DoAction.
                if (Request.Form["__EVENTTARGET"] == btnAction.ClientID)
                {
                    var oSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                    string json = Request.Form["__EVENTARGUMENT"];

                    var m = oSerializer.Deserialize<Lorrerex.Solution.Shared.Items.ActionItem>(json);

                    DoAction(m.Action);
                }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// For each claim record, binds its nested lvDetail to the record's data items and its
        /// lvStatus to the record's approvers; each nested list then formats its rows through the
        /// handlers below.
        /// </summary>
        protected void lvClaim_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var item = (RecordItem)e.Item.DataItem;

                var lvDetail = (ListView)e.Item.FindControl("lvDetail");
                if (lvDetail != null)
                {
                    lvDetail.DataSource = item.DataItems;
                    lvDetail.DataBind();
                }

                var lvStatus = (ListView)e.Item.FindControl("lvStatus");
                if (lvStatus != null)
                {
                    lvStatus.DataSource = item.Approvers;
                    lvStatus.DataBind();
                }
            }
        }

        protected void lvDetail_OnItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var item = (Lorrerex.Solution.Shared.Items.Service.DataItem)e.Item.DataItem;

                var litValue = (Literal)e.Item.FindControl("litValue");
                if (litValue != null)
                {
                    // Composite-key values become a link to Attach.aspx whose whole query
                    // "attach=<value>" is encrypted, so a value f.pdf is sent as the encryption of
                    // "attach=f.pdf"; the visible text is HTML-encoded in both branches.
                    litValue.Text = item.IsCompositeKey
                                        ? "<p><a href='../Application/Attach.aspx?" + ("attach=" + item.Value).AesEncrypt() +
                                          "' target=_blank>" + HttpUtility.HtmlEncode(item.Value) + "</a></p>"
                                        : "<p class='text-muted'>" + HttpUtility.HtmlEncode(item.Value) + "</p>";
                }
            }
        }

        protected void lvStatus_OnItemDataBound(object sender, ListViewItemEventArgs e)
        {
            if (e.Item.ItemType == ListViewItemType.DataItem)
            {
                var item = (Approver)e.Item.DataItem;
                var lblLevel = (Label)e.Item.FindControl("lblLevel");

                if (lblLevel != null)
                {
                    // Level 2 shows "L2"; a row with no EmpNo is relabelled "LA" whatever its
                    // level.
                    lblLevel.Text = "L" + item.Level;

                    // If adhoc user is Final Approver. Label is LA
                    if (item.EmpNo == null)
                        lblLevel.Text = "LA";
                }

                var lblSupName = (Label)e.Item.FindControl("lblSupervisor");
                if (lblSupName != null)
                {
                    string supName = GetTitle(item);

                    // Adhoc Handler
                    if (item.Adhoc != null && item.Adhoc.Count > 0)
                    {
                        // The last adhoc entry is taken as the current one; its role is
                        // upper-cased, so "sup" shows as "<name> - SUP", and " Submit" is appended
                        // when the row has no EmpNo.
                        var adhoc = item.Adhoc.Last();
                        supName = GetTitle(adhoc);
                        supName += " - "+adhoc.Role.ToUpper();
                        if (item.EmpNo == null) supName += " Submit";
                    }
                        // StandIn Handler
                    else if (item.StandIn != null &&
                             item.StandIn.Count(o => o.Status == "A" || o.Status == "R") > 0)
                    {
                        var standIn = item.StandIn.First(o => o.Status == "A" || o.Status == "R");
                        supName = GetTitle(standIn);
                        supName += " - Stand In";
                    }

                    lblSupName.Text = HttpUtility.HtmlEncode(supName);
                }

                var lblDate = (Label)e.Item.FindControl("lblDate");
                if (lblDate != null)
                {
                    // Only approved or rejected rows show a date, formatted day/month/year;
                    // pending rows leave the label empty.
                    if (item.Status == "R" || item.Status == "A")
                    {
                        lblDate.Text = item.Date.ToDateTime().ToString("dd/MM/yyyy");
                    }
                }

                var lblStatus = (Label)e.Item.FindControl("lblStatus");
                if (lblStatus != null)
                {
                    lblStatus.Text = ApprovalStatusText[item.Status];

                    // The trailing space lets a colour class be appended; when no case matches,
                    // the label keeps only these base classes.
                    lblStatus.CssClass = "pull-right label ";

                    // Adhoc
                    if (item.Adhoc != null && item.Adhoc.Count > 0)
                    {
                        switch (item.Adhoc.Last().Status)
                        {
                            case "A":
                                lblStatus.CssClass += "label-success";
                                break;
                            case "R":
                                lblStatus.CssClass += "label-danger";
                                break;
                            case "P":
                                break;
                        }

                    }
                    else if (item.StandIn != null &&
                             item.StandIn.Count(o => o.Status == "A" || o.Status == "R") > 0)
                    {
                        var standIn = item.StandIn.First(o => o.Status == "A" || o.Status == "R");

                        switch (standIn.Status)
                        {
                            case "A":
                                lblStatus.CssClass += "label-success";
                                break;
                            case "R":
                                lblStatus.CssClass += "label-danger";
                                break;
                            case "P":
                                break;
                        }
                    }
                    else
                    {
                        switch (item.Status)
                        {
                            case "A":
                                lblStatus.CssClass += "label-success";
                                break;
                            case "R":
                                lblStatus.CssClass += "label-danger";
                                break;
                            case "P":
                                lblStatus.CssClass += "label-warning";
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the claim through the service using AuthToken and TransNo, binds the record,
        /// entitlement, sub-entitlement and mail lists, and then restricts the action buttons by
        /// claim state.
        /// </summary>
        private void BindData()
        {
            Item = Service.GetClaimDetails(AuthToken, TransNo);

            lvClaim.DataSource = Item.Records;
            lvClaim.DataBind();

            lvEntitlement.DataSource = new DataView(Item.Entitlement)
            {
                RowFilter = "[Claim Code]='" + Item.ClaimCode.Code + "'"
            };
            lvEntitlement.DataBind();

            lvSubEntitlement.DataSource = Item.SubClaimEntitlement;
            lvSubEntitlement.DataBind();

            lvMail.DataSource = Item.Mails;
            lvMail.DataBind();

            // Each flag is ANDed with the value from InitControls, so state can only hide a button
            // that role allowed. Example: a supervisor viewing Level "2" with Approved empty sees
            // Approve and Reject; at Level "0" both are hidden and Submit shows only for
            // non-admin, non-supervisor roles.
            btnSubmit.Visible = btnSubmit.Visible && string.IsNullOrEmpty(Item.Approved) &&
                                Item.Level.ToInt() == 0;
            btnApprove.Visible = btnApprove.Visible && string.IsNullOrEmpty(Item.Approved) &&
                                 Item.Level.ToInt() > 0;
            btnReject.Visible = btnReject.Visible && string.IsNullOrEmpty(Item.Approved) &&
                                Item.Level.ToInt() > 0;
            // Needs Approved to equal "TRUE" ignoring case, on top of the admin and
            // EnableRejectApprovedClaim conditions from InitControls.
            btnRejectApproved.Visible = btnRejectApproved.Visible && Item.Approved.EqualsIngoreCase("TRUE");
        }

        /// <summary>
        /// Sets navigation targets and role-based visibility; an empty role hides the page and
        /// returns early, leaving every control at its markup default.
        /// </summary>
        private void InitControls()
        {
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            this.SignInToken.Location = "View Claim";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // The entitlement title and body share one flag, and the sub-claim list has its own
            // ClaimToken setting.
            divEntitlement.Visible = divEntitlementTitle.Visible = ClaimToken.ShowEntitlementRow;
            lvSubEntitlement.Visible = ClaimToken.ShowSubClaimEntitlement;

            divMailTitle.Visible = divMail.Visible = IsAdmin;

            // Admin or hr and supervisors get Approve and Reject; all other roles get Delete and
            // Submit instead. BindData narrows these further by claim state.
            btnConfirmDelete.Visible = !IsAdmin && !IsSup;
            btnSubmit.Visible = !IsAdmin && !IsSup;
            btnApprove.Visible = IsSup || IsAdmin;
            btnReject.Visible = IsSup || IsAdmin;
            btnRejectApproved.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;

            // The role travels to the claim selection and claim list pages as an encrypted query
            // string.
            var param = "role=" + Credential.Role;
            btnApply.PostBackUrl = "ClaimSelect.aspx?" + param.AesEncrypt();
            btnView.PostBackUrl = "ClaimView.aspx?" + param.AesEncrypt();
        }

        /// <summary>
        /// The status is derived once from Item.Level and Item.Approved; every action first asks
        /// ClaimManager whether it is allowed in that status and, if not, prompts and stops without
        /// changing anything.
        /// </summary>
        private void DoAction(string action)
        {
            var manager = new ClaimManager(Credential, ClaimToken);

            var status = manager.GetStatus(Item.Level.ToIntNull(), Item.Approved.ToBooleanNull());

            switch (action)
            {
                case "edit":
                    string claimCode = Item.ClaimCode.Code;
                    int? approvedLeave = Item.Level.ToIntNull();
                    bool allowEdit = manager.AllowEdit(claimCode, status, approvedLeave);
                    if (!allowEdit)
                    {
                        Prompt("This claim has been processed and not allowed to edit.");
                        return;
                    }

                    // Field values are appended as they are and the whole query string is
                    // encrypted afterwards. A claim in status "R" opens the input page as a
                    // Resubmit, and any other status opens it as an Edit.
                    var sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&empno=" + Item.Employee.EmpNo);
                    sb.Append("&empname=" + Item.Employee.EmpName);
                    sb.Append("&transno=" + TransNo);
                    sb.Append("&claimcode=" + Item.ClaimCode.Code);
                    sb.Append("&claimdesc=" + Item.ClaimCode.Description);
                    sb.Append("&status=" + Item.Level);
                    sb.Append("&approved=" + Item.Approved);
                    if (status == "R")
                        sb.Append("&action=Resubmit");
                    else
                        sb.Append("&action=Edit");

                    Response.Redirect("ClaimInput.aspx?" + sb.ToString().AesEncrypt());
                    break;

                case "submit":
                    // Submission is checked against level 0, and the Actor carries "0" as its
                    // third argument to match.
                    bool Allow = manager.AllowSubmit(status, 0);
                    if (!Allow)
                    {
                        Prompt("Claim(s) cannot be submitted.");
                        break;
                    }

                    var actor1 = new Actor(Credential.Role, "Submit", "0");
                    var provider1 = new ClaimProvider(Credential) { Actor = actor1 };
                    // A failed submit shows the provider's ErrMsg and stays on this page; success
                    // returns to the claim list.
                    var isSubmitClaim = provider1.SubmitClaim(TransNo, null);
                    if (!isSubmitClaim)
                    {
                        Prompt(string.Format("Error Caught when {0} : {1}", "Submit Claim",
                                             provider1.ErrMsg));
                        break;
                    }
                    Prompt("Record has been submitted.");
                    Response.Redirect("ClaimView.aspx?" + ("role=" + Credential.Role).AesEncrypt());
                    break;

                case "delete":
                    var allow2 = manager.AllowDelete(status);
                    if (!allow2)
                    {
                        Prompt("Claim(s) cannot be deleted. There was a transaction already processed.");
                        break;
                    }
                    var actor2 = new Actor(Credential.Role, "Delete");
                    var provider2 = new ClaimProvider(Credential) { Actor = actor2 };
                    // On failure, the message comes from the provider's ClaimCardProcessor rather
                    // than from ErrMsg as in submit.
                    var isDelete = provider2.RemoveClaim(TransNo);

                    if (!isDelete)
                    {
                        Prompt(provider2.ClaimCardProcessor.ErrorMessage);
                        break;
                    }
                    Prompt("Record has been deleted.");
                    Response.Redirect("ClaimView.aspx?" + ("role=" + Credential.Role).AesEncrypt());
                    break;
                case "approve":
                    bool allowApprove = manager.AllowApprove(status);
                    if (!allowApprove)
                    {
                        Prompt("Claim(s) cannot be approved.");
                        break;
                    }
                    var actor = new Actor(Credential.Role, "Approve");
                    var provider = new ClaimProvider(Credential) { Actor = actor };
                    var transManager = new TransManager(Credential, ClaimToken);
                    // Selects the records this user may approve: admin queries match employee,
                    // sign-in user and transaction without a level, while others are limited to
                    // the current approver level set below.
                    var queryItem = new TransQueryItem()
                                        {
                                            EmpNo = Item.Employee.EmpNo,
                                            SupNo = SignInToken.UserId,
                                            TransNo = TransNo,
                                            IsEnableStandIn = ClaimToken.EnableStandIn,
                                        };

                    // An empty first argument and a trimmed TransNo identify the level currently
                    // waiting for approval.
                    int approverLevel = transManager.GetCurrentApproverLevel(string.Empty, TransNo.Trim(), false);
                    List<string> recordIds;
                    if (IsAdmin)
                    {
                        recordIds = transManager.GetClaimRecordId(queryItem);
                    }
                    else
                    {
                        queryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                        recordIds = transManager.GetClaimRecordId(queryItem);
                    }
                    // Claims pending for final level approval
                    if (recordIds.Count < 1)
                    {
                        approverLevel = transManager.GetCurrentApproverLevel(string.Empty, TransNo.Trim(), false);
                        queryItem.Level = approverLevel.ToString(CultureInfo.InvariantCulture);
                        recordIds = transManager.GetClaimRecordId(queryItem);
                    }

                    if (recordIds.Count > 0)
                    {
                        provider.ClaimCardProcessor = null;
                        // All selected record ids are approved in one call under the sign-in user
                        // id; on failure the page stays without redirecting.
                        if (!provider.ProcessAndApproveClaimCard(TransNo.Trim(), recordIds.ToArray(),
                                                                 SignInToken.UserId))
                        {
                            Prompt("An unexpected error was caught when approving claim record.");
                            break;
                        }
                    }
                    else
                    {
                        // Returns rather than breaking, so no success prompt or redirect follows.
                        Prompt("No records found.");
                        return;
                    }

                    Prompt("Record has been approved.");
                    Response.Redirect("ClaimApprove.aspx?" + ("role=" + Credential.Role).AesEncrypt());
                    break;

                // Only opens the client-side reason prompt; the rejection itself happens on a
                // later "confirm" postback once hidRejectReason holds the reason.
                case "reject":
                    bool allowReject = manager.AllowReject(status);
                    if (!allowReject)
                    {
                        Prompt("Claim(s) cannot be rejected. There was a transaction which has not been approved yet.");
                        break;
                    }

                    txtRejectReason.Text = "";
                    ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "PromptRejectReason",
                                                       "<script>PromptRejectReason();</script>");
                    break;

                case "confirm":
                    if (!string.IsNullOrEmpty(hidRejectReason.Value))
                    {
                        var reject = new Actor(Credential.Role, "Reject");
                        var provider3 = new ClaimProvider(Credential) { Actor = reject };

                        var transManager1 = new TransManager(Credential, ClaimToken);
                        var queryItem1 = new TransQueryItem
                                             {
                                                 IsEnableStandIn = ClaimToken.EnableStandIn,
                                                 TransNo = TransNo,
                                                 EmpNo = Item.Employee.EmpNo,
                                                 SupNo = SignInToken.UserId
                                             };

                        // The path is chosen from visibility computed earlier in this request. A
                        // visible Reject means an unapproved claim with level above 0, so
                        // RejectClaimCard runs on the records at the current level, or on all
                        // matching records for admin.
                        if (btnReject.Visible)
                        {
                            int currentLevel = transManager1.GetCurrentApproverLevel(string.Empty, TransNo,
                                                                                     false);
                            var recordIds1 = new List<string>();
                            if (IsAdmin)
                            {
                                recordIds1 = transManager1.GetClaimRecordId(queryItem1);
                            }
                            else
                            {
                                queryItem1.Level = currentLevel.ToString(CultureInfo.InvariantCulture);
                                recordIds1 = transManager1.GetClaimRecordId(queryItem1);
                            }

                            if (!provider3.RejectClaimCard(TransNo, recordIds1.ToArray(), SignInToken.UserId,
                                                       hidRejectReason.Value))
                            {
                                Prompt(provider3.ClaimCardProcessor.ErrorMessage);
                                break;
                            }
                        }
                        else if (btnRejectApproved.Visible)
                        {
                            var recordIds1 = transManager1.GetClaimRecordId(queryItem1);
                            if (!provider3.RejectClaim(TransNo, recordIds1.ToArray(), SignInToken.UserId,
                                                      hidRejectReason.Value))
                            {
                                Prompt(provider3.ClaimCardProcessor.ErrorMessage);
                                break;
                            }
                        }

                        // The reason is cleared so that it cannot be reused by a later confirm
                        // postback.
                        hidRejectReason.Value = "";

                        BindData();
                        Prompt("Record has been rejected.");
                        Response.Redirect("ClaimApprove.aspx?" + ("role=" + Credential.Role).AesEncrypt());
                    }
                    else
                    {
                        // With an empty reason, the page shows a required-input alert for
                        // RejectReason and opens the prompt again, so the user can retry without
                        // another "reject" round trip.
                        Prompt(Messages.Alert.RequireInput.Fi("RejectReason"));
                        ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "PromptRejectReason",
                                                           "<script>PromptRejectReason();</script>");
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the display name for a status row: with EmpName "ABC" and EmpNo "E01" it returns
        /// "ABC" when HideEmployeeNoInStatusFlow is set and "ABC [E01]" otherwise. An empty name
        /// falls back to the EmpNo alone.
        /// </summary>
        private string GetTitle(Approver a)
        {
            string title;
            if (ClaimToken.HideEmployeeNoInStatusFlow)
            {
                title = !string.IsNullOrEmpty(a.EmpName) ? a.EmpName : a.EmpNo;
            }
            else
            {
                title = !string.IsNullOrEmpty(a.EmpName) ? a.EmpName + " [" + a.EmpNo + "]" : a.EmpNo;
            }
            return title;
        }

        #endregion
    }
}
