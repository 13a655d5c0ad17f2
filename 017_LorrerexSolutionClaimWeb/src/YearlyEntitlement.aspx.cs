/*
 * Lists yearly medical entitlements in a GridView, lets one row at a time be edited, and exports
 * the data to Excel. The claim-code ("MED") and sub-claim ("SUB") lookups are fetched once and
 * then kept in ViewState, so later postbacks read the cached copies. RowDataBound fills each row's
 * labels and edit controls and derives the total as BF plus CURRENT and the balance as total minus
 * CONSUMED. Edit, cancel, update and filter changes all set the edit state and then rebind through
 * BindData. Export reads the entitlement table cached under VsEntitlement, normalises it in
 * LoadData, and either queues the report with the report service or generates it directly.
 */
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Web.Base.Reports;
using static Lorrerex.Shared.Resource;
using static Lorrerex.Shared.Resource.Messages;

namespace Lorrerex.Solution.Claim.Web
{
    public partial class YearlyEntitlement : BasePage
    {
        #region ViewState

        /// <summary>
        /// ViewState key for the entitlement table that btnExport_Click reads; a successful update
        /// clears it.
        /// </summary>
        const string VsEntitlement = "Entitlement";
        const String VsMapClaim = "MapClaim";
        const String VsSubClaim = "SubClaim";

        #endregion

        #region Properties

