using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;

namespace Lorrerex.Solution.Claim.Web.Application
{
    // Page set-up and list binding of ClaimViewApproved, in the shape of 018's BaseClaimViewApproved.
    public partial class ClaimViewApproved
    {
        private BaseDataFilter DataFilter
        {
            get { return (BaseDataFilter)dfMapping; }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            DataFilter.ModuleToken = ClaimToken;
            DataFilter.FlowType = "claim";
            DataFilter.MapFieldGroupingSetting = this.GetGrouping("");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
            if (Credential.Role == "sup")
            {
            }
            else
            {
                this.Page.Visible = false;
            }
            if (!this.IsPostBack)
            {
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

        protected void pager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            gvClaim.EditIndex = -1;
            gvClaim.PageSize = e.CurrentPageSize;
            ((Lorrerex.Web.Controls.BaseCustomPager)pager).PageSize = e.CurrentPageSize;
            gvClaim.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            this.BindData();
        }

        private void BindData()
        {
            string mapCode = ClaimToken.Role.GetRoleQueryCode(Credential.Role, "claim");

            List<string> empNos = DataFilter.FilterItem.EmpSelectedValues ?? DataFilter.FilterItem.EmpUnSelectedValues;
            TransQueryItem item = new TransQueryItem();
            item.LoginUser = SignInToken.UserId;
            item.IsTravelExpense = false;
            item.IsEnableTravelRequest = ClaimToken.EnableTravelRequest;
            item.TerminationDate = Credential.TerminatedDate;
            item.RoleQuery = new Lorrerex.Solution.Shared.Managers.QueryManager(Credential).GetExpression(mapCode, null);
            item.Approved = ddlStatus.SelectedValue;
            item.LoginDate = new DateTime(ddlPeriodYear.SelectedValue.ToInt(), 1, 1);
            item.ApproverRole = DataFilter.StandInCheckBox.Checked ? "stin" : "sup";
            item.EmpNos = empNos;
            item.ClaimCodes = !string.IsNullOrEmpty(ddlClaimCode.Values) ? ddlClaimCode.Values.Split(',').ToList() : null;

            var dt = new MedicalHandler(Credential).GetApprovedClaim(item);
            Employees = new EmpHandler(Credential).Get(new EmpParam()).ToCollection<EmpEntity>(false, true, false);

            ((Lorrerex.Web.Controls.BaseCustomPager)pager).SetPager(dt, null, gvClaim);
            gvClaim.DataSource = dt;
            gvClaim.DataBind();

            this.SetRowStatus(gvClaim, true);
        }
    }
}
