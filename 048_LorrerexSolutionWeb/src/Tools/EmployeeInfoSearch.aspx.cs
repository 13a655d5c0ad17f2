/*
 * Code-behind for an employee search page built on BaseEmpSearch. PreLoad assigns the page's
 * controls, and every pager, filter, company and search event then calls BaseEmpSearch's BindData,
 * FillDdlFilter or GridViewRowDataBound to rebind the grid.
 */
using System;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Tools
{
    public partial class EmployeeDetailSearch : BaseEmpSearch
    {
        protected void Page_PreLoad(object sender, EventArgs e)
        {
            custPager = custPager;
            gvData = gvData;
            tempGV = tempGV;
            ddlFilter = ddlFilter;
            ddlFilterBy = ddlFilterBy;
            hidMultiCodes = hidMultiCodes;
            ddlFilter1 = ddlFilter1;
            txtKeyWord = txtKeyWord;
            ddlSearchBy = ddlSearchBy;
            ddlCompany = ddlCompany;
            btnSelect = btnSelect;
            hidValCtrlName = hidValCtrlName;
            hidCallCodeControl = hidCallCodeControl;
            hidTxtCtrlName = hidTxtCtrlName;
            hidMultiDescs = hidMultiDescs;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvData.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 while GridView counts from 0, and anything below 1
            // clamps to the first page; for example, page 3 gives index 2.
            gvData.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }

        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The filter list is refilled first, so the rebind uses the values for the new
            // filter-by choice.
            FillDdlFilter();
            BindData();
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridViewRowDataBound(e);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }
    }
}
