/*
 * Serves a web page for maintaining benefit schemes and the claim-code entitlement rows under the
 * scheme picked in ddlBenefitScheme. A top panel lists the chosen scheme's rows in gvEntitlement,
 * and a setup panel adds, renames or deletes schemes, with each successful save reloading the page
 * through a redirect. Each session flag drives the grid: RangeEntitlement chooses between the
 * range-based data and the plain max-claim data, and EmpYearlyEntitlement shows or hides the year
 * columns. Handlers that touch the database wrap their work in OpenDB/CloseDB, and BindData and
 * FillDdl expect DbConn to be open already. Claim-code and range-type lookup tables are cached in
 * ViewState so later postbacks reuse them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class EntitlementSetup : FrontEndBasePage
    {
        /// <summary>
        /// ViewState keys under which the two lookup tables are cached between postbacks.
        /// </summary>
        private const string VsClaimCode = "VsClaimCode";
        private const string VsRangeEntType = "VsRangeEntType";
        
        /// <summary>
        /// Indexes into both gvEntitlement.Columns and each row's Cells, so they must match the
        /// grid markup's column order; cells 0 and 1 hold the edit and delete link buttons.
        /// </summary>
        private const int ClaimCodeCol = 2;
        private const int EntitlementCol = 3;
        private const int YearFromCol = 4;
        private const int YearToCol = 5;
        private const int RangeTypeCol = 6;
        private const int RangeEntCol = 7;

        /// <summary>
        /// Claim-code lookup ("MED" category) used to turn stored codes into descriptions; loaded
        /// once, then read from ViewState on later requests, opening and closing its own connection
        /// on the first load.
        /// </summary>
        public DataTable DtClaimCode
        {
            get
            {
                if (ViewState[VsClaimCode] != null) return (DataTable)ViewState[VsClaimCode];
                var zDdlMgr = new DropDownListDataManager();
                OpenDB();
                DataTable dt = zDdlMgr.GetDropDownListCat(ref DbConn, "MED", string.Empty).Table;
                ViewState.Add(VsClaimCode, dt);
                CloseDB();
                return dt;
            }
        }
        /// <summary>
        /// Range-type lookup built from eClaimResources.GetRangeEntType, with each entry's Value as
        /// ID and Key as NAME; it binds the range-type dropdown and maps stored range codes to
        /// names.
        /// </summary>
        public DataTable DtRangeType
        {
            get
            {
                if (ViewState[VsRangeEntType] != null) return (DataTable)ViewState[VsRangeEntType];
                var dtRange = new DataTable();
                dtRange.Columns.Add("ID");
                dtRange.Columns.Add("NAME");
                foreach (var item in eClaimResources.GetRangeEntType)
                {
                    DataRow row = dtRange.NewRow();
                    row["ID"] = item.Value;
                    row["NAME"] = item.Key;
                    dtRange.Rows.Add(row);
                }
                // The copy cached in ViewState is sorted by ID and trimmed, so reads after the
                // first one get that sorted table.
                var sorter = new DataView(dtRange);
                sorter.Sort = "ID";
                ViewState.Add(VsRangeEntType, sorter.ToTable().TrimDt());
                return dtRange;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the no-cache headers and the delete
            // confirmation are always set.
            InitializeControl();
            if (!IsPostBack)
            {
                OpenDB();
                // The scheme list must be filled before BindData, which takes the selected
                // scheme's text as its filter.
                FillDdl();
                BindData();
                // Year columns follow EmpYearlyEntitlement; the plain entitlement column and the
                // two range columns are exclusive, one set shown per RangeEntitlement value.
                gvEntitlement.Columns[YearFromCol].Visible = 
                gvEntitlement.Columns[YearToCol].Visible = EClaimSession.EmpYearlyEntitlement;
                gvEntitlement.Columns[EntitlementCol].Visible = !EClaimSession.RangeEntitlement;
                gvEntitlement.Columns[RangeTypeCol].Visible = 
                gvEntitlement.Columns[RangeEntCol].Visible = EClaimSession.RangeEntitlement;
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);

            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        //FillDdl
        private void FillDdl()
        {
            // Needs DbConn already open; Page_Load opens it before calling this.
            DropDownListDataManager ddlMgr = new DropDownListDataManager();
            DataView SortDv = ddlMgr.GetDropDownListCat(ref DbConn, "BEN", string.Empty);
            ddlBenefitScheme.DataSource = SortDv;
            ddlBenefitScheme.DataBind();
        }

        //Button Event Handler
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // btnCommand_Click branches on CommandName, so the text and the command name are kept
            // identical ("Add" or "Update").
            SetVisibleControl();
            btnCommand.Text = "Add";
            btnCommand.CommandName = btnCommand.Text;
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            SetVisibleControl();
            btnCommand.Text = "Update";
            btnCommand.CommandName = btnCommand.Text;
            // Prefills the setup form with the scheme's current code and description, looked up by
            // the dropdown's selected value; if nothing matches, the text boxes keep whatever they
            // held.
            BenefitSchemeAdapter bsMgr = new BenefitSchemeAdapter();

            OpenDB();
            DataTable dtbssetup = bsMgr.GetBenefitScheme(ref DbConn, ddlBenefitScheme.SelectedValue.Trim());
            if (dtbssetup.Rows.Count > 0)
            {
                txtBenefitScheme.Text = dtbssetup.Rows[0]["CODE"].ToString().Trim();
                txtDesc.Text = dtbssetup.Rows[0]["DESC"].ToString().Trim();
            }
            CloseDB();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            BenefitSchemeAdapter bsMgr = new BenefitSchemeAdapter();
            OpenDB();
            // The delete is keyed by the dropdown item's displayed text, not by its value as Edit
            // uses.
            if (!bsMgr.DeleteBenefitScheme(ref DbConn, ddlBenefitScheme.SelectedItem.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                CloseDB();
                return;
            }
            // Redirecting to the same URL reloads the page so the scheme list no longer shows the
            // deleted entry.
            MsgBox.PromptAndRedirect(this, "Record Deleted Successfully.", Request.RawUrl);
            CloseDB();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // A fresh request to the same URL drops the setup panel and returns to the list view.
            Response.Redirect(Request.RawUrl);
        }

        protected void btnCommand_Click(object sender, EventArgs e)
        {
            // Both fields are required; the first empty one stops the save with a prompt before
            // any database work.
            if (string.IsNullOrEmpty(txtBenefitScheme.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, "Please input Benefit Scheme");
                return;
            }
            if (string.IsNullOrEmpty(txtDesc.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, "Please input Description");
                return;
            }

            string strMsg = string.Empty;
            BenefitSchemeAdapter bsMgr = new BenefitSchemeAdapter();
            OpenDB();
            if (btnCommand.CommandName == "Add")
            {
                // A false result on insert is reported as a duplicate code; new schemes are stored
                // under the "BEN" category that FillDdl reads.
                if (!bsMgr.InsertNewBenefitScheme(ref DbConn, txtBenefitScheme.Text.Trim(), txtDesc.Text.Trim(), "BEN"))
                {
                    MsgBox.MsgPrompt(Page, "Code Existed. Please try another one.");
                    CloseDB();
                    return;
                }
                strMsg = "Record Added Successfully.";
            }
            else if (btnCommand.CommandName == "Update")
            {
                // The old code comes from the dropdown's selected value and the new code and
                // description from the text boxes, so a rename is possible.
                if (!bsMgr.UpdateBenefitScheme(ref DbConn, ddlBenefitScheme.SelectedValue.Trim(), txtBenefitScheme.Text.Trim(), txtDesc.Text.Trim()))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                    CloseDB();
                    return;
                }
                strMsg = "Record Updated Successfully.";
            }
            // If CommandName is neither "Add" nor "Update", strMsg stays empty but the page still
            // redirects.
            MsgBox.PromptAndRedirect(this, strMsg, Request.RawUrl);
            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            var adapter = new BenefitSchemeAdapter();
            OpenDB();
            // Reloads the scheme's current rows from the same source BindData uses, so the new row
            // sits after the saved ones.
            DataTable dt = EClaimSession.RangeEntitlement ? 
                adapter.GetMedSchData(ref DbConn, ddlBenefitScheme.SelectedItem.Text.Trim()) : 
                adapter.GetMedTblData(ref DbConn, ddlBenefitScheme.SelectedItem.Text.Trim());
            DataRow row = dt.NewRow();
            dt.Rows.Add(row);

            // Puts the appended blank row into edit mode; with three saved rows the new row has
            // index 3 and EditIndex becomes 3. Its empty keys send RowUpdating down the insert
            // branch, and nothing is stored until Update is pressed.
            gvEntitlement.EditIndex = dt.Rows.Count - 1;
            gvEntitlement.DataSource = dt;
            gvEntitlement.DataBind();
            CloseDB();
        }

        private void BindData()
        {
            var adapter = new BenefitSchemeAdapter();
            // With no scheme selected the filter is an empty string.
            var selItem = ddlBenefitScheme.SelectedItem != null ? ddlBenefitScheme.SelectedItem.Text : "";
            DataTable dt = EClaimSession.RangeEntitlement ? adapter.GetMedSchData(ref DbConn, selItem) : adapter.GetMedTblData(ref DbConn, selItem);
            // An empty result binds null rather than an empty table.
            gvEntitlement.DataSource = dt != null && dt.Rows.Count > 0 ? dt.TrimDt() : null;
            gvEntitlement.DataBind();
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The first two cells hold the edit and delete LinkButtons, taken as each cell's
                // first control.
                var lnkBtnEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                var lnkBtnDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // While any row is being edited, the buttons are hidden on all other rows so only
                // one row can be acted on at a time.
                if (gvEntitlement.EditIndex > -1)
                {
                    lnkBtnDelete.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                    lnkBtnEdit.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                    
                    if (EClaimSession.RangeEntitlement)
                    {
                        // The range-type list is filled before the selection step further down,
                        // which needs its items present to pick the stored value.
                        var ddlRangeType = (DropDownList)e.Row.Cells[RangeTypeCol].FindControl("ddlRangeType");
                        if (ddlRangeType != null)
                        {
                            ddlRangeType.DataTextField = "NAME";
                            ddlRangeType.DataValueField = "ID";
                            ddlRangeType.DataSource = DtRangeType;
                            ddlRangeType.DataBind();
                        }
                    }
                }
                else
                {
                    // Rows outside edit mode get a browser confirmation before the delete
                    // postback.
                    lnkBtnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                var rowView = (DataRowView)e.Row.DataItem;
                // Rows without a bound data item skip the value formatting below.
                if (rowView == null) return;
                
                var lblEntitlement = e.Row.Cells[EntitlementCol].FindControl("lblEntitlement") as Label;
                if (lblEntitlement != null)
                {
                    // MAX_CLAIM is rounded to two places and shown with thousands separators, so
                    // 1234.567 displays as "1,234.57".
                    lblEntitlement.Text = String.Format("{0:#,0.00}",
                                                        Math.Round(rowView["MAX_CLAIM"].ToDouble(), 2));
                }

                var ddlClaimCode = e.Row.Cells[ClaimCodeCol].FindControl("ddlClaimCode") as DropDownList;
                if (ddlClaimCode != null)
                {
                    ControlUtil.SelectByValue(ddlClaimCode, rowView["CLAIM_CODE"].ToString());
                }

                var lblClaimCode = e.Row.Cells[ClaimCodeCol].FindControl("lblClaimCode") as Label;
                if (lblClaimCode != null)
                {
                    // Swaps the stored claim code already in the label for its description from
                    // the claim-code lookup.
                    lblClaimCode.Text = Helper.GetCodeDesc(DtClaimCode, lblClaimCode.Text);
                }

                var ddlRangeTypeSel = e.Row.Cells[RangeTypeCol].FindControl("ddlRangeType") as DropDownList;
                // Range-type controls are only filled in range mode, where those columns are
                // shown.
                if (ddlRangeTypeSel != null && EClaimSession.RangeEntitlement)
                {
                    ControlUtil.SelectByValue(ddlRangeTypeSel, rowView["RANGE_TYPE"].ToString());
                }

                var lblRangeType = e.Row.Cells[RangeTypeCol].FindControl("lblRangeType") as Label;
                if (lblRangeType != null && EClaimSession.RangeEntitlement)
                {
                    lblRangeType.Text = Helper.GetCodeDesc(DtRangeType, lblRangeType.Text);
                }
            }
        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The second data key is the transaction number; the delete uses DeleteMedSchTbl in
            // both entitlement modes.
            string strTRNNo = gvEntitlement.DataKeys[e.RowIndex].Values[1].ToString().Trim();
            BenefitSchemeAdapter bsMgr = new BenefitSchemeAdapter();

            OpenDB();
            if (!bsMgr.DeleteMedSchTbl(ref DbConn, strTRNNo))
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                CloseDB();
                return;
            }

            // Clears edit mode and rebinds so the grid reflects the removal without a page reload.
            gvEntitlement.EditIndex = -1;
            BindData();
            MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            CloseDB();
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // DataKeys hold the row's ID at position 0 and its transaction number at position 1; a
            // new blank row has both empty.
            string strID = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            string strTRNNo = gvEntitlement.DataKeys[e.RowIndex].Values[1].ToString().Trim();

            GridViewRow row = gvEntitlement.Rows[e.RowIndex];

            double dMaxClaim = ((WebNumericEdit)row.Cells[EntitlementCol].FindControl("wneEntitlement")).Text.ToDouble();
            // The max-claim check only applies outside range mode; a value such as 0.5 fails
            // because it is below 1.
            if (!EClaimSession.RangeEntitlement && dMaxClaim < 1)
            {
                MsgBox.MsgPrompt(Page, "Max Claim must be greater than zero");
                return;
            }

            double dFrom = ((WebNumericEdit)row.Cells[YearFromCol].FindControl("wneYearFrom")).Text.ToDouble();
            // Zero or negative year bounds fall back to an open range: From becomes 0 and To
            // becomes 99.
            dFrom = dFrom <= 0 ? 0 : dFrom;
            double dTo = ((WebNumericEdit)row.Cells[YearToCol].FindControl("wneYearTo")).Text.ToDouble();
            dTo = dTo <= 0 ? 99 : dTo;

            // Both dropdowns are read directly from the edited row.
            var objMed = new MedSchItem
                             {
                                 sSchemeCode = ddlBenefitScheme.SelectedItem.Text.Trim(),
                                 sClaimCode = ((DropDownList)row.Cells[ClaimCodeCol].FindControl("ddlClaimCode")).SelectedValue.Trim(),
                                 sRangeType = ((DropDownList)row.Cells[RangeTypeCol].FindControl("ddlRangeType")).SelectedValue.Trim()
                             };
            
            var tblItem = new MedTblItem
                              {
                                  dMaxClaim = dMaxClaim,
                                  dFrom = dFrom,
                                  dTo = dTo,
                                  iTrnNo = strTRNNo.ToInt32(),
                                  Id = strID.ToInt32()
                              };

            OpenDB();
            var adapter = new BenefitSchemeAdapter();

            // Range mode chooses insert or update by the transaction number; plain mode chooses by
            // ID. A positive key means an existing row is updated, otherwise a new one is
            // inserted.
            if (EClaimSession.RangeEntitlement)
            {
                if (!string.IsNullOrEmpty(strTRNNo.Trim()) && strTRNNo.ToInt32() > 0)
                {
                    if (!adapter.UpdateMedSch(ref DbConn, objMed, tblItem))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    if (!adapter.InsertMedSch(ref DbConn, objMed, tblItem))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                        CloseDB();
                        return;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(strID.Trim()) && strID.ToInt32() > 0)
                {
                    if (!adapter.UpdateMedSchTbl(ref DbConn, objMed, tblItem))
                    {
                        // A failed update in plain mode is reported as the claim code already
                        // existing under this scheme.
                        MsgBox.MsgPrompt(Page, "Duplicate claim code for this benefit scheme has been found.");
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    if (!adapter.InsertMedSchTbl(ref DbConn, objMed, tblItem))
                    {
                        MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
                        CloseDB();
                        return;
                    }
                }
            }
            // Leaving edit mode and rebinding shows the saved values; on any failure above the
            // grid stays in edit mode so the input is kept.
            gvEntitlement.EditIndex = -1;
            BindData();
            CloseDB();
        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // The grid is not rebound automatically on these events, so each sets EditIndex and
            // rebinds with an open connection.
            gvEntitlement.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEntitlement.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }
        
        public void SetVisibleControl()
        {
            // Swaps the list panel for the setup panel used by Add and Edit.
            DivTop.Visible = false;
            divSetup.Visible = true;
        }
        protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the grid for the newly chosen scheme.
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}
