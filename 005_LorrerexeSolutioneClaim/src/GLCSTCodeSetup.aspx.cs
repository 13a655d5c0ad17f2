/*
 * Lists code records in a paged grid and lets the user edit one row's code text. Each row's label
 * shows the NAME that matches the row's CODE in a lookup table cached in ViewState under
 * vsCostCentre. BindData loads that lookup once per page view, before binding, so RowDataBound can
 * read it. Each handler that changes paging or edit state updates the grid, then opens the
 * connection, rebinds and closes it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public class GLCSTCodeSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState key for the ID/NAME lookup table loaded from category "CST".
        /// </summary>
        const string vsCostCentre = "vsCostCentre";

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected TextBox txtFilter;
        protected GridView gvCstCode;
        protected Pager custPager;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            // Only the first request binds here; postbacks rely on the handlers to rebind.
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the connection at the end of every request.
            CloseDB();
        }

        protected void gvCstCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            OpenDB();
            gvCstCode.EditIndex = e.NewEditIndex;
            BindData();
            CloseDB();
        }

        protected void gvCstCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lb = (LinkButton)e.Row.Cells[0].Controls[0];
                if (gvCstCode.EditIndex > -1)
                {
                    // While a row is in edit mode, the command link is hidden on every other row,
                    // so only one row can be edited at a time.
                    lb.Visible = (gvCstCode.EditIndex == e.Row.RowIndex);
                }

                if (!String.IsNullOrEmpty(drv["CODE"].ToString().Trim()))
                {
                    Label lblCostCentre = e.Row.Cells[1].FindControl("lblCstCode") as Label;
                    if (lblCostCentre != null)
                    { 
                        DataView dv = new DataView((DataTable)ViewState[vsCostCentre]);
                        // Single quotes are doubled to keep the code a valid filter literal; if no
                        // ID matches, the label keeps its bound text.
                        dv.RowFilter = "ID = '" + drv["CODE"].ToString().Trim().Replace("'", "''") + "'";
                        if (dv.Count > 0)
                        {
                            lblCostCentre.Text = dv[0]["NAME"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvCstCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow gr = gvCstCode.Rows[e.RowIndex];

            // The first data key becomes the item's ID and the second its cost centre; a row whose
            // first key is empty is not saved.
            String strSub_CODE = gvCstCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            String strCC_CODE = gvCstCode.DataKeys[e.RowIndex].Values[1].ToString().Trim();

            if (!String.IsNullOrEmpty(strSub_CODE))
            {
                OpenDB();
                GLCSTCodeSetupAdapter aGlcst = new GLCSTCodeSetupAdapter();
                GLCSTCodeItem item = new GLCSTCodeItem()
                {
                    sID = strSub_CODE,
                    sCostCentre = strCC_CODE,
                    sCode = ((TextBox)gr.Cells[2].FindControl("txtCode")).Text
                };
                if (aGlcst.Update(ref DbConn, item) == true)
                {
                    gvCstCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                {
                    // On failure edit mode is cleared, but the grid is not rebound in this
                    // handler.
                    gvCstCode.EditIndex = -1;
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                }
                CloseDB();
            }
        }

        protected void gvCstCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            OpenDB();
            gvCstCode.EditIndex = -1;
            BindData();
            CloseDB();
        }

        public void BindData()
        {
            GLCSTCodeSetupAdapter aChq = new GLCSTCodeSetupAdapter();
            GLCSTCodeSetupAdapter.Parameter Param = new GLCSTCodeSetupAdapter.Parameter();

            // The session's IgnorePrefixCode setting is passed to the adapter with a default
            // parameter object.
            DataTable dt = aChq.GetGlcst(ref DbConn, Param, EClaimSession.IgnorePrefixCode);

            // The lookup table must exist before DataBind, because RowDataBound reads it for every
            // row.
            if (ViewState[vsCostCentre] == null)
            {
                DropDownListDataManager aDataMgr = new DropDownListDataManager();
                DataTable dtCost = aDataMgr.GetDropDownListCat(ref DbConn, "CST").ToTable();
                ViewState.Add(vsCostCentre, dtCost);

            }


            // The pager takes the grid's current page size before it is set up from the table.
            custPager.PageSize = gvCstCode.PageSize;
            custPager.SetPager(dt, null, gvCstCode);

            gvCstCode.DataSource = Helper.TrimDt(dt);
            gvCstCode.DataBind();
        }
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvCstCode.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid counts from 0, so page 4 becomes index 3;
            // values below 1 give index 0.
            gvCstCode.PageIndex = e.CurrentPageNumber < 1 ? 0 : (e.CurrentPageNumber - 1);
            
            OpenDB();
            BindData();
            CloseDB();
        }
}
}
