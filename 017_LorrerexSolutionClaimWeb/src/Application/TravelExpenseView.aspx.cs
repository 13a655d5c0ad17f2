/*
 * Lists travel expense claims in the gvExpense grid and sends the user from it to the input page,
 * the receipt page or a detail popup. Every outgoing link carries its data in encrypted form
 * through EncryptUtil.AesEncrypt: key=value pairs for the pages and semicolon-joined values for
 * the popup. The receiving page, or GetPopupClaimCardDetail, must decrypt it and read the same
 * keys or positions. Row data binding prepares each row's print argument and popup payload. Button
 * handlers read the checked rows and check the role and ClaimToken switches, then redirect or act
 * through ClaimProvider and rebind with BindData. Admin and entry users pick an employee first in
 * a client dialog, while other users always act as themselves (SignInToken.UserId).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Validate;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class TravelExpenseView : BasePage
    {
        #region Events

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvExpense_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                // The CommandArgument was built unencrypted in gvExpense_RowDataBound; it is
                // encrypted here and opened in a separate window by a startup script, so the
                // window opens when the page renders after the postback.
                string script = "<script type='text/javascript'>window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", script);
            }
        }

        protected void gvExpense_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Insert the 'Checkbox' checker events.
            if (e.Row.RowType == DataControlRowType.Header)
            {

                var chkAll = (CheckBox)e.Row.FindControl("chkAll");

                if (chkAll != null)
                {
                    // The header checkbox toggles the row checkboxes on the client; the grid's
                    // ClientID is passed because the rendered id differs from the server id.
                    chkAll.Attributes.Add("onclick", "CheckAll('" + gvExpense.ClientID + "', this)");
                }
            }

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var rowView = (DataRowView)e.Row.DataItem;
                var lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                // Each label is set only when its column is non-empty after trimming, so an empty
                // value leaves the label's markup default in place.
                if (lblCreationDate != null && !string.IsNullOrEmpty(rowView["APPLY_DATE"].ToTrim()))
                {
                    lblCreationDate.Text = rowView["APPLY_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(rowView["EMPCODE"].ToTrim()))
                {
                    lblEmpNo.Text = rowView["EMPCODE"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(rowView["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = rowView["EMP_NAME"].ToTrim();
                }

                var lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(rowView["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = rowView["TRANS_NO"].ToTrim();
                }

                var lblRequestId = (Label)e.Row.FindControl("lblRequestId");
                if (lblRequestId != null && !string.IsNullOrEmpty(rowView["TRAVEL_REQ_TRANS_NO"].ToTrim()))
                {
                    lblRequestId.Text = rowView["TRAVEL_REQ_TRANS_NO"].ToTrim();
                }

                var lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(rowView["TOTAL"].ToTrim()))
                {
                    // Amounts show group separators and two decimals, e.g. 1234.5 becomes
                    // 1,234.50.
                    lblTotalAmount.Text = rowView["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                var lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(rowView["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = rowView["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                var hplDetail = (HyperLink)e.Row.FindControl("hplDetail");

                if (hplDetail != null)
                {
                    // The order of these six values is a contract with GetPopupClaimCardDetail,
                    // which splits on ';' and reads them by position 0 to 5. Adding, removing or
                    // reordering an item here needs the same change there. A value that contains
                    // ';' would shift every later position.
                    var listQue = new List<string>()
                                      {
                                          rowView["TRANS_NO"].ToTrim(),
                                          rowView["TRAVEL_REQ_TRANS_NO"].ToTrim(),
                                          rowView["EMPCODE"].ToTrim(),                                          
                                          rowView["CLAIM_APPROVED"].ToTrim(),
                                          rowView["STATUS"].ToTrim(),
                                          Credential.Role
                                      };

                    var allQueryString = EncryptUtil.AesEncrypt(string.Join(";", listQue));

                    // The list is encrypted into one token and handed to the client popup
                    // function, which passes it to the web method that InitControls sets as the
                    // popup method.
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + allQueryString + "\");");
                }
                var btnPrint = (ImageButton)e.Row.FindControl("btnPrint");

                if (btnPrint != null)
                {
                    // This query string is stored in CommandArgument and only encrypted in
                    // gvExpense_RowCommand when the print button is clicked; istravelexpense and
                    // noprompt are fixed flags for the receipt page.
                    var queryString = new System.Text.StringBuilder();
                    queryString.Append("role=" + Credential.Role);
                    queryString.Append("&transno=" + rowView["TRANS_NO"].ToTrim());
                    queryString.Append("&requestid=" + rowView["TRAVEL_REQ_TRANS_NO"].ToTrim());
                    queryString.Append("&claimcode=" + rowView["MEDICAL_CODE"].ToTrim());
                    queryString.Append("&claimdesc=" + rowView["CLAIM_TYPE"].ToTrim());
                    queryString.Append("&status=" + rowView["STATUS"].ToTrim());
                    queryString.Append("&approved=" + rowView["CLAIM_APPROVED"].ToTrim());
                    queryString.Append("&istravelexpense=true");
                    queryString.Append("&noprompt=1");

                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = queryString.ToString();
                }
            }
        }

        protected void gvExpense_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvExpense_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvExpense_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
        }

        protected void gvExpense_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            WebUtil.ClearSession("SessionToAdd");

            // For admin and entry users the client onclick set in InitControls opens the employee
            // dialog and returns false, so this branch does nothing for them; their flow continues
            // in btnProceed_Click.
            if (IsAdmin || IsEntry)
            {
                // Employee number textbox & readonly is setted through javascript function PromptEmployeeSelection()
                // ddlEmp has blank item.

                //Note: the selected employee will retrieve by function btnProceed_Click()
            }
            else
            {
                string empNo = SignInToken.UserId;
                var travelCode = GetTravelCode();
                // A non-empty result from IsCompleteSetup is shown as a message and stops the
                // flow; an empty or null result lets Redirect start a new claim for the signed-in
                // user.
                string id = new Verification(Credential).IsCompleteSetup(Credential.Role, travelCode, empNo, false);

                if (!string.IsNullOrEmpty(id))
                {
                    MsgBox.Prompt(Page, id);
                }
                else Redirect();
            }
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            WebUtil.ClearSession("SessionToAdd");

            var transManager = new TransManager(Credential, ClaimToken);

            // Column 3 of the checked rows is passed on as transno below. Exactly one row must be
            // checked, and zero or several checked rows each get their own prompt.
            var empSelected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);

            if (empSelected.Count < 1) MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Expense"));
            else if (empSelected.Count > 1) MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "one record only"));
            else
            {
                //Travel Request must have been approved then only can Travel Expense be edited.
                var requestSelected = WebUtil.GetSelectedValue(gvExpense, "chkRow", 4);
                // Column 4 of the same row holds the travel request id. If any returned row's
                // CLAIM_APPROVED is not true, editing stops; a null or empty table lets the edit
                // go on.
                var travelRequestIdStatusDataTable = transManager.GetTravelRequestIdStatus(requestSelected[0]);
                if (travelRequestIdStatusDataTable != null && travelRequestIdStatusDataTable.Rows.Count > 0)
                    if (travelRequestIdStatusDataTable.Rows.Cast<DataRow>().Any(row => row["CLAIM_APPROVED"] == null || !row["CLAIM_APPROVED"].ToBoolean()))
                    {
                        MsgBox.Prompt(Page, "Travel Expense cannot be edited. The travel request has not been approved yet.");
                        return;
                    }

                // The checked row's DataKeys supply the remaining values: Values[0] is the
                // approval flag passed as approved, and Values[1] is the status passed as status.
                int selectedRow = WebUtil.GetSelectedRow(gvExpense, "chkRow");
                var dataKey = gvExpense.DataKeys[selectedRow];

                if (dataKey != null)
                {
                    var status = dataKey.Values[0].ToTrim();

                    // Non-admins cannot resubmit a rejected claim (flag FALSE) while
                    // ClaimToken.DisableResubmitRejectedRecord is on.
                    if (status != null && status.EqualsIngoreCase("FALSE") && ClaimToken.DisableResubmitRejectedRecord && !IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    // Admin and hr users can edit an approved claim (flag TRUE) only while
                    // ClaimToken.EnableEditDeleteClaim is on; other users are handled by the
                    // branches below.
                    if (status != null && status.EqualsIngoreCase("TRUE") && !ClaimToken.EnableEditDeleteClaim && IsAdmin)
                    {
                        MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
                        return;
                    }

                    string idStatus = dataKey.Values[1].ToTrimUp();
                    string claimCode = dataKey.Values[2].ToTrimUp();
                    string empNo = dataKey.Values[3].ToTrimUp();
                    string empName = dataKey.Values[4].ToTrimUp();
                    string claimDesc = dataKey.Values[5].ToTrimUp();
                    string requestId = dataKey.Values[6].ToTrimUp(); //travel request

                    var queryString = new System.Text.StringBuilder();

                    queryString.Append("role=" + Credential.Role);
                    queryString.Append("&empno=" + empNo);
                    queryString.Append("&empname=" + empName);
                    queryString.Append("&transno=" + empSelected[0].ToTrim());
                    queryString.Append("&requestid=" + requestId);
                    queryString.Append("&claimcode=" + claimCode);
                    queryString.Append("&claimdesc=" + claimDesc);
                    queryString.Append("&status=" + idStatus);
                    queryString.Append("&approved=" + status);
                    // disablecopy is added only when TransManager.IsCopied reports this trans
                    // number as copied for the request.
                    if (transManager.IsCopied(empSelected[0], requestId)) queryString.Append("&disablecopy=true");


                    // A flag that converts to false leads to resubmission, while an empty or true
                    // flag falls to the edit rules. For example, "FALSE" gives action=Resubmit,
                    // and "TRUE" with an empty idStatus gives action=Edit.
                    if (!string.IsNullOrEmpty(status) && !status.ToBoolean())
                    {
                        queryString.Append("&action=Resubmit");
                        Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(queryString.ToString()));
                    }
                    else
                    {
                        // Any user can edit while idStatus is empty, and admin and hr users can
                        // always edit here. Other users need EnableEmployeeEditClaim and a true
                        // result from MedicalHandler.GetClaimEditStatus.
                        if (string.IsNullOrEmpty(idStatus) || IsAdmin) //editable when submited or rejected
                        {
                            queryString.Append("&action=Edit");
                            Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(queryString.ToString()));
                        }
                        else if (ClaimToken.EnableEmployeeEditClaim)
                        {
                            var handler = new MedicalHandler(Credential);

                            if (handler.GetClaimEditStatus(empSelected[0].Trim(), false))
                            {
                                queryString.Append("&action=Edit");
                                Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(queryString.ToString()));
                            }
                        }
                    }
                }

                // Response.Redirect with its default arguments ends the response, so this prompt
                // is reached only when nothing above redirected, including when the data key is
                // null.
                MsgBox.Prompt(Page, "This claim has been processed and not allowed to edit.");
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // The Actor carries the role and the "Delete" action into ClaimProvider.
            var actor = new Actor(Credential.Role, "Delete", null, null);

            var claimProvider = new ClaimProvider(Credential, ClaimToken) { Actor = actor };

            var transNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);

            if (transNos.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Expense"));
            }
            else if (transNos.Any(transNo => !claimProvider.RemoveClaim(transNo)))
            {
                // Any stops at the first trans number that RemoveClaim fails on. Claims before it
                // stay removed, later ones are not tried, the grid is not rebound, and the
                // provider's error message is shown.
                MsgBox.Prompt(Page, claimProvider.ClaimCardProcessor.ErrorMessage);
            }
            else
            {
                // Rebinding before the prompt removes the deleted rows from the grid.
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnWithdraw_OnClick(object sender, EventArgs e)
        {

        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {

        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            // Rejection takes two postbacks: this one checks that rows are checked and opens the
            // reason dialog, and btnConfirm_Click rejects using the reason the client put in
            // hidRejectReason.
            var transNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);

            if (transNos.Count < 1)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Travel Expense"));
            }
            else
            {
                // The dialog textbox is cleared so that a reason typed for an earlier rejection
                // does not show again.
                txtRejectReason.Text = "";
                ClientScript.RegisterStartupScript(typeof(TravelRequesView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // An empty reason rejects nothing and reopens the dialog with a required-input prompt.
            if (!string.IsNullOrEmpty(hidRejectReason.Value))
            {
                var actor = new Actor(Credential.Role, "Reject", null, null);

                var claimProvider = new ClaimProvider(Credential, ClaimToken) { Actor = actor };

                var transManager = new TransManager(Credential, ClaimToken);

                var transNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", 3);

                // empNos must line up with transNos by index, one entry per checked row, because
                // the loop reads both lists with the same index.
                var empNos = WebUtil.GetSelectedValue(gvExpense, "chkRow", "lblEmpNo", 5);

                for (int index = 0; index < transNos.Count; index++)
                {
                    var query = new TransQueryItem()
                    {
                        IsEnableStandIn = ClaimToken.EnableStandIn,
                        TransNo = transNos[index].Trim(),
                        EmpNo = empNos[index],
                        SupNo = SignInToken.UserId
                    };

                    var claimRecordIds = transManager.GetClaimRecordId(query);

                    // On the first failure the handler returns at once. Trans numbers already
                    // rejected stay rejected, the rest are skipped, and hidRejectReason keeps its
                    // value.
                    if (!claimProvider.RejectClaim(transNos[index].Trim(), claimRecordIds.ToArray(), SignInToken.UserId, hidRejectReason.Value))
                    {
                        MsgBox.Prompt(Page, claimProvider.ClaimCardProcessor.ErrorMessage);
                        return;
                    }
                }

                // The reason is cleared only after every selected claim has been rejected, so a
                // later confirm needs a new reason.
                hidRejectReason.Value = "";

                BindData();
                MsgBox.Prompt(Page, "Record has been rejected.");
            }
            else
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "RejectReason"));
                ClientScript.RegisterStartupScript(typeof(TravelRequesView), "PromptRejectReason", "<script>PromptRejectReason();</script>");
            }
        }

        protected void btnProceed_Click(object sender, EventArgs e)
        {
            // For admin and entry users, hidEmpNo holds the employee picked in the client dialog;
            // everyone else proceeds as themselves. The name comes from the cached EmployeeTable.
            string empNo = (IsAdmin || IsEntry) ? hidEmpNo.Value : SignInToken.UserId;
            string empName = DataUtil.GetEmpName(EmployeeTable, empNo);

            var travelCode = GetTravelCode();
            // This is the same setup check as in btnAdd_Click, but for the chosen employee; a
            // non-empty message stops the flow before any trans number is created.
            string id = new Verification(Credential).IsCompleteSetup(Credential.Role, travelCode, empNo, false);

            if (!string.IsNullOrEmpty(id))
            {
                MsgBox.Prompt(Page, id);
            }
            else Redirect(empNo, empName);
        }

        #endregion

        #region Event Handling For Period Or Status

        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the period year or the status filter rebinds the grid.
            BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The employee list is fetched on first access and cached in ViewState under "VsEmployee",
        /// so later postbacks read it back from the page instead of querying again. It feeds the
        /// employee dropdown and the name lookup in btnProceed_Click.
        /// </summary>
        private DataTable EmployeeTable
        {
            get
            {
                if (ViewState["VsEmployee"] == null)
                {
                    // The role query code for "claim" and SignInToken.ActiveDate are passed to the
                    // lookup, which limits the list to employees in the claim application.
                    var travelCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

                    var provider = new DropDownListManager(Credential, ClaimToken);

                    //Filter only employee exists in Claim application.
                    var table = provider.GetEmployee(
                                                     travelCode,
                                                     SignInToken.ActiveDate,
                                                     null, null, null, null, null, null,
                                                     "TERMINATION_DATE", false, null);

                    ViewState.Add("VsEmployee", table);

                    return table;
                }

                return (DataTable)ViewState["VsEmployee"];
            }
        }

        private bool IsAdmin
        {
            // Both "admin" and "hr" count as admin. The comparison is case-sensitive, so "Admin"
            // does not match.
            get { return Credential.Role.Equals("admin") || Credential.Role.Equals("hr"); }
        }

        private bool IsEntry
        {
            get { return Credential.Role.Equals("entry"); }
        }

        #endregion

        #region Method

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // With no role the whole page is hidden and none of the controls below are set up.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "View Travel Expense";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                // The delete button asks for confirmation on the client, and cancelling stops the
                // postback.
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

                //Reject a claim that is approved
                btnReject.Visible = IsAdmin && ClaimToken.EnableRejectApprovedClaim;
                // The popup panel calls GetPopupClaimCardDetail through the PageMethods proxy with
                // the token built in gvExpense_RowDataBound.
                popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

                if (IsAdmin || IsEntry)
                    btnAdd.Attributes.Add("onclick", "PromptEmployeeSelection(); return false;");
            }
        }

        private void FillDdlPeriodYear()
        {

            // Years are added oldest first and the current year is selected. For example, with
            // PeriodYearCount 3 and current year Y, the list is Y-2, Y-1, Y.
            int currentYear = SignInToken.Year.ToInt();

            for (int yearCount = ClaimToken.PeriodYearCount - 1; yearCount >= 0; yearCount--)
            {

                ddlPeriodYear.Items.Add((currentYear - yearCount).ToString());
            }
            ddlPeriodYear.SelectedValue = currentYear.ToString();
        }

        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Claim.Core.Resource.GetClaimStatus, false);
            // The blank-valued "- ALL -" entry goes above the statuses from
            // Claim.Core.Resource.GetClaimStatus.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void FillDdlEmployee()
        {
            BindDdl(ddlEmp, EmployeeTable, true, "EMP_NO", "EMP_NAME");
        }

        private void Redirect(string empNo = null, string empName = null)
        {
            // Null or empty arguments fall back to the signed-in user, which is how btnAdd_Click
            // starts a claim for non-admin users.
            empNo = string.IsNullOrEmpty(empNo) ? SignInToken.UserId : empNo;
            empName = string.IsNullOrEmpty(empName) ? SignInToken.EmpName : empName;

            var code = new CodeManager(Credential);
            var claim = new ClaimManager(Credential, ClaimToken);

            DataTable codeSetting = code.GetTravelExpenseSetting();

            if (codeSetting != null && codeSetting.Rows.Count > 0)
            {
                // Only the setting row whose CODE equals ClaimToken.TravelExpenseCode is used. If
                // no row matches, or the setting table is empty or null, the same not-found
                // message stops the flow.
                var dataView = new DataView(codeSetting) { RowFilter = "CODE='" + ClaimToken.TravelExpenseCode + "'" };
                if (dataView.Count < 1)
                {
                    MsgBox.Prompt(Page, "Travel Expense setting is not found. Please contact Administrator for further assistance.");
                    return;
                }

                var claimCode = dataView[0]["CODE"].ToTrim();
                var claimDesc = dataView[0]["DESC"].ToTrim();

                // A new trans number is created before the redirect, and new=true with
                // action=Submit marks the request to the input page as a new claim.
                var transNo = claim.CreateTransNo();

                var queryString = new System.Text.StringBuilder();

                queryString.Append("role=" + Credential.Role);
                queryString.Append("&empno=" + empNo);
                queryString.Append("&empname=" + empName);
                queryString.Append("&transno=" + transNo);
                queryString.Append("&claimcode=" + claimCode);
                queryString.Append("&claimdesc=" + claimDesc);
                queryString.Append("&action=Submit");
                queryString.Append("&new=true");

                Response.Redirect("TravelExpenseInput.aspx?" + EncryptUtil.AesEncrypt(queryString.ToString()));
            }
            else
            {
                MsgBox.Prompt(Page, "Travel Expense setting is not found. Please contact Administrator for further assistance.");
            }
        }

        #endregion

        #region Web Method

        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // The payload is the encrypted list from gvExpense_RowDataBound, and the positions 0
            // to 5 read below must match that list's order.
            var paras = EncryptUtil.AesDecrypt(qs).Split(';');

            var transNo = paras[0];
            var requestId = paras[1];
            var empNo = paras[2];
            var approved = paras[3];
            var status = paras[4];
            var role = paras[5];

            //retrieve the sign in token from session ...
            var signInToken = (SignInToken)HttpContext.Current.Session["SignInToken"];
            // Being static, the method has no page instance, so the credential is rebuilt from the
            // session tokens. EnableSession = true is what makes HttpContext.Current.Session
            // available here.
            var claimToken = (Claim.Core.Tokens.ClaimToken)HttpContext.Current.Session["ClaimToken"];

            var token = new CredentialToken()
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                Module = signInToken.Module,
                Ip = signInToken.Ip,
                Location = signInToken.Location
            };
            ((Lorrerex.Shared.Tokens.CredentialToken)token).DbType = signInToken.DbType;

            // Three lookups run with different flag sets: the travel request card, the request
            // detail, and the expense itself for transNo. Their string results are joined in that
            // order.
            var claimManager = new PopupManager(token, claimToken) { IsTravelRequest = true, IsTravelRequestDetail = false };

            var claimOriginalTable = claimManager.GetPopupClaimCardDetail(empNo, requestId, status, "TRUE", role, signInToken.Domain, signInToken.Domain2, false, true, false);

            var travelRequestDetailManager = new TravelExpenseProvider(token, claimToken) { IsTravelRequest = false, IsTravelRequestDetail = true };

            var travelRequestDetailTable = travelRequestDetailManager.GetPopupClaimCardDetail(empNo, requestId, requestId, status, approved, role, signInToken.Domain, signInToken.Domain2, false, false, false, null);

            var travelExpenseManager = new TravelExpenseProvider(token, claimToken) { IsTravelExpense = true, IsTravelRequestDetail = false };

            var travelExpenseTable = travelExpenseManager.GetPopupClaimCardDetail(empNo, transNo, requestId, status, approved, role, signInToken.Domain, signInToken.Domain2, false, true, false, null);

            return claimOriginalTable + travelRequestDetailTable + travelExpenseTable;
        }

        #endregion
    }
}
