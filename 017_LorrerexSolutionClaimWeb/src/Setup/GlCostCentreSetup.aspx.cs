/*
 * Lets admin and HR users view and edit the map code attached to each cost centre code ("CST"
 * category). A GridView is switched between display and edit mode. Each row shows the cost
 * centre's description, looked up in a code table cached in view state, with its MAPCODE shown in
 * a label or an edit box. Edit and cancel set the grid's EditIndex and rebind. Saving writes the
 * trimmed map code back through Handler.Update, leaves edit mode and rebinds. The search and sort
 * controls also rebind the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Web.Misc.MsgBoxs;
using WebUtil = Lorrerex.Solution.Claim.Web.Core.Utils.WebUtil;
using DataUtil = Lorrerex.Solution.Claim.Core.Utils.DataUtil;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class GlCostCentreSetup : BasePage
    {
        #region Constant Variables

        #endregion

        #region Properties

        /// <summary>
        /// The "CST" code table is fetched once from DropDownListManager and stored in view state
        /// under "VsCostCentre". Later postbacks reuse it without querying again.
        /// </summary>
        private DataTable CostCentreTable
        {
            get
            {
                if (this.ViewState["VsCostCentre"] == null)
                {
                    var manager = new DropDownListManager(Credential, ClaimToken);
                    var table = manager.GetCategory("CST");
                    ViewState.Add("VsCostCentre", table);
                    return table;
                }

                return (DataTable)this.ViewState["VsCostCentre"];
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The grid is bound only on the first request. Afterwards, edit, cancel, update, search
        /// and sort each rebind it themselves.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        BindData();
                    }
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvCstCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvCstCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Empty or whitespace CODE and MAPCODE values leave the controls with whatever the
                // markup gave them. Otherwise the code is shown as its description from
                // CostCentreTable, and the map code goes into the label or the edit box, whichever
                // this row has.
                var row = (DataRowView)e.Row.DataItem;
                var lblCstCode = (Label)e.Row.FindControl("lblCstCode");
                if (lblCstCode != null && !string.IsNullOrEmpty(row["CODE"].ToTrim()))
                {
                    lblCstCode.Text = DataUtil.GetCodeDesc(this.CostCentreTable, row["CODE"].ToTrim());
                }

                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(row["MAPCODE"].ToTrim()))
                {
                    lblCode.Text = row["MAPCODE"].ToTrim();
                }

                var txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(row["MAPCODE"].ToTrim()))
                {
                    txtCode.Text = row["MAPCODE"].ToTrim();
                }
            }
        }

        /// <summary>
        /// Setting EditIndex and rebinding re-renders the chosen row with its edit template, which
        /// holds txtCode.
        /// </summary>
        protected void gvCstCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvCstCode.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        protected void gvCstCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCstCode.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// Data key value 0 is the record id and value 1 the cost centre code, with 0 and "" used
        /// when the row has no keys. Only MapCode comes from user input, trimmed from txtCode.
        /// EditIndex is reset to -1 before rebinding so the grid leaves edit mode.
        /// </summary>
        protected void gvCstCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvCstCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCstCode.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var code = gvCstCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCstCode.DataKeys[e.RowIndex].Values[1].ToTrim() : "";
            var row = gvCstCode.Rows[e.RowIndex];

            var cstCode = new CodeEntity
            {
                Id = id,
                Code = code,
                Category = "CST",
                MapCode = ((TextBox)row.FindControl("txtCode")).Text.Trim()
            };

            Handler.Update<CodeEntity>(cstCode);

            gvCstCode.EditIndex = -1;
            BindData();
            MsgBox.Prompt(this.Page, "Record has been updated.");
        }

        protected void gvCstCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
            SignInToken.Location = "GL Cost Centre Setup";
        }
    }
}
