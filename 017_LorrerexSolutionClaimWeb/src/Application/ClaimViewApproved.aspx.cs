/*
 * Lists approved medical claims in a filterable grid, with a receipt print action and a detail
 * popup for each row. The filter drop-downs are filled from the sign-in and claim tokens, and any
 * change to them reruns BindData. As each grid row binds, it formats the row's fields and resolves
 * submitter and last-actor names through the Employees collection. It also builds the approver
 * list from the TransApproval table and prepares encrypted arguments for printing and for the
 * popup. The popup's static web method decrypts that argument and rebuilds a credential from
 * session tokens, because no page instance exists during a page-method call.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Controls;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using Resource = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class ClaimViewApproved : Core.BasePage
    {
        #region Property

        /// <summary>
        /// Read by every row bind when approvers are built, so it must be filled before the grid
        /// binds.
        /// </summary>
        private DataTable TransApproval { get; set; }
        /// <summary>
        /// Enumerated directly by SearchEmp, so it must be assigned before any row binds.
        /// </summary>
        private IEnumerable<EmpEntity> Employees { get; set; }
        #endregion
        #region Event
        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            #region RowCommand
            if (e.CommandName == "PRINT")
            {
                // The whole query string built in RowDataBound is AES-encrypted and becomes the
                // receipt page's query string, so Receipt.aspx sees only the cipher text.
                string qryStr = "<script type='text/javascript'>window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                // Registered as a startup script so the receipt window opens once the postback
                // response loads.
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "print", qryStr);
            }
            #endregion
        }


        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {


            #region RowDataBound1

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                Label lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                // Each label below is filled only when the template has the control and the field
                // is non-empty; otherwise the markup text stays.
                if (lblCreationDate != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    // After every "B" is removed, the first six characters are parsed as yyMMdd
                    // and shown as dd/MM/yyyy; a number starting with yyMMdd digits after that
                    // removal is required, or ParseExact throws.
                    lblCreationDate.Text = DateTime.ParseExact(drv["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
                }

                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMP_NO"].ToTrim();
                }
                Label lblEmpName = (Label)e.Row.FindControl("lblEmpName");
                if (lblEmpName != null && !string.IsNullOrEmpty(drv["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = drv["EMP_NAME"].ToTrim();
                }
                Label lblTransNo = (Label)e.Row.FindControl("lblTransNo");
                if (lblTransNo != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    lblTransNo.Text = drv["TRANS_NO"].ToTrim();
                }

                Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(drv["CLAIM_TYPE"].ToTrim()))
                {
                    lblClaimCode.Text = drv["CLAIM_TYPE"].ToTrim();
                }

                Label lblTotalAmount = (Label)e.Row.FindControl("lblTotalAmount");
                if (lblTotalAmount != null && !string.IsNullOrEmpty(drv["TOTAL"].ToTrim()))
                {
                    // Amounts get thousands separators and two decimals, for example 1234.5
                    // becomes "1,234.50".
                    lblTotalAmount.Text = drv["TOTAL"].ToDouble().ToString("#,##0.00");
                }

                Label lblClaimableAmount = (Label)e.Row.FindControl("lblClaimableAmount");
                if (lblClaimableAmount != null && !string.IsNullOrEmpty(drv["ER_AMOUNT"].ToTrim()))
                {
                    lblClaimableAmount.Text = drv["ER_AMOUNT"].ToDouble().ToString("#,##0.00");
                }

                Label lblSubmittedBy = (Label)e.Row.FindControl("lblSubmittedBy");
                if (lblSubmittedBy != null && !string.IsNullOrEmpty(drv["SUBMITTED_BY"].ToTrim()))
                {
                    string sSub = drv["SUBMITTED_BY"].ToTrim();
                    // SearchEmp runs twice here, once for the name and once for the alias; an
                    // unknown number yields an entity carrying only that number.
                    lblSubmittedBy.Text = this.PreviewEmpName(sSub, SearchEmp(sSub).EmpName, SearchEmp(sSub).EmpAlias);
                }

                Label lblSubmissionDate = (Label)e.Row.FindControl("lblSubmissionDate");
                if (lblSubmissionDate != null && !string.IsNullOrEmpty(drv["SUBMITTED_DATE"].ToTrim()))
                {
                    lblSubmissionDate.Text = FormatUtil.GetDateTimeFormat(drv["SUBMITTED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                Label lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(drv["LAST_ACTION_BY"].ToTrim()))
                {
                    string sApp = drv["LAST_ACTION_BY"].ToTrim();
                    lblLastActionBy.Text = this.PreviewEmpName(sApp, SearchEmp(sApp).EmpName, SearchEmp(sApp).EmpAlias);
                }

                Label lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(drv["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = FormatUtil.GetDateTimeFormat(drv["APPROVED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                BaseApprovalStatus asApprover = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                if (asApprover != null)
                {
                    int firstId = drv["FIRST_ID"].ToInt();
                    // The approver chain is built from the viewer's role, claim type, employee and
                    // FIRST_ID, using the TransApproval table held by the page.
                    List<Approver> approvers = new TransManager(this.Credential).GetApprovers(this.Credential.Role, drv["CLAIM_TYPE"].ToTrim(), drv["EMP_NO"].ToTrim(), firstId, false, TransApproval);
                    asApprover.Approvers = approvers;
                    asApprover.IsUsedEmpAlias = (ClaimToken.ShowAlias == "1");
                    // Approvers and the alias flag must be set before ReBindData, since it renders
                    // from them.
                    asApprover.ReBindData();
                }

                HyperLink hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The field order here must match the split order in GetPopupClaimCardDetail:
                    // transaction, employee, approved flag, status, then role.
                    List<string> qs = new List<string>() { drv["TRANS_NO"].ToTrim(), drv["EMP_NO"].ToTrim(), drv["CLAIM_APPROVED"].ToTrim(), drv["STATUS"].ToTrim(), Credential.Role };
                    string qryStr = EncryptUtil.AesEncrypt(string.Join(";", qs));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + qryStr + "\");");
                }

                ImageButton btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    StringBuilder qs = new StringBuilder();
                    qs.Append("role=" + this.Credential.Role);
                    qs.Append("&transno=" + drv["TRANS_NO"].ToTrim());
                    qs.Append("&claimcode=" + drv["MEDICAL_CODE"].ToTrim());
                    qs.Append("&claimdesc=" + drv["CLAIM_TYPE"].ToTrim());
                    qs.Append("&status=" + drv["STATUS"].ToTrim());
                    qs.Append("&approved=" + drv["CLAIM_APPROVED"].ToTrim());
                    qs.Append("&noprompt=1");
                    btnPrint.CommandName = "PRINT";
                    // Only the plain query string is stored here; gvClaim_RowCommand encrypts it
                    // when PRINT fires.
                    btnPrint.CommandArgument = qs.ToString();
                }
            }

            #endregion
        }

        protected void gvClaim_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }
        protected void gvClaim_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {

        }
        protected void gvClaim_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }
        protected void gvClaim_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void ddlClaimCode_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every filter change rebinds the grid at once rather than waiting for the query
            // button.
            BindData();
        }
        protected void ddlPeriodYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion
        #region Method
        private void SyncSubmittedDate()
        {
            //sync submitted date
            MedicalHandler handler = new MedicalHandler(Credential);
            handler.SyncSubmittedDate();
        }
        private void FillDdlClaimCode()
        {
            DropDownListManager mgrDdl = new DropDownListManager(Credential, ClaimToken);
            // Only categories under "MED" are offered, with CODE as the value and DESC as the
            // text.
            DataTable dt = mgrDdl.GetCategory("MED", null, null, true);
            BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
        }
        private void FillDdlPeriodYear()
        {
            int year = SignInToken.Year.ToInt();
            // Lists PeriodYearCount years ending at the sign-in year in ascending order; for
            // example, a count of 3 gives Y-2, Y-1, Y and selects Y.
            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                this.ddlPeriodYear.Items.Add((year - i).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            this.ddlPeriodYear.SelectedValue = year.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        private void FillDdlStatus()
        {
            BindDdl(ddlStatus, Resource.GetClaimApproveStatus, false);
            // Added after binding so it sits first, with an empty value standing for all statuses.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private EmpEntity SearchEmp(string empNo)
        {
            // Matching trims and upper-cases both sides, so " e01" and "E01" match.
            Func<EmpEntity, bool> result = x => x.EmpNo.ToTrim().ToUpper().Equals(empNo.ToTrim().ToUpper());
            IEnumerable<EmpEntity> matches = Employees.Where(result);
            if (matches != null && matches.Any())
            {
                // When several employees share a number, the first one in Employees wins.
                return matches.FirstOrDefault();
            }
            else
                return new EmpEntity { EmpNo = empNo };
        }
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                // With no role, the whole page is hidden instead of redirecting.
                this.Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "View Approved Claim";
                Credential.LogDateTime = SignInToken.LogDateTime.ToDateTime();
                // This name must match the static web method below, which the popup panel calls
                // from the client.
                this.popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            }
        }
        #endregion
        #region WebMethod
        /// <summary>
        /// EnableSession is required here because the method reads both tokens from Session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            // Expects the five ';'-joined fields built in gvClaim_RowDataBound; the fifth holds
            // the viewer's role, passed on as "page".
            string[] arr = EncryptUtil.AesDecrypt(qs).Split(';');
            string transNo = arr[0];
            string empNo = arr[1];
            string approved = arr[2];
            string status = arr[3];
            string page = arr[4];

            // If the session has no SignInToken, the property reads below throw a
            // NullReferenceException.
            SignInToken siToken = ((SignInToken)HttpContext.Current.Session["SignInToken"]);
            ClaimToken cmToken = ((ClaimToken)HttpContext.Current.Session["ClaimToken"]);

            // Rebuilt by hand from the sign-in token, since a static method cannot reach the
            // page's Credential.
            CredentialToken credential = new CredentialToken()
            {
                Company = siToken.Company,
                LoginId = siToken.LoginId,
                EmpNo = siToken.EmpNo,
                EmpName = siToken.EmpName,
                Role = siToken.Role,
                Period = siToken.Period,
                Module = siToken.Module,
                DbType = siToken.DbType,
                Ip = siToken.Ip,
                Location = siToken.Location
            };

            ClaimToken token = (ClaimToken)HttpContext.Current.Session["ClaimToken"];
            PopupManager mgrPopup = new PopupManager(credential, token)
            {
                IsTravelRequest = false,
                IsTravelRequestDetail = false
            };
            // Both domain values come from the sign-in token; the trailing flags are fixed for
            // this approved-claims view.
            string str = mgrPopup.GetPopupClaimCardDetail(empNo, transNo, status, approved, page, siToken.Domain, siToken.Domain2, false, true, false);

            return str;
        }
        #endregion
    }
}
