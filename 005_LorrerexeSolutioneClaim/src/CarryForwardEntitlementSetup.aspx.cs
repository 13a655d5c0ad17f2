/*
 * Maintains a yearly table of carried-forward entitlement per employee. The user picks a year and
 * the grid lists that year's rows, and from there the user can generate the rows, regenerate them
 * from scratch, or edit one row's amount in place. Every handler follows the same pattern: it
 * opens the shared DbConn, does its work, calls BindData to reload the grid and closes the
 * connection. BindData also decides which of the Process and Recalculate buttons can be used. The
 * year list must be filled before the first BindData, because BindData reads the selected year
 * from it.
 */
using FlexCel.Core;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using System.Globalization;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    public partial class CarryForwardEntitlementSetup : BasePage
    {
        #region Page Events

        /// <summary>
        /// Called on every request, postbacks included, so each response gets both the no-cache
        /// headers and the history-forward script.
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            // Only the first request fills the year list and binds the grid, because filling the
            // list again on a postback would append a second copy of every year.
            if (!IsPostBack)
            {
                FillDdlYear();

                OpenDB();
                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// Handlers already close their own connection, so this call may run after the connection
        /// is closed.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        #endregion

        #region Arrange Data

        /// <summary>
        /// Requires an open DbConn. Loads the carry-forward rows for the selected year and, when a
        /// company filter can be derived, narrows them to those companies. It then binds the grid
        /// and toggles the two action buttons.
        /// </summary>
        public void BindData()
        {
            string companyCode = string.Empty;
            ClaimTemplateAdapter adp = new ClaimTemplateAdapter();
            DataTable dtClaimTemp = adp.GetClaimTemplate(ref DbConn);

            //evrato automatic claim
            if (dtClaimTemp != null && dtClaimTemp.Rows.Count > 0)
            {
                // The company filter is derived only when the session has a flexi claim code;
                // otherwise companyCode stays empty and every row for the year is shown.
                if (!string.IsNullOrEmpty(EClaimSession.EvratoFlexiClaimCode))
                {
                    // If several templates share the code, the last matching row's MCODE is kept,
                    // because each iteration overwrites companyCode.
                    foreach (DataRow dr in dtClaimTemp.Rows.Cast<DataRow>()
                                                      .Where(dr => dr["CODE"].ToString().Trim() == EClaimSession.EvratoFlexiClaimCode))
                    {
                        companyCode = dr["MCODE"].ToString().Trim();
                    }
                }
            }

            EntitlementCarryForwardAdapter entfwdadp = new EntitlementCarryForwardAdapter();
            EntitlementCarryForwardAdapter.Parameter param = new EntitlementCarryForwardAdapter.Parameter
            {
                Field = EntitlementCarryForwardAdapter.Field.All,
                OrderBy = EntitlementCarryForwardAdapter.OrderBy.None,
                Query = { Year = Extensionz.ToInt(ddlYear.SelectedValue) }
            };

            DataView dv = new DataView(entfwdadp.Get(ref DbConn,param));

            if (!string.IsNullOrEmpty(companyCode))
            {
                // MCODE may hold a comma-separated list, e.g. "A01,B02" becomes COMPANY_CODE IN
                // ('A01','B02'). The pieces are not trimmed, so spaces next to a comma stay part
                // of the code.
                dv.RowFilter = "COMPANY_CODE IN ('" + string.Join("','", companyCode.Split(',')) + "')";
            }
                
            gvEntitlement.DataSource = dv;
            gvEntitlement.DataBind();

            // Process is usable only while the year has no rows and Recalculate only once it has
            // some, so the two buttons are never enabled together. The count is taken after the
            // company filter, so rows hidden by the filter do not count.
            btnProcess.Enabled = gvEntitlement.Rows.Count == 0;
            btnRecalculate.Enabled = gvEntitlement.Rows.Count > 0;
        }
        #endregion

        #region gvEntitlement

        private void FillDdlYear()
        {
            // Lists the years from the current period's year (the first four characters of
            // LoginSession.Period) down to 2008, newest first, so the first item, the current
            // year, is selected by default.
            for (int i = Extensionz.ToInt32(LoginSession.Period.Substring(0, 4)); i >= 2008; i--)
            {
                ddlYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture),
                                               i.ToString(CultureInfo.InvariantCulture)));
            }
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Expects the first cell to hold the edit link as its first control.
                LinkButton lnkBtnEdit = (LinkButton)e.Row.Cells[0].Controls[0];

                // While a row is being edited, the edit links on all other rows are hidden so only
                // one row can be edited at a time; at -1 every link keeps its default visibility.
                if (gvEntitlement.EditIndex > -1)
                {
                    lnkBtnEdit.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                }

                DataRowView drv = (DataRowView)e.Row.DataItem;

                if (drv != null)
                {
                    Label lblPoints = (Label)e.Row.FindControl("lblPoints");

                    if (lblPoints != null)
                    {
                        // Shows the entitlement rounded to two places with thousands separators,
                        // e.g. 1234.567 becomes "1,234.57".
                        lblPoints.Text = string.Format("{0:#,0.00}",
                                                       Math.Round(Extensionz.ToDouble(drv["ENTITLEMENT"]), 2));
                    }
                }
            }
        }

        /// <summary>
        /// The new edit index only takes effect when the grid is rebound, which renders the edit
        /// template for that row.
        /// </summary>
        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEntitlement.EditIndex = e.NewEditIndex;

            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The employee number comes from the row's label and the new amount from the numeric
            // editor. The year comes from the dropdown, so the update targets the year on screen.
            GridViewRow row = gvEntitlement.Rows[e.RowIndex];

            EntitlementCarryForwardItem item = new EntitlementCarryForwardItem
                                             {
                                                 Year = Extensionz.ToInt(ddlYear.SelectedValue),
                                                 EmpNo = ((Label)row.FindControl("lblEmpNo")).Text.Trim(),
                                                 Entitlement = Extensionz.
                                                               ToDouble(((WebNumericEdit)row.FindControl("wnePoints")).Text)
                                             };

            EntitlementCarryForwardAdapter entfwdadp = new EntitlementCarryForwardAdapter();

            OpenDB();
            // On failure the grid is not rebound and EditIndex is unchanged, so the row stays in
            // edit mode and the user can correct the value and retry.
            if (!entfwdadp.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, entfwdadp.ErrMsg);
                CloseDB();
                return;
            }

            // Edit mode is cleared before rebinding so the updated row renders read-only.
            gvEntitlement.EditIndex = -1;

            BindData();

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            CloseDB();
        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Discards the edit by clearing the edit index and reloading the stored values.
            gvEntitlement.EditIndex = -1;

            OpenDB();
            BindData();
            CloseDB();
        }

        #endregion

        #region btnProcess

        /// <summary>
        /// Generates the carry-forward rows for the selected year from the login date and company.
        /// The button is enabled only when BindData found no rows for that year.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            OpenDB();

            EntitlementCarryForwardAdapter entfwdadp = new EntitlementCarryForwardAdapter();
            if (!entfwdadp.EvratoProcessCarryForwardFlexiEntitlement(ref DbConn,
                                                                    Extensionz.ToDateTime(LoginSession.LoginDate),
                                                                    ddlYear.SelectedValue,
                                                                    LoginSession.Company))
            {
                MsgBox.MsgPrompt(Page, entfwdadp.ErrMsg);
                CloseDB();
                return;
            }

            BindData();

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            CloseDB();
        }
        #endregion

        #region btnRecalculate

        /// <summary>
        /// Regenerates the year by deleting all its rows and then running the same generation as
        /// Process. If generation fails after the delete, this handler does not restore the deleted
        /// rows.
        /// </summary>
        protected void btnRecalculate_Click(object sender, EventArgs e)
        {
            OpenDB();

            EntitlementCarryForwardAdapter entfwdadp = new EntitlementCarryForwardAdapter();

            //purge all records  
            if (!entfwdadp.Delete(ref DbConn, ddlYear.SelectedValue))
            {
                MsgBox.MsgPrompt(Page, entfwdadp.ErrMsg);
                CloseDB();
                return;
            }

            if (!entfwdadp.EvratoProcessCarryForwardFlexiEntitlement(ref DbConn,
                                                                    Extensionz.ToDateTime(LoginSession.LoginDate),
                                                                    ddlYear.SelectedValue,
                                                                    LoginSession.Company))
            {
                MsgBox.MsgPrompt(Page, entfwdadp.ErrMsg);
                CloseDB();
                return;
            }

            BindData();

            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            CloseDB();
        }
        #endregion


        #region Others

        /// <summary>
        /// Rebinding for the new year also decides again which of Process and Recalculate is
        /// enabled.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        #endregion
    }
}
