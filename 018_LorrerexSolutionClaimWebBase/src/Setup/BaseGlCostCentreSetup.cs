 /*
  * Shows cost-centre codes (category "CST") in a paged, sortable, searchable grid and lets the
  * user edit each code's map code. Page_Load binds the grid on the first request. The edit,
  * cancel, update, search, sort and pager handlers each change the grid's state and then call
  * BindData. BindData reloads the codes, sorts and filters them in a DataView, and binds the
  * result. Row binding fills each row's labels and text box, and uses CostCentreTable, which is
  * kept in view state after the first read, to turn a code into its description. Only the "hr" and
  * "admin" roles see any content.
  */
 using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using CF2 = Lorrerex.Solution.Claim.Core.Params.CodeParam.Fields;
using CF3 = Lorrerex.Solution.Claim.Core.Params.CodeParam.OrderBys;
using DL2 = Lorrerex.Solution.Claim.Business.Managers.DropDownListManager;
using EF2 = Lorrerex.Solution.Claim.Core.Params.EmployeeParam.Fields;
using EF3 = Lorrerex.Solution.Claim.Core.Params.EmployeeParam.OrderBys;
using UT2 = Lorrerex.Solution.Claim.Core.Utils.DataUtil;
using WU2 = Lorrerex.Solution.Claim.Web.Base.Core.Utils.WebUtil;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseGlCostCentreSetup : BasePage
    {
        #region Objects
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Label lblSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView gvCstCode;
        protected BaseCustomPager pager;

        #endregion


        #region State

        /// <summary>
        /// Code list used only to look up descriptions during row binding. It is fetched on first
        /// access and stored in ViewState under "VsCostCentre", so later postbacks read that
        /// serialized copy instead of calling DL2 again. Codes changed after that first read are
        /// not seen until the page is requested fresh.
        /// </summary>
        DataTable CostCentreTable
        {
            get
            {
                if (ViewState["VsCostCentre"] == null)
                {
                    DL2 dl = new DL2(Credential, ClaimToken);
                    DataTable tbl = dl.GetCategory("CST", null, null, false);
                    ViewState.Add("VsCostCentre", tbl);

                    return tbl;
                }
                else
                    return (DataTable)ViewState["VsCostCentre"];
            }
        }
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Any role other than "hr" or "admin" gets a hidden page. InitControls runs first and
            // already hides the page when the role is empty.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    // Binding only on the first request lets the GridView restore its rows from
                    // view state on postback, so handlers can read DataKeys and the edited
                    // controls before they rebind.
                    if (!Page.IsPostBack)
                    {
                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region gvCstCode

        protected void gvCstCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvCstCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no DataItem, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;
                Label lblCstCode = (Label)e.Row.FindControl("lblCstCode");
                // The label shows the description looked up in CostCentreTable, not the raw CODE.
                // An empty code leaves the label as the markup set it.
                if (lblCstCode != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["CODE"])))
                {
                    lblCstCode.Text = DataUtil.GetCodeDesc(CostCentreTable, Extensions.ToTrim(drv["CODE"]));
                }

                Label lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["MAPCODE"])))
                {
                    lblCode.Text = Extensions.ToTrim(drv["MAPCODE"]);
                }

                // txtCode exists only in the row being edited. In other rows FindControl returns
                // null and this step is skipped.
                TextBox txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(Extensions.ToTrim(drv["MAPCODE"]))) {
                    txtCode.Text = Extensions.ToTrim(drv["MAPCODE"]);
                }
            }
        }

        protected void gvCstCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvCstCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvCstCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCstCode.EditIndex = -1;
            BindData();
        }

        protected void gvCstCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // DataKeys follow the grid's DataKeyNames: position 0 is read as the record id and
            // position 1 as the code.
            int id = (gvCstCode.DataKeys[e.RowIndex].Values.Count > 0 ? Extensions.ToInt(gvCstCode.DataKeys[e.RowIndex].Values[0]) : 0);
            string code = (gvCstCode.DataKeys[e.RowIndex].Values.Count > 0 ? Extensions.ToTrim(gvCstCode.DataKeys[e.RowIndex].Values[1]) : "");
            GridViewRow row = gvCstCode.Rows[e.RowIndex];

            // Only the map code comes from the edited text box, trimmed. The id, the code and the
            // fixed "CST" category are carried over unchanged, so the update targets the same code
            // row.
            CodeEntity newEntity = new CodeEntity
            {
                Id = id,
                Code = code,
                Category = "CST",
                MapCode = ((TextBox)row.FindControl("txtCode")).Text.Trim(),
            };
            Handler.Update<CodeEntity>(newEntity, null, true);

            // Leaving edit mode before rebinding makes the grid show the saved row as read-only
            // again.
            gvCstCode.EditIndex = -1;

            BindData();
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void gvCstCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }
        #endregion
                        
        #region btnSearch

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion
               
        #region ddlSortBy

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #region pager
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvCstCode.EditIndex = -1;
            gvCstCode.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            // The pager reports 1-based page numbers, while GridView.PageIndex is 0-based: page 3
            // becomes index 2, and 0 or a negative number becomes index 0. Edit mode is cleared
            // first so that an edit row index from another page does not carry over.
            gvCstCode.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            BindData();
        }
        #endregion
        #endregion
                
        #region Methods

        void BindData()
        {
            // Requests only CST codes that have a code and whose first description does not match
            // ClaimToken.IgnorePrefixCode, ordered by code. The ddlSortBy value then re-sorts the
            // rows in the DataView.
            CodeParam p = new CodeParam
            {
                Field = CF2.CODE_DESCRIPTION1,
            };
            p.Query.Category = "CST";
            p.Query.IsNotNullCode = true;
            p.Query.NotLikeDescription1 = ClaimToken.IgnorePrefixCode;
            p.OrderBy = CF3.CODE;

            DataTable tbl = Handler.Get<CodeEntity, CodeParam>(p);

            DataView dv = new DataView(tbl);
            dv.Sort = ddlSortBy.SelectedValue;
            // The search text becomes a DataView LIKE filter on the column chosen in ddlSearch.
            // Single quotes are doubled, and *, %, [ and ] are wrapped in brackets so they match
            // literally. For example, typing 50% gives the filter like '%50[%]%'.
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            // ToTable copies the rows in their sorted, filtered order, so the pager and the grid
            // see only the matching rows.
            tbl = dv.ToTable();

            pager.SetPager(tbl, null, gvCstCode);
            gvCstCode.DataSource = tbl;
            gvCstCode.DataBind();
            // HeaderRow can be null, for example when no rows are bound, so it is checked before
            // the header is marked for rendering as a table head section.
            if (gvCstCode.HeaderRow != null)
                gvCstCode.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        private void InitControls()
        {
            WU2.SetNoCache(this);

            // An empty role hides the page. Otherwise this page's name is stored in
            // SignInToken.Location.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
                SignInToken.Location = "GL Cost Centre Setup";
        }
        #endregion

    }
}