        /// <summary>
        /// On first access the "MED" category is loaded and stored in ViewState. Later accesses,
        /// including those on later postbacks, return the stored table, so code changes made
        /// elsewhere are not seen while this ViewState lives.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (this.ViewState[VsMapClaim] == null)
                {
                    DropDownListManager dropDownListManager = new DropDownListManager(this.Credential, this.ClaimToken);
                    DataTable dt = dropDownListManager.GetCategory("MED", null, null, false);

                    this.ViewState.Add(VsMapClaim, dt);

                    return dt;
                }
                else
                {
                    return (DataTable)this.ViewState[VsMapClaim];
                }
            }
        }

        /// <summary>
        /// Works like MapClaimTable for the "SUB" category, and is used to turn sub-claim codes
        /// into descriptions for display.
        /// </summary>
        private DataTable SubClaimTable
        {
            get
            {
                if (this.ViewState[VsSubClaim] == null)
                {
                    DropDownListManager dropDownListManager = new DropDownListManager(this.Credential, this.ClaimToken);
                    DataTable dt = dropDownListManager.GetCategory("SUB", null, null, false);

                    this.ViewState.Add(VsSubClaim, dt);

                    return dt;
                }
                else
                {
                    return (DataTable)this.ViewState[VsSubClaim];
                }
            }
        }

        #endregion

        #region Event Handler

        protected void Page_Unload(object sender, EventArgs e)
        {
                        
        }

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {           
          
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {         

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Assumes the first cell's first control is the edit ImageButton. While a row is
                // being edited, every other row's edit button is hidden; with EditIndex -1 the
                // buttons keep their default visibility.
                ImageButton lnkEdit = (ImageButton)e.Row.Cells[0].Controls[0];

                if (gvEntitlement.EditIndex > -1)
                {
                    lnkEdit.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                }

                DataRowView drv = (DataRowView)e.Row.DataItem;

                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");

                // Each Label/TextBox pair is looked up with a null check because a row template
                // contains only the controls for its mode.
                if (lblEmpNo != null && !String.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    lblEmpNo.Text = drv["EMP_NO"].ToTrim();
                }

                Label lblEmpName = (Label)e.Row.FindControl("lblEmpName");

                if (lblEmpName != null && !String.IsNullOrEmpty(drv["EMP_NAME"].ToTrim()))
                {
                    lblEmpName.Text = drv["EMP_NAME"].ToTrim();
                }

                Label lblYear = (Label)e.Row.FindControl("lblYear");

                if (lblYear != null && !String.IsNullOrEmpty(drv["YEAR"].ToTrim()))
                {
                    lblYear.Text = drv["YEAR"].ToTrim();
                }

                TextBox txtYear = (TextBox)e.Row.FindControl("txtYear");

                if (txtYear != null && !String.IsNullOrEmpty(drv["YEAR"].ToTrim()))
                {
                    txtYear.Text = drv["YEAR"].ToTrim();
                }

                Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");

                if (lblClaimCode != null && !String.IsNullOrEmpty(drv["CLAIM_CODE"].ToTrim()))
                {
                    lblClaimCode.Text = drv["CLAIM_CODE"].ToTrim();
                }

                DropDownList ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");

                if (ddlClaimCode != null)
                {
                    // Each row binds its own list from the cached table and puts a blank entry
                    // first. SelectedIndex 0 makes the blank the starting choice before
                    // SelectByValue looks for the row's code.
                    this.BindDdl(ddlClaimCode, this.MapClaimTable, false, "CODE", "DESC");

                    ddlClaimCode.Items.Insert(0, new ListItem("", ""));
                    ddlClaimCode.SelectedIndex = 0;
                    ddlClaimCode.SelectByValue(drv["CLAIM_CODE"].ToTrim());
                }

                Label lblSubClaim = (Label)e.Row.FindControl("lblSubClaim");

                if (lblSubClaim != null && !String.IsNullOrEmpty(drv["SUBCLAIM"].ToTrim()))
                {
                    // The label shows the sub-claim description found in SubClaimTable, not the
                    // raw code.
                    lblSubClaim.Text = DataUtil.GetCodeDesc(this.SubClaimTable, drv["SUBCLAIM"].ToTrim());
                }

                DropDownList ddlSubClaim = (DropDownList)e.Row.FindControl("ddlSubClaim");
              
                if (ddlClaimCode != null && ddlSubClaim != null)
                {                    
                    // The sub-claim options depend on the claim code now selected in this row's
                    // list, so this must run after ddlClaimCode has been bound and selected above.
                    this.FillDdlSubClaim(ddlSubClaim, ddlClaimCode.SelectedValue);

                    ddlSubClaim.SelectedIndex = 0;
                    ddlSubClaim.SelectByValue(drv["SUBCLAIM"].ToTrim());
                }
               
                Label lblBringForward = (Label)e.Row.FindControl("lblBringForward");

                if (lblBringForward != null && !String.IsNullOrEmpty(drv["BF"].ToTrim()))
                {
                    // The "#,##0.00" format gives, for example, 1234.5 as "1,234.50".
                    lblBringForward.Text = drv["BF"].ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtBringForward = (CustomTextBox)e.Row.FindControl("txtBringForward");

                if (txtBringForward != null && !String.IsNullOrEmpty(drv["BF"].ToTrim()))
                {                       
                    txtBringForward.Text = drv["BF"].ToDouble().ToString("#,##0.00");
                }

                Label lblCurrent = (Label)e.Row.FindControl("lblCurrent");

                if (lblCurrent != null && !String.IsNullOrEmpty(drv["CURRENT"].ToTrim()))
                {
                    lblCurrent.Text = drv["CURRENT"].ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtCurrent = (CustomTextBox)e.Row.FindControl("txtCurrent");

                if (txtCurrent != null && !String.IsNullOrEmpty(drv["CURRENT"].ToTrim()))
                {                    
                    txtCurrent.Text = drv["CURRENT"].ToDouble().ToString("#,##0.00");
                }

                Label lblTotal = (Label)e.Row.FindControl("lblTotal");

                // The total is shown only when both BF and CURRENT are present; for example, BF
                // 100 and CURRENT 500 give "600.00".
                if (lblTotal != null && !String.IsNullOrEmpty(drv["BF"].ToTrim()) && !String.IsNullOrEmpty(drv["CURRENT"].ToTrim()))
                {
                    lblTotal.Text = (drv["BF"].ToDouble() + drv["CURRENT"].ToDouble()).ToString("#,##0.00");
                }

                Label lblTaken = (Label)e.Row.FindControl("lblTaken");

                if (lblTaken != null)
                {
                    // A blank CONSUMED value is shown as "0.00" instead of leaving the label
                    // empty.
                    lblTaken.Text = String.IsNullOrEmpty(drv["CONSUMED"].ToTrim()) ? "0.00" : drv["CONSUMED"].ToDouble().ToString("#,##0.00");                    
                }

                Label lblBalance = (Label)e.Row.FindControl("lblBalance");

                if (lblBalance != null && lblTotal != null && lblTaken != null)
                {
                    // Works from the label texts just set rather than the row values, so it uses
                    // the two-decimal figures shown.
                    lblBalance.Text = (lblTotal.Text.ToDouble() - lblTaken.Text.ToDouble()).ToString("#,##0.00");                    
                }
            }
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding makes RowDataBound hide the edit buttons of every other row.
            gvEntitlement.EditIndex = e.NewEditIndex;
            this.BindData();            
        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            this.BindData();
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Updating Medical Entitlement

            Int32 id = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            GridViewRow gvr = gvEntitlement.Rows[e.RowIndex];
            string year = ((TextBox)gvr.FindControl("txtYear")).Text;

            // An empty year stops the update with a prompt, and nothing is saved.
            if (String.IsNullOrEmpty(year))
            {
                MsgBox.Prompt(this.Page, String.Format(Alert.RequireInput, "Year"));
                return;
            }

            MedEntHandler handler = new MedEntHandler(this.Credential);

            // Balance is CURRENT plus BF when yearly BF is enabled. For example, CURRENT 500 with
            // BF 100 gives 600; with BF disabled, BringForwardAmount is 0 and the balance is 500.
            MedEntEntity entity = new MedEntEntity
            {
                Id = id,
                Year = year,
                CurrentAmount = (((TextBox)(CustomTextBox)gvr.FindControl("txtCurrent")).Text).ToDouble(),
                BringForwardAmount = this.ClaimToken.EnableYearlyEntitlementBf ? (((TextBox)(CustomTextBox)gvr.FindControl("txtBringForward")).Text).ToDouble() : 0,
                BalanceAmount = (((TextBox)(CustomTextBox)gvr.FindControl("txtCurrent")).Text).ToDouble() + (this.ClaimToken.EnableYearlyEntitlementBf ? (((TextBox)(CustomTextBox)gvr.FindControl("txtBringForward")).Text).ToDouble() : 0),
            };

            // The flag is only ever set to true here; when IsAdjusted returns false, the entity
            // keeps its default value.
            bool IsAdjusted = handler.IsAdjusted(id, entity.CurrentAmount.ToDouble());

            if (IsAdjusted)
            {
                entity.IsAdjusted = true;
            }

            this.Handler.Update<MedEntEntity>(entity);

            gvEntitlement.EditIndex = -1;
            // Removes the cached pre-update table from ViewState before rebinding.
            this.ViewState[VsEntitlement] = null;
            this.BindData();

            MsgBox.Prompt(this.Page, "Record has been updated.");
        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Export does nothing, with no message, when no entitlement table is cached.
            if (this.ViewState[VsEntitlement] != null)
                this.GenerateReport((DataTable)this.ViewState[VsEntitlement]);
        }

        protected void ddlClaimCode_SelectChanged(object sender, SelectionChangedEventArgs e)
        {            
            this.BindData();            
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindData();
        }
      
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Used while a row is being edited: the sub-claim list of the row at EditIndex is
            // rebuilt for the newly chosen claim code.
            this.BindDdlSubClaim();
        }

        private void BindDdlSubClaim()
        {
            if (gvEntitlement.EditIndex > -1)
            {
                GridViewRow gvr = gvEntitlement.Rows[gvEntitlement.EditIndex];

                string claimCode = ((DropDownList)gvr.FindControl("ddlClaimCode")).SelectedValue;

                DropDownList ddlSubClaim = (DropDownList)gvr.FindControl("ddlSubClaim");

                this.FillDdlSubClaim(ddlSubClaim, claimCode);
            }
            
        }

        private void FillDdlClaimCode()
        {
            DropDownListManager manager = new DropDownListManager(this.Credential, this.ClaimToken);
            // The page filter passes true as the fourth argument, while the per-row cache passes
            // false.
            DataTable dt = manager.GetCategory("MED", null, null, true);

            this.BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
        }

        private void FillDdlSubClaim(DropDownList ddlField, string claimCode)
        {
            DropDownListManager manager = new DropDownListManager(this.Credential, this.ClaimToken);
            // Only sub-claims belonging to claimCode are loaded; the blank entry is added after
            // binding, so it is always first.
            DataTable dt = manager.Get("SUB", claimCode).ToTable();

            this.BindDdl(ddlField, dt, false, "CODE", "DESC");
            ddlField.Items.Insert(0, new ListItem("", ""));
        }

        private void FillDdlYear()
        {
            Int32 year = this.SignInToken.Year.ToInt();

            // Adds PeriodYearCount years ending at the sign-in year, oldest first: a count of 3
            // with year Y gives Y-2, Y-1, Y. A count of 0 adds nothing, and the SelectedValue
            // assignment then throws because no item matches.
            for (int i = ClaimToken.PeriodYearCount - 1; i >= 0; i--)
            {
                ddlYear.Items.Add((year - (i)).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            ddlYear.SelectedValue = year.ToString(CultureInfo.InvariantCulture);
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                this.Page.Visible = false;
            }
            else
            {
                this.SignInToken.Location = "Yearly Entitlement Setup";
                // The seventh grid column is shown only when yearly BF is enabled.
                gvEntitlement.Columns[6].Visible = ClaimToken.EnableYearlyEntitlementBf;

            }
        }

        /// <summary>
        /// Changes the passed table in place, which is the cached ViewState table on the export
        /// path. Blank BF, CURRENT, BALANCE and CONSUMED values become 0, and any FINAL_BALANCE
        /// already present is kept.
        /// </summary>
        private DataTable LoadData(DataTable dt)
        {
            dt.TableName = "dtData";

            if (!dt.Columns.Contains("FINAL_BALANCE"))
            {
                DataColumn dc = new DataColumn("FINAL_BALANCE", typeof(double));
                dt.Columns.Add(dc);
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (String.IsNullOrEmpty(dr["BF"].ToTrim()))
                        dr["BF"] = 0;

                    if (String.IsNullOrEmpty(dr["CURRENT"].ToTrim()))
                        dr["CURRENT"] = 0;

                    if (String.IsNullOrEmpty(dr["BALANCE"].ToTrim()))
                        dr["BALANCE"] = 0;

                    if (String.IsNullOrEmpty(dr["CONSUMED"].ToTrim()))
                        dr["CONSUMED"] = 0;

                    if (String.IsNullOrEmpty(dr["FINAL_BALANCE"].ToTrim()))
                    {
                        // FINAL_BALANCE is BALANCE minus CONSUMED, floored at zero: BALANCE 500
                        // with CONSUMED 200 gives 300, and BALANCE 500 with CONSUMED 650 gives 0.
                        // It uses BALANCE, not the grid's BF plus CURRENT.
                        if (dr["CONSUMED"].ToDouble() > dr["BALANCE"].ToDouble())
                            dr["FINAL_BALANCE"] = 0;
                        else
                            dr["FINAL_BALANCE"] = (dr["BALANCE"].ToDouble() - dr["CONSUMED"].ToDouble());
                    }                        
                }
            }

            return dt;
        }

        private void GenerateReport(DataTable dt)
        {
            // The report is queued with the service only when ReportService is exactly "1"; any
            // other value generates it directly.
            BaseReportParam parameters = new BaseReportParam
            {
                ReportId = -1,
                ReportName = "MedEntReport",
                ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Excel,
                Template = "MedEntReport.xls",
                Data = this.LoadData(dt),
                Service = this.ClaimToken.ReportService == "1"                
            };

            var provider = new BaseWebReportProvider { Credential = this.Credential };

            if (parameters.Service)
            {
                var result = provider.Submit(parameters);

                // On a queued submit, a failure shows the service's message, and success redirects
                // to the report log page.
                if (!result.Ok)
                {
                    MsgBox.Prompt(this, result.Message);
                }
                else
                    Response.Redirect("~/Logreport.aspx");
            }
            else
            {
                provider.Generate(parameters);
            }
            
        }       

        #endregion

    }
}
