/*
 * Lists claims already approved for the signed-in approver and shows their details in a popup.
 * Page_Init points the mapping data filter at claim data, and Page_Load fills the filter and the
 * drop-downs before BindData loads the grid, because BindData reads their selected values. Each
 * grid row gets labels, an approver status strip, an encrypted detail link and a print command.
 * The detail link is later read by the static GetPopupClaimCardDetail. The ViewState key
 * QueryTransNo records whether the grid last came from the transaction-number search
 * (btnQuery_Click) or from the filters (BindData), so that paging repeats the same query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Globalization;
using System.Linq;

using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Controls;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Managers.Approval;


namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public class BaseClaimViewApproved : BasePage
    {
        #region - Controls -

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UserControl dfMapping;
        protected Label lblClaimCode;
        protected BaseUiMultiSelect ddlClaimCode;
        protected Label lblPeriod;
        protected DropDownList ddlPeriodYear;
        protected Label lblStatus;
        protected DropDownList ddlStatus;
        protected CustomTextBox txtTransNo;
        protected Button btnQuery;
        protected CustomTextBox txtFilter;
        protected GridView gvClaim;
        protected BaseCustomPager pager;
        protected BaseStatusLegend legend;
        protected BasePopupPanel popupPanel;

        /// <summary>
        /// Casts the dfMapping user control to BaseDataFilter on every access, so the control
        /// placed on the page must be that type or the cast throws.
        /// </summary>
        private BaseDataFilter DataFilter
        {
            get { return (BaseDataFilter)dfMapping; }
        }

        #endregion

        #region - Protected Method -

        /// <summary>
        /// The filter's module token, flow type and grouping are set here so they are already in
        /// place when Page_Load binds or reads the filter.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            DataFilter.ModuleToken = ClaimToken;
            DataFilter.FlowType = "claim";
            DataFilter.MapFieldGroupingSetting = this.GetGrouping("");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
            // Any role other than "sup" hides the whole page, but the rest of the load still runs.
            if (Credential.Role == "sup")
            {
            }
            else
            {
                this.Page.Visible = false;
            }
            if (!this.IsPostBack)
            {
                // The filter and the three lists are filled before BindData because BindData reads
                // the filter's employee values, ddlStatus, ddlPeriodYear and ddlClaimCode.
                DataFilter.BindData();
                this.FillDdlClaimCode();
                this.FillDdlPeriodYear();
                this.FillDdlStatus();

                this.BindData();          

            }
            else
            {
                if (DataFilter.IsPostBackGrouping())
                {
                    DataFilter.BindEmpLookUp();
                }
                if (DataFilter.IsPostBackStandIn())
                {
                    DataFilter.BindEmpLookUp();
                }
                if (DataFilter.IsPostBackGrouping() || DataFilter.IsPostBackEmpLookUp() || DataFilter.IsPostBackStandIn())
                {
                    this.BindData();
                }

            }

            this.SetRowStatus(gvClaim, true);
        }
        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvClaim_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "PRINT")
            {
                // The command argument is the plain query string built in gvClaim_RowDataBound. It
                // is AES-encrypted before it goes into the Receipt.aspx URL, and the script opens
                // that page in a separate window once the response loads.
                string strQuerystring = "<script type='text/javascript'>window.open('Receipt.aspx?" + EncryptUtil.AesEncrypt(e.CommandArgument.ToString()) + "', 'Receipt', 'height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes');</script>";
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "print", strQuerystring);
            }                     
        }
        protected void gvClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each label below is filled only when the template holds that control and the
                // column is non-empty after trimming. Otherwise the template's own text stays.
                DataRowView drv = (DataRowView)e.Row.DataItem;

                Label lblCreationDate = (Label)e.Row.FindControl("lblCreationDate");
                if (lblCreationDate != null && !string.IsNullOrEmpty(drv["TRANS_NO"].ToTrim()))
                {
                    // The creation date comes from the transaction number itself. Every "B" is
                    // removed, and the first six characters are read as yyMMdd and shown as
                    // dd/MM/yyyy. A number whose first six remaining characters are not a valid
                    // yyMMdd date makes ParseExact throw.
                    lblCreationDate.Text = DateTime.ParseExact(drv["TRANS_NO"].ToTrim().Replace("B", "").Substring(0, 6), "yyMMddHHmmssff".Substring(0, 6), CultureInfo.InvariantCulture).ToString("dd/MM/yyyy");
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
                    // Amounts are shown with thousands separators and two decimals, so 1234.5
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
                    lblSubmittedBy.Text = drv["SUBMITTED_BY"].ToTrim();
                }

                Label lblSubmissionDate = (Label)e.Row.FindControl("lblSubmissionDate");
                if (lblSubmissionDate != null && !string.IsNullOrEmpty(drv["SUBMITTED_DATE"].ToTrim()))
                {
                    lblSubmissionDate.Text = FormatUtil.GetDateTimeFormat(drv["SUBMITTED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                Label lblLastActionBy = (Label)e.Row.FindControl("lblLastActionBy");
                if (lblLastActionBy != null && !string.IsNullOrEmpty(drv["LAST_ACTION_BY"].ToTrim()))
                {
                    lblLastActionBy.Text = drv["LAST_ACTION_BY"].ToTrim();
                }

                Label lblLastActionDate = (Label)e.Row.FindControl("lblLastActionDate");
                if (lblLastActionDate != null && !string.IsNullOrEmpty(drv["APPROVED_DATE"].ToTrim()))
                {
                    lblLastActionDate.Text = FormatUtil.GetDateTimeFormat(drv["APPROVED_DATE"].ToDateTime(), "dd/MM/yyyy");
                }

                BaseApprovalStatus asApproval = (BaseApprovalStatus)e.Row.FindControl("asApprover");
                if (asApproval != null)
                {
                    // This runs once per data row, looking up the transaction id and then the
                    // approver chain for the current role, claim type and employee.
                    int transId = new MedicalHandler(Credential).GetTransId(drv["TRANS_NO"].ToTrim(), false);
                    List<Approver> approvers = new TransManager(Credential).GetApprovers(Credential.Role, drv["CLAIM_TYPE"].ToTrim(), drv["EMP_NO"].ToTrim(), transId, false, null);

                    asApproval.Approvers = approvers;
                    asApproval.ReBindData();
                }

                 HyperLink hplDetail = (HyperLink)e.Row.FindControl("hplDetail");
                if (hplDetail != null)
                {
                    // The order of these five values is the order GetPopupClaimCardDetail reads
                    // them in: transaction no, employee no, approved flag, status, role. Changing
                    // one side without the other breaks the popup.
                    List<string> param = new List<string>()
                                                 {
                                                    drv["TRANS_NO"].ToTrim(),
                                                    drv["EMP_NO"].ToTrim(),
                                                    drv["CLAIM_APPROVED"].ToTrim(),
                                                    drv["STATUS"].ToTrim(),
                                                    Credential.Role
                                                 };

                    // The values are joined with ";" and encrypted, so none of them may contain
                    // ";" or the split in the web method shifts its fields.
                    string qs = EncryptUtil.AesEncrypt(string.Join(";", param));
                    hplDetail.Attributes.Add("onclick", "javascript:popup(this,\"" + qs + "\");");
                }

                ImageButton btnPrint = (ImageButton)e.Row.FindControl("btnPrint");
                if (btnPrint != null)
                {
                    StringBuilder strbQs = new StringBuilder();
                    // This builds the unencrypted query string for the receipt page.
                    // gvClaim_RowCommand encrypts it when the button is clicked.
                    strbQs.Append("role=" + Credential.Role);
                    strbQs.Append("&transno=" + drv["TRANS_NO"].ToTrim());
                    strbQs.Append("&claimcode=" + drv["MEDICAL_CODE"].ToTrim());
                    strbQs.Append("&claimdesc=" + drv["CLAIM_TYPE"].ToTrim());
                    strbQs.Append("&status=" + drv["STATUS"].ToTrim());
                    strbQs.Append("&approved=" + drv["CLAIM_APPROVED"].ToTrim());
                    strbQs.Append("&noprompt=1");
                    btnPrint.CommandName = "PRINT";
                    btnPrint.CommandArgument = strbQs.ToString();
                }
            }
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

        /// <summary>
        /// Searches by transaction number only. Status, year, claim codes, employees and approver
        /// role from the filters are not applied, and Approved is set to empty.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            string mapCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
            TransQueryItem item = new TransQueryItem();
            item.LoginUser = SignInToken.UserId;
            item.IsTravelExpense = false;
            item.IsEnableTravelRequest = ClaimToken.EnableTravelRequest;
            item.TerminationDate = Credential.TerminatedDate;
            item.RoleQuery = new QueryManager(Credential).GetExpression(mapCode, null);
            // When a page change calls this method, the pager is the sender. In that case the
            // stored search text is kept, so paging repeats the original search even if the
            // textbox has since been edited.
            if (sender != pager)
            {
                ViewState["QueryTransNo"] = txtTransNo.Text.Trim();
            }
            item.LikeTransNo = (string)ViewState["QueryTransNo"];

            item.Approved = "";

            DataTable dt = new MedicalHandler(Credential).GetApprovedClaim(item);
            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();

            this.SetRowStatus(gvClaim, true);

        }
        protected void ddlClaimCode_SelectChanged(object sender, SelectionChangedEventArgs e)
        {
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
        /// <summary>
        /// Page numbers from the pager start at 1 and grid indexes start at 0, so page 3 maps to
        /// index 2. Any number below 1 maps to 0.
        /// </summary>
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvClaim.EditIndex = -1;
            gvClaim.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            // The key exists only after a transaction-number search, because BindData removes it.
            // This sends paging back through whichever query produced the current grid.
            if (ViewState["QueryTransNo"] != null)
            {
                this.btnQuery_Click(sender, EventArgs.Empty);
            }
            else
            {
                this.BindData();
            }
        }

        #endregion

        #region - Private Method - 

        private void BindData()
        {
            string mapCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");
         
            // Removing the key marks the grid as filter-driven, so later page changes come back
            // here rather than to btnQuery_Click.
            ViewState.Remove("QueryTransNo");
            // Selected employees are used when present. When the selection is null, the unselected
            // values are passed instead.
            List<string> empNos = DataFilter.FilterItem.EmpSelectedValues ?? DataFilter.FilterItem.EmpUnSelectedValues;
            TransQueryItem item = new TransQueryItem();
            item.LoginUser = SignInToken.UserId;
            item.IsTravelExpense = false;
            item.IsEnableTravelRequest = ClaimToken.EnableTravelRequest;
            item.TerminationDate = Credential.TerminatedDate;
            item.RoleQuery = new Lorrerex.Solution.Shared.Managers.QueryManager(Credential).GetExpression(mapCode, null);           
            item.Approved = ddlStatus.SelectedValue;
            // The query date is 1 January of the chosen period year.
            item.LoginDate = new DateTime(ddlPeriodYear.SelectedValue.ToInt(), 1, 1);
            if (DataFilter.StandInCheckBox.Checked == true)
            {
             item.ApproverRole = "stin";
                }
            else
            {
             item.ApproverRole = "sup";}
        
            item.EmpNos = empNos;
            // The multi-select returns codes as one comma-separated string. It becomes a list, or
            // null when nothing is chosen.
            item.ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null;
            
            DataTable dt = new MedicalHandler(Credential).GetApprovedClaim(item);
          
            pager.SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();

            this.SetRowStatus(gvClaim, true);
        }

        private void FillDdlClaimCode()
        {
            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);

            DataTable dt = manager.GetCategory("MED", null, null, true);
            this.BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
        }

        private void FillDdlPeriodYear()
        {
            // Adds PeriodYearCount years ending at the sign-in year, oldest first, and selects the
            // sign-in year. With a count of 3 and year Y the list is Y-2, Y-1, Y.
            int year = SignInToken.Year.ToInt();
            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlPeriodYear.Items.Add((year - i).ToString(CultureInfo.InvariantCulture));
            }
            ddlPeriodYear.SelectedValue = year.ToString(CultureInfo.InvariantCulture);
        }

        private void FillDdlStatus()
        {
            this.BindDdl(ddlStatus, Claim.Core.Resource.GetClaimApproveStatus, false);
            // The "- ALL -" entry at index 0 has an empty value, which BindData passes through as
            // item.Approved.
            ddlStatus.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        private void InitControls()
        {
            // An empty role hides the page. Otherwise the page records its location in the sign-in
            // token and points the popup panel at the static web method below.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                this.SignInToken.Location = "View Approved Claim";
                Credential.LogDateTime = this.SignInToken.LogDateTime.ToDateTime();
                this.popupPanel.PopupMethod = "PageMethods.GetPopupClaimCardDetail";
            }
        }

        #endregion

        #region - Web Method -

        /// <summary>
        /// Runs as a page method with no page instance, so it rebuilds a credential from the
        /// session's SignInToken. The role used for the popup is the one carried in the decrypted
        /// string, not the session role. It throws if the session tokens are absent or the string
        /// holds fewer than five fields.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string GetPopupClaimCardDetail(string qs)
        {
            string[] arrParam = EncryptUtil.AesDecrypt(qs).Split(';');

            string transNo = arrParam[0];
            string empNo = arrParam[1];
            string approved = arrParam[2];
            string status = arrParam[3];
            string role = arrParam[4];

            SignInToken signInToken = (SignInToken)System.Web.HttpContext.Current.Session["SignInToken"];
            ClaimToken claimToken = (ClaimToken)System.Web.HttpContext.Current.Session["ClaimToken"];

            CredentialToken credential = new CredentialToken()
            {
                Company = signInToken.Company,
                LoginId = signInToken.LoginId,
                EmpNo = signInToken.EmpNo,
                EmpName = signInToken.EmpName,
                Role = signInToken.Role,
                DbType = signInToken.DbType,
                Ip = signInToken.Ip,
                Location = signInToken.Location,
                Period = signInToken.Period,
                Module = signInToken.Module
            };

            ClaimToken token = (ClaimToken)System.Web.HttpContext.Current.Session["ClaimToken"];
            PopupManager manager = new PopupManager(credential, token);
            manager.IsTravelRequest = false;
            manager.IsTravelRequestDetail = false;
            string strPopup = manager.GetPopupClaimCardDetail(empNo, transNo, status, approved, role, signInToken.Domain, signInToken.Domain2, false, true, false);
            return strPopup;
        }


        #endregion
    }
}
