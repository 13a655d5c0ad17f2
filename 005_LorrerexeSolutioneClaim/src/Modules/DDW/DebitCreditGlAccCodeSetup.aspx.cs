/*
 * Maintains the mapping of claim types to debit and credit GL account codes in a paged, editable
 * grid. BindData fetches the mappings through GLAcctCodeAdapter, hands the table to custPager and
 * binds the grid. The edit, cancel, update, delete, add and page-change handlers each adjust
 * EditIndex or PageIndex and then rebind. The claim-type lookup is built once and kept in
 * ViewState. During row binding it is used both to show each claim type's description and to
 * preselect the claim-type drop-down on the edit row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Modules.DDW
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class DebitCreditGlAccCodeSetup : FrontEndBasePage
    {
        /// <summary>
        /// Cell positions of the claim type, debit code and credit code columns; the binding and
        /// update handlers look up controls in these cells.
        /// </summary>
        const int ClaimTypeCol = 1;
        const int DebitAcctCodeCol = 2;
        const int CreditAcctCodeCol = 3;

        #region Public Properites

        /// <summary>
        /// Claim-type lookup read from the MED category, with a row of empty ID and NAME inserted
        /// at the top. The first call returns the table it just built; later calls read the copy
        /// stored in ViewState.
        /// </summary>
        public DataTable ClaimType
        {
            get
            {
                if (ViewState["dtClaimType"] == null)
                {
                    OpenDB();

                    DropDownListDataManager mgt = new DropDownListDataManager();
                    DataTable DtTable = mgt.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    DataRow newRow = DtTable.NewRow();
                    newRow["ID"] = "";
                    newRow["NAME"] = "";
                    DtTable.Rows.InsertAt(newRow, 0);
                    ViewState.Add("dtClaimType", DtTable.TrimDt());
                    CloseDB();
                    return DtTable;
                }
                return (DataTable)ViewState["dtClaimType"];
            }
        }

        #endregion

        #region Protected Methods

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            // Only the first request binds here; later postbacks rely on ViewState, and the
            // handlers rebind after they change the grid.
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

        #region Private Method

        /// <summary>
        /// Bind Data GLAcctCode
        /// </summary>
        public void BindData()
        {
            OpenDB();

            var adpGL = new GLAcctCodeAdapter();
            // The Parameter is passed with its default values.
            GLAcctCodeAdapter.Parameter param = new GLAcctCodeAdapter.Parameter();

            var dt = adpGL.GetGlAccCode(ref DbConn, param);

            // custPager receives the fetched table together with the grid it pages; the page size
            // and index themselves are changed in custPager_PageChanged.
            custPager.SetPager(dt, null, gvGlAccCode);

            gvGlAccCode.DataSource = dt;
            gvGlAccCode.DataBind();
            CloseDB();

        }

        #endregion

        #region Control Event

        #region GridView

        /// <summary>
        /// GridView : GLAcctCodeList
        /// </summary>
        protected void gvGlAccCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                var linkbutton = (LinkButton)(e.Row.Cells[(int)eGrdCol.Action].Controls[0]);

                // While a row is being edited, only that row keeps its action link visible.
                if (gvGlAccCode.EditIndex > (int)eGrdCol.N1)
                {
                    linkbutton.Visible = gvGlAccCode.EditIndex == e.Row.RowIndex;
                }

                var rowView = (DataRowView)e.Row.DataItem;
                if (rowView != null)
                {
                    // The claim-type label shows the description that Helper.GetCodeDesc finds in
                    // ClaimType for the row's MEDICAL_CODE.
                    var lblClaimType = e.Row.Cells[ClaimTypeCol].FindControl("lblClaimType") as Label;

                    if (lblClaimType != null)
                    {
                        lblClaimType.Text = Helper.GetCodeDesc(ClaimType, rowView["MEDICAL_CODE"].ToString().Trim());
                    }
                }
                // On the edit row, the claim-type drop-down is preselected by the stored
                // MEDICAL_CODE; rows without that drop-down are skipped by the null check.
                if (gvGlAccCode.EditIndex > (int)eGrdCol.N1 && rowView != null)
                {
                    string psClaimTypeID = rowView["MEDICAL_CODE"].ToString().Trim();
                    var ddClaimType = (DropDownList)e.Row.Cells[ClaimTypeCol].FindControl("ddlClaimType");
                    if (ddClaimType != null) ddClaimType.SelectByValue(psClaimTypeID);
                }
            }
        }

        protected void gvGlAccCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The record key is the first DataKeys value; an empty key does nothing.
            var sID = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(sID))
            {
                var adpGlAccCode = new GLAcctCodeAdapter();
                OpenDB();

                if (adpGlAccCode.Delete(ref DbConn, sID.ToInt()))
                {
                    gvGlAccCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");

                }
                else
                {
                    // On failure the message shown comes from DbConn.ErrMsg rather than from fixed
                    // text.
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);

                }
                CloseDB();
            }
        }

        protected void gvGlAccCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var sID = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            var gvRow = gvGlAccCode.Rows[e.RowIndex];
            // The claim type comes from the drop-down, and the debit and credit codes from the
            // text boxes are sent as typed, without trimming.
            var item = new GLMappingItem
            {
                Id = sID.ToInt32(),
                sClaimType = ((DropDownList)gvRow.Cells[ClaimTypeCol].FindControl("ddlClaimType")).SelectedValue.Trim(),
                sAccountCode = ((TextBox)gvRow.Cells[DebitAcctCodeCol].FindControl("txtDebitAcctCode")).Text,
                sAddtionalAcctCode = ((TextBox)gvRow.Cells[CreditAcctCodeCol].FindControl("txtCreditAcctCode")).Text
            };
            var dbGlAccCode = new GLAcctCodeAdapter();
            OpenDB();

            if (dbGlAccCode.Update(ref DbConn, item))
            {
                // Success leaves edit mode and rebinds to show the saved values.
                gvGlAccCode.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
            }
            CloseDB();
        }
        protected void gvGlAccCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void gvGlAccCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGlAccCode.EditIndex = -1;
            BindData();
        }

        protected void gvGlAccCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding after setting EditIndex renders the chosen row with its edit template.
            gvGlAccCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        #endregion

        #region Controls

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var adapter = new GLAcctCodeAdapter();

            OpenDB();

            // An item with default values is inserted; only success is reported, and a failed
            // insert leaves the grid as it was.
            var item = new GLMappingItem();
            
            if (adapter.Insert(ref DbConn, item))
            {
                gvGlAccCode.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }

            CloseDB();
        }

        #endregion

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            // Grid and pager are kept at the same page size. The pager's page number starts at 1
            // and the grid's PageIndex starts at 0, so page 3 gives index 2, and 0 or less gives
            // 0. Any edit in progress is ended before rebinding.
            gvGlAccCode.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            gvGlAccCode.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            gvGlAccCode.EditIndex = -1;
            BindData();
        }        
    }
    #endregion
}
