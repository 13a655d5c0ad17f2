/*
 * Code-behind for a page that lists approved travel expense claims in a grid, filtered by period
 * year and status. As each row binds, its labels are formatted, six identifiers are packed into an
 * AES-encrypted semicolon string for the detail popup, and a print query string is stored as the
 * print button's command argument. Clicking print encrypts that argument and opens a receipt
 * window. The popup calls the static GetPopupClaimCardDetail, which decrypts the same six fields
 * in the same order, rebuilds a credential from session tokens and returns three concatenated card
 * fragments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc;
using System.Web.UI;
using System.Data;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Application
{

    public partial class TravelExpenseViewApproved : BasePage
    {
        #region Events

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvExpense_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only the "PRINT" command is acted on; any other command name falls through and
            // nothing happens.
            if (e.CommandName == "PRINT")
            {
                // The whole command argument built in RowDataBound is encrypted as one value, so
                // Receipt.aspx gets a single opaque query string instead of name=value pairs.
                var script = "<script type='text/javascript'>" +
                    "window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');" +
                    "</script>";

                // The fixed key "print" means a second registration under that key in the same
                // request is ignored by ClientScriptManager.
                Page.ClientScript.RegisterStartupScript(typeof(string), "print", script, false);
            }

        }

        protected void gvExpense_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; the cast below assumes the grid is bound
            // to a DataTable or DataView, so each DataItem is a DataRowView.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = (DataRowView)e.Row.DataItem;

                var lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                // Each label is set only when the control exists and its column is non-blank after
                // trimming; otherwise the label keeps its markup text.
                if (lblCreationDate != null && !string.IsNullOrEmpty(row["CREATE_DATE"].ToTrim()))
                {
                    // In a custom format the "/" is replaced by the current culture's date
                    // separator, so the separator can differ between cultures.
                    lblCreationDate.Text = row["CREATE_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                var lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(row["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = row["EMP_NO"].ToTrim();
                }

                var lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(row["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = row["EMP_NAME"].ToTrim();
                }

                var lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(row["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = row["TRANS_NO"].ToTrim();
                }

                var lblRequestId = (Label)e.Row.FindControl("lblRequestId");
                if (lblRequestId != null && !string.IsNullOrEmpty(row["TRAVEL_REQ_TRANS_NO"].ToTrim()))
                {
                    lblRequestId.Text = row["TRAVEL_REQ_TRANS_NO"].ToTrim();
                }

                var lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(row["TOTAL"].ToTrim()))
                {
                    // "#,##0.00" always shows two decimals with grouping, so 1234.5 becomes
                    // "1,234.50" and 0.456 becomes "0.46" under a culture that uses comma grouping
                    // and a point decimal.
                    lblTotalAmount.Text = row["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                var lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(row["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = row["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                var hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The order here must match the indexes 0 to 5 that GetPopupClaimCardDetail
                    // reads, and a value containing ";" would shift every later field.
                    var oQueryString = new List<string> {
                        row["TRANS_NO"].ToTrim(),
                        row["TRAVEL_REQ_TRANS_NO"].ToTrim(),
                        row["EMP_NO"].ToTrim(),
                        row["CLAIM_APPROVED"].ToTrim(),
                        row["STATUS"].ToTrim(),
                        Credential.Role
                    };
                    var aesString = EncryptUtil.AesEncrypt(string.Join(";", oQueryString));

                    // The encrypted string is embedded in a double-quoted argument to the
                    // client-side popup function.
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + @aesString + "\");");
                }

                var btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    // Builds a query string that RowCommand later encrypts as a whole;
                    // istravelexpense and noprompt are fixed flags added for every row.
                    var str = new StringBuilder();                    
                    str.Append("role=" + Credential.Role);
                    str.Append("&transno=" + row["TRANS_NO"].ToTrim());
                    str.Append("&requestid=" + row["TRAVEL_REQ_TRANS_NO"].ToTrim());
                    str.Append("&claimcode=" + row["MEDICAL_CODE"].ToTrim());
                    str.Append("&claimdesc=" + row["CLAIM_TYPE"].ToTrim());
                    str.Append("&status=" + row["STATUS"].ToTrim());
                    str.Append("&approved=" + row["CLAIM_APPROVED"].ToTrim());
                    str.Append("&istravelexpense=true");
                    str.Append("&noprompt=1");

                    // This name must match the "PRINT" check in gvExpense_RowCommand for the
                    // argument to be used.
                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = str.ToString();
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

        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both dropdowns rebind the grid on change, so the year and status filters are applied
            // together.
            BindData();
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        private void FillDdlPeriodYear()
        {
            // With PeriodYearCount of 3 and system year Y, the loop adds Y-2, Y-1 and Y in
            // ascending order.
            var systemYear = SignInToken.Year.ToInt();
            for (var i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((systemYear - i).ToString(CultureInfo.InvariantCulture));
            }
            // The system year is always the last item added when PeriodYearCount is at least 1, so
            // this selection matches an existing item.
            ddlPeriodYear.SelectedValue = systemYear.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Resource.GetClaimApproveStatus, false);
            // Inserted after BindDdl so binding cannot remove it, and at index 0 so it is the
            // first choice.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void InitControls()
        {
            // No-cache is set before the role check, so it applies even when the page is hidden.
            Utils.WebUtil.SetNoCache(this);

            // Without a role the whole page is hidden and the remaining setup is skipped.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "View Approved Travel Expense";
            Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();

            // The popup panel calls the static page method below through the PageMethods proxy by
            // this name.
            popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";

        }

        /// <summary>
        /// EnableSession lets this static method read the session tokens, because it has no page
        /// instance or Credential.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // Expects at least six fields after decryption; fewer fields throw
            // IndexOutOfRangeException.
            var querystring = EncryptUtil.AesDecrypt(qs).Split(';');
            string sTransNo           = querystring[0];
            string sTravelRequestNo   = querystring[1];
            string sEmpNo             = querystring[2];
            string sClaimApproved     = querystring[3];
            string sStatus            = querystring[4];
            string sRole              = querystring[5];

            // If the session lacks SignInToken, the property reads below throw
            // NullReferenceException.
            var signInToken = (SignInToken)System.Web.HttpContext.Current.Session["SignInToken"];
            var claimToken =  (ClaimToken)System.Web.HttpContext.Current.Session["ClaimToken"];

            // The credential's Role comes from the session, while sRole comes from the decrypted
            // string; both are passed on separately.
            var credential = new CredentialToken
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                Period = signInToken.Period,
                DbType = signInToken.DbType,
                Ip = signInToken.Ip,
                Location = signInToken.Location,
                Module = signInToken.Module
            };

            // First fragment: the travel request card, flagged as a request and not its detail,
            // looked up by request number with the fixed "TRUE" argument.
            var oTravelRequestManager = new PopupManager(credential, claimToken);
            oTravelRequestManager.IsTravelRequest = true;
            oTravelRequestManager.IsTravelRequestDetail = false;

            var detail1 = oTravelRequestManager.GetPopupClaimCardDetail(
                sEmpNo, 
                sTravelRequestNo, 
                sStatus,
                "TRUE", 
                sRole, 
                signInToken.Domain,
                signInToken.Domain2, 
                false, 
                true, 
                false
            );

            var oTravelExpenseManager = new TravelExpenseProvider(credential, claimToken);
            oTravelExpenseManager.IsTravelRequest = false;
            oTravelExpenseManager.IsTravelRequestDetail = true;

            // Second fragment: request detail, with the request number passed both as the
            // transaction and as the request argument.
            var detail2 = oTravelExpenseManager.GetPopupClaimCardDetail(
                sEmpNo,
                sTravelRequestNo,
                sTravelRequestNo, 
                sStatus, 
                sClaimApproved, 
                sRole, 
                signInToken.Domain,
                signInToken.Domain2, 
                false, 
                false, 
                false,
                null
            );

            var oTravelExpenseManager2 = new TravelExpenseProvider(credential, claimToken);
            oTravelExpenseManager2.IsTravelExpense = true;
            oTravelExpenseManager2.IsTravelRequestDetail = false;
            // Third fragment: the expense card itself, looked up by the expense transaction number
            // and linked to its request number.
            var detail3 = oTravelExpenseManager2.GetPopupClaimCardDetail(
                sEmpNo,
                sTransNo, 
                sTravelRequestNo, 
                sStatus, 
                sClaimApproved, 
                sRole, 
                signInToken.Domain,
                signInToken.Domain2, 
                false, 
                true, 
                false,
                null
            );


            // The fragments are joined without a separator in request, request detail, expense
            // order.
            return detail1 + detail2 + detail3;
        }
        #endregion


    }
}
