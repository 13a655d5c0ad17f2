using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Application
{
    // Page set-up and list binding of ClaimView, in the shape of 018's BaseClaimView.
    public partial class ClaimView
    {
        private List<string> EmpNos
        {
            get
            {
                if (Credential.Role.Equals("hr") || Credential.Role.Equals("entry"))
                {
                    if (((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues != null && ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues.Count > 0)
                        return ((BaseDataFilter)dfMapping).FilterItem.EmpSelectedValues;
                    else
                        return ((BaseDataFilter)dfMapping).FilterItem.EmpUnSelectedValues;
                }
                else
                    return new List<string> { SignInToken.UserId };
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            ((BaseDataFilter)dfMapping).ModuleToken = ClaimToken;
            ((BaseDataFilter)dfMapping).FlowType = "claim";
            ((BaseDataFilter)dfMapping).MapFieldGroupingSetting = GetGrouping(string.Empty);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "admin":
                case "hr":
                case "entry":
                    trMapping.Visible = true;

                    if (!IsPostBack)
                        ((BaseDataFilter)dfMapping).BindData();
                    else
                    {
                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping())
                            ((BaseDataFilter)dfMapping).BindEmpLookUp();

                        if (((BaseDataFilter)dfMapping).IsPostBackGrouping() || ((BaseDataFilter)dfMapping).IsPostBackEmpLookUp())
                            BindData();
                    }

                    break;
                case "emp":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            if (!IsPostBack)
            {
                FillDdlClaimCode();
                FillDdlPeriodYear();
                FillDdlStatus();

                BindData();
            }

            SetRowStatus(gvClaim);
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
            var roleQueryCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            var query = new TransQueryItem
            {
                LoginUser = SignInToken.UserId,
                IsAdmin = IsAdmin,
                IsEntryOfficer = IsEntry,
                IsTravelRequest = false,
                IsTravelExpense = false,
                IsEnableTravelRequest = ClaimToken.EnableTravelRequest,
                TerminationDate = Credential.TerminatedDate,
                RoleQuery = new QueryManager(Credential).GetExpression(roleQueryCode),
                Status = ddlStatus.SelectedValue,
                LoginDate = new DateTime(ddlPeriodYear.SelectedValue.ToInt(), 1, 1, 0, 0, 0),
                EmpNos = EmpNos,
                ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null
            };

            var dt = new TransManager(Credential, ClaimToken).GetClaimCardGroup(query);
            Employees = new EmpHandler(Credential).Get(new EmpParam()).ToCollection<EmpEntity>(false, true, false);

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();
            SetRowStatus(gvClaim);
        }
    }
}
