/*
 * Backs a page that lists general-ledger account mappings in an editable, paged grid and saves row
 * edits through GLAcctCodeAdapter. BindData loads every mapping and feeds both the custom pager
 * and the grid, and each grid event handler sets the edit or page index before calling it again.
 * While rows bind, two lookup tables cached in ViewState turn the stored claim-type and sub-claim
 * codes into readable names.
 */
namespace Lorrerex.eSolution.eClaim
{
    using System;
    using System.Data;
    using System.Web.UI;
    using Lorrerex.WebUtil;
    using Lorrerex.eSolution.eClaim.Core;
    using Lorrerex.eSolution.eClaim.Data;
    using Lorrerex.eSolution.eClaim.Business;
    using System.Web.UI.WebControls;

    public partial class GLMapping : FrontEndBasePage
    {

        #region Const

        /// <summary>
        /// Cell positions in a grid row; cell 0 holds the edit link button, so the data columns
        /// start at 1.
        /// </summary>
        private const int ClaimTypeCol = 1;
        private const int SubClaimCol = 2;
        private const int FieldCol = 3;
        private const int AcctCodeCol = 4;
        private const int AcctDescCol = 5;

        #endregion

        #region Properties

        /// <summary>
        /// Sub-claim lookup list (category "SUB"), read from the database on first access only and
        /// then served from ViewState across postbacks.
        /// </summary>
        public DataTable dtSubClaim
        {
            get
            {
                if (ViewState["dtSubClaim"] == null)
                {
                    OpenDB();

                    DropDownListDataManager cm = new DropDownListDataManager();
                    DataTable tmpTable1 = cm.GetDropDownListCat(ref DbConn, "SUB", "").ToTable();

                    // A blank row at index 0 gives the list an empty first choice with ID "".
                    DataRow tmpRow1 = tmpTable1.NewRow();
                    tmpRow1["ID"] = "";
                    tmpRow1["NAME"] = "";

                    tmpTable1.Rows.InsertAt(tmpRow1, 0);

                    // ViewState stores the trimmed copy, which later calls return; this first call
                    // returns the table as built.
                    ViewState.Add("dtSubClaim", Helper.TrimDt(tmpTable1));

                    CloseDB();

                    return tmpTable1;
                }
                return (System.Data.DataTable)ViewState["dtSubClaim"];
            }
        }

        /// <summary>
        /// Claim-type lookup list, built like dtSubClaim but from category "MED", with the same
        /// blank first row and ViewState caching.
        /// </summary>
        public DataTable dtClaimType
        {
            get
            {
                if (ViewState["dtClaimType"] == null)
                {
                    OpenDB();

                    DropDownListDataManager cm = new DropDownListDataManager();
                    DataTable tmpTable1 = cm.GetDropDownListCat(ref DbConn, "MED", "").ToTable();

                    DataRow tmpRow1 = tmpTable1.NewRow();
                    tmpRow1["ID"] = "";
                    tmpRow1["NAME"] = "";

                    tmpTable1.Rows.InsertAt(tmpRow1, 0);

                    ViewState.Add("dtClaimType", Helper.TrimDt(tmpTable1));

                    CloseDB();

                    return tmpTable1;
                }
                return (System.Data.DataTable)ViewState["dtClaimType"];
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            // The grid is filled only on first load; on postbacks it keeps its rows from
            // ViewState, and each handler that changes the grid rebinds it itself.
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
        /// An empty parameter object is passed, and the result goes both to the pager and to the
        /// grid, so the paging controls and the rows come from the same data.
        /// </summary>
        public void BindData()
        {
            OpenDB();
            GLAcctCodeAdapter lAdapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter lParam = new GLAcctCodeAdapter.Parameter();

            var dt = lAdapter.GetGlAccCode(ref DbConn, lParam);

            custPager.SetPager(dt, null, gvGLMapping);

            gvGLMapping.DataSource = dt;
            gvGLMapping.DataBind();

            CloseDB();
        }

        protected void gvGLMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton modifyButton = (LinkButton)e.Row.Cells[0].Controls[0];
                // While a row is in edit mode, the modify link shows only on that row, so just one
                // row can be edited at a time.
                if (gvGLMapping.EditIndex > -1)
                {
                    modifyButton.Visible = gvGLMapping.EditIndex == e.Row.RowIndex;
                }

                DataRowView rowView = (DataRowView)e.Row.DataItem;
                if (rowView != null)
                {

                    Label lblSubClaim = (e.Row.Cells[SubClaimCol].FindControl("lblSubClaim") as Label);
                    if (lblSubClaim != null)
                    {
                        // Shows the sub-claim name for the row's SUBCODE, looked up in the cached
                        // list; codes are trimmed so padded values still match.
                        lblSubClaim.Text = Helper.GetCodeDesc(dtSubClaim, rowView["SUBCODE"].ToString().Trim());
                    }

                    Label lblClaimType = (e.Row.Cells[ClaimTypeCol].FindControl("lblClaimType") as Label);
                    if (lblClaimType != null)
                    {
                        lblClaimType.Text = Helper.GetCodeDesc(dtClaimType, rowView["MEDICAL_CODE"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvGLMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        protected void gvGLMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The record ID comes from the first data key of the edited row and is turned into an
            // int for the update.
            string lID = gvGLMapping.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvGLMapping.Rows[e.RowIndex];

            // Each value is read from the edit-template control in the cell at the matching column
            // constant; the drop-down values are trimmed and the text boxes are taken as typed.
            GLMappingItem obj = new GLMappingItem()
            {
                Id = Extensionz.ToInt32(lID),
                sClaimType = ((DropDownList)row.Cells[ClaimTypeCol].FindControl("ddlClaimType")).SelectedValue.Trim(),
                sSubCode = ((DropDownList)row.Cells[SubClaimCol].FindControl("ddlSubClaim")).SelectedValue.Trim(),
                sField = ((TextBox)row.Cells[FieldCol].FindControl("txtField")).Text,
                sAccountCode = ((TextBox)row.Cells[AcctCodeCol].FindControl("txtAcctCode")).Text,
                sAccountDesc = ((TextBox)row.Cells[AcctDescCol].FindControl("txtAcctDesc")).Text
            };

            GLAcctCodeAdapter lAdapter = new GLAcctCodeAdapter();



            OpenDB();

            if (lAdapter.Update(ref DbConn, obj))
            {
                // After a successful save, clearing the edit index and rebinding takes the grid
                // out of edit mode and shows the saved values.
                gvGLMapping.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
            }
            CloseDB();
        }

        protected void gvGLMapping_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void gvGLMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGLMapping.EditIndex = -1;
            BindData();
        }

        protected void gvGLMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvGLMapping.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            GLAcctCodeAdapter lAdapter = new GLAcctCodeAdapter();

            OpenDB();
            // The new item keeps its default property values; the grid is refreshed and a message
            // shown only when the insert succeeds.
            var obj = new GLMappingItem();

            if (lAdapter.Insert(ref DbConn, obj))
            {
                gvGLMapping.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            }

            CloseDB();
        }

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvGLMapping.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 3 becomes index 2, and
            // any number below 1 becomes index 0.
            gvGLMapping.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            // Edit mode is cleared so that no row stays in edit on a page where it may not appear.
            gvGLMapping.EditIndex = -1;

            BindData();
        }
    }
}
