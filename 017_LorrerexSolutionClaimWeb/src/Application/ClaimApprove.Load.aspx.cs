using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Application
{
    // Page set-up and list binding of ClaimApprove, in the shape of 018's BaseClaimApprove.
    public partial class ClaimApprove
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            HttpContext.Current.Session["unikey"] = DateTime.Now.ToString("yyyyMMddHHmmss");

            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
            ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = GetGrouping("");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                    if (!Page.IsPostBack)
                    {
                        ((BaseDataFilter)dfMapping).BindData();
                        FillDdlClaimCode();
                        FillDdlLevel();
                        FillDdlRole();
                        BindData();
                    }
                    else
                    {
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping()) ((BaseDataFilter)dfMapping).BindEmpLookUp();
                        if (((BaseDataFilter)dfMapping).IsPostBackStandIn())
                        {
                            FillDdlLevel();
                            ((BaseDataFilter)dfMapping).BindEmpLookUp();
                        }

                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp() || ((BaseDataFilter)dfMapping).IsPostBackStandIn()) BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void pager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            gvClaim.EditIndex = -1;
            gvClaim.PageSize = e.CurrentPageSize;
            ((Lorrerex.Web.Controls.BaseCustomPager)pager).PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        private void BindData()
        {
            var roleCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var transQueryItem = new TransQueryItem
            {
                SupNo = SignInToken.UserId,
                LoginDate = SignInToken.LogDateTime.ToDateTime(),
                IsAdminApprove = IsAdmin,
                IsTravelRequest = false,
                IsTravelExpense = false,
                IsEnableStandIn = ClaimToken.EnableStandIn,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                IsWithdraw = ClaimToken.EnableWithdrawPendingClaim,
                TerminationDate = Credential.TerminatedDate,
                RoleQuery = new QueryManager(Credential).GetExpression(roleCode),
                EmpNos = ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues,
                ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null,
                ApproverRole = ((BaseDataFilter)dfMapping).StandInCheckBox.Checked ? "stin" : "sup",
                Level = ddlLevel.SelectedValue,
                MapFieldGrouping = ((BaseDataFilter)dfMapping).MapFieldGrouping
            };

            var dt = new MedicalHandler(Credential).GetClaimCardToApprove(transQueryItem);
            Employees = new EmpHandler(Credential).Get(new EmpParam()).ToCollection<EmpEntity>(false, true, false);

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
        }

        private void FillDdlLevel()
        {
            if (IsAdmin)
            {
                lblLevel.Visible = false;
                ddlLevel.Visible = false;
            }
            else
            {
                var subQuery = ((BaseDataFilter)dfMapping).StandInCheckBox.Checked ? "STANDIN_LEVEL is not null" : "STANDIN_LEVEL is null";
                ApprovalParam param = new ApprovalParam { Field = ApprovalParam.Fields.Custom, Query = { Module = "Claim", Flow = "claim", SupNo = Credential.EmpNo } };
                param.Base.SubQuery = subQuery;
                param.Column.CustomField = "distinct [LEVEL]";
                var queryApproval = new Lorrerex.Solution.Shared.Handlers.ApprovalHandler(Credential).Get(param);

                var paramGroup = new ApprovalGroupParam { Field = ApprovalGroupParam.Fields.Custom, Query = { Module = "Claim", Flow = "claim", SupNo = Credential.EmpNo } };
                paramGroup.Base.SubQuery = subQuery;
                paramGroup.Column.CustomField = "distinct [LEVEL]";
                var groupApproval = new ApprovalGroupHandler(Credential).Get(paramGroup);

                var result = queryApproval;
                if (groupApproval != null && groupApproval.Rows.Count > 0) result = queryApproval.AsEnumerable().Union(groupApproval.AsEnumerable()).CopyToDataTable();

                BindDdl(ddlLevel, result, false, "LEVEL", "LEVEL");
                ddlLevel.Items.Insert(0, new ListItem("- ALL -", ""));
            }
        }
    }
}
