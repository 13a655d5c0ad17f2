/*
 * Drives the web form where a travel expense claim is entered against an approved travel request,
 * and where supervisors or admins edit, approve or reject it. Every request rebuilds state in a
 * fixed order. InitControls derives the Actor from the role, action, status and approved values in
 * the request keys and caches expense settings in ViewState. The request grid and detail are then
 * bound, and InitTravelPanel configures the ExpensePanel control that holds the expense rows.
 * Button handlers push edits into that panel with UpdateData and persist them through SaveData or
 * the claim managers. They then redirect with an AES-encrypted query string that carries transno
 * and requestid forward, while two static page methods answer client script as clientId@value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Notify;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using System.Web.Services;

namespace Lorrerex.Solution.Claim.Web.Application
{
    /// <summary>
    /// Page code-behind whose state survives postbacks through the ViewState keys VsTransNo,
    /// VsCode, VsSubClaim, VsExpenseSetting and VsExpenseSettingOrigin.
    /// </summary>
    public class TravelExpenseInput : Lorrerex.Solution.Claim.Web.Core.BasePage
    {
        #region 變數宣告
        /// <summary>
        /// Created in InitTravelPanel only when a request id is known; it supplies the panel's
        /// Expression and BeforeUpdate hook.
        /// </summary>
        private TravelExpenseProvider _expenseProvider;
        /// <summary>
        /// Cell indexes in gvRequest whose raw codes RowDataBound replaces with descriptions.
        /// </summary>
        private const int ColDeparture = 1;
        private const int ColDestination = 2;
        /// <summary>
        /// Rebuilt on every request in InitControls from role, action, status and approved, so
        /// every handler sees the current mode flags.
        /// </summary>
        public Actor Actor;

        /// <summary>
        /// Filter fragment filled through ref by ManageReSubmitEvent when resubmitting, and read
        /// later by InitTravelPanel.
        /// </summary>
        private string _append;

        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl divMainHeader;
        protected HiddenField hidReason;
        protected HiddenField hidSubClaim;
        protected HiddenField hidRejectReason;
        protected HtmlGenericControl divMainContent;
        protected HtmlGenericControl accordion;
        protected Label lblRequestId;
        protected DropDownList ddlRequestId;
        protected Lorrerex.Web.Controls.CustomTextBox txtRequestId;
        protected Button btnSearch;
        protected Button btnCopy;
        protected GridView gvRequest;
        protected PlaceHolder phRequestDetail;
        protected HtmlGenericControl divInput;
        protected Label lblMultiple1;
        protected Label lblMultiple2;
        protected Label lblExpenseTransNo;
        protected Label lblTransNo;
        protected TravelPanel ExpensePanel;
        protected Label lblTotalExpenses;
        protected Label lblTotal;
        protected HtmlGenericControl divMainFooter;
        protected Button btnAddRow;
        protected Button btnSave;
        protected Button btnCfm;
        protected Button btnSubmit;
        protected Button btnApprove;
        protected Button btnReject;
        protected Label lblRemind;
        protected Panel pnlFooterUserControl;
        protected Panel pnlUserControl;
        protected Lorrerex.Web.Controls.UiDialog udExpense;
        protected DropDownList ddlExpenseCode;
        protected Button btnAddNew;
        protected Lorrerex.Web.Controls.UiDialog udReason;
        protected TextBox txtReason;
        protected Button btnConfirm;
        protected Lorrerex.Web.Controls.UiDialog udRejectReason;
        protected TextBox txtRejectReason;
        protected Button btnConfirmReject;
        #endregion

        #region 屬性宣告
        private string EmpNo
        {
            get { return RequestKeys["empno"] ?? string.Empty; }
        }

        private string EmpName
        {
            get { return RequestKeys["empname"] ?? string.Empty; }
        }

        /// <summary>
        /// Resolution order is the transno key, then the value kept in ViewState, then a newly
        /// created number. Whichever value wins is stored in ViewState on the first read. A freshly
        /// created number therefore stays the same across later reads and postbacks, instead of a
        /// new one being made on each read.
        /// </summary>
        private string TransNo
        {
            get
            {
                ClaimManager cm = new ClaimManager(Credential, ClaimToken);
                var value = RequestKeys["transno"] ?? (string)ViewState["VsTransNo"] ?? cm.CreateTransNo();

                if (ViewState["VsTransNo"] == null)
                    ViewState.Add("VsTransNo", value);

                return value;
            }
        }

        private string RecordId
        {
            get { return RequestKeys["recordid"] ?? string.Empty; }
        }

        /// <summary>
        /// The requestid key wins. Otherwise the dropdown counts only past index 0, because
        /// FillDdlRequestId inserts a blank item there. Otherwise the trimmed textbox is used, and
        /// failing that the result is empty.
        /// </summary>
        public string RequestId
        {
            get
            {
                if (!string.IsNullOrEmpty(RequestKeys["requestid"]))
                    return RequestKeys["requestid"];
                else if (ddlRequestId.SelectedIndex > 0)
                    return ddlRequestId.SelectedValue;
                else if (!string.IsNullOrEmpty(txtRequestId.Text.Trim()))
                    return txtRequestId.Text.Trim();
                else
                    return string.Empty;
            }
        }

        private string ClaimCode
        {
            get { return RequestKeys["claimcode"] ?? string.Empty; }
        }

        private string ClaimDesc
        {
            get { return RequestKeys["claimdesc"] ?? string.Empty; }
        }

        private string Action
        {
            get { return RequestKeys["action"] ?? string.Empty; }
        }

        private string Status
        {
            get { return RequestKeys["status"] ?? string.Empty; }
        }

        /// <summary>
        /// Null when the approved key is missing or empty; otherwise whatever ToBooleanNull makes
        /// of it.
        /// </summary>
        private bool? Approved
        {
            get
            {
                return !string.IsNullOrEmpty(RequestKeys["approved"])
                           ? RequestKeys["approved"].ToBooleanNull()
                           : null;
            }
        }

        /// <summary>
        /// Prefixes " - " to the employee text, which WebUtil.GetDdlText lays out according to
        /// DdlCodeLayout.
        /// </summary>
        protected string GetEmp
        {
            get
            {
                return " - " + WebUtil.GetDdlText(EmpNo, EmpName, SignInToken.DdlCodeLayout);
            }
        }

        /// <summary>
        /// The first read seeds FirstLoad with 1 and returns 1. Any later read returns the stored
        /// value plus one without writing it back.
        /// </summary>
        public int PageLoadCount
        {
            get
            {
                if (ViewState["FirstLoad"] != null)
                    return Convert.ToInt32(ViewState["FirstLoad"]) + 1;
                else
                {
                    ViewState.Add("FirstLoad", 1);
                    return 1;
                }
            }
        }
        #endregion

        /// <summary>
        /// Stores the current local time formatted as yyyyMMddHHmmss, so two requests within the
        /// same second get the same value.
        /// </summary>
        protected void Page_init(object sender, EventArgs e)
        {
            Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// InitControls runs first because Actor, TransNo and the button modes it sets are used by
        /// everything after it. Lookup tables load only on the first request and live in ViewState
        /// afterwards. InitTravelPanel runs on every request, postbacks included, because the
        /// detail literal added to phRequestDetail is not kept between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Known roles fall through with no extra setup; any other role hides the whole page.
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                    break;
                case "entry":
                    break;
                case "sup":
                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            if (!IsPostBack)
            {
                FillDdlRequestId();
                // The CTY codes are loaded before any grid binding below, so RowDataBound can read
                // VsCode.
                GetCode("VsCode", "CTY", "");
                GetCode("VsSubClaim", "SUB", "");
            }

            // When the page was opened with a request id, the user cannot pick another one.
            if (RequestKeys.ContainsKey("requestid"))
            {
                DisableSelection();
                BindTravelRequestFormData();
            }

            InitTravelPanel();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvRequest_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the departure and destination codes in each data row with descriptions looked
        /// up in the VsCode table. A blank code leaves the cell as bound.
        /// </summary>
        protected void gvRequest_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var data = (DataRowView)e.Row.DataItem;

                if (!string.IsNullOrEmpty(data["DEPARTURE"].ToTrim()))
                {
                    e.Row.Cells[ColDeparture].Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"], data["DEPARTURE"].ToTrim());
                }

                var destination = data["DESTINATION"].ToTrim();
                if (!string.IsNullOrEmpty(destination))
                {
                    e.Row.Cells[ColDestination].Text = DataUtil.GetCodeDesc((DataTable)ViewState["VsCode"], destination);
                }
            }
        }

        protected void gvRequest_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvRequest_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvRequest_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvRequest_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// One button toggles between two modes through its CommandName. CLEAR resets the
        /// selection, hides the input and footer, empties the panels and switches back to SEARCH.
        /// SEARCH looks the typed id up among the employee's approved travel requests. On a match
        /// it binds the request, locks the selectors and switches to CLEAR.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            if (btnSearch.CommandName == "CLEAR")
            {
                ddlRequestId.ClearSelection();
                txtRequestId.Text = string.Empty;
                ddlRequestId.Enabled = true;
                txtRequestId.Enabled = true;
                divInput.Visible = false;
                divMainFooter.Visible = false;
                // Without blanking the key, RequestId would keep returning it after the controls
                // are cleared.
                RequestKeys["requestid"] = "";
                ExpensePanel.Controls.Clear();
                phRequestDetail.Controls.Clear();
                ChangeSearchButtonStatus("SEARCH", "Search");
                // Pending additions held in session under SessionToAdd are dropped whenever the
                // chosen request changes.
                WebUtil.ClearSession("SessionToAdd");
            }
            else
            {
                // Only the textbox is checked here; a dropdown choice is handled by
                // ddlRequestId_SelectedIndexChanged instead.
                if (!string.IsNullOrEmpty(txtRequestId.Text.Trim()))
                {
                    var handler = new TravelTransHandler(Credential);

                    var dt = handler.GetApprovedTravelRequest(EmpNo, txtRequestId.Text.Trim());
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        BindTravelRequestFormData();
                        DisableSelection();
                        ChangeSearchButtonStatus("CLEAR", "Clear");
                        WebUtil.ClearSession("SessionToAdd");
                    }
                    else
                    {
                        divInput.Visible = false;
                        divMainFooter.Visible = false;
                        MsgBox.Prompt(Page, "No records found.", PromptTypes.Alert);
                    }
                }
                else
                {
                    MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Approved Travel Request ID"), PromptTypes.Alert);
                }
            }
        }

        /// <summary>
        /// Copies the travel request's detail rows into expense rows of the current transaction.
        /// The request's own number is passed as TransNo in the query, so the detail is read from
        /// the request. CopyDataToExpense writes under this page's TransNo, and the where clause
        /// pairs both numbers. Afterwards the page redirects to itself with action=Submit and
        /// disablecopy=true.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            ExpensePanel.UpdateData(sender, e);
            // Stops before copying when panel validation fails after UpdateData.
            if (!ExpensePanel.IsValid)
                return;

            if (!string.IsNullOrEmpty(RequestId))
            {
                // The fields to fetch are the template columns adjusted by ControlHelper, with
                // duplicates removed.
                string[] column = GetColumns().ToArray();

                ViewState.Add("VsCopied", true);

                TravelTransDetailParam param = new TravelTransDetailParam()
                {
                    Query = {
                        LoginId = SignInToken.LoginId,
                        TransNo = RequestId,
                        RecordId = RecordId,
                        ClaimCode = ClaimToken.TravelExpenseCode
                    },
                    Fields = column
                };

                // Nothing is copied when no detail rows come back, though the message and the
                // redirect still follow.
                DataTable dtDetail = Handler.Get<TravelTransDetailEntity>(param, null);

                if (dtDetail != null && dtDetail.Rows.Count > 0)
                {
                    TransManager transManager = new TransManager(Credential, ClaimToken);
                    String[] primaries = transManager.GetPrimaryColumns().ToArray();

                    // Single quotes are doubled inside the literals; for example, a TransNo of A'1
                    // becomes 'A''1'.
                    var where = " TRANS_NO='" + TransNo.Replace("'", "''") + "' AND TRAVEL_REQ_TRANS_NO='" + RequestId.Replace("'", "''") + "'";

                    // The target table name comes from the original settings cached under
                    // VsExpenseSettingOrigin.
                    var expTable = GetOriginExpSettingTable("VsExpenseSettingOrigin").Trim();

                    // The connection is opened just for the copy and handed to the manager by ref
                    // through DbConn.
                    OpenDb();

                    TravelExpenseManager mgr = new TravelExpenseManager(Credential, ClaimToken);
                    mgr.CopyDataToExpense(ref DbConn, dtDetail, expTable, primaries, column, TransNo, RequestId, where, "");

                    CloseDb();
                }

                WebUtil.ClearSession("SessionToAdd");

                MsgBox.Prompt(Page, string.Format("Record has been copied."), PromptTypes.Alert);

                var sb = new StringBuilder();
                sb.Append("role=" + Credential.Role);
                sb.Append("&empno=" + EmpNo);
                sb.Append("&empname=" + EmpName);
                sb.Append("&transno=" + TransNo);
                sb.Append("&requestid=" + RequestId);
                sb.Append("&claimcode=" + ClaimCode);
                sb.Append("&claimdesc=" + ClaimDesc);
                sb.Append("&action=Submit");
                sb.Append("&disablecopy=true");

                // The whole parameter string is encrypted as one value. TransNo is included so the
                // reloaded page keeps the same transaction instead of creating a new number.
                var url = "TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString());
                Response.Redirect(url);
            }
        }

        /// <summary>
        /// Pushes edits into the panel, asks for an amendment reason in supervisor or admin edit
        /// mode, then saves in UPDATE mode. InitControls sets CommandName to SAVE for edits outside
        /// the draft and rejected states. Those saves return to the role's TravelExpenseView list,
        /// while any other save reloads this page in Submit mode.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ExpensePanel.UpdateData(sender, e);

            if (Actor.IsSupEdit || Actor.IsAdminEdit)
            {
                // Without a reason nothing is saved on this postback. The registered script runs
                // PromptReasonForAmendment on the client, and the save happens on a later postback
                // that carries hidReason.
                if (string.IsNullOrEmpty(hidReason.Value))
                {
                    ClientScript.RegisterStartupScript(typeof(TravelExpenseInput), "PromptReason", "<script>PromptReasonForAmendment();</script>");
                    return;
                }

                ExpensePanel.ReasonAmendment = hidReason.Value;
            }

            // Validity is checked after SaveData, so a failed save leaves the page as it is, with
            // no saved message.
            ExpensePanel.SaveData("UPDATE");
            if (!ExpensePanel.IsValid)
                return;

            WebUtil.ClearSession("SessionToAdd");

            MsgBox.Prompt(Page, "Record has been saved.", PromptTypes.Alert);

            if (btnSave.CommandName != "SAVE")
            {
                var sb = new StringBuilder();
                sb.Append("role=" + Credential.Role);
                sb.Append("&empno=" + EmpNo);
                sb.Append("&empname=" + EmpName);
                sb.Append("&transno=" + TransNo);
                sb.Append("&requestid=" + RequestId);
                sb.Append("&claimcode=" + ClaimCode);
                sb.Append("&claimdesc=" + ClaimDesc);
                sb.Append("&action=Submit");
                sb.Append("&disablecopy=true");

                var url = "TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(sb.ToString());
                Response.Redirect(url);
            }
            else
            {
                // Response.Redirect ends the response by default, so only the first matching role
                // check redirects, in the order admin, sup, entry, emp.
                if (Actor.IsAdmin)
                    Response.Redirect("TravelExpenseView.aspx?" + EncryptUtil.AesEncrypt("role=hr"));
                if (Actor.IsSup)
                    Response.Redirect("TravelExpenseView.aspx?" + EncryptUtil.AesEncrypt("role=sup"));
                if (Actor.IsEntry)
                    Response.Redirect("TravelExpenseView.aspx?" + EncryptUtil.AesEncrypt("role=entry"));
                if (Actor.IsEmp)
                    Response.Redirect("TravelExpenseView.aspx?" + EncryptUtil.AesEncrypt("role=emp"));
            }
        }

        /// <summary>
        /// Saves the rows in SUBMIT mode, refuses a total of zero, then submits the claim records
        /// and sends notifications. In resubmit mode the records are first reset at level 1 and the
        /// resubmit record ids are used. Otherwise the draft record ids at the level given by
        /// Status are used. After submission the receipt opens in a popup and the window moves to
        /// the view list, both through one startup script.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (ExpensePanel.ExpenseTable == null ||
                ExpensePanel.ExpenseTable.Rows.Count == 0)
            {
                MsgBox.Prompt(Page, "No records to submit.", PromptTypes.Alert);
            }
            else
            {
                ExpensePanel.UpdateData(sender, e);
                ExpensePanel.SaveData("SUBMIT");

                if (!ExpensePanel.IsValid)
                    return;

                // The total is read from the label text rather than recomputed from the rows.
                double sum = lblTotal.Text.ToDouble();
                if (sum == 0)
                {
                    MsgBox.Prompt(Page, string.Format("{0} must be greater than {1}.", "Total Amount", "0.00"), PromptTypes.Alert);
                    return;
                }

                // Local copy because SubmitClaim takes it by ref; the possibly updated value is
                // what goes into the notifications and follow-up URLs.
                string transNo = TransNo;

                ClaimProvider provider = new ClaimProvider(Credential, ClaimToken) { Actor = Actor };
                provider.IsTravelRequest = false;
                provider.IsTravelExpense = true;

                ClaimItem data = new ClaimItem();
                {
                    data.EmpNo = SignInToken.EmpNo;
                    data.LoginId = SignInToken.LoginId;
                    data.Role = Credential.Role;
                    data.IsAdmin = Actor.IsAdmin;
                    data.Cycle = SignInToken.Cycle;
                    data.Domain = SignInToken.Domain;
                    data.Domain2 = SignInToken.Domain2;
                    // AttachmentPass is held encrypted in session and is decrypted here for the
                    // notification data.
                    data.AttachmentPass = EncryptUtil.AesDecrypt(Session["AttachmentPass"].ToStr());
                    data.IsTravelRequest = false;
                    data.IsTravelExpense = true;
                }

                TransQueryItem query = new TransQueryItem()
                {
                    TransNo = TransNo,
                    IsTravelRequest = false
                };

                var manager = new TransManager(Credential, ClaimToken);
                if (Actor.DoResubmit)
                {
                    query.Level = "1";
                    manager.UpdateResubmitRecord(query);
                    List<string> recordIds = manager.GetResubmitClaimRecordId(query);

                    provider.SubmitClaim(ref transNo, recordIds.ToArray(), null);
                    // Notification is skipped for admins unless admin mail is enabled.
                    if (!Actor.IsAdmin || ClaimToken.EnableAdminMail)
                    {
                        data.TransNo = transNo;
                        data.RecordIds = recordIds;
                        data.EventId = "0";
                        data.IsResubmit = true;
                        data.IsApproved = Approved.ToBoolean();

                        NotifyManager mgr = new NotifyManager(Credential, ClaimToken);

                        mgr.Notify(data);
                    }
                }
                else
                {
                    query.Level = Status;
                    List<string> recordIds = manager.GetDraftClaimRecordId(query);

                    provider.SubmitClaim(ref transNo, recordIds.ToArray(), null);

                    if (!Actor.IsAdmin || ClaimToken.EnableAdminMail)
                    {
                        data.TransNo = transNo;
                        data.RecordIds = recordIds;
                        data.EventId = "0";
                        data.IsResubmit = false;
                        data.IsApproved = Approved.ToBoolean();

                        NotifyManager mgr = new NotifyManager(Credential, ClaimToken);

                        mgr.Notify(data);
                    }
                }

                WebUtil.ClearSession("SessionToAdd");

                var sb = new StringBuilder();
                sb.Append("role=" + Credential.Role);
                sb.Append("&transno=" + transNo);
                sb.Append("&requestid=" + RequestId);
                sb.Append("&claimcode=" + ClaimCode);
                sb.Append("&claimdesc=" + ClaimDesc);
                sb.Append("&action=" + Action);
                sb.Append("&status=" + Status);
                sb.Append("&approved=" + Approved);
                sb.Append("&istravelexpense=true");

                var urlReceipt = "Receipt.aspx?" + EncryptUtil.AesEncrypt(sb.ToString());
                var urlReturn = "TravelExpenseView.aspx?" + EncryptUtil.AesEncrypt(sb.ToString());

                var builder = new StringBuilder();

                // Registering through ScriptManager lets the script run after a partial postback
                // too. The receipt window opens before the current window navigates away.
                builder.Append("window.open('" + urlReceipt + "','Receipt','height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');");
                builder.Append("window.location.href='" + urlReturn + "';");
                ScriptManager.RegisterStartupScript(Page, typeof(Page), "SubmitPageScript", builder.ToString(), true);
            }
        }

        /// <summary>
        /// Clears the per-row file entries in session, then adds a row for the sub-claim held in
        /// hidSubClaim. The loop clears the keys FILE1, FILE2 and FILE3, each followed by an index
        /// from 0 to 99; for example, i = 5 clears FILE15, FILE25 and FILE35.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            if (ExpensePanel != null)
            {
                for (var i = 0; i < 100; i++)
                {
                    if (Session["FILE1" + i.ToStr()] != null)
                        Session["FILE1" + i.ToStr()] = null;

                    if (Session["FILE2" + i.ToStr()] != null)
                        Session["FILE2" + i.ToStr()] = null;

                    if (Session["FILE3" + i.ToStr()] != null)
                        Session["FILE3" + i.ToStr()] = null;
                }
                ExpensePanel.IsTravelExpense = true;
                ExpensePanel.AddNewRow(hidSubClaim.Value);
            }
        }

        /// <summary>
        /// Pushes edits and saves them in UPDATE mode. Unlike the other handlers, it shows no
        /// message and does not read IsValid.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            ExpensePanel.UpdateData(sender, e);
            ExpensePanel.SaveData("UPDATE");
        }

        /// <summary>
        /// Used instead of btnSubmit when RangeApproval is on. It applies the same amendment-reason
        /// rule as btnSave, then saves in SUBMIT mode. Supervisor and admin edits stay on the page
        /// with a saved message. Everyone else continues to Submit.aspx, which receives the
        /// template name and travel flags.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            if (ExpensePanel.ExpenseTable.Rows.Count == 0)
            {
                MsgBox.Prompt(Page, "No records to submit.", PromptTypes.Alert);
            }
            else
            {
                ExpensePanel.UpdateData(sender, e);

                if (Actor.IsSupEdit || Actor.IsAdminEdit)
                {
                    if (string.IsNullOrEmpty(hidReason.Value))
                    {
                        // Returns without saving until hidReason holds a reason.
                        ClientScript.RegisterStartupScript(typeof(ClaimView), "PromptReason", "<script>PromptReasonForAmendment();</script>");
                        return;
                    }
                    ExpensePanel.ReasonAmendment = hidReason.Value;
                }
                ExpensePanel.SaveData("SUBMIT");

                if (!ExpensePanel.IsValid)
                    return;

                if (Actor.IsSupEdit || Actor.IsAdminEdit)
                {
                    MsgBox.Prompt(Page, "Record has been saved.", PromptTypes.Alert);

                    WebUtil.ClearSession("SessionToAdd");
                }
                else
                {
                    var sb = new StringBuilder();
                    sb.Append("role=" + Credential.Role);
                    sb.Append("&empno=" + EmpNo);
                    sb.Append("&empname=" + EmpName);
                    sb.Append("&transno=" + TransNo);
                    sb.Append("&claimcode=" + ClaimCode);
                    sb.Append("&claimdesc=" + ClaimDesc);
                    sb.Append("&action=" + Action);
                    sb.Append("&status=" + Status);
                    sb.Append("&approved=" + Approved);
                    sb.Append("&istravelrequest=false");
                    sb.Append("&templatefile=" + ClaimToken.TravelExpenseTemplateName);
                    sb.Append("&istravelexpense=true");
                    sb.Append("&requestid=" + RequestId);
                    WebUtil.ClearSession("SessionToAdd");

                    var url = "Submit.aspx?" + EncryptUtil.AesEncrypt(sb.ToString());
                    Response.Redirect(url);
                }
            }
        }

        /// <summary>
        /// Approves with a fresh Actor in Approve mode, independent of the page's Actor. Admins
        /// fetch record ids without a level, while others use the current approver level found with
        /// the true flag. If that yields nothing, the level is looked up again with the false flag
        /// and the query repeated. The records found are approved under the signed-in user id, and
        /// the prompt redirects to TravelExpenseApprove.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            Actor actor = new Actor(Credential.Role, "Approve", null, null);
            ClaimProvider provider = new ClaimProvider(Credential, ClaimToken) { Actor = actor };
            provider.IsTravelExpense = true;

            #region Get ClaimCardRecord
            TransManager mgr = new TransManager(Credential, ClaimToken);

            TransQueryItem param = new TransQueryItem()
            {
                EmpNo = EmpNo,
                SupNo = SignInToken.UserId,
                TransNo = TransNo,
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsTravelExpense = true
            };

            var levelNoCurrent = mgr.GetCurrentApproverLevel("", TransNo, true);
            List<string> recordIds;

            if (actor.IsAdmin)
            {
                recordIds = mgr.GetClaimRecordId(param);
            }
            else
            {
                param.Level = levelNoCurrent.ToString(CultureInfo.InvariantCulture);
                recordIds = mgr.GetClaimRecordId(param);
            }

            // The fallback applies to admins too; the retry sets a level even though the first
            // admin query had none.
            if (recordIds.Count < 1)
            {
                levelNoCurrent = mgr.GetCurrentApproverLevel("", TransNo, false);
                param.Level = levelNoCurrent.ToString(CultureInfo.InvariantCulture);
                recordIds = mgr.GetClaimRecordId(param);
            }
            #endregion

            if (recordIds.Count > 0)
            {
                if (!provider.ProcessAndApproveClaimCard(TransNo, recordIds.ToArray(), SignInToken.UserId))
                {
                    MsgBox.Prompt(Page, "An unexpected error was caught when approving travel expense record.", PromptTypes.Alert);
                    return;
                }
            }
            else
            {
                MsgBox.Prompt(Page, "No records found.", PromptTypes.Alert);
                return;
            }

            string url = "/" + PathUtil.GetSolutionName() + "/Claim/Application/TravelExpenseApprove.aspx?" +
                         EncryptUtil.AesEncrypt("role=" + Credential.Role);
            MsgBox.Prompt(Page, "Record has been approved.", PromptTypes.Alert, url, PromptActions.Redirect);
        }

        /// <summary>
        /// Only clears the reject dialog text; the rejection itself is done by
        /// btnConfirmReject_Click.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            txtRejectReason.Text = "";
        }

        /// <summary>
        /// Rejects only when hidRejectReason carries a reason; otherwise it alerts and reopens the
        /// reason prompt. Record ids come from the current approver level found with the false
        /// flag, or from no level for admins, with no retry as in approval. On failure the
        /// processor's error message is shown. On success the reason is cleared and the prompt
        /// redirects to TravelExpenseApprove.
        /// </summary>
        protected void btnConfirmReject_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                Actor actor = new Actor(Credential.Role, "Reject", null, null);
                ClaimProvider provider = new ClaimProvider(Credential, ClaimToken) { Actor = actor };
                provider.IsTravelExpense = true;

                #region Get ClaimCardRecord
                TransManager mgr = new TransManager(Credential, ClaimToken);

                TransQueryItem param = new TransQueryItem()
                {
                    EmpNo = EmpNo,
                    SupNo = SignInToken.UserId,
                    TransNo = TransNo,
                    IsTravelExpense = true,
                    IsEnableStandIn = ClaimToken.EnableStandIn
                };

                var levelNoCurrent = mgr.GetCurrentApproverLevel("", TransNo, false);
                List<string> recordIds;

                if (actor.IsAdmin)
                {
                    recordIds = mgr.GetClaimRecordId(param);
                }
                else
                {
                    param.Level = levelNoCurrent.ToString(CultureInfo.InvariantCulture);          
                    recordIds = mgr.GetClaimRecordId(param);                    
                }
                #endregion

                if (!provider.RejectClaimCard(TransNo, recordIds.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                {
                    MsgBox.Prompt(Page, provider.ClaimCardProcessor.ErrorMessage, PromptTypes.Alert);

                }
                else
                {
                    hidRejectReason.Value = "";

                    var url = "/" + PathUtil.GetSolutionName() + "/Claim/Application/TravelExpenseApprove.aspx?" +
                              EncryptUtil.AesEncrypt("role=" + Credential.Role);
                    MsgBox.Prompt(Page, "Record has been rejected.", PromptTypes.Alert, url, PromptActions.Redirect);
                }
            }
            else
            {
                MsgBox.Prompt(Page, "Please input reason for reject travel expense.", PromptTypes.Alert);
                ClientScript.RegisterStartupScript(typeof(TravelExpenseApprove), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        /// <summary>
        /// Hides the input, the footer and the duplicate warning first. BindTravelRequestFormData
        /// then shows them again only for a non-empty RequestId or an earlier expense. The textbox
        /// is blanked so that RequestId resolves to the dropdown value.
        /// </summary>
        protected void ddlRequestId_SelectedIndexChanged(object sender, EventArgs e)
        {
            divInput.Visible = false;
            divMainFooter.Visible = false;
            lblMultiple1.Visible = false;
            lblMultiple2.Visible = false;
            txtRequestId.Text = string.Empty;
            BindTravelRequestFormData();
            DisableSelection();
            ChangeSearchButtonStatus("CLEAR", "Clear");
            WebUtil.ClearSession("SessionToAdd");
        }

        /// <summary>
        /// Fills the expense code list from the cached VsExpenseSetting table, with NAME as text
        /// and SUB_CLAIM as value.
        /// </summary>
        private void FillDdlExpense()
        {
            DataTable dt = (DataTable)ViewState["VsExpenseSetting"];

            ddlExpenseCode.DataTextField = "NAME";
            ddlExpenseCode.DataValueField = "SUB_CLAIM";
            ddlExpenseCode.DataSource = dt;
            ddlExpenseCode.DataBind();
        }

        /// <summary>
        /// Builds the Actor and sets button visibility and modes from it, hiding the page when
        /// there is no role. The settings tables are fetched into ViewState only when absent, so
        /// later postbacks reuse them.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Submit Travel Expense";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                Actor = new Actor(Credential.Role, Action, Status, Approved);

                if (ViewState["VsExpenseSetting"] == null)
                {
                    StoreTravelExpenseSettingsIntoViewState("VsExpenseSetting", ClaimToken.TravelExpenseCode);
                }

                if (ViewState["VsExpenseSettingOrigin"] == null)
                {
                    StoreTravelExpenseSettingsIntoViewState("VsExpenseSettingOrigin", ClaimToken.TravelExpenseCode);
                }

                // With a request id, the search button switches to Clear. The textbox shows the id
                // when the dropdown has no selection; SelectedIndex is -1 only when the dropdown
                // has no items.
                if (!string.IsNullOrEmpty(RequestId))
                {
                    if (string.IsNullOrEmpty(txtRequestId.Text.Trim()))
                        ChangeSearchButtonStatus("CLEAR", "Clear");

                    if (ddlRequestId.SelectedIndex < 0)
                    {
                        if (string.IsNullOrEmpty(txtRequestId.Text.Trim()))
                        {
                            txtRequestId.Text = RequestId;
                        }
                    }

                    btnSave.Enabled = true;
                    btnAddRow.Enabled = true;
                    btnSubmit.Enabled = true;
                }

                // Edits of records that are neither draft nor rejected hide add-row and submit,
                // and switch btnSave into SAVE mode, which returns to the view list after saving.
                if (Actor.DoEdit && !Actor.IsDraft && !Actor.IsRejected)
                {
                    btnAddRow.Visible = false;
                    btnSubmit.Visible = false;
                    btnSave.CommandName = "SAVE";
                }

                // Supervisor or admin edits outside the draft and rejected states also get the
                // approve and reject buttons and the reminder label.
                if ((Actor.IsAdminEdit || Actor.IsSupEdit) && !Actor.IsDraft && !Actor.IsRejected)
                {
                    lblRemind.Visible = true;
                    btnApprove.Visible = true;
                    btnReject.Visible = true;
                }

                // Reading TransNo here also fixes it in ViewState for the rest of the request.
                lblTransNo.Text = TransNo;

                if (!IsPostBack)
                {
                    FillDdlExpense();
                    GetCode("VsSubClaim", "SUB", "");
                }

                #region ReSubmit
                
                // Queries the travel request side, passing the supervisor number only when the
                // actor is a supervisor.
                TransQueryItem query = new TransQueryItem()
                {
                    EmpNo = EmpNo,
                    SupNo = Actor.IsSup ? SignInToken.UserId : string.Empty,
                    TransNo = TransNo,
                    IsTravelRequest = true
                };

                var manager = new TransManager(Credential, ClaimToken);
                var requestManager = new TravelRequestManager(Credential, ClaimToken);

                if (Actor.DoResubmit)
                {                    
                    requestManager.ManageReSubmitEvent(ref _append,
                        !string.IsNullOrEmpty(Actor.Role), !string.IsNullOrEmpty(Actor.Status), manager, query);
                }
                #endregion
                // Range approval swaps submit for confirm, which routes through Submit.aspx.
                if (ClaimToken.RangeApproval)
                {
                    btnSubmit.Visible= false;
                    btnConfirm.Visible = true;
                }
            }
        }

        /// <summary>
        /// Builds the SQL condition for the panel's rows. When a request is chosen, it also wires
        /// the panel with tokens, identifiers, lookup tables and provider callbacks before calling
        /// Initialize. Without a request id the panel is left unconfigured and only the request
        /// detail literal is added.
        /// </summary>
        private void InitTravelPanel()
        {
            DropDownListManager dm = new DropDownListManager(Credential, ClaimToken);

            GenerateTravelRequestDetail();

            // Filters by TransNo with quotes doubled; _append is added only outside resubmit mode,
            // and a chosen request narrows the filter further. Example: TransNo T1 and request R1
            // give TRANS_NO='T1' and TRAVEL_REQ_TRANS_NO='R1'.
            string condition = " TRANS_NO='" + TransNo.Replace("'", "''") + "' " + (Actor.DoResubmit ? "" : _append);
            if (!string.IsNullOrEmpty(RequestId))
                condition += " and TRAVEL_REQ_TRANS_NO='" + RequestId.Replace("'", "''") + "'";

            if (!string.IsNullOrEmpty(RequestId))
            {
                _expenseProvider = new TravelExpenseProvider(Credential, ClaimToken)
                {
                    Actor = Actor
                };
                // The provider's claim card is set for this employee, claim code and transaction
                // before its Expression and BeforeUpdate are handed to the panel.
                _expenseProvider.SetClaimCard(EmpNo, ClaimCode, TransNo, SignInToken.UserId);

                // The connection stays open while the panel is configured and initialized, and is
                // closed right after Initialize.
                OpenDb();
                ExpensePanel.Actor = Actor;
                ExpensePanel.DbToken = DbToken;
                ExpensePanel.ClaimToken = ClaimToken;
                ExpensePanel.Credential = Credential;
                ExpensePanel.SignInToken = SignInToken;
                ExpensePanel.EmpNo = EmpNo;
                ExpensePanel.TransNo = TransNo;
                ExpensePanel.TransNoRequest = RequestId;
                ExpensePanel.ClaimCode = ClaimCode;
                ExpensePanel.IsTravelExpense = true;
                ExpensePanel.SubClaimTable = (DataTable)ViewState["VsSubClaim"];
                ExpensePanel.Condition = condition;
                ExpensePanel.Expression = _expenseProvider.GetExpression;
                ExpensePanel.ToSetControlStatus = new GroupFieldManager(Credential).GetControlStatus;
                ExpensePanel.TemplateName = ClaimToken.TravelExpenseTemplateName;
                ExpensePanel.OriginExpenseTable = GetOriginExpSettingTable("VsExpenseSettingOrigin");

                ExpensePanel.Initialize(dm.Get, _expenseProvider.BeforeUpdate, GetTravelExpenseSettingTable("VsExpenseSetting"));
                CloseDb();
            }
        }

        /// <summary>
        /// Loads all fields of the chosen request into gvRequest and shows the input and footer.
        /// When another expense already exists for the same request, it shows that earlier
        /// transaction number as a warning. An empty RequestId unbinds the grid but leaves
        /// visibility unchanged.
        /// </summary>
        private void BindTravelRequestFormData()
        {
            if (!string.IsNullOrEmpty(RequestId))
            {
                var param = new TravelTransParam()
                {
                    Field = TravelTransParam.Fields.All,
                    Query = { TransNo = RequestId }
                };

                DataTable dt = Handler.Get<TravelTransEntity>(param, null);
                gvRequest.DataSource = dt;
                gvRequest.DataBind();

                divInput.Visible = true;
                divMainFooter.Visible = true;

                var tranProvider = new TravelExpenseProvider(Credential, ClaimToken);
                string transNoExist = tranProvider.GetTravelRequestExpenses(TransNo, RequestId);

                if (!string.IsNullOrEmpty(transNoExist))
                {
                    lblMultiple1.Text = "Travel Expense of same Travel Request has been submitted.<br/>";
                    lblMultiple2.Text = "Previous Submitted Travel Expense Transaction No: " + transNoExist + "<br/>";
                    lblMultiple1.Visible = true;
                    lblMultiple2.Visible = true;
                }
            }
            else
            {
                gvRequest.DataSource = null;
                gvRequest.DataBind();
            }
        }

        /// <summary>
        /// Lists the employee's travel requests pending claim under the travel expense code. Each
        /// item shows the number with departure and destination, for example "T1 [ A - B ] ", and
        /// the bracket stays empty unless both parts are present. The blank first item is added
        /// only when rows exist, and the selection then follows RequestId.
        /// </summary>
        private void FillDdlRequestId()
        {
            var handler = new TravelTransHandler(Credential);

            var dt = handler.GetPendingClaimTravelRequest(EmpNo, ClaimToken.TravelExpenseCode);

            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    var value = row["TRANS_NO"].ToTrim();

                    var departure = row.Table.Columns.Contains("DEPARTURE") ? row["DEPARTURE"].ToTrim() : "";
                    var destination = row.Table.Columns.Contains("DESTINATION") ? row["DESTINATION"].ToTrim() : "";
                    var text = !string.IsNullOrEmpty(departure) && !string.IsNullOrEmpty(destination) ? departure + " - " + destination : "";

                    ddlRequestId.Items.Add(new ListItem(value + " [ " + text + " ] ", value));
                }

                ddlRequestId.Items.Insert(0, new ListItem("", ""));
            }

            WebUtil.SelectByValue(ddlRequestId, RequestId);
        }

        /// <summary>
        /// Adds the request detail HTML built by PopupManager as a literal; Approved.ToString() on
        /// a null value yields an empty string.
        /// </summary>
        private void GenerateTravelRequestDetail()
        {
            var popupMgr = new PopupManager(Credential, ClaimToken) { IsTravelRequestDetail = true, };
            string sb = popupMgr.GetClaimCardDetail(RequestId, RecordId, Status, Approved.ToString(), Credential.Role, SignInToken.Domain, SignInToken.Domain2, false, false, true, false, null);
            phRequestDetail.Controls.Add(new LiteralControl(sb));
        }

        private List<string> GetColumns()
        {
            var column = TemplateUtil.GetColumns(ClaimToken.TravelExpenseTemplateName, false);
            ControlHelper.GetClaimColumns(ref column, false, false);
            return column.Distinct().ToList();
        }

        private void DisableSelection()
        {
            ddlRequestId.Enabled = false;
            txtRequestId.Enabled = false;
        }

        private void ChangeSearchButtonStatus(string command, string text)
        {
            btnSearch.Text = text;
            btnSearch.CommandName = command;
        }

        [WebMethod(EnableSession = true)]
        public static string CheckCurrencyCode(string currencyCode, string clientId,string receiptDate)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];

            var credential = new CredentialToken()
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                DbType = signInToken.DbType,
                Period = signInToken.Period,
                Module = signInToken.Module,
                Ip = signInToken.Ip,
                Location = signInToken.Location
            };

            CurrencyManager mgr = new CurrencyManager(credential);

            string currencyRate = mgr.GetCurrencyRate(currencyCode,receiptDate);

            if (!string.IsNullOrEmpty(currencyRate))
                return clientId + "@" + currencyRate;
            else
                return clientId + "@" + "0.00";
        }

        /// <summary>
        /// Builds the same session-based credential as CheckCurrencyCode. The company code comes
        /// from the given employee number, not the signed-in user, and together with the claim and
        /// sub-claim codes selects the GL account. The answer is clientId@code, with nothing after
        /// the @ when the lookup returns null or empty.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetGlAccountCode(string subClaim, string claimCode, string empNo, string clientId)
        {
            SignInToken signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];

            var credential = new CredentialToken()
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                DbType = signInToken.DbType,
                Period = signInToken.Period,
                Module = signInToken.Module,
                Ip = signInToken.Ip,
                Location = signInToken.Location
            };

            var emp = new EmployeeHandler(credential);
            string companyCode = emp.GetField(empNo, "COMPANY_CODE");
            var mgr = new GlManager(credential);
            var glAccountCode = mgr.Get(companyCode, claimCode, subClaim);

            return clientId + "@" + glAccountCode;
        }
    }
}
