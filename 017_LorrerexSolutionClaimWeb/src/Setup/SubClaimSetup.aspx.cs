/*
 * Admin setup for sub-claim codes (category "SUB"), each tied to a parent claim code, benefit
 * schemes, an allowance code, a limit, a formula, a prorate method and optional flags. Page_Load
 * runs InitControls on every request to hide or show the optional grid columns. For hr and admin
 * users it fills the claim-code filter and binds the grid on first load only. BindData reloads the
 * grid for the selected filter, and gvSubClaim_RowDataBound fills each row's display labels or
 * edit controls. The edit, update and delete handlers read values back from the row, check whether
 * the code is already used, write through Handler, and then rebind. Lookup tables for the row
 * dropdowns are cached in ViewState so they are loaded once per page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class SubClaimSetup : BasePage
    {
        #region Properties

        /// <summary>
        /// Loaded on first use from the "MED" category list and kept in ViewState under
        /// "VsMapClaim". Every row's claim-code dropdown, on this request and later postbacks,
        /// reuses the same table instead of calling DropDownListManager again.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    DropDownListManager m = new DropDownListManager(Credential, ClaimToken);
                    DataTable dt = m.GetCategory("MED");
                    ViewState.Add("VsMapClaim", dt);
                    return dt;
                }
                else
                    return (DataTable)ViewState["VsMapClaim"];
            }
        }

        /// <summary>
        /// Same lazy ViewState caching as MapClaimTable, but for the "BEN" list. The list is
        /// converted to a DataTable so it can be stored and bound like the claim table.
        /// </summary>
        private DataTable BenefitSchemeTable
        {
            get
            {
                if (ViewState["VsBenefitScheme"] == null)
                {
                    DropDownListManager m = new DropDownListManager(Credential, ClaimToken);
                    DataTable dt = m.Get("BEN").ToTable();
                    ViewState.Add("VsBenefitScheme", dt);
                    return dt;
                }
                else
                    return (DataTable)ViewState["VsBenefitScheme"];
            }
        }

        #endregion

        #region Global Variables

        /// <summary>
        /// Positions in gvSubClaim.Columns that InitControls uses to show or hide the optional
        /// columns. They must match the column order in the grid markup; for example, 10 must be
        /// the default-amount column, or the wrong column is toggled.
        /// </summary>
        private struct Column
        {
            public const int DefaultAmount = 10;
            public const int IsHiddenClaim = 11;
            public const int IsNegativeClaim = 12;
        }

        #endregion

        /// <summary>
        /// InitControls runs before the role check on every request, so column visibility is
        /// reapplied on each postback. Only "hr" and "admin" see the page, and any other role hides
        /// it entirely. The filter and grid are bound only on the first request; after that the
        /// grid is rebound by the event handlers.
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
                        FillDdlClaimCode();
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

        #region Grid Events

        protected void gvSubClaim_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Each data row has either display labels or edit controls, depending on whether it is the
        /// edit row. FindControl returns null for whichever template was not rendered, and the null
        /// checks let this one method serve both cases. Empty entity values leave the control's
        /// markup default in place.
        /// </summary>
        protected void gvSubClaim_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                CodeEntity entity = (CodeEntity)e.Row.DataItem;

                #region Code

                System.Web.UI.WebControls.Label lblCode = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblCode");
                if (lblCode != null)
                {
                    if (!String.IsNullOrEmpty(entity.Code))
                    {
                        lblCode.Text = entity.Code;
                    }
                }

                System.Web.UI.WebControls.TextBox txtCode = (System.Web.UI.WebControls.TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null)
                {
                    if (!String.IsNullOrEmpty(entity.Code))
                    {
                        txtCode.Text = entity.Code;
                    }
                }

                #endregion Code

                #region Description

                System.Web.UI.WebControls.Label lblDesc = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null)
                {
                    if (!string.IsNullOrEmpty(entity.Description))
                    {
                        lblDesc.Text = entity.Description;
                    }
                }

                System.Web.UI.WebControls.TextBox txtDesc = (System.Web.UI.WebControls.TextBox)e.Row.FindControl("txtDesc");
                if (txtDesc != null)
                {
                    if (!string.IsNullOrEmpty(entity.Description))
                    {
                        txtDesc.Text = entity.Description;
                    }
                }

                #endregion Description

                #region Claim Code Mapping

                System.Web.UI.WebControls.Label lblClaimCode = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null)
                {
                    if (!string.IsNullOrEmpty(entity.MapClaimCode))
                    {
                        lblClaimCode.Text = entity.MapClaimCode;
                    }
                }

                System.Web.UI.WebControls.DropDownList ddlClaimCode = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    // The blank item is inserted after binding so it lands at index 0. When the
                    // entity has no mapping, the selection falls back to the page-level filter
                    // (this.ddlClaimCode, not the local variable). A new row therefore starts on
                    // the claim code currently being filtered.
                    BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
                    ddlClaimCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));

                    WebUtil.SelectByValue(ddlClaimCode, !string.IsNullOrEmpty(entity.MapClaimCode) ? entity.MapClaimCode : this.ddlClaimCode.SelectedValue);
                }

                #endregion Claim Code Mapping

                #region Benefit Scheme Mapping

                System.Web.UI.WebControls.Label lblBenefitScheme = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblBenefitScheme");
                if (lblBenefitScheme != null)
                {
                    if (!string.IsNullOrEmpty(entity.BenefitScheme))
                    {
                        lblBenefitScheme.Text = entity.BenefitScheme;
                    }
                }

                UiMultiSelect ddlBenefitScheme = (UiMultiSelect)e.Row.FindControl("ddlBenefitScheme");
                if (ddlBenefitScheme != null)
                {
                    // DESC is used as both text and value, so the saved BenefitScheme holds
                    // descriptions rather than codes. SelectByValues applies the entity's stored
                    // string, which is read back from the control's Values in
                    // gvSubClaim_RowUpdating.
                    BindDdl(ddlBenefitScheme, BenefitSchemeTable, false, "DESC", "DESC");
                    WebUtil.SelectByValues(ddlBenefitScheme, entity.BenefitScheme);
                }

                #endregion Benefit Scheme Mapping

                #region Map With Allowance

                System.Web.UI.WebControls.Label lblAllowanceCode = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblAllowanceCode");
                if (lblAllowanceCode != null)
                {
                    if (!string.IsNullOrEmpty(entity.AllowanceCode))
                    {
                        lblAllowanceCode.Text = entity.AllowanceCode;
                    }
                }

                System.Web.UI.WebControls.DropDownList ddlAllowanceCode = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlAllowanceCode");
                if (ddlAllowanceCode != null)
                {
                    // The allowance list is filtered by the signed-in credential's year. It is
                    // queried each time an edit row is bound, not cached like the other lists.
                    AllownceParam p = new AllownceParam() { Field = AllownceParam.Fields.ALLOW_CODE, Query = { Year = Credential.Year.ToTrim() } };
                    DataTable dt = new Lorrerex.Solution.Claim.Business.Handlers.AllownceHandler(Credential).Get(p);
                    BindDdl(ddlAllowanceCode, dt, false, "ALLOW_CODE", "DESC");
                    ddlAllowanceCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                    WebUtil.SelectByValue(ddlAllowanceCode, entity.AllowanceCode.ToTrim());
                }

                #endregion Map With Allowance

                #region Limit

                System.Web.UI.WebControls.Label lblLimit = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblLimit");
                if (lblLimit != null)
                {
                    // Uses thousands separators and two decimals, so 1500 shows as "1,500.00". A
                    // null MaxClaim leaves the label empty.
                    if (entity.MaxClaim.HasValue)
                        lblLimit.Text = entity.MaxClaim.ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtLimit = (CustomTextBox)e.Row.FindControl("txtLimit");
                if (txtLimit != null)
                {
                    if (entity.MaxClaim.HasValue)
                        txtLimit.Text = entity.MaxClaim.ToDouble().ToString("#,##0.00");
                }

                #endregion Limit

                #region Formula

                System.Web.UI.WebControls.Label lblFormula = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblFormula");
                if (lblFormula != null)
                {
                    if (!string.IsNullOrEmpty(entity.Formula))
                    {
                        lblFormula.Text = entity.Formula;
                    }
                }

                System.Web.UI.WebControls.TextBox txtFormula = (System.Web.UI.WebControls.TextBox)e.Row.FindControl("txtFormula");
                if (txtFormula != null)
                {
                    if (!string.IsNullOrEmpty(entity.Formula))
                    {
                        txtFormula.Text = entity.Formula;
                    }
                }

                #endregion Formula

                #region Prorate Method

                System.Web.UI.WebControls.Label lblMethod = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblMethod");
                if (lblMethod != null)
                {
                    if (!string.IsNullOrEmpty(entity.ProrateMethod))
                    {
                        // The stored method code is shown through its display text in
                        // Resource.GetSubClaimMethod. The edit dropdown below is bound from the
                        // same map, so codes and labels stay consistent.
                        lblMethod.Text = Resource.GetSubClaimMethod[entity.ProrateMethod];
                    }
                }

                System.Web.UI.WebControls.DropDownList ddlMethod = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlMethod");
                if (ddlMethod != null)
                {
                    // The method list is always bound. A new row, built with only Category set,
                    // starts on the blank first item.
                    {
                        BindDdl(ddlMethod, Resource.GetSubClaimMethod, false);
                        ddlMethod.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
                        WebUtil.SelectByValue(ddlMethod, entity.ProrateMethod ?? "");
                    }
                }

                #endregion Prorate Method

                #region Block Year

                System.Web.UI.WebControls.Label lblBlockYear = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblBlockYear");
                if (lblBlockYear != null)
                {
                    if (!string.IsNullOrEmpty(entity.BlockYear))
                    {
                        lblBlockYear.Text = entity.BlockYear;
                    }
                }

                CustomTextBox txtBlockYear = (CustomTextBox)e.Row.FindControl("txtBlockYear");
                if (txtBlockYear != null)
                {
                    if (!string.IsNullOrEmpty(entity.BlockYear))
                    {
                        txtBlockYear.Text = entity.BlockYear;
                    }
                }

                #endregion Block Year

                #region Default Amount

                System.Web.UI.WebControls.Label lblDefaultAmt = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblDefaultAmt");
                if (lblDefaultAmt != null)
                {
                    // Same "#,##0.00" formatting as the limit, for example 25 shows as "25.00".
                    if (entity.Default != null)
                        lblDefaultAmt.Text = entity.Default.ToDouble().ToString("#,##0.00");
                }

                CustomTextBox txtDefaultAmt = (CustomTextBox)e.Row.FindControl("txtDefaultAmt");
                if (txtDefaultAmt != null)
                {
                    if (entity.Default != null)
                        txtDefaultAmt.Text = entity.Default.ToDouble().ToString("#,##0.00");
                }

                #endregion Default Amount

                #region Hidden Claim

                System.Web.UI.WebControls.Label lblIsHiddenClaim = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblIsHiddenClaim");
                if (lblIsHiddenClaim != null)
                {
                    if (entity.IsHiddenClaim != null)
                    {
                        // The label takes its text from AppUtil.ReturnYesNo. The checkbox is
                        // ticked only when the stored value is exactly "1", so any other non-null
                        // value shows unticked.
                        lblIsHiddenClaim.Text = AppUtil.ReturnYesNo(entity.IsHiddenClaim);
                    }
                }

                System.Web.UI.WebControls.CheckBox chkIsHiddenClaim = (System.Web.UI.WebControls.CheckBox)e.Row.FindControl("chkIsHiddenClaim");
                if (chkIsHiddenClaim != null)
                {
                    if (entity.IsHiddenClaim != null)
                        chkIsHiddenClaim.Checked = entity.IsHiddenClaim == "1";
                }

                #endregion Hidden Claim

                #region Negative Claim

                System.Web.UI.WebControls.Label lblIsNegativeClaim = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblIsNegativeClaim");
                if (lblIsNegativeClaim != null)
                {
                    if (!string.IsNullOrEmpty(entity.IsNegativeClaim))
                    {
                        lblIsNegativeClaim.Text = Resource.GetNegativeClaim[entity.IsNegativeClaim];
                    }
                }

                System.Web.UI.WebControls.DropDownList ddlIsNegativeClaim = (System.Web.UI.WebControls.DropDownList)e.Row.FindControl("ddlIsNegativeClaim");
                if (ddlIsNegativeClaim != null)
                {
                    // Unlike the other dropdowns, no blank item is inserted here, so an edited row
                    // always posts one of the GetNegativeClaim values.
                    BindDdl(ddlIsNegativeClaim, Resource.GetNegativeClaim, false);
                    WebUtil.SelectByValue(ddlIsNegativeClaim, entity.IsNegativeClaim);
                }

                #endregion Negative Claim
            }
        }

        /// <summary>
        /// The row is still in display mode here, so the code and claim code come from its labels.
        /// The Id comes from the first data key. A saved row (Id &gt; 0) with a code is checked by
        /// IsCodeInUsed, which receives the code wrapped in quotes ("MC01" becomes "'MC01'"). If
        /// the code is in use, the edit is cancelled and the user has already been shown a message.
        /// </summary>
        protected void gvSubClaim_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            int id = this.gvSubClaim.DataKeys[e.NewEditIndex].Values[0].ToInt();
            System.Web.UI.WebControls.GridViewRow gvRow = this.gvSubClaim.Rows[e.NewEditIndex];

            CodeEntity code = new CodeEntity
            {
                Id = id,
                Code = ((System.Web.UI.WebControls.Label)gvRow.FindControl("lblCode")).Text.Trim(),
                MapClaimCode = ((System.Web.UI.WebControls.Label)gvRow.FindControl("lblClaimCode")).Text.Trim(),
            };

            if (code.Id > 0)
            {
                if (!string.IsNullOrEmpty(code.Code) && IsCodeInUsed("'" + code.Code + "'", code.MapClaimCode))
                {
                    e.Cancel = true;
                    return;
                }
            }

            // The edit template only exists after EditIndex is set and the grid is rebound. The
            // row's ddlClaimCode therefore has to be looked up after BindData.
            gvSubClaim.EditIndex = e.NewEditIndex;
            BindData();

            System.Web.UI.WebControls.DropDownList ddlClaimCode = (System.Web.UI.WebControls.DropDownList)this.gvSubClaim.Rows[this.gvSubClaim.EditIndex].FindControl("ddlClaimCode");
            // Automatic postback on the row's claim-code dropdown is turned off only when both
            // SubCategory and ParentChildCode on ClaimToken are empty.
            ddlClaimCode.AutoPostBack = !(String.IsNullOrEmpty(this.ClaimToken.SubCategory) && String.IsNullOrEmpty(this.ClaimToken.ParentChildCode));
        }

        /// <summary>
        /// Rebinding without isInserting also drops an unsaved row added by btnAddRow_Click,
        /// because BindData only adds that blank entity when asked.
        /// </summary>
        protected void gvSubClaim_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e)
        {
            this.gvSubClaim.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// The Id falls back to 0 when the row has no data key values. The code is upper-cased
        /// before saving, and the hidden flag is stored as "1" or "0", matching the "1" test in
        /// gvSubClaim_RowDataBound.
        /// </summary>
        protected void gvSubClaim_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e)
        {
            int id = this.gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? this.gvSubClaim.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            LogUtil.WriteLog("ID :" + id);

            System.Web.UI.WebControls.GridViewRow gvRow = this.gvSubClaim.Rows[e.RowIndex];

            LogUtil.WriteLog("Update CodeEntity In");
            CodeEntity code = new CodeEntity()
            {
                Id = id,
                Category = "SUB",
                BenefitScheme = ((UiMultiSelect)gvRow.FindControl("ddlBenefitScheme")).Values,
                MapClaimCode = ((System.Web.UI.WebControls.DropDownList)gvRow.FindControl("ddlClaimCode")).SelectedValue,
                Code = ((System.Web.UI.WebControls.TextBox)gvRow.FindControl("txtCode")).Text.ToUpper(),
                Description = ((System.Web.UI.WebControls.TextBox)gvRow.FindControl("txtDesc")).Text,
                AllowanceCode = ((System.Web.UI.WebControls.DropDownList)gvRow.FindControl("ddlAllowanceCode")).SelectedValue,
                MaxClaim = ((CustomTextBox)gvRow.FindControl("txtLimit")).Text.ToDouble(),
                Formula = ((System.Web.UI.WebControls.TextBox)gvRow.FindControl("txtFormula")).Text,
                ProrateMethod = ((System.Web.UI.WebControls.DropDownList)gvRow.FindControl("ddlMethod")).SelectedValue,
                IsHiddenClaim = (((System.Web.UI.WebControls.CheckBox)gvRow.FindControl("chkIsHiddenClaim")).Checked ? "1" : "0"),
                IsNegativeClaim = ((System.Web.UI.WebControls.DropDownList)gvRow.FindControl("ddlIsNegativeClaim")).SelectedValue
            };

            LogUtil.WriteLog("Benefit Scheme :" + code.BenefitScheme);

            // BlockYear is kept only for the "BY" prorate method and must parse to at least 1. For
            // example, "0" is rejected with a prompt, the method returns, nothing is saved and the
            // row stays in edit mode. For any other method it is cleared, so a value left from an
            // earlier method is not saved.
            if (code.ProrateMethod.Equals("BY"))
            {
                code.BlockYear = ((CustomTextBox)gvRow.FindControl("txtBlockYear")).Text;

                if (code.BlockYear.ToInt() < 1)
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Block Year"));
                    return;
                }
            }
            else
                code.BlockYear = string.Empty;

            // Read only when the default-value feature is on, the same flag that shows the column
            // in InitControls. Otherwise Default is left unset on the entity.
            if (ClaimToken.EnableSubClaimDefaultValue)
                code.Default = ((CustomTextBox)gvRow.FindControl("txtDefaultAmt")).Text.ToDouble();

            CodeManager m = new CodeManager(Credential);

            // Looks for the same code among "SUB" records while passing this record's Id. This
            // lets a row be saved with its own unchanged code.
            if (m.IsCodeExist(code.Code, null, code.Id, "SUB", null))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
            }
            else
            {
                if (code.Id > 0)
                {
                    // The stored record supplies the old code and claim code. Group field rows
                    // matching that old pair are rewritten to the new pair, keeping them linked
                    // when the code or its mapping changes. This must run before the CodeEntity
                    // update, since afterwards the old values can no longer be read.
                    CodeEntity existing = Handler.Find<CodeEntity>(code.Id);

                    GroupFieldEntity groupField = new GroupFieldEntity()
                    {
                        SubClaim = code.Code,
                        ClaimCode = code.MapClaimCode,
                        Conditions = new ConditionItem[]
                        {
                            new ConditionItem() { Name = "SubClaim", Value = existing.Code },
                            new ConditionItem() { Name = "ClaimCode", Value = existing.MapClaimCode }
                        }
                    };

                    Handler.Update<GroupFieldEntity>(groupField);
                    Handler.Update<CodeEntity>(code);
                }
                else
                    Handler.Insert<CodeEntity>(code);

                // Leaves edit mode and reloads before the prompt. A record with Id 0, such as one
                // added through btnAddRow_Click, takes the insert path.
                gvSubClaim.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, code.Id > 0 ? "Record has been updated." : "Record has been inserted.");
            }
        }

        /// <summary>
        /// The data keys are expected to hold the Id at index 0 and the code at index 1. Unlike
        /// editing, the usage check gets no claim code, so the code's use under any claim code
        /// blocks the delete.
        /// </summary>
        protected void gvSubClaim_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            CodeEntity code = new CodeEntity()
            {
                Id = this.gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? this.gvSubClaim.DataKeys[e.RowIndex].Values[0].ToInt() : 0,
                Code = this.gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? this.gvSubClaim.DataKeys[e.RowIndex].Values[1].ToTrim() : "",
            };

            if (code.Id > 0)
            {
                if (!string.IsNullOrEmpty(code.Code) && IsCodeInUsed("'" + code.Code + "'"))
                    return;

                // The stored record's code and claim-code pair finds its group field rows. Each is
                // deleted together with its detail rows, which are matched by LinkId equal to the
                // group field's Id.
                CodeEntity existing = Handler.Find<CodeEntity>(code.Id);
                GroupFieldParam p = new GroupFieldParam() { Query = { SubClaim = existing.Code, ClaimCode = existing.MapClaimCode } };
                List<GroupFieldEntity> groupFields = Handler.GetEntities<GroupFieldEntity>(p).ToList();

                if (groupFields != null && groupFields.Count > 0)
                {
                    foreach (GroupFieldEntity groupField in groupFields)
                    {
                        GroupFieldDetailEntity detail = new GroupFieldDetailEntity()
                        {
                            Conditions = new ConditionItem[] { new ConditionItem() { Name = "LinkId", Value = groupField.Id } }
                        };

                        Handler.Delete<GroupFieldEntity>(groupField);
                        Handler.Delete<GroupFieldDetailEntity>(detail);
                    }
                }

                Handler.Delete<CodeEntity>(code);

                // Travel settings whose ExpenseCode equals the deleted code are removed only when
                // travel requests are enabled for this ClaimToken.
                if (!String.IsNullOrEmpty(code.Code) && ClaimToken.EnableTravelRequest)
                {
                    TravelSettingEntity travelSetting = new TravelSettingEntity()
                    {
                        SubClaim = code.Code,
                        Conditions = new ConditionItem[] { new ConditionItem() { Name = "ExpenseCode", Value = code.Code } }
                    };

                    Handler.Delete<TravelSettingEntity>(travelSetting);
                }

                this.gvSubClaim.EditIndex = -1;
                this.BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }


        #endregion


        /// <summary>
        /// Rebinds with an empty "SUB" entity on top and row 0 in edit mode. The entity's Id stays
        /// at its default, so saving it takes the insert path in gvSubClaim_RowUpdating.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }

        /// <summary>
        /// Changing the filter leaves edit mode and reloads the grid for the newly chosen claim
        /// code.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.gvSubClaim.EditIndex = -1;
            this.BindData();
        }

        #region Methods

        /// <summary>
        /// Loads the sub-claims for the selected filter value. With isInserting, a blank entity is
        /// placed first and put into edit mode. TableSection is set after every DataBind, because
        /// binding recreates the header row, and this makes it render as a table header section.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            CodeManager m = new CodeManager(Credential);
            List<CodeEntity> dt = m.GetSubClaim(ddlClaimCode.SelectedValue).ToCollection<CodeEntity>(false, true, false).ToList();

            if (isInserting)
            {
                dt.Insert(0, new CodeEntity { Category = "SUB" });
                gvSubClaim.EditIndex = 0;
            }

            gvSubClaim.DataSource = dt;
            gvSubClaim.DataBind();

            gvSubClaim.HeaderRow.TableSection = System.Web.UI.WebControls.TableRowSection.TableHeader;
        }

        /// <summary>
        /// Uses the same "MED" category source as MapClaimTable. The blank first item gives an
        /// empty filter value on first load.
        /// </summary>
        void FillDdlClaimCode()
        {
            DropDownListManager m = new DropDownListManager(Credential, ClaimToken);
            DataTable dt = m.GetCategory("MED");
            BindDdl(ddlClaimCode, dt, false, "CODE", "DESC");
            ddlClaimCode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }

        /// <summary>
        /// Disables caching for the page, then hides it when the credential has no role. Otherwise
        /// it records the page location on SignInToken and toggles the three optional columns from
        /// ClaimToken flags, using the Column positions.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Sub Claim Setup";

                gvSubClaim.Columns[Column.DefaultAmount].Visible = ClaimToken.EnableSubClaimDefaultValue;
                gvSubClaim.Columns[Column.IsHiddenClaim].Visible = ClaimToken.EnableHiddenClaim;
                gvSubClaim.Columns[Column.IsNegativeClaim].Visible = ClaimToken.EnableNegativeClaim;
            }
        }

        /// <summary>
        /// Checks only when EnableEditDeleteCode is off; when it is on, the method always returns
        /// false. Claim records are checked first, then the two travel tables, but only when travel
        /// requests are enabled. The first match prompts with where the code is used and returns
        /// true. Callers pass the code already wrapped in quotes.
        /// </summary>
        private bool IsCodeInUsed(string code, string claimCode = null)
        {
            if (!ClaimToken.EnableEditDeleteCode && Handler.IsCodeExistIn("MEDICAL", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "claim record"));
                return true;
            }
            else if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request record"));
                return true;
            }
            else if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS_DTL", code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request detail"));
                return true;
            }

            return false;
        }


        #endregion
    }
}
