/*
 * Maintains tax GL account codes in a paged, editable grid where each row has an account code, a
 * description and a tax code chosen from a drop-down. BindData reads the rows through
 * GlTaxAccCodeAdapter and hands them to custPager and the grid. The edit, cancel, update, delete,
 * add and page-change handlers each set EditIndex or PageIndex and rebind. An update is rejected
 * before any database call when the account code is blank, and again when CheckAccCode reports a
 * clash. The tax-code lookup is cached in ViewState by DtTaxCode.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    public partial class TaxGlAccCodeSetup : FrontEndBasePage
    {
        const string VsTaxCode = "VsTaxCode";

        /// <summary>
        /// Cell positions of the account code, description and tax code columns; RowUpdating reads
        /// Controls[1] of each of these cells, so they must match the markup.
        /// </summary>
        const int GlAccountCodeCol = 2;
        const int GlAccountDescCol = 3;
        const int TaxCodeCol = 4;

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            // Binding happens only on the first request; the handlers rebind after they change
            // grid state.
            if (!IsPostBack)
            {
                BindData();
            }
        }

        #endregion

        #region Protected Function

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        #endregion

        #region Gridview

        protected void gvAcctCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAcctCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvAcctCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is null on header and footer rows; the cast passes the null through, and
            // later steps check it.
            var rowView = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var linkbutton = (LinkButton)e.Row.Cells[(int)eGrdCol.Action].Controls[0];
                var linkButtonDelete = (LinkButton)e.Row.Cells[(int)eGrdCol.Delete].Controls[0];

                // While a row is being edited, only that row keeps its action and delete links;
                // with no edit in progress, delete asks for browser confirmation first.
                if (gvAcctCode.EditIndex > (int)eGrdCol.N1)
                {
                    linkButtonDelete.Visible = gvAcctCode.EditIndex == e.Row.RowIndex;
                    linkbutton.Visible = gvAcctCode.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    linkButtonDelete.Attributes.Add("OnClick",
                                                    "return confirm('Are you sure you want to delete?');");
                }

                // On the edit row, the tax-code drop-down is preselected by the row's stored
                // MAPCODE.
                if (gvAcctCode.EditIndex > (int)eGrdCol.N1 && rowView != null)
                {
                    var psCode = rowView["MAPCODE"].ToString().Trim();
                    var ddlTaxCode = (DropDownList)e.Row.Cells[TaxCodeCol].FindControl("ddlTaxCode");
                    if (ddlTaxCode != null) ddlTaxCode.SelectByValue(psCode);
                }
            }
        }

        protected void gvAcctCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var gvRow = gvAcctCode.Rows[e.RowIndex];
            // A blank account code stops the update before any database call, leaving the row in
            // edit mode.
            if (string.IsNullOrEmpty(((TextBox)gvRow.Cells[GlAccountCodeCol].Controls[1]).Text.Trim()))
            {
                ErrMsg = "Tax GL Account Code is empty.";
                return;
            }
            var adapter = new GlTaxAccCodeAdapter();

            OpenDB();
            // The selected tax code is carried in the item's CompCode.
            var item = new GlIntercoAccCodeItem
            {
                Id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().ToInt32(),
                AccCode = ((TextBox)gvRow.Cells[GlAccountCodeCol].Controls[1]).Text.Trim(),
                AccDesc = ((TextBox)gvRow.Cells[GlAccountDescCol].Controls[1]).Text.Trim(),
                CompCode = ((DropDownList)gvRow.Cells[TaxCodeCol].Controls[1]).SelectedValue.Trim()
            };

            // When CheckAccCode reports that the code already exists, the update stops with the
            // row still in edit mode.
            if (adapter.CheckAccCode(ref DbConn, item))
            {
                ErrMsg = "GL Account Code for Inter Company exists.";
                CloseDB();
                return;
            }

            if (!adapter.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            // Success leaves edit mode; the connection is closed first because BindData opens its
            // own.
            gvAcctCode.EditIndex = -1;
            CloseDB();
            BindData();
        }

        protected void gvAcctCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvAcctCode.EditIndex = (int)eGeneric.MinusOne;
            BindData();
        }

        protected void gvAcctCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // An empty key skips the delete without a message.
            var id = gvAcctCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(id))
            {
                OpenDB();
                if ( !new GlTaxAccCodeAdapter().Delete(ref DbConn, id.ToInt32()) )
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                CloseDB();
                BindData();
            }
        }

        #endregion

        #region Private methods

        public void BindData()
        {
            OpenDB();
            var dt = new GlTaxAccCodeAdapter().Get(ref DbConn);
            // The pager takes its page size from the grid before SetPager reads the table; the
            // grid is then bound to the table after TrimDt.
            custPager.PageSize = gvAcctCode.PageSize;
            custPager.SetPager(dt, null, gvAcctCode);

            gvAcctCode.DataSource = dt.TrimDt();
            gvAcctCode.DataBind();
            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var adapter = new GlTaxAccCodeAdapter();

            OpenDB();

            // Inserts a record with no values taken from the page; only success triggers a rebind,
            // and no message is shown either way.
            if (adapter.Insert(ref DbConn))
            {
                gvAcctCode.EditIndex = (int)eGeneric.MinusOne;
                BindData();
            }

            CloseDB();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAcctCode.PageSize = e.CurrentPageSize;
            // The grid's PageIndex is found by subtracting eGeneric.One from the pager's page
            // number, and numbers below eGeneric.One map to eGeneric.Zero.
            gvAcctCode.PageIndex = e.CurrentPageNumber < (int)eGeneric.One ? (int)eGeneric.Zero : e.CurrentPageNumber - (int)eGeneric.One;

            custPager.PageSize = e.CurrentPageSize;
            OpenDB();
            BindData();
            CloseDB();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Tax-code lookup, read on first use from the category named by EClaimSession.DdwTaxCode
        /// and stored in ViewState for later calls and postbacks.
        /// </summary>
        public DataTable DtTaxCode
        {
            get
            {
                if (ViewState[VsTaxCode] != null)
                {
                    return (DataTable)ViewState[VsTaxCode];
                }

                OpenDB();
                var ddlManager = new DropDownListDataManager();
                DataTable dTable = ddlManager.GetDropDownListCat(ref DbConn, EClaimSession.DdwTaxCode,
                                                                 string.Empty).ToTable();
                ViewState.Add(VsTaxCode, dTable);
                CloseDB();

                return dTable;
            }
        }

        #endregion
    }
}
