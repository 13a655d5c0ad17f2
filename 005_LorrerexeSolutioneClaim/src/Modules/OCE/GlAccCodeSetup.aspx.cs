/*
 * Maintains GL account codes per claim type and sub-claim in an editable GridView, storing them
 * through GlAccountCodeAdapter and GlAccountCodeItem. It has no pager and no bulk creation. The
 * claim-type and sub-claim lookups are cached in ViewState on first load. Every grid action opens
 * DbConn, changes EditIndex or writes a record, calls BindData and closes the connection. BindData
 * expects the connection to be open already. RowDataBound fills the edit row's two dropdowns, and
 * changing the claim type refilters the sub-claims through BindFieldTable.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Modules.OCE
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class GlAccCodeSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys: VsMed holds claim-type rows (NAME/ID) and VsSub holds sub-claim rows
        /// (CODE/DESC/MAPCLAIM).
        /// </summary>
        private const string VsMed = "vsMed";
        private const string VsSub = "vsSub";

        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs before any binding, because RowDataBound reads the ViewState tables it
            // loads.
            InitializeControl();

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

            if (!IsPostBack)
            {
                OpenDB();
                // Each table is queried once per page life; on postbacks the cached copy in
                // ViewState is reused.
                if (ViewState[VsMed] == null)
                {
                    var dpd = new DropDownListDataManager();
                    DataTable dtMed = dpd.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    ViewState.Add(VsMed, dtMed.TrimDt());    
                }
                if (ViewState[VsSub] == null)
                {
                    DataTable dt = new SubClaimAdapter().GetSubClaim(ref DbConn, null, null);
                    ViewState.Add(VsSub, dt.TrimDt());
                }      
                CloseDB();
            }
        }

        /// <summary>
        /// ddl Claim Type on change event, table ref non-panel toc_tx
        /// </summary>
        private void BindFieldTable()
        {
            // A value of -1 means no row is being edited.
            int rowIndex = gvGlAccCode.EditIndex;
            if (rowIndex > -1)
            {
                GridViewRow row = gvGlAccCode.Rows[rowIndex];
                string selClaimType = ((DropDownList)row.Cells[2].FindControl("ddlClaimType")).SelectedValue.Trim();
                var ddlSubClaim = (DropDownList)row.Cells[3].FindControl("ddlSubClaim");

                if (ddlSubClaim != null)
                {
                    if (!string.IsNullOrEmpty(selClaimType))
                    {
                        // Keeps the sub-claims whose MAPCLAIM equals the selected claim type, then
                        // puts a blank choice at index 0.
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "MAPCLAIM='" + selClaimType + "'" };
                        ddlSubClaim.DataTextField = "DESC";
                        ddlSubClaim.DataValueField = "CODE";
                        ddlSubClaim.DataSource = dv.ToTable();
                        ddlSubClaim.DataBind();
                        ddlSubClaim.Items.Insert(0, new ListItem("", ""));
                    }
                    else
                    {
                        // With no claim type, the sub-claim dropdown is emptied.
                        ddlSubClaim.Items.Clear();
                        ddlSubClaim.DataSource = null;
                        ddlSubClaim.DataBind();
                    }
                }
            }
        }

        protected void gvGlAccCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting the new EditIndex and rebinding switches the row to its edit template.
            gvGlAccCode.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvGlAccCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lbEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lbDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // During editing, only the edited row shows edit and delete links. Outside edit
                // mode, delete asks for confirmation.
                if (gvGlAccCode.EditIndex > -1)
                {
                    lbEdit.Visible = gvGlAccCode.EditIndex == e.Row.RowIndex;
                    lbDelete.Visible = gvGlAccCode.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                // DataKeys index 1 is the claim type and index 2 the sub-claim code; index 0 (the
                // id) is read in the update and delete handlers.
                string claimType = gvGlAccCode.DataKeys[e.Row.RowIndex].Values[1].ToString().Trim();
                string subClaim = gvGlAccCode.DataKeys[e.Row.RowIndex].Values[2].ToString().Trim();

                if (gvGlAccCode.EditIndex > -1)
                {
                    // The dropdowns exist only in the row being edited; in other rows FindControl
                    // returns null and the block is skipped.
                    var ddlClaimType = (DropDownList)e.Row.Cells[2].FindControl("ddlClaimType");
                    if (ddlClaimType != null)
                    {
                        ddlClaimType.DataTextField = "NAME";
                        ddlClaimType.DataValueField = "ID";
                        ddlClaimType.DataSource = ViewState[VsMed];
                        ddlClaimType.DataBind();
                        ddlClaimType.Items.Insert(0, new ListItem("", ""));
                        if (!string.IsNullOrEmpty(claimType))
                        {
                            ControlUtil.SelectByValue(ddlClaimType, claimType);
                        }
                    }
                    var ddlSubClaim = (DropDownList)e.Row.Cells[3].FindControl("ddlSubClaim");
                    if (ddlSubClaim != null)
                    {
                        // The sub-claim list is filtered by the row's saved claim type so that its
                        // stored sub-claim can be preselected.
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "MAPCLAIM='" + claimType + "'" };
                        ddlSubClaim.DataTextField = "DESC";
                        ddlSubClaim.DataValueField = "CODE";
                        ddlSubClaim.DataSource = dv.ToTable();
                        ddlSubClaim.DataBind();
                        ddlSubClaim.Items.Insert(0, new ListItem("", ""));

                        if (!string.IsNullOrEmpty(subClaim))
                        {
                            ControlUtil.SelectByValue(ddlSubClaim, subClaim);
                        }
                        
                    }

                }
                else
                {
                    var lblSubClaim = (Label)e.Row.Cells[3].FindControl("lblSubClaim");
                    if (lblSubClaim != null)
                    {
                        // In read mode, the sub-claim description is found by code and claim type
                        // together, and the label is set only when a row matches.
                        var dv = new DataView((DataTable)ViewState[VsSub]) { RowFilter = "CODE='" + subClaim + "' AND MAPCLAIM = '" + claimType + "'" };
                        if (dv.Count > 0)
                        {
                            lblSubClaim.Text = dv[0]["DESC"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvGlAccCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvGlAccCode.Rows[e.RowIndex];
            // An empty id skips the save entirely.
            string code = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(code))
            {
                // This version finds controls anywhere in the row rather than in fixed cells. The
                // account code goes into sCode and the project code into sPrevAccountCode.
                var item = new GlAccountCodeItem
                               {
                                   Id = code.ToInt32(),
                                   sClaimCode = ((DropDownList)row.FindControl("ddlClaimType")).SelectedValue.Trim(),
                                   sSubClaim = ((DropDownList)row.FindControl("ddlSubClaim")).SelectedValue.Trim(),
                                   sCode = ((TextBox)row.FindControl("txtAccountCode")).Text,     //account code
                                   sDesc = ((TextBox)row.FindControl("txtAccountDesc")).Text,
                                   sPrevAccountCode = ((TextBox)row.FindControl("txtProjectCode")).Text // Project code
                }; 

                var svr = new GlAccountCodeAdapter();
                OpenDB();
                // On success, edit mode ends and the grid rebinds before the connection closes. On
                // failure, the row stays in edit mode.
                if (svr.Update(ref DbConn,item))
                {
                    gvGlAccCode.EditIndex = -1;
                    BindData();

                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");

                CloseDB();
            }
        }

        protected void gvGlAccCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGlAccCode.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvGlAccCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string id = gvGlAccCode.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(id))
            {
                var svr = new GlAccountCodeAdapter();
                OpenDB();
                // The key id is converted to an integer for Delete, and a failure shows the
                // adapter's error message.
                if (svr.Delete(ref DbConn, id.ToInt()))
                {
                    gvGlAccCode.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                }
                else
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);

                CloseDB();
            }
        }

        public void BindData()
        {
            var svr = new GlAccountCodeAdapter();
            var item = new GlAccountCodeAdapter.Parameter();
            // A default Parameter is passed, and the whole result is bound without paging.
            DataTable dt = svr.Get(ref DbConn, item);

            gvGlAccCode.DataSource = dt.TrimDt();
            gvGlAccCode.DataBind();
        }
       
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var svr = new GlAccountCodeAdapter();
            var item = new GlAccountCodeItem();

            OpenDB();

            // Inserts a blank record and rebinds, so the new empty row appears for editing.
            if (svr.Insert(ref DbConn, item))
            {
                gvGlAccCode.EditIndex = -1;
                BindData();
            }

            CloseDB();
        }

        protected void ddlClaimType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Called when the edit row's claim type changes, to refilter its sub-claim list.
            BindFieldTable();
        }
    }
}
