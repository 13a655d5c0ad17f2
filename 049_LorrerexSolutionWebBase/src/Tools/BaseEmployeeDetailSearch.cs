/*
 * Employee search page that answers pager, filter, company and search events by rebinding the
 * result grid with the inherited BindData. Changing the filter criterion first refills the filter
 * list so the choices match the new criterion. Row binding is passed on to the inherited row
 * handler.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Tools
{
  public class BaseEmployeeDetailSearch : BaseEmpSearch
  {
    protected Panel pnlSmartSearch;
    protected Button btnSearch;
    protected Panel pnlAdvacedSearch;
    protected HtmlContainerControl tdCompany;
    protected Label lblCompany;
    protected HtmlTableCell tdFilter;
    protected Label lblFilter1;
    protected Label lblFilterBy;

    /// <summary>
    /// Assigns each inherited control field to itself before Page_Load runs.
    /// </summary>
    protected void Page_PreLoad(object sender, EventArgs e)
    {
      this.custPager = this.custPager;
      this.gvData = this.gvData;
      this.tempGV = this.tempGV;
      this.ddlFilter = this.ddlFilter;
      this.ddlFilterBy = this.ddlFilterBy;
      this.hidMultiCodes = this.hidMultiCodes;
      this.ddlFilter1 = this.ddlFilter1;
      this.txtKeyWord = this.txtKeyWord;
      this.ddlSearchBy = this.ddlSearchBy;
      this.ddlCompany = this.ddlCompany;
      this.btnSelect = this.btnSelect;
      this.hidValCtrlName = this.hidValCtrlName;
      this.hidCallCodeControl = this.hidCallCodeControl;
      this.hidTxtCtrlName = this.hidTxtCtrlName;
      this.hidMultiDescs = this.hidMultiDescs;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Applies the pager's page size to both grid and pager. The one-based page number becomes a
    /// zero-based index, floored at 0: page 3 gives index 2, and page 0 gives 0.
    /// </summary>
    protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
    {
      this.gvData.PageSize = e.CurrentPageSize;
      this.custPager.PageSize = e.CurrentPageSize;
      this.gvData.PageIndex = ((e.CurrentPageNumber < 1) ? 0 : (e.CurrentPageNumber - 1));
      this.BindData();
    }

    /// <summary>
    /// The filter list is refilled before binding so the query uses values that fit the newly
    /// chosen criterion.
    /// </summary>
    protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.FillDdlFilter();
      this.BindData();
    }

    protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.BindData();
    }

    protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.BindData();
    }

    protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      this.GridViewRowDataBound(e);
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
      this.BindData();
    }
  }
}
