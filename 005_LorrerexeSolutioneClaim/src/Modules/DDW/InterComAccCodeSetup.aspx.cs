/*
 * Code-behind for a grid page that maintains intercompany GL account codes, each with a
 * description and a company code. BindData loads all rows, sets up the custom pager and binds the
 * trimmed table. The edit, cancel, update, delete, add and page-change handlers adjust EditIndex
 * or PageIndex and then rebind. The company dropdown is filled from DtCompanyCode, which is read
 * once from the COM category and then kept in ViewState. Updates must pass an empty-code check and
 * a duplicate check before saving.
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
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    public class InterComAccCodeSetup : FrontEndBasePage
    {
        #region Column Constants
        /// <summary>
        /// Cell indexes in each grid row; cells 0 and 1 hold the edit and delete links.
        /// </summary>
        private const int GlAccountCodeCol = 2;
        private const int GlAccountDescCol = 3;
        private const int CompanyCodeCol = 4;

        /// <summary>
        /// ViewState key under which the company code table is cached.
        /// </summary>
        private const string VsCompanyCode = "VsCompanyCode";
        #endregion

        #region Controls
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected TextBox txtFilter;
        protected GridView gvAcctCode;
        protected Pager custPager;
        protected TSButton btnAddRow;
        #endregion

        /// <summary>
        /// Returns the cached table when present. Otherwise it opens the database, loads the COM
        /// category and stores the table, so later postbacks skip the query. No blank first row is
        /// added here.
        /// </summary>
        public DataTable DtCompanyCode
        {
            get
            {
                if (ViewState[VsCompanyCode] != null)
                    return (DataTable)ViewState[VsCompanyCode];

                OpenDB();
                DropDownListDataManager mgr = new DropDownListDataManager();
                DataTable dt = mgr.GetDropDownListCat(ref DbConn, "COM", String.Empty).ToTable();
                ViewState.Add(VsCompanyCode, dt);
                CloseDB();

                return dt;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
                BindData();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void gvAcctCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAcctCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// When a row is being edited, the edit and delete links are hidden on every other row.
        /// Otherwise each delete link gets a client-side confirm, and answering no returns false
        /// and cancels the postback.
        /// </summary>
        protected void gvAcctCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView dataRow = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton edit = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton del = (LinkButton)e.Row.Cells[1].Controls[0];

                if (gvAcctCode.EditIndex > -1)
                {
                    del.Visible = (gvAcctCode.EditIndex == e.Row.RowIndex);
                    edit.Visible = (gvAcctCode.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    del.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                // DataItem is set only during DataBind, so the dropdown preselection happens only
                // while binding, and only the edit-template row has the dropdown.
                if (gvAcctCode.EditIndex > -1 && dataRow != null)
                {
                    String code = dataRow["COMPANY_CODE"].ToString().Trim();

                    // CompanyCode (Edit) 
                    DropDownList ddl = (DropDownList)e.Row.Cells[CompanyCodeCol].FindControl("ddlCompanyCode");
                    if (ddl != null)
                    {
                        ControlUtil.SelectByValue(ddl, code);
                    }
                }
            }
        }

        /// <summary>
        /// Controls[1] is taken as the input in each edited cell. The checks run in order. An empty
        /// code sets ErrMsg and returns before any database work. If CheckAccCode returns true,
        /// ErrMsg is set and the connection is closed without saving. A failed Update prompts and
        /// closes. Only a full success clears edit mode, closes the connection and then calls
        /// BindData, which opens its own.
        /// </summary>
        protected void gvAcctCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvAcctCode.Rows[e.RowIndex];

            // Intercompany Account Code
            TextBox txtGlAccCode = (TextBox)row.Cells[GlAccountCodeCol].Controls[1];
            if (String.IsNullOrEmpty(txtGlAccCode.Text.Trim()))
            {
                ErrMsg = "Interco GL Account Code is empty.";
                return;
            }

            GlIntercoAccCodeAdapter mgr = new GlIntercoAccCodeAdapter();
            OpenDB();

            GlIntercoAccCodeItem item = new GlIntercoAccCodeItem
            {
                Id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().ToInt32(),
                AccCode = txtGlAccCode.Text.Trim(),
                AccDesc = ((TextBox)row.Cells[GlAccountDescCol].Controls[1]).Text.Trim(),
                CompCode = ((DropDownList)row.Cells[CompanyCodeCol].Controls[1]).SelectedValue.Trim()
            };

            if (mgr.CheckAccCode(ref this.DbConn, item))
            {
                ErrMsg = "GL Account Code for Inter Company exists.";
                this.CloseDB();
                return;
            }

            if (!mgr.Update(ref this.DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                this.CloseDB();
                return;
            }

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");

            gvAcctCode.EditIndex = -1;
            CloseDB();
            BindData();

        }

        protected void gvAcctCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvAcctCode.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// An empty id does nothing. A failed delete leaves the grid as it was. On success, the
        /// connection is closed before BindData reloads the rows.
        /// </summary>
        protected void gvAcctCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            String id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!String.IsNullOrEmpty(id))
            {
                OpenDB();

                if (!new GlIntercoAccCodeAdapter().Delete(ref this.DbConn, id.ToInt32()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    this.CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                this.CloseDB();
                BindData();
            }
        }

        /// <summary>
        /// The pager's page size is aligned to the grid's before SetPager. The pager receives the
        /// untrimmed table, while the grid is bound to its TrimDt result.
        /// </summary>
        public void BindData()
        {
            OpenDB();

            System.Data.DataTable dt = new GlIntercoAccCodeAdapter().Get(ref DbConn);
            custPager.PageSize = gvAcctCode.PageSize;
            custPager.SetPager(dt, null, gvAcctCode);
            gvAcctCode.DataSource = dt.TrimDt();
            gvAcctCode.DataBind();
            CloseDB();

        }

        /// <summary>
        /// Inserts a new row through the adapter with no values from the page. Success clears edit
        /// mode and rebinds; a failure shows nothing.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            GlIntercoAccCodeAdapter mgr = new GlIntercoAccCodeAdapter();
            this.OpenDB();

            if (mgr.Insert(ref DbConn))
            {
                gvAcctCode.EditIndex = -1;
                BindData();
            }

            CloseDB();
        }

        /// <summary>
        /// Pager numbers are 1-based and grid indexes are 0-based: page 2 gives PageIndex 1, and 0
        /// or below gives 0.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAcctCode.PageSize = e.CurrentPageSize;
            gvAcctCode.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            custPager.PageSize = e.CurrentPageSize;

            OpenDB();
            BindData();
            CloseDB();
        }
    }
}
