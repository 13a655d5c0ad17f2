/*
 * Code-behind for an admin grid page that maintains internal order rows, each tied to a GL account
 * and a GL cost centre. BindData loads the rows for the session's GL company code, passes them to
 * the custom pager and binds the grid. The grid handlers set or reset EditIndex or PageIndex and
 * then call BindData, so the grid is rebuilt in the right mode. During binding, RowDataBound fills
 * the display labels and edit dropdowns from two lookup tables, which are read from the database
 * once and then kept in ViewState across postbacks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim.Admin
{
    using Lorrerex.eSolution.eClaim.Core;
    public class GLInternalOrderSetup : FrontEndBasePage
    {
        #region Column Const
        /// <summary>
        /// Cell indexes in each grid row: cell 0 holds the edit link, cell 1 the internal order
        /// text box, cell 2 the GL account controls and cell 3 the cost centre controls.
        /// </summary>
        private const int GlAccCol = 2;
        private const int GlCstCtrCol = 3;
        private const int InOrderCol = 1;
        #endregion

        #region Controls
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected GridView gvInOrder;
        protected Pager custPager;
        protected TSButton btnAddRow;
        #endregion

        #region Properties
        /// <summary>
        /// Lookup table of GL accounts (category GLACC). The first read opens the database, loads
        /// the category, inserts a row with an empty NAME at position 0 and stores the TrimDt
        /// result in ViewState. Later reads on postbacks return the stored table without a database
        /// call. Example: a category with 4 accounts gives a 5-row table whose first row is blank.
        /// </summary>
        public System.Data.DataTable dtGlAcc
        {
            get
            {
                if (ViewState["dtGlAcc"] == null)
                {
                    this.OpenDB();
                    DropDownListDataManager mgr = new DropDownListDataManager();
                    System.Data.DataTable dt = mgr.GetDropDownListCat(
                            ref this.DbConn, "GLACC", string.Empty).ToTable();

                    System.Data.DataRow dr = dt.NewRow();
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);

                    ViewState.Add("dtGlAcc", dt.TrimDt());
                    this.CloseDB();

                    return dt;
                }

                return (System.Data.DataTable)ViewState["dtGlAcc"];
            }
        }

        /// <summary>
        /// Uses the same lazy ViewState load as dtGlAcc, but for the GLCSTCTR category. It has its
        /// own key, so the two tables are cached independently.
        /// </summary>
        public System.Data.DataTable dtGlCstCtr
        {
            get
            {
                if (ViewState["dtGlCstCtr"] == null)
                {
                    this.OpenDB();
                    DropDownListDataManager mgr = new DropDownListDataManager();
                    System.Data.DataTable dt = mgr.GetDropDownListCat(
                        ref this.DbConn, "GLCSTCTR", string.Empty).ToTable();

                    System.Data.DataRow dr = dt.NewRow();
                    dr["NAME"] = "";
                    dt.Rows.InsertAt(dr, 0);

                    ViewState.Add("dtGlCstCtr", dt.TrimDt());
                    this.CloseDB();

                    return dt;
                }

                return (DataTable)ViewState["dtGlCstCtr"];
            }
        }
        #endregion

        /// <summary>
        /// Cache headers are set on every request, but the database is queried for the grid only on
        /// the first one. On postbacks, the handlers below call BindData when the grid must change.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                BindData();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        /// <summary>
        /// The session's GL company code is passed as the query Category. The pager receives the
        /// same table and the grid before DataBind, and the connection is closed after binding.
        /// </summary>
        public void BindData()
        {
            this.OpenDB();
            GLInternalOrderSetupAdapter dao = new GLInternalOrderSetupAdapter();
            GLInternalOrderSetupAdapter.Parameter param = new
                GLInternalOrderSetupAdapter.Parameter();
            param.Query.Category = EClaimSession.GlCompanyCode;

            System.Data.DataTable dt = dao.GetGlInOrder(ref this.DbConn, param);

            custPager.SetPager(dt, null, gvInOrder);
            gvInOrder.DataSource = dt;
            gvInOrder.DataBind();

            this.CloseDB();
        }

        /// <summary>
        /// DataKeys values are read by position: 0 is the record id, 1 the GL account code and 2
        /// the cost centre code.
        /// </summary>
        protected void gvInOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // -- Display Edit Row --
                LinkButton edit = (LinkButton)e.Row.Cells[0].Controls[0];
                // While a row is in edit mode (EditIndex above -1), the edit link is hidden on
                // every other row, so only one row can be edited at a time.
                if (gvInOrder.EditIndex > -1)
                {
                    edit.Visible = (gvInOrder.EditIndex == e.Row.RowIndex);
                }

                String glAcc = gvInOrder.DataKeys[e.Row.RowIndex].Values[1].ToString().Trim();
                String glCstCtr = gvInOrder.DataKeys[e.Row.RowIndex].Values[2].ToString().Trim();

                // The dropdowns exist only in the row that uses the edit template, so FindControl
                // returns null on other rows. An empty stored code leaves the selection unchanged.
                if (gvInOrder.EditIndex > -1)
                {
                    DropDownList ddlGlAcc = (DropDownList)e.Row.Cells[GlAccCol].FindControl("ddlGlAcc");
                    if (ddlGlAcc != null && !String.IsNullOrEmpty(glAcc))
                        ControlUtil.SelectByValue(ddlGlAcc, glAcc);

                    DropDownList ddlGlCstCtr = (DropDownList)e.Row.Cells[GlCstCtrCol].FindControl("ddlGlCstCtr");
                    if (ddlGlCstCtr != null && !String.IsNullOrEmpty(glCstCtr))
                        ControlUtil.SelectByValue(ddlGlCstCtr, glCstCtr);
                }

                // The labels show the descriptions found in the cached lookup tables for the row's
                // MAPCODE and DEPARTMENT values.
                DataRowView dRow = (DataRowView)e.Row.DataItem;

                if (dRow != null)
                {
                    Label lblGlAcc = (e.Row.Cells[GlAccCol].FindControl("lblGlAcc") as Label);
                    if (lblGlAcc != null)
                    {
                        lblGlAcc.Text = Core.Helper.GetCodeDesc(
                            this.dtGlAcc, dRow["MAPCODE"].ToString().Trim());
                    }

                    Label lblGlCstCtr = (e.Row.Cells[GlCstCtrCol].FindControl("lblGlCstCtr") as Label);
                    if (lblGlCstCtr != null)
                    {
                        lblGlCstCtr.Text = Core.Helper.GetCodeDesc(
                            this.dtGlCstCtr, dRow["DEPARTMENT"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvInOrder_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // An empty id skips the delete. On success, edit mode is cleared and the grid reloads
            // before the prompt. On failure, the connection's ErrMsg is shown and the grid is not
            // rebound.
            String keyValue = gvInOrder.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!String.IsNullOrEmpty(keyValue))
            {
                GLInternalOrderSetupAdapter dao = new GLInternalOrderSetupAdapter();
                this.OpenDB();

                if (dao.Delete(ref this.DbConn, keyValue.ToInt()))
                {
                    gvInOrder.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                }
                else
                    MsgBox.MsgPrompt(this.Page, this.DbConn.ErrMsg);

                this.CloseDB();
            }
        }

        /// <summary>
        /// The item is built from the editing row: the DataKeys id, the display text of the
        /// selected account and cost centre items, and the internal order text as typed. A failed
        /// update leaves the row in edit mode.
        /// </summary>
        protected void gvInOrder_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            String inOrderID = gvInOrder.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            GridViewRow row = gvInOrder.Rows[e.RowIndex];
            GLInternalOrderItem item = new GLInternalOrderItem();

            item.Id = inOrderID.ToInt32();
            item.sGlAcc = ((DropDownList)row.Cells[GlAccCol].FindControl("ddlGlAcc")).SelectedItem.Text.Trim();
            item.sGlCstCtr = ((DropDownList)row.Cells[GlCstCtrCol].FindControl("ddlGlCstCtr")).SelectedItem.Text.Trim();
            item.sInOrder = ((TextBox)row.Cells[InOrderCol].FindControl("txtInOrder")).Text;

            GLInternalOrderSetupAdapter dao = new GLInternalOrderSetupAdapter();
            this.OpenDB();

            if (dao.Update(ref this.DbConn, item))
            {
                gvInOrder.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            }
            else
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");

            this.CloseDB();
        }

        protected void gvInOrder_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Leaving edit mode needs both EditIndex -1 and a rebind, so the grid renders its normal
        /// template again.
        /// </summary>
        protected void gvInOrder_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvInOrder.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The rebind is what makes RowDataBound render the edit template and preselect its
        /// dropdowns.
        /// </summary>
        protected void gvInOrder_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvInOrder.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Inserts an empty item, then clears edit mode and reloads on success. A failed insert
        /// shows no message.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            this.OpenDB();
            GLInternalOrderSetupAdapter dao = new GLInternalOrderSetupAdapter();
            GLInternalOrderItem item = new GLInternalOrderItem();

            if (dao.Insert(ref this.DbConn, item))
            {
                gvInOrder.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }
            this.CloseDB();
        }

        /// <summary>
        /// The pager's page number is 1-based and the grid's PageIndex is 0-based: page 3 becomes
        /// index 2, and 0 or less becomes 0. Edit mode is cleared so no edit row carries over to
        /// the new page.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvInOrder.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            gvInOrder.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            gvInOrder.EditIndex = -1;
            BindData();
        }
    }
}
