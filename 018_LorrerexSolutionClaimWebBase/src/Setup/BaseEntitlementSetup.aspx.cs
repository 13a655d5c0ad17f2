/*
 * Lets a user pick a benefit scheme and a claim code from two drop-down lists, then view and edit,
 * inline, the entitlement rows that match in gvEntitlement and, under some settings, the detail
 * rows in gvDetail. Nearly every handler ends by calling BindData and then BindDataDetail, and
 * that order matters: BindDataDetail decides whether to show the detail grid from the number of
 * rows BindData has just put into gvEntitlement. A second panel under subHeader adds, renames or
 * deletes the scheme code itself. SetVisibleControl and BackToMain switch between the two panels,
 * and btnSave.CommandName carries "ADD" or "EDIT" from the button that opened the panel to
 * btnSave_Click. The ClaimToken flags EnableRangeEntitlement and EnableYearlyEntitlement choose
 * where the rows come from, which columns show and which records a save writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Items;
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
    /// <summary>
    /// The attribute allows the "admin" role, and Page_Load and InitControls hide the page
    /// themselves unless Credential.Role is "hr" or "admin".
    /// </summary>
    [RoleAttribute("admin")]
    public class BaseEntitlementSetup : BasePage
    {
        #region Controls

        /// <summary>
        /// Fields bound to markup controls by ID. The two drop-down lists at the top decide what
        /// both grids show, and txtCode, txtDesc, btnSave and btnBack belong to the scheme panel
        /// shown under subHeader.
        /// </summary>
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected Label lblBenefitScheme;
        protected DropDownList ddlBenefitScheme;
        protected Button btnAddNew;
        protected Button btnEdit;
        protected Button btnDelete;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected CustomTextBox txtFilter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl subHeader;
        protected Label lblCode;
        protected TextBox txtCode;
        protected Label lblDesc;
        protected TextBox txtDesc;
        protected Button btnSave;
        protected Button btnBack;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainContent;
        protected GridView gvEntitlement;
        protected GridView gvDetail;
        protected Button btnBackHome;

        #endregion

        #region Properties

        /// <summary>
        /// Query-string key "scheme", or an empty string when the key is absent.
        /// FillDdlBenefitScheme uses it to preselect a list item by its text.
        /// </summary>
        private string BenefitScheme
        {
            get
            {
                return RequestKeys.ContainsKey("scheme")
                           ? RequestKeys["scheme"]
                           : "";
            }
        }

        /// <summary>
        /// Query-string key "code", or an empty string when absent. FillDdlClaimCode matches it
        /// against item values, not item text.
        /// </summary>
        private string ClaimCode
        {
            get
            {
                return RequestKeys.ContainsKey("code")
                           ? RequestKeys["code"]
                           : "";
            }
        }

        /// <summary>
        /// Query-string key "url" for the back-home link. The page uses it only after IsLocalUrl
        /// accepts it.
        /// </summary>
        private string Url
        {
            get
            {
                return RequestKeys.ContainsKey("url")
                           ? RequestKeys["url"]
                           : "";
            }
        }

        /// <summary>
        /// Lazily loads the category "MED" table and caches it in ViewState under "VsMapClaim". The
        /// first call on the first request queries the manager, and later calls (one per grid row
        /// in gvEntitlement_RowDataBound, and on later postbacks) read the cached copy instead.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    DropDownListManager ddlManager = new DropDownListManager(Credential, ClaimToken);
                    DataTable mapClaimTable = ddlManager.GetCategory("MED", null, null, false);
                    // The table goes into ViewState, so it is serialized with the page and comes
                    // back on each postback without another query.
                    ViewState.Add("VsMapClaim", mapClaimTable);
                    return mapClaimTable;

                }

                return (DataTable)ViewState["VsMapClaim"];
            }
        }

        #endregion

        #region Event Handlers

        #region Page Events

        /// <summary>
        /// InitControls runs on every request because column visibility is not restored from the
        /// markup by itself and must be set before any binding. The lists and grids are filled only
        /// on the first request; on postbacks the event handlers rebind.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // An empty role, which InitControls has already hidden, also lands in the default
            // branch here.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":

                    if (!Page.IsPostBack)
                    {
                        // The lists must be filled first because BindData reads their selected
                        // items, and BindData must run before BindDataDetail, which counts
                        // gvEntitlement rows.
                        FillDdlBenefitScheme();
                        FillDdlClaimCode();
                        BindData();
                        BindDataDetail();
                    }

                    break;

                default:

                    // Any role other than "hr" or "admin" gets an invisible page, so nothing
                    // renders.
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #endregion

        #region BenefitScheme

        protected void gvEntitlement_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Runs once per bound row. A row holds either the read-only labels or the edit-template
        /// controls, and FindControl returns null for those the template lacks, so each block
        /// checks for null before filling its control.
        /// </summary>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;

                Label lblBenefitScheme = (Label)e.Row.FindControl("lblBenefitScheme");
                if ((lblBenefitScheme != null) && !string.IsNullOrEmpty(row["SCHEME_CODE"].ToTrim()))
                {
                    lblBenefitScheme.Text = row["SCHEME_CODE"].ToTrim();
                }

                // The scheme list in the edit row is matched by text, because SCHEME_CODE holds
                // the text shown in the list; elsewhere the item value is treated as a numeric Id
                // (see btnEdit_Click).
                DropDownList ddlBenefitScheme = (DropDownList)e.Row.FindControl("ddlBenefitScheme");

                if (ddlBenefitScheme != null)
                {
                    // A new manager loads the "BEN" list for each row that has this drop-down,
                    // which in practice is only the row being edited.
                    DropDownListManager ddlManager = new DropDownListManager(Credential, ClaimToken);
                    DataTable benType = ddlManager.Get("BEN", null, null).ToTable();
                    BindDdl(ddlBenefitScheme, benType, false, "CODE", "DESC");

                    if (!string.IsNullOrEmpty(row["SCHEME_CODE"].ToTrim()))
                        ddlBenefitScheme.Items.FindByText(row["SCHEME_CODE"].ToTrim()).Selected = true;
                }

                Label lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if ((lblClaimCode != null) && !string.IsNullOrEmpty(row["CLAIM_CODE"].ToTrim()))
                {
                    // The label shows the description that DataUtil.GetCodeDesc finds for the
                    // stored claim code in the cached MapClaimTable.
                    lblClaimCode.Text = DataUtil.GetCodeDesc(MapClaimTable, row["CLAIM_CODE"].ToTrim());
                }

                DropDownList ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");

                    // The list is reset to its first item before SelectByValue tries the row's
                    // claim code, so a code that is not in the list leaves the first item
                    // selected.
                    ddlClaimCode.SelectedIndex = 0;

                    WebUtil.SelectByValue(ddlClaimCode, row["CLAIM_CODE"].ToTrim());
                }

                Label lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
                if ((lblEntitlement != null) && !string.IsNullOrEmpty(row["MAX_CLAIM"].ToTrim()))
                {
                    // Display format with thousands grouping and two decimals; for example, 1234.5
                    // shows as 1,234.50 under a culture that uses a comma for grouping and a dot
                    // for decimals.
                    lblEntitlement.Text = row["MAX_CLAIM"].ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtEntitlement = (CustomTextBox)e.Row.FindControl("txtEntitlement");
                if ((txtEntitlement != null) && !string.IsNullOrEmpty(row["MAX_CLAIM"].ToTrim()))
                {
                    txtEntitlement.Text = row["MAX_CLAIM"].ToTrim();
                }

                Label lblRangeType = (Label)e.Row.FindControl("lblRangeType");
                // Range types show only when range entitlement is enabled; the stored RANGE_TYPE
                // code is used as a key into Resource.GetRangeEntType to get its display text.
                if (ClaimToken.EnableRangeEntitlement)
                {
                    if ((lblRangeType != null) && !string.IsNullOrEmpty(row["RANGE_TYPE"].ToTrim()))
                    {
                        lblRangeType.Text = Resource.GetRangeEntType[row["RANGE_TYPE"].ToTrim()];
                    }
                }

                DropDownList ddlRangeType = (DropDownList)e.Row.FindControl("ddlRangeType");
                if (ClaimToken.EnableRangeEntitlement)
                {
                    if (ddlRangeType != null)
                    {
                        BindDdl(ddlRangeType, Resource.GetRangeEntType, false);
                        // A blank first item gives rows without a range type something to select,
                        // since SelectedIndex is set to 0 before the stored value is tried.
                        ddlRangeType.Items.Insert(0, new ListItem("", ""));

                        ddlRangeType.SelectedIndex = 0;

                        WebUtil.SelectByValue(ddlRangeType, row["RANGE_TYPE"].ToTrim());
                    }
                }
            }
        }

        /// <summary>
        /// GridView renders the edit template only after a rebind, so both grids are bound again
        /// with the new edit index.
        /// </summary>
        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEntitlement.EditIndex = e.NewEditIndex;
            BindData();
            BindDataDetail();
        }

        /// <summary>
        /// EditIndex -1 returns every row to its read-only template.
        /// </summary>
        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            BindData();
            BindDataDetail();
        }

        /// <summary>
        /// The row's first data key is read as its Id and the second as its TrnNo; both are empty
        /// strings when the row has no key values, which is the case for a new row.
        /// </summary>
        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string id = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
            string trnNo = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[1].ToTrim() : "";

            GridViewRow row = gvEntitlement.Rows[e.RowIndex];

            // The table record is keyed by Id in its conditions and the scheme record by TrnNo, so
            // one update touches one record of each kind.
            MedTblEntity medTblEntity = new MedTblEntity
                                            {
                                                MaxClaim = ((TextBox)row.FindControl("txtEntitlement")).Text.ToDouble(),
                                                TrnNo = trnNo.ToInt(),
                                                Conditions = new[] { new ConditionItem { Name = "Id", Value = id } }
                                            };

            MedSchEntity medSchEntity = new MedSchEntity
                                            {
                                                SchemeCode = ((DropDownList)row.FindControl("ddlBenefitScheme")).SelectedItem.Text,
                                                ClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                                                Conditions = new[] { new ConditionItem { Name = "TrnNo", Value = trnNo } }
                                            };

            // Claim Code
            MedSchParam medSchParam = new MedSchParam
                                          {
                                              Field = MedSchParam.Fields.ClaimCode
                                          };

            if (ClaimToken.EnableRangeEntitlement)
                medSchEntity.RangeType = ((DropDownList)row.FindControl("ddlRangeType")).SelectedValue;

            // This grid never sets From or To, so a new entity gets the defaults: a From of 0 or
            // below stays 0, and a To of 0 or below becomes 99.
            medTblEntity.From = medTblEntity.From <= 0 ? 0 : medTblEntity.From;
            medTblEntity.To = medTblEntity.To <= 0 ? 99 : medTblEntity.To;





            // Check Entitlement.
            if (!ClaimToken.EnableRangeEntitlement && !ClaimToken.EnableYearlyEntitlement && medTblEntity.MaxClaim < 1)
            {
                MsgBox.Prompt(Page, string.Format("{0} must be greater than {1}.", "Max Claim", "0"));
                return;
            }

            // Check Duplicate.
            BenefitSchemeManager benefitSchemeManager = new BenefitSchemeManager(Credential);
            // A scheme and claim pair that the manager reports as existing for this TrnNo stops
            // the save, again before any write.
            if (benefitSchemeManager.IsCodeExist(medSchEntity.SchemeCode, medSchEntity.ClaimCode, trnNo.ToInt()))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
                return;

            }

            // Update
            if (ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement)
            {
                if (!string.IsNullOrEmpty(trnNo) && trnNo.ToInt() > 0)
                {
                    Handler.Update<MedSchEntity>(medSchEntity);
                }
                else
                {

                    // A new row takes the next TrnNo; for example, if the returned entity has
                    // TrnNo 41, this row gets 42.
                    int iTrnNo = Handler.GetEntity<MedSchEntity>(medSchParam).TrnNo.ToInt() + 1;

                    // Medical Shceme Entity
                    medSchEntity.ClaimType = "0";
                    // Invariant culture keeps the number free of culture-specific digits or
                    // grouping in the stored string.
                    medSchEntity.TrnNo = Convert.ToString(iTrnNo, CultureInfo.InvariantCulture);

                    // Medical Shceme Entity insert
                    Handler.Insert<MedSchEntity>(medSchEntity);
                }

            }
            else
            {

                // Without the flags an existing row is recognised by a positive Id, and both its
                // scheme record and its table record are updated.
                if (!string.IsNullOrEmpty(id) && id.ToInt() > 0)
                {
                    Handler.Update<MedSchEntity>(medSchEntity);
                    Handler.Update<MedTblEntity>(medTblEntity);
                }
                else
                {

                    // The scheme record is inserted first and the table record after it with the
                    // same TrnNo, which links the two records.
                    int iTrnNo = Handler.GetEntity<MedSchEntity>(medSchParam).TrnNo.ToInt() + 1;

                    // Medical Shceme Entity
                    medSchEntity.ClaimType = "0";
                    medSchEntity.TrnNo = Convert.ToString(iTrnNo, CultureInfo.InvariantCulture);

                    // Medical Entitlement Table Entity
                    medTblEntity.TrnNo = iTrnNo;

                    // Medical Shceme Entity insert
                    Handler.Insert<MedSchEntity>(medSchEntity);
                    Handler.Insert<MedTblEntity>(medTblEntity);
                }
            }

            // Leaves edit mode and rebinds, so the saved values show in the read-only template.
            gvEntitlement.EditIndex = -1;
            BindData();
            BindDataDetail();

            MsgBox.Prompt(Page, "Record has been updated.");
        }

        /// <summary>
        /// Deletion uses only the TrnNo key. A row without a positive TrnNo, such as an unsaved
        /// blank row, is left as it is with no message.
        /// </summary>
        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string trnNo = gvEntitlement.DataKeys[e.RowIndex].Values.Count > 0 ? gvEntitlement.DataKeys[e.RowIndex].Values[1].ToTrim() : "";

            MedTblEntity medTblEntity = new MedTblEntity
                                            {
                                                TrnNo = trnNo.ToInt(),
                                                Conditions = new[] { new ConditionItem { Name = "TrnNo", Value = trnNo } }
                                            };

            MedSchEntity medSchEntity = new MedSchEntity
                                            {
                                                TrnNo = trnNo,
                                                Conditions = new[] { new ConditionItem { Name = "TrnNo", Value = trnNo } }
                                            };


            if (!string.IsNullOrEmpty(trnNo) && trnNo.ToInt() > 0)
            {
                // Table records matching the TrnNo are removed before the scheme record they
                // belong to.
                Handler.Delete<MedTblEntity>(medTblEntity);
                Handler.Delete<MedSchEntity>(medSchEntity);

                gvEntitlement.EditIndex = -1;
                BindData();
                BindDataDetail();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }


        }

        #endregion

        #region BenefitSchemeDetail

        protected void gvDetail_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// DEPENDANT_TYPE, DEPENDANT_CLAIM and BLOCK_YEAR are checked with Columns.Contains because
        /// the bound table may lack them. MAX_CLAIM, FROM and TO are read without such a check, so
        /// the table bound here must have those columns.
        /// </summary>
        protected void gvDetail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;

                Label lblDependantType = (Label)e.Row.FindControl("lblDependantType");
                if ((lblDependantType != null) && (row.Row.Table.Columns.Contains("DEPENDANT_TYPE")
                                                   && !string.IsNullOrEmpty(row["DEPENDANT_TYPE"].ToTrim())))
                {
                    // Shows the display text for a known dependant type and falls back to the raw
                    // stored code otherwise.
                    lblDependantType.Text = Resource.GetDependantType.ContainsKey(row["DEPENDANT_TYPE"].ToTrim())
                                                 ? Resource.GetDependantType[row["DEPENDANT_TYPE"].ToTrim()]
                                                 : row["DEPENDANT_TYPE"].ToTrim();
                }

                DropDownList ddlDependantType = (DropDownList)e.Row.FindControl("ddlDependantType");
                if ((ddlDependantType != null) && (row.Row.Table.Columns.Contains("DEPENDANT_TYPE")))
                {
                    // The drop-down is filled from Resource.GetDependantType, then SelectByValue
                    // tries the stored code.
                    BindDdl(ddlDependantType, Resource.GetDependantType, false);
                    WebUtil.SelectByValue(ddlDependantType, row["DEPENDANT_TYPE"].ToTrim());
                }

                Label lblEntitlement = (Label)e.Row.FindControl("lblEntitlement");
                if ((lblEntitlement != null) && !string.IsNullOrEmpty(row["MAX_CLAIM"].ToTrim()))
                {
                    // Same display format as in the entitlement grid, e.g. 2500 shows as 2,500.00.
                    lblEntitlement.Text = row["MAX_CLAIM"].ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtEntitlement = (CustomTextBox)e.Row.FindControl("txtEntitlement");
                if ((txtEntitlement != null) && !string.IsNullOrEmpty(row["MAX_CLAIM"].ToTrim()))
                {
                    txtEntitlement.Text = row["MAX_CLAIM"].ToTrim();
                }

                Label lblDependantClaim = (Label)e.Row.FindControl("lblDependantClaim");
                if ((lblDependantClaim != null) && (row.Row.Table.Columns.Contains("DEPENDANT_CLAIM")
                                                    && !string.IsNullOrEmpty(row["DEPENDANT_CLAIM"].ToTrim())))
                {
                    // The dependant claim amount is formatted the same way for display, while the
                    // edit box below gets the raw value.
                    lblDependantClaim.Text = row["DEPENDANT_CLAIM"].ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtDependantClaim = (CustomTextBox)e.Row.FindControl("txtDependantClaim");
                if ((txtDependantClaim != null) && (row.Row.Table.Columns.Contains("DEPENDANT_CLAIM")
                                                    && !string.IsNullOrEmpty(row["DEPENDANT_CLAIM"].ToTrim())))
                {
                    txtDependantClaim.Text = row["DEPENDANT_CLAIM"].ToTrim();
                }

                Label lblFrom = (Label)e.Row.FindControl("lblFrom");
                if ((lblFrom != null) && !string.IsNullOrEmpty(row["FROM"].ToTrim()))
                {
                    lblFrom.Text = row["FROM"].ToTrim();
                }

                CustomTextBox txtFrom = (CustomTextBox)e.Row.FindControl("txtFrom");
                if ((txtFrom != null) && !string.IsNullOrEmpty(row["FROM"].ToTrim()))
                {
                    txtFrom.Text = row["FROM"].ToTrim();
                }

                Label lblTo = (Label)e.Row.FindControl("lblTo");
                if ((lblTo != null) && !string.IsNullOrEmpty(row["TO"].ToTrim()))
                {
                    lblTo.Text = row["TO"].ToTrim();
                }

                CustomTextBox txtTo = (CustomTextBox)e.Row.FindControl("txtTo");
                if ((txtTo != null) && !string.IsNullOrEmpty(row["TO"].ToTrim()))
                {
                    txtTo.Text = row["TO"].ToTrim();
                }

                Label lblBlockYear = (Label)e.Row.FindControl("lblBlockYear");
                if ((lblBlockYear != null) && (row.Row.Table.Columns.Contains("BLOCK_YEAR")
                                               && !string.IsNullOrEmpty(row["BLOCK_YEAR"].ToTrim())))
                {
                    lblBlockYear.Text = row["BLOCK_YEAR"].ToTrim();
                }

                CustomTextBox txtBlockYear = (CustomTextBox)e.Row.FindControl("txtBlockYear");
                if ((txtBlockYear != null) && (row.Row.Table.Columns.Contains("BLOCK_YEAR")
                                               && !string.IsNullOrEmpty(row["BLOCK_YEAR"].ToTrim())))
                {
                    txtBlockYear.Text = row["BLOCK_YEAR"].ToTrim();
                }
            }
        }

        /// <summary>
        /// As with gvEntitlement, the rebind is what shows the edit template for the new index.
        /// </summary>
        protected void gvDetail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvDetail.EditIndex = e.NewEditIndex;
            BindData();
            BindDataDetail();
        }

        protected void gvDetail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvDetail.EditIndex = -1;
            BindData();
            BindDataDetail();
        }

        /// <summary>
        /// The detail rows carry no TrnNo of their own, so it is taken from the first row of
        /// gvEntitlement. BindDataDetail shows this grid only when gvEntitlement has exactly one
        /// row, so that row is the one these details belong to.
        /// </summary>
        protected void gvDetail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int id = gvDetail.DataKeys[e.RowIndex].Values.Count > 0 ? gvDetail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            string trnNo = gvEntitlement.DataKeys[0].Values.Count > 0 ? gvEntitlement.DataKeys[0].Values[1].ToTrim() : "";

            GridViewRow row = gvDetail.Rows[e.RowIndex];

            // Every edit-template field is read into the entity here; the conditions target the
            // row by Id, which is 0 for a new row.
            MedTblEntity medTblEntity = new MedTblEntity
                                            {
                                                DependantType = ((DropDownList)row.FindControl("ddlDependantType")).SelectedValue,
                                                DependantClaim = ((TextBox)row.FindControl("txtDependantClaim")).Text.ToDouble(),
                                                MaxClaim = ((TextBox)row.FindControl("txtEntitlement")).Text.ToDouble(),
                                                From = ((TextBox)row.FindControl("txtFrom")).Text.ToDouble(),
                                                To = ((TextBox)row.FindControl("txtTo")).Text.ToDouble(),
                                                BlockYear = ((TextBox)row.FindControl("txtBlockYear")).Text.ToInt(),
                                                TrnNo = trnNo.ToInt(),
                                                Conditions = new[] { new ConditionItem { Name = "Id", Value = id } }
                                            };

            // Defaults for empty or non-positive input: BlockYear 0 becomes 1, a From of -5
            // becomes 0, and a To of 0 becomes 99.
            medTblEntity.BlockYear = medTblEntity.BlockYear <= 0 ? 1 : medTblEntity.BlockYear;
            medTblEntity.From = medTblEntity.From <= 0 ? 0 : medTblEntity.From;
            medTblEntity.To = medTblEntity.To <= 0 ? 99 : medTblEntity.To;

            // Unlike the entitlement grid, this check always runs; a Max Claim of 0.5 or 0 is
            // refused before any write.
            if (medTblEntity.MaxClaim < 1)
            {
                MsgBox.Prompt(Page, string.Format("{0} must be greater than {1}.", "Max Claim", "0"));
                return;
            }

            // Medical Entitlement Table Entity
            if (id > 0)
                Handler.Update<MedTblEntity>(medTblEntity);
            else
                Handler.Insert<MedTblEntity>(medTblEntity);

            gvDetail.EditIndex = -1;
            BindData();
            BindDataDetail();

            MsgBox.Prompt(Page, "Record has been updated.");
        }

        /// <summary>
        /// Deletes by setting Id on the entity rather than through conditions. An Id of 0 (an
        /// unsaved row) does nothing and shows no message.
        /// </summary>
        protected void gvDetail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvDetail.DataKeys[e.RowIndex].Values.Count > 0 ? gvDetail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            MedTblEntity medTblEntity = new MedTblEntity { Id = id };

            if (id > 0)
            {
                Handler.Delete<MedTblEntity>(medTblEntity);

                gvDetail.EditIndex = -1;
                BindData();
                BindDataDetail();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        #endregion

        /// <summary>
        /// Builds the same data as BindData, then adds a blank row at the top and puts it in edit
        /// mode. The new row has no Id or TrnNo, so saving it goes through the insert branches of
        /// gvEntitlement_RowUpdating.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            MedSchParam medSchParam = new MedSchParam
                                          {
                                              Field = ClaimToken.EnableRangeEntitlement
                                                          ? MedSchParam.Fields.Range
                                                          : MedSchParam.Fields.All,
                                              Query = {
                                                          ClaimCode = ddlClaimCode.SelectedValue,
                                                          SchemeCode = ddlBenefitScheme.SelectedItem.Text,
                                                          GreaterEqualMaxClaim = 0
                                                      }
                                          };

            DataTable dtEntitlement = ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement
                                          ? Handler.Get<MedSchEntity>(medSchParam)
                                          : new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);

            // RowDataBound and the data keys read ID and MAX_CLAIM, so these columns are added
            // whenever a source lacks them.
            if (!dtEntitlement.Columns.Contains("ID"))
                dtEntitlement.Columns.Add("ID", typeof(int));

            if (!dtEntitlement.Columns.Contains("MAX_CLAIM"))
                dtEntitlement.Columns.Add("MAX_CLAIM", typeof(double));

            DataView dataView = new DataView(dtEntitlement);
            dataView.Sort = "SCHEME_CODE,CLAIM_CODE";

            // ToTable fixes the sorted order in a new table, so the row inserted at index 0 stays
            // on top instead of being sorted in among the others.
            dtEntitlement = dataView.ToTable();

            DataRow row = dtEntitlement.NewRow();

            // The blank row is prefilled from the lists only where a non-blank item is selected,
            // so RowDataBound can preselect them in the edit row.
            if (!string.IsNullOrEmpty(ddlBenefitScheme.SelectedValue))
                row["SCHEME_CODE"] = ddlBenefitScheme.SelectedItem.Text;

            if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
                row["CLAIM_CODE"] = ddlClaimCode.SelectedValue;

            dtEntitlement.Rows.InsertAt(row, 0);

            // Edit index 0 matches the position the blank row was inserted at.
            gvEntitlement.EditIndex = 0;
            gvEntitlement.DataSource = dtEntitlement;
            gvEntitlement.DataBind();

            // Renders the header in a table head section; the inserted row guarantees the grid has
            // at least one row here.
            gvEntitlement.HeaderRow.TableSection = TableRowSection.TableHeader;
            gvEntitlement.Visible = true;
        }

        /// <summary>
        /// Always loads from EntitlementManager, whatever the flags, and narrows the rows to the
        /// selected claim code before adding a blank row in edit mode.
        /// </summary>
        protected void btnAddDetail_Click(object sender, EventArgs e)
        {
            DataTable dtEntitlement = new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);

            if (!dtEntitlement.Columns.Contains("ID"))
                dtEntitlement.Columns.Add("ID", typeof(int));

            if (!dtEntitlement.Columns.Contains("MAX_CLAIM"))
                dtEntitlement.Columns.Add("MAX_CLAIM", typeof(double));

            DataView dataView = new DataView(dtEntitlement);

            // Single quotes are doubled so that a value such as O'K becomes CLAIM_CODE='O''K' and
            // stays a valid RowFilter expression.
            if (!string.IsNullOrEmpty(ddlClaimCode.SelectedValue))
                dataView.RowFilter = "CLAIM_CODE='" + ddlClaimCode.SelectedValue.Replace("'", "''") + "'";

            dtEntitlement = dataView.ToTable();

            // The new row has every column DBNull, so its Id key reads as 0 and
            // gvDetail_RowUpdating inserts it.
            dtEntitlement.Rows.InsertAt(dtEntitlement.NewRow(), 0);

            gvDetail.EditIndex = 0;
            gvDetail.DataSource = dtEntitlement;
            gvDetail.DataBind();
        }

        /// <summary>
        /// Control adding a new benefit scheme
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // Opens the scheme panel with empty boxes left by BackToMain; the "ADD" command tells
            // btnSave_Click to insert.
            SetVisibleControl();

            btnSave.Text = "Insert";
            btnSave.CommandName = "ADD";
        }

        /// <summary>
        /// Control editing exist benefit scheme
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item that FillDdlBenefitScheme inserts, and -1 means nothing is
            // selected; either case stops here.
            if (ddlBenefitScheme.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Benefit Scheme"));
                return;
            }

            SetVisibleControl();

            btnSave.Text = "Update";
            btnSave.CommandName = "EDIT";

            // Loads the "BEN" code entity whose Id equals the selected value, read as an int, to
            // prefill the boxes. An empty result leaves the boxes as they were.
            CodeParam codeParam = new CodeParam
                                      {
                                          Field = CodeParam.Fields.Id,
                                          Query = {
                                                      Id = ddlBenefitScheme.SelectedValue.ToInt(),
                                                      Category = "BEN"

                                                  }
                                      };


            IEnumerable<CodeEntity> codeEnities = Handler.GetEntities<CodeEntity>(codeParam).ToList();
            if (codeEnities.Any())
            {
                txtCode.Text = codeEnities.First().Code.ToTrim();
                txtDesc.Text = codeEnities.First().Description.ToTrim();
            }
        }
        /// <summary>
        /// Control deleting exist benefit scheme
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Requires a real scheme; the selected text is passed as the scheme code along with
            // the page's Location.
            if (ddlBenefitScheme.SelectedIndex == 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Benefit Scheme"));
                return;
            }

            BenefitSchemeManager benefitSchemeManager = new BenefitSchemeManager(Credential);
            benefitSchemeManager.DeleteBenefitScheme(ddlBenefitScheme.SelectedItem.Text, true, Location);

            // Both grids leave edit mode and the list is refilled so the deleted scheme drops out;
            // FillDdlBenefitScheme reapplies the query-string preselection.
            gvEntitlement.EditIndex = -1;
            gvDetail.EditIndex = -1;
            FillDdlBenefitScheme();
            BindData();
            BindDataDetail();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        /// <summary>
        /// Control saving exist benefit scheme
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Both commands need a code and a description; a missing one stops here and keeps the
            // panel open.
            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Benefit Scheme"));
                    return;
                }
                if (string.IsNullOrEmpty(txtDesc.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Description"));
                    return;
                }
            }

            if (btnSave.CommandName.Equals("ADD"))
            {
                CodeManager codeManager = new CodeManager(Credential);
                // The duplicate check uses the upper-cased code, but the record stores the code as
                // typed; for example, "abc" is checked as "ABC" and saved as "abc".
                bool flag = codeManager.IsCodeExist(txtCode.Text.Trim().ToUpper(), null, null, "BEN");

                if (flag)
                {
                    MsgBox.Prompt(Page, "Same record exists.");
                    return;
                }
                else
                {
                    CodeEntity insertEntity = new CodeEntity
                                                  {
                                                      Code = txtCode.Text.Trim(),
                                                      Description = txtDesc.Text.Trim(),
                                                      Category = "BEN"
                                                  };

                    Handler.Insert<CodeEntity>(insertEntity);
                    MsgBox.Prompt(Page, "Record has been inserted.");
                }


            }

            if (btnSave.CommandName.Equals("EDIT"))
            {
                CodeManager codeManager = new CodeManager(Credential);
                // For an edit the current scheme text is passed as well, next to the new code,
                // when checking for a duplicate.
                bool flag = codeManager.IsCodeExist(txtCode.Text.Trim().ToUpper(), ddlBenefitScheme.SelectedItem.Text, null, "BEN");

                if (flag)
                {
                    MsgBox.Prompt(Page, "Same record exists.");
                    return;
                }
                else
                {
                    // The code record is targeted by its Id (the selected item value) within
                    // category "BEN".
                    CodeEntity codeEntity = new CodeEntity
                                                {
                                                    Code = txtCode.Text.Trim(),
                                                    Description = txtDesc.Text.Trim(),
                                                    Conditions = new[]{
                                                    new ConditionItem { Name = "Id", Value = ddlBenefitScheme.SelectedValue },
                                                    new ConditionItem { Name = "Category", Value = "BEN" } 
                                                    }
                                                };
                    Handler.Update<CodeEntity>(codeEntity);

                    // Every scheme record that still carries the old scheme text is moved to the
                    // new code, so existing entitlements follow the rename.
                    MedSchEntity medSchEntity = new MedSchEntity
                                                    {
                                                        SchemeCode = txtCode.Text.Trim(),
                                                        Conditions = new[]{new ConditionItem { Name = "SchemeCode",Value = ddlBenefitScheme.SelectedItem.Text }}
                                                    };

                    Handler.Update<MedSchEntity>(medSchEntity);
                    MsgBox.Prompt(Page, "Record has been updated.");
                }
            }

            // After a save, or when the command is neither ADD nor EDIT, the main panel returns,
            // the list is refilled with the new or renamed code, and both grids rebind.
            BackToMain();
            FillDdlBenefitScheme();
            BindData();
            BindDataDetail();
        }

        /// <summary>
        /// Control back button
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Leaves the scheme panel without saving and clears both boxes.
            BackToMain();
        }


        /// <summary>
        /// Redirects only to a URL IsLocalUrl accepts, appending "?" and an AES-encrypted "role="
        /// value for the current role; anything else makes the click do nothing.
        /// </summary>
        protected void btnBackHome_OnClick(object sender, EventArgs e)
        {
            if (!IsLocalUrl(Url))
                return;

            Response.Redirect(Url + "?" + EncryptUtil.AesEncrypt("role=" + Credential.Role));

        }

        /// <summary>
        /// Edit indexes are reset before rebinding so that an index from the old result set is not
        /// applied to the new one.
        /// </summary>
        protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            gvDetail.EditIndex = -1;
            BindData();
            BindDataDetail();
        }

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvEntitlement.EditIndex = -1;
            gvDetail.EditIndex = -1;
            BindData();
            BindDataDetail();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The grid is hidden only when both lists are blank; with one of them chosen, the other
        /// blank selection is still passed to the query. Range entitlement selects the Range field
        /// set, otherwise All, and either flag switches the source from EntitlementManager to
        /// Handler.Get.
        /// </summary>
        private void BindData()
        {
            if (ddlBenefitScheme.SelectedIndex == 0 && ddlClaimCode.SelectedIndex == 0)
            {
                gvEntitlement.DataSource = null;
                gvEntitlement.DataBind();

                gvEntitlement.Visible = false;
                return;
            }

            MedSchParam medSchParam = new MedSchParam
                                          {
                                              Field = ClaimToken.EnableRangeEntitlement
                                                          ? MedSchParam.Fields.Range
                                                          : MedSchParam.Fields.All,
                                              Query = {
                                                          ClaimCode = ddlClaimCode.SelectedValue,
                                                          SchemeCode = ddlBenefitScheme.SelectedItem.Text,
                                                          GreaterEqualMaxClaim = 0
                                                      }
                                          };


            DataTable dtEntitlement = ClaimToken.EnableRangeEntitlement || ClaimToken.EnableYearlyEntitlement
                                          ? Handler.Get<MedSchEntity>(medSchParam)
                                          : new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);

            if (!dtEntitlement.Columns.Contains("ID"))
                dtEntitlement.Columns.Add("ID", typeof(int));

            if (!dtEntitlement.Columns.Contains("MAX_CLAIM"))
                dtEntitlement.Columns.Add("MAX_CLAIM", typeof(double));

            // The view is bound directly here; btnAddRow_Click copies it into a table instead, so
            // it can insert a row.
            DataView dataView = new DataView(dtEntitlement);
            dataView.Sort = "SCHEME_CODE,CLAIM_CODE";

            gvEntitlement.DataSource = dataView;
            gvEntitlement.DataBind();

            // HeaderRow is set to render as a table head; this runs only when the grid has been
            // bound.
            gvEntitlement.HeaderRow.TableSection = TableRowSection.TableHeader;
            gvEntitlement.Visible = true;
        }

        /// <summary>
        /// Details show only when at least one flag is on, both lists have a selection and
        /// gvEntitlement holds exactly one row; for example, a selected scheme with a blank claim
        /// code hides the grid.
        /// </summary>
        private void BindDataDetail()
        {
            if (!ClaimToken.EnableRangeEntitlement && !ClaimToken.EnableYearlyEntitlement)
            {
                gvDetail.DataSource = null;
                gvDetail.DataBind();

                gvDetail.Visible = false;
                return;
            }

            if (ddlBenefitScheme.SelectedIndex == 0 || ddlClaimCode.SelectedIndex == 0 || gvEntitlement.Rows.Count != 1)
            {
                gvDetail.DataSource = null;
                gvDetail.DataBind();

                gvDetail.Visible = false;
                return;
            }

            // Both values are passed unfiltered to EntitlementManager, and every row it returns is
            // bound.
            DataTable dtEntitlement = new EntitlementManager(Credential).Get(ddlBenefitScheme.SelectedItem.Text, ddlClaimCode.SelectedValue);

            gvDetail.DataSource = dtEntitlement;
            gvDetail.DataBind();

            gvDetail.Visible = true;
        }

        /// <summary>
        /// Filling Requested Benefit Scheme
        /// </summary>
        private void FillDdlBenefitScheme()
        {
            // Uses the same "BEN" list source as the edit-row drop-down in
            // gvEntitlement_RowDataBound.
            DropDownListManager ddlManager = new DropDownListManager(Credential, ClaimToken);
            DataTable benType = ddlManager.Get("BEN", null, null).ToTable();

            BindDdl(ddlBenefitScheme, benType, false, "CODE", "DESC");
            // The blank first item makes SelectedIndex 0 mean "nothing chosen", which BindData,
            // BindDataDetail and the delete and edit buttons all test.
            ddlBenefitScheme.Items.Insert(0, new ListItem("", ""));

            // The query-string scheme is matched by item text; a value with no matching item
            // leaves the blank item selected.
            if (!string.IsNullOrEmpty(BenefitScheme) && ddlBenefitScheme.Items.FindByText(BenefitScheme) != null)
                ddlBenefitScheme.Items.FindByText(BenefitScheme).Selected = true;
        }

        /// <summary>
        /// Fills the claim list from the same "MED" category that MapClaimTable caches.
        /// </summary>
        private void FillDdlClaimCode()
        {
            DropDownListManager ddlManager = new DropDownListManager(Credential, ClaimToken);
            DataTable dtMapClaim = ddlManager.GetCategory("MED", null, null, false);

            BindDdl(ddlClaimCode, dtMapClaim, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new ListItem("", ""));

            // The claim code from the query string is selected only if an item with that value
            // exists. An empty value selects the blank first item.
            if (ddlClaimCode.Items.FindByValue(ClaimCode) != null)
                ddlClaimCode.SelectedValue = ClaimCode;
        }

        /// <summary>
        /// Runs on every request. An empty role hides the page and skips the rest of this method,
        /// but Page_Load still goes on to its role switch.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            // Records this page's name on the sign-in token; btnDelete_Click passes the page's
            // Location to the manager.
            SignInToken.Location = "Entitlement Setup";

            // The browser confirm returns false on Cancel, which stops the postback.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

            // The single-amount column shows only when neither flag is on, matching the Max Claim
            // check in RowUpdating; the range type column shows only with range entitlement.
            gvEntitlement.Columns[Column.Entitlement].Visible = !ClaimToken.EnableRangeEntitlement && !ClaimToken.EnableYearlyEntitlement;
            gvEntitlement.Columns[Column.RangeType].Visible = ClaimToken.EnableRangeEntitlement;

            // Dependant columns follow their own flag, while BlockYear follows range entitlement.
            gvDetail.Columns[Column.DependantType].Visible = ClaimToken.EnableDependantEntitlement;
            gvDetail.Columns[Column.DependantClaim].Visible = ClaimToken.EnableDependantEntitlement;
            gvDetail.Columns[Column.BlockYear].Visible = ClaimToken.EnableRangeEntitlement;

            // Hides the back-home button unless btnBackHome_OnClick would actually redirect.
            btnBackHome.Visible = IsLocalUrl(Url);
        }

        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return false;

            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                       && string.Equals(uri.Authority, Request.Url.Authority, StringComparison.OrdinalIgnoreCase);
            }

            return Uri.TryCreate(url, UriKind.Relative, out uri)
                   && !url.StartsWith("//")
                   && !url.StartsWith("/\\")
                   && !url.StartsWith("\\");
        }

        /// <summary>
        /// Clears the scheme boxes and switches back from the scheme panel to the main panel.
        /// </summary>
        private void BackToMain()
        {
            txtCode.Text = string.Empty;
            txtDesc.Text = string.Empty;

            mainHeader.Visible = true;
            mainContent.Visible = true;

            subHeader.Visible = false;
        }

        /// <summary>
        /// Only toggles the panels; the boxes keep whatever BackToMain or btnEdit_Click left in
        /// them.
        /// </summary>
        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;

            subHeader.Visible = true;
        }

        #endregion

        /// <summary>
        /// Indexes into the grids' Columns collections, which must match the column order in the
        /// markup. Entitlement and RangeType index gvEntitlement, and the rest index gvDetail, so
        /// the two 3s point to different grids.
        /// </summary>
        private struct Column
        {
            public const int Entitlement = 3;
            public const int RangeType = 4;
            public const int DependantType = 1;
            public const int DependantClaim = 3;
            public const int BlockYear = 6;
        }
    }
}
