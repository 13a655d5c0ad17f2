/*
 * Maintains a company's GL account mapping rows in an editable grid page. On the first request,
 * Page_Load fills the company list and calls BindData. BindData loads the company's mappings,
 * sorts and filters them in a DataView, can add a blank row for a new record, and hands the result
 * to the pager and grid. RowDataBound fills each row's labels and edit controls, using lookup
 * lists cached in ViewState. The update, delete and seed handlers write GlMappingEntity records
 * through Handler and then call BindData again so the grid shows what was stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseGlAccountSetup : BasePage
    {
        #region Controls

        protected ScriptManager ScriptManager1;
        protected Label lblCompanyCode;
        protected DropDownList ddlCompanyCode;
        protected Button btnCreate;

        protected Label lblSortBy;
        protected DropDownList ddlSortBy;
        protected DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected Button btnSearch;

        protected GridView gvAccount;
        protected BaseCustomPager pager;
        #endregion

        #region Private Properties

        /// <summary>
        /// Claim code lookup table from the "MED" category. It is loaded on first use and kept in
        /// ViewState, so later postbacks read it from the page state instead of calling
        /// DropDownListManager again. RowDataBound uses it both to turn a stored code into a label
        /// description and to fill the edit row's claim dropdown.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    var dm = new DropDownListManager(Credential, ClaimToken);
                    var table = dm.GetCategory("MED");

                    ViewState.Add("VsMapClaim", table);

                    return table;
                }

                return (DataTable)ViewState["VsMapClaim"];
            }
        }

        /// <summary>
        /// Every "SUB" entry, not filtered by claim code, cached in ViewState like MapClaimTable.
        /// It is only used to turn a stored sub claim code into label text. The edit dropdown
        /// instead gets a list filtered by claim code from FillDdlSubClaim.
        /// </summary>
        private DataTable SubClaimTable
        {
            get
            {
                if (ViewState["VsSubClaim"] == null)
                {
                    var dm = new DropDownListManager(Credential, ClaimToken);
                    var table = dm.Get("SUB").ToTable();

                    ViewState.Add("VsSubClaim", table);

                    return table;
                }

                return (DataTable)ViewState["VsSubClaim"];
            }
        }

        /// <summary>
        /// Debit/credit choices cached in ViewState the same way. Keys are stored codes and values
        /// are display text.
        /// </summary>
        private Dictionary<string, string> DrCrDictionary
        {
            get
            {
                if (ViewState["VsDrCr"] == null)
                {
                    var dictionary = Resource.GetDrCr;
                    ViewState.Add("VsDrCr", dictionary);

                    return dictionary;
                }

                return (Dictionary<string, string>)ViewState["VsDrCr"];
            }
        }

        #endregion
        #region Page Events

        /// <summary>
        /// InitControls runs on every request, including postbacks, before the role check. Filling
        /// the dropdowns and binding happen only on the first request; after that, the grid and
        /// dropdown contents come back from view state until an event calls BindData.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Besides the class attribute, this switch shows the page to the "hr" and "admin"
            // roles and hides it for any other role value.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        // The company list must be filled before BindData, because BindData
                        // filters its query by ddlCompanyCode.SelectedValue.
                        FillDdlCompanyCode();
                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e) { }

        #endregion

        #region Control Events

        private struct Column
        {
            public const int Control = 0;
            public const int AccountCode = 1;
            public const int AccountDescription = 2;
            public const int Code = 5;
            public const int MapCode = 6;
            public const int Field = 7;
            public const int AdditionalAccountCode = 8;
            public const int Taxable = 9;
            public const int CostCentre = 10;
            public const int ProductCode = 11;
            public const int DrCr = 12;
            public const int Group = 13;
            public const int OrderNo = 14;
        }

        protected void gvAccount_RowCommand(object sender, GridViewCommandEventArgs e) { }
        /// <summary>
        /// Only data rows are handled. The same code serves both the display template and the edit
        /// template: FindControl returns null for controls the current template lacks, so each null
        /// check skips them. A value that trims to empty leaves the label or text box unchanged,
        /// and the checkboxes stay unticked.
        /// </summary>
        protected void gvAccount_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;
                #region Account Code

                var lblAccCode = (Label)e.Row.FindControl("lblAccCode");
                if (lblAccCode != null && !string.IsNullOrEmpty(drv["ACCOUNT_CODE"].ToTrim()))
                    lblAccCode.Text = drv["ACCOUNT_CODE"].ToTrim();

                var txtAccCode = (TextBox)e.Row.FindControl("txtAccCode");
                if (txtAccCode != null && !string.IsNullOrEmpty(drv["ACCOUNT_CODE"].ToTrim()))
                    txtAccCode.Text = drv["ACCOUNT_CODE"].ToTrim();

                #endregion
                #region Account Description

                var lblAccDesc = (Label)e.Row.FindControl("lblAccDesc");
                if (lblAccDesc != null && !string.IsNullOrEmpty(drv["ACCOUNT_DESC"].ToTrim()))
                    lblAccDesc.Text = drv["ACCOUNT_DESC"].ToTrim();

                var txtAccDesc = (TextBox)e.Row.FindControl("txtAccDesc");
                if (txtAccDesc != null && !string.IsNullOrEmpty(drv["ACCOUNT_DESC"].ToTrim()))
                    txtAccDesc.Text = drv["ACCOUNT_DESC"].ToTrim();

                #endregion
                #region Claim Code

                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                // The label shows the description looked up in MapClaimTable, not the raw code.
                if (lblClaimCode != null && !string.IsNullOrEmpty(drv["CLAIM_CODE"].ToTrim()))
                    lblClaimCode.Text = DataUtil.GetCodeDesc(MapClaimTable, drv["CLAIM_CODE"].ToTrim());

                var ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    BindDdl(ddlClaimCode, MapClaimTable);
                    // The blank first item stays selected when the row's claim code is empty or
                    // not in the list. SelectByValue then moves the selection to the stored code
                    // when it matches an item.
                    ddlClaimCode.Items.Insert(0, new ListItem("", ""));
                    ddlClaimCode.SelectedIndex = 0;

                    WebUtil.SelectByValue(ddlClaimCode, drv["CLAIM_CODE"].ToTrim());
                }
                #endregion
                #region Sub Claim

                var lblSubClaim = (Label)e.Row.FindControl("lblSubClaim");
                if (lblSubClaim != null && !string.IsNullOrEmpty(drv["SUB_CLAIM"].ToTrim()))
                    lblSubClaim.Text = DataUtil.GetCodeDesc(SubClaimTable, drv["SUB_CLAIM"].ToTrim());

                var ddlSubClaim = (DropDownList)e.Row.FindControl("ddlSubClaim");
                // The sub claim block depends on the claim dropdown already being bound and
                // selected above. Its SelectedValue picks which sub claims are loaded. A row with
                // no claim code passes "", so only the blank item is added.
                if (ddlClaimCode != null && ddlSubClaim != null)
                {
                    FillDdlSubClaim(ddlSubClaim, ddlClaimCode.SelectedValue);
                    ddlSubClaim.SelectedIndex = 0;

                    WebUtil.SelectByValue(ddlSubClaim, drv["SUB_CLAIM"].ToTrim());
                }

                #endregion
                #region Code

                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(drv["CODE"].ToTrim()))
                    lblCode.Text = drv["CODE"].ToTrim();
                var txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(drv["CODE"].ToTrim()))
                    txtCode.Text = drv["CODE"].ToTrim();
                #endregion
                #region Map Code

                var lblMapCode = (Label)e.Row.FindControl("lblMapCode");
                if (lblMapCode != null && !string.IsNullOrEmpty(drv["MAPCODE"].ToTrim()))
                    lblMapCode.Text = drv["MAPCODE"].ToTrim();
                var txtMapCode = (TextBox)e.Row.FindControl("txtMapCode");
                if (txtMapCode != null && !string.IsNullOrEmpty(drv["MAPCODE"].ToTrim()))
                    txtMapCode.Text = drv["MAPCODE"].ToTrim();
                #endregion
                #region Field

                var lblField = (Label)e.Row.FindControl("lblField");
                if (lblField != null && !string.IsNullOrEmpty(drv["FIELD"].ToTrim()))
                    lblField.Text = drv["FIELD"].ToTrim();
                var txtField = (TextBox)e.Row.FindControl("txtField");
                if (txtField != null && !string.IsNullOrEmpty(drv["FIELD"].ToTrim()))
                    txtField.Text = drv["FIELD"].ToTrim();

                #endregion
                #region Additional Account Code

                var lblAddAccCode = (Label)e.Row.FindControl("lblAddAccCode");
                if (lblAddAccCode != null && !string.IsNullOrEmpty(drv["ADDITIONAL_ACCOUNT_CODE"].ToTrim()))
                    lblAddAccCode.Text = drv["ADDITIONAL_ACCOUNT_CODE"].ToTrim();

                var txtAddAccCode = (TextBox)e.Row.FindControl("txtAddAccCode");
                if (txtAddAccCode != null && !string.IsNullOrEmpty(drv["ADDITIONAL_ACCOUNT_CODE"].ToTrim()))
                    txtAddAccCode.Text = drv["ADDITIONAL_ACCOUNT_CODE"].ToTrim();

                #endregion
                #region Taxable

                var lblTaxable = (Label)e.Row.FindControl("lblTaxable");
                // Labels show the flag through ReturnYesNo, while the edit checkbox is set from
                // the value's ToBoolean conversion.
                if (lblTaxable != null && !string.IsNullOrEmpty(drv["IS_TAXABLE"].ToTrim()))
                    lblTaxable.Text = AppUtil.ReturnYesNo(drv["IS_TAXABLE"].ToTrim());

                var chkTaxable = (CheckBox)e.Row.FindControl("chkTaxable");
                if (chkTaxable != null && !string.IsNullOrEmpty(drv["IS_TAXABLE"].ToTrim()))
                    chkTaxable.Checked = drv["IS_TAXABLE"].ToBoolean();
                #endregion
                #region Cost Centre and Product Code

                var lblCostCentre = (Label)e.Row.FindControl("lblCostCentre");
                if (lblCostCentre != null && !string.IsNullOrEmpty(drv["IS_COST_CENTRE_CODE"].ToTrim()))
                    lblCostCentre.Text = AppUtil.ReturnYesNo(drv["IS_COST_CENTRE_CODE"].ToTrim());

                var chkCostCentre = (CheckBox)e.Row.FindControl("chkCostCentre");
                if (chkCostCentre != null && !string.IsNullOrEmpty(drv["IS_COST_CENTRE_CODE"].ToTrim()))
                    chkCostCentre.Checked = drv["IS_COST_CENTRE_CODE"].ToBoolean();

                var lblProductCode = (Label)e.Row.FindControl("lblProductCode");
                if (lblProductCode != null && !string.IsNullOrEmpty(drv["IS_PRODUCT_CODE"].ToTrim()))
                    lblProductCode.Text = AppUtil.ReturnYesNo(drv["IS_PRODUCT_CODE"].ToTrim());

                var chkProductCode = (CheckBox)e.Row.FindControl("chkProductCode");
                if (chkProductCode != null && !string.IsNullOrEmpty(drv["IS_PRODUCT_CODE"].ToTrim()))
                    chkProductCode.Checked = drv["IS_PRODUCT_CODE"].ToBoolean();
                #endregion
                #region DrCr

                var lblDrCr = (Label)e.Row.FindControl("lblDrCr");
                if (lblDrCr != null && !string.IsNullOrEmpty(drv["DR_CR"].ToTrim()))
                    lblDrCr.Text = DrCrDictionary.FirstOrDefault(o => o.Key == drv["DR_CR"].ToTrim()).Value;

                var ddlDrCr = (DropDownList)e.Row.FindControl("ddlDrCr");
                if (ddlDrCr != null)
                {
                    BindDdl(ddlDrCr, DrCrDictionary);
                    ddlDrCr.Items.Insert(0, new ListItem("", ""));
                    ddlDrCr.SelectedIndex = 0;

                    WebUtil.SelectByValue(ddlDrCr, drv["DR_CR"].ToTrim());
                }
                #endregion
                #region Group

                var lblGroup = (Label)e.Row.FindControl("lblGroup");
                if (lblGroup != null && !string.IsNullOrEmpty(drv["GROUP"].ToTrim()))
                    lblGroup.Text = drv["GROUP"].ToTrim();

                var txtGroup = (TextBox)e.Row.FindControl("txtGroup");
                if (txtGroup != null && !string.IsNullOrEmpty(drv["GROUP"].ToTrim()))
                    txtGroup.Text = drv["GROUP"].ToTrim();

                #endregion
                #region Order No

                var lblOrderNo = (Label)e.Row.FindControl("lblOrderNo");
                if (lblOrderNo != null && !string.IsNullOrEmpty(drv["ORDER_NO"].ToTrim()))
                    lblOrderNo.Text = drv["ORDER_NO"].ToTrim();

                var txtOrderNo = (TextBox)e.Row.FindControl("txtOrderNo");
                if (txtOrderNo != null && !string.IsNullOrEmpty(drv["ORDER_NO"].ToTrim()))
                    txtOrderNo.Text = drv["ORDER_NO"].ToTrim();

                #endregion
            }
        }

        /// <summary>
        /// Setting EditIndex and rebinding makes the grid render that row with its edit template.
        /// The cancel handler uses -1 to return every row to display mode.
        /// </summary>
        protected void gvAccount_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAccount.EditIndex = e.NewEditIndex;
            BindData();
        }
        protected void gvAccount_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvAccount.EditIndex = -1;
            BindData();
        }
        /// <summary>
        /// The record id is the row's first data key. If it is absent, or converts to 0 (for
        /// example on the blank row added by BindData(true)), the entity is inserted. Any positive
        /// id updates the existing record. The company always comes from the page's company
        /// dropdown, not from the row.
        /// </summary>
        protected void gvAccount_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvAccount.DataKeys[e.RowIndex].Values.Count > 0 ? gvAccount.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvAccount.Rows[e.RowIndex];

            var gl = new GlMappingEntity
            {
                Id = id,
                Company = ddlCompanyCode.SelectedValue,
                AccountCode = ((TextBox)row.FindControl("txtAccCode")).Text,
                AccountDescription = ((TextBox)row.FindControl("txtAccDesc")).Text,
                ClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                SubClaim = ((DropDownList)row.FindControl("ddlSubClaim")).SelectedValue,
                Field = ((TextBox)row.FindControl("txtField")).Text,
                DrCr = ((DropDownList)row.FindControl("ddlDrCr")).SelectedValue,
                Group = ((TextBox)row.FindControl("txtGroup")).Text,
                OrderNo = ((TextBox)row.FindControl("txtOrderNo")).Text,
                Code = ((TextBox)row.FindControl("txtCode")).Text,
                MapCode = ((TextBox)row.FindControl("txtMapCode")).Text,
                IsTaxable = ((CheckBox)row.FindControl("chkTaxable")).Checked,
                AdditionalAccountCode = ((TextBox)row.FindControl("txtAddAccCode")).Text,
                IsCostCentreCode = ((CheckBox)row.FindControl("chkCostCentre")).Checked,
                IsProductCode = ((CheckBox)row.FindControl("chkProductCode")).Checked
            };
            if (gl.Id > 0) Handler.Update<GlMappingEntity>(gl); else Handler.Insert<GlMappingEntity>(gl);

            // Leaving edit mode before rebinding makes the saved row reload from the store in
            // display form.
            gvAccount.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, (gl.Id > 0) ? "Record has been updated." : "Record has been inserted.");
        }
        /// <summary>
        /// Only rows with a positive id are deleted. For the unsaved blank row nothing is sent, and
        /// the grid is not rebound, so that row stays on screen.
        /// </summary>
        protected void gvAccount_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvAccount.DataKeys[e.RowIndex].Values.Count > 0 ? gvAccount.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var gl = new GlMappingEntity { Id = id };

            if (gl.Id > 0)
            {
                Handler.Delete<GlMappingEntity>(gl);
                gvAccount.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e) { BindData(); }
        /// <summary>
        /// Rebinds with a blank row added at the top and put straight into edit mode, so
        /// RowUpdating saves it as an insert.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e) { BindData(true); }
        /// <summary>
        /// Seeds the selected company's mappings with one row for each claim code and sub claim
        /// pair returned by CodeHandler. The rows are sorted by CODE so inserts go in claim code
        /// order. Each new entity carries only the claim code, sub claim and company, and the other
        /// fields are filled in later through the grid. The rows already stored are not checked
        /// here. BindData hides this button once the company has any mapping.
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            var ch = new CodeHandler(Credential);
            var table = ch.GetAllClaimCodeAndSubClaim();

            if (table == null || table.Rows.Count < 1)
            {
                MsgBox.Prompt(Page, "No records found.");
                return;
            }

            var dv = new DataView(table) { Sort = "CODE" };
            var tbl = dv.ToTable();

            foreach (DataRow dr in tbl.Rows)
            {
                var gl = new GlMappingEntity
                {
                    ClaimCode = dr["CODE"].ToTrim(),
                    SubClaim = dr["SUBCLAIM"].ToTrim(),
                    Company = ddlCompanyCode.SelectedValue
                };
                Handler.Insert<GlMappingEntity>(gl);
            }

            BindData();
            MsgBox.Prompt(Page, string.Format("{0} has been created.", "Account Code Table"));
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        /// <summary>
        /// Only the edit row's sub claim list is refilled. The grid is not rebound, so other
        /// unsaved values typed into that row are kept.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e) { BindDdlSubClaim(); }
        protected void ddlCompanyCode_SelectedIndexChanged(object sender, EventArgs e) { BindData(); }
        #endregion

        #region Event Sort

        /// <summary>
        /// The pager's page number starts at 1, while GridView.PageIndex starts at 0. For example,
        /// page 3 becomes index 2, and 0 or any negative number becomes 0. Editing is cancelled
        /// first, since the edit index would otherwise point at a row on the new page.
        /// </summary>
        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvAccount.EditIndex = -1;
            gvAccount.PageSize = e.CurrentPageSize;
            pager.PageSize = e.CurrentPageSize;
            gvAccount.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Gets the grid's rows in four steps: query the selected company's mappings, sort and
        /// filter them in memory, optionally put a blank row first, then bind. Every grid event
        /// that changes data, paging or edit state ends by calling this method.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            var param = new GlMappingParam
            {
                Field = GlMappingParam.Fields.BasedOnSort,
                Query = { Company = ddlCompanyCode.SelectedValue },
                OrderBy = GlMappingParam.OrderBys.BasedOnSort
            };
            var tbl = Handler.Get<GlMappingEntity>(param);
            // The seed button is shown only while the company has no mappings at all. This is
            // judged on the unfiltered result, before any search is applied.
            btnCreate.Visible = (tbl == null || tbl.Rows.Count == 0);


            // The sort dropdown's value is used as the DataView sort expression exactly as it is.
            // The search dropdown's value is likewise used as the column name in the filter below.
            var dv = new DataView(tbl) { Sort = ddlSortBy.SelectedValue };
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                // Single quotes are doubled, and *, %, [ and ] are each wrapped in brackets so
                // they match literally inside LIKE. For example, the text 50%'s becomes 50[%]''s,
                // which gives the filter Column like '%50[%]''s%'.
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + System.Text.RegularExpressions.Regex.Replace(txtSearch.Text.Trim().Replace("'", "''"), @"[*%\[\]]", "[$0]") + "%'";
            }
            tbl = dv.ToTable();

            if (isInserting)
            {
                // The new empty row becomes the table's first row, and edit index 0 opens the
                // grid's first row in edit mode.
                tbl.Rows.InsertAt(tbl.NewRow(), 0);
                gvAccount.EditIndex = 0;
            }

            pager.SetPager(tbl, null, gvAccount);
            gvAccount.DataSource = tbl;
            gvAccount.DataBind();

            // Marks the header row as TableHeader so the grid renders it in a thead section.
            gvAccount.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Runs only while a row is in edit mode. It reads the claim code chosen in that row and
        /// reloads the row's sub claim list to match.
        /// </summary>
        private void BindDdlSubClaim()
        {
            if (gvAccount.EditIndex > -1)
            {
                var row = gvAccount.Rows[gvAccount.EditIndex];
                var claimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue;

                var ddlSubClaim = (DropDownList)row.FindControl("ddlSubClaim");
                FillDdlSubClaim(ddlSubClaim, claimCode);
            }
        }

        /// <summary>
        /// An empty claim code gives a null table instead of a lookup call. In every case a blank
        /// item is inserted first, and RowDataBound relies on that item when it resets
        /// SelectedIndex to 0.
        /// </summary>
        private void FillDdlSubClaim(DropDownList ddlField, string claimCode)
        {
            var dm = new DropDownListManager(Credential, ClaimToken);
            var table = !string.IsNullOrEmpty(claimCode) ? dm.Get("SUB", claimCode).ToTable() : null;

            BindDdl(ddlField, table);
            ddlField.Items.Insert(0, new ListItem("", ""));
        }
        private void FillDdlCompanyCode()
        {
            var dm = new DropDownListManager(Credential, ClaimToken);
            // Company codes from the "COM" category, followed by a blank first item.
            var tbl = dm.Get("COM", "COMPANY_CODE", "claim");

            BindDdl(ddlCompanyCode, tbl);
            ddlCompanyCode.Items.Insert(0, new ListItem("", ""));
        } 
        #endregion
        #region General Method

        /// <summary>
        /// Turns off page caching on every request. A user with an empty role gets a hidden page,
        /// and the method returns before the sign-in location is set.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            SignInToken.Location = "GL Account Setup";
        }
        #endregion
    }
}
