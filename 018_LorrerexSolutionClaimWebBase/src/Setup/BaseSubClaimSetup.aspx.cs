/*
 * Lets admin users maintain sub-claim codes in an editable GridView, filtered by the parent claim
 * code picked in ddlClaimCode. Page_Load hides the page unless the role is "hr" or "admin". On
 * first load it fills the filter dropdown and binds the grid. Grid events handle editing,
 * cancelling, saving and deleting, and each successful one resets EditIndex and calls BindData,
 * which reloads the list for the selected claim code. Before an edit or delete, IsCodeInUsed
 * checks whether the code already appears in claim or travel records and blocks the action if so.
 * Saves and deletes also update or remove the linked group-field, group-field detail and
 * travel-setting rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Resource = Lorrerex.Solution.Claim.Core.Resource;
using SharedResource = Lorrerex.Shared.Resource;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using ClaimResource = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    /// <summary>
    /// Beyond this attribute, the page checks Credential.Role itself in both InitControls and
    /// Page_Load.
    /// </summary>
    [Role("admin")]
    public class BaseSubClaimSetup : Core.BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected CustomTextBox txtFilter;
        protected GridView gvSubClaim;

        /// <summary>
        /// Positions in gvSubClaim.Columns of the optional columns that InitControls shows or
        /// hides. They must match the column order in the grid, or the wrong columns are toggled.
        /// </summary>
        private struct Column
        {
            public const int DefaultAmount = 10;
            public const int IsHiddenClaim = 11;
            public const int IsNegativeClaim = 12;
        }

        #region Private Property

        /// <summary>
        /// Loads the "MED" category table once and caches it in ViewState under "VsMapClaim". Later
        /// reads, including one per bound row in RowDataBound and reads on later postbacks, reuse
        /// the cached table instead of calling the manager again.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (this.ViewState["VsMapClaim"] == null)
                {
                    var dropDownListManager = new DropDownListManager(Credential, ClaimToken);

                    var mapclaimTable = dropDownListManager.GetCategory("MED", null, null);
                    this.ViewState.Add("VsMapClaim", mapclaimTable);

                    return mapclaimTable;
                }
                return (DataTable)this.ViewState["VsMapClaim"];
            }
        }

        /// <summary>
        /// Same lazy ViewState caching as MapClaimTable, for the "BEN" list under
        /// "VsBenefitScheme". The list is converted with ToTable so it can be stored and bound like
        /// the claim table.
        /// </summary>
        private DataTable BenefitSchemeTable
        {
            get
            {
                if (this.ViewState["VsBenefitScheme"] == null)
                {
                    var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
                    var mapclaimTable = dropDownListManager.Get("BEN").ToTable();
                    this.ViewState.Add("VsBenefitScheme", mapclaimTable);
                    return mapclaimTable;
                }
                return (DataTable)this.ViewState["VsBenefitScheme"];
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// InitControls runs on every request, before the role check. The filter fill and first
        /// bind happen only on the initial GET; after that, the grid and filter come back from view
        /// state and the event handlers rebind.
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
                // Any other role, including a non-empty one that InitControls let through, gets an
                // invisible page.
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }
        #endregion

        #region gvSubClaim_Events
        protected void gvSubClaim_RowCommand(object sender, GridViewCommandEventArgs e) { }

        /// <summary>
        /// Each field is looked up both as a display Label and as an edit input. Only the controls
        /// that exist in the current row are filled, so the same handler serves read-only rows and
        /// the row being edited.
        /// </summary>
        protected void gvSubClaim_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // DataItem is a CodeEntity because BindData always binds a List<CodeEntity>.
                var data = (CodeEntity)e.Row.DataItem;

                //Code
                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(data.Code))
                {
                    lblCode.Text = data.Code;
                }

                var txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(data.Code))
                {
                    txtCode.Text = data.Code;
                }

                //Description
                var lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !string.IsNullOrEmpty(data.Description))
                {
                    lblDesc.Text = data.Description;
                }

                var txtDesc = (TextBox)e.Row.FindControl("txtDesc");
                if (txtDesc != null && !string.IsNullOrEmpty(data.Description))
                {
                    txtDesc.Text = data.Description;
                }

                //Claim Code
                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(data.MapClaimCode))
                {
                    lblClaimCode.Text = data.MapClaimCode;
                }

                // This local hides the page-level filter dropdown of the same name, which is why
                // the filter is reached through this.ddlClaimCode below.
                var ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    this.BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
                    ddlClaimCode.Items.Insert(0, new ListItem("", ""));
                    // A row without a claim code falls back to the filter's selection. For
                    // example, the blank row added by BindData(true) starts with the currently
                    // filtered claim code selected.
                    ddlClaimCode.SelectByValue(!string.IsNullOrEmpty(data.MapClaimCode) ? data.MapClaimCode : this.ddlClaimCode.SelectedValue);
                }

                //Benefit Scheme
                var lblBenefitScheme = (Label)e.Row.FindControl("lblBenefitScheme");
                if (lblBenefitScheme != null && !string.IsNullOrEmpty(data.BenefitScheme))
                {
                    lblBenefitScheme.Text = data.BenefitScheme;
                }

                var ddlBenefitScheme = (UiMultiSelect)e.Row.FindControl("ddlBenefitScheme");
                if (ddlBenefitScheme != null)
                {
                    // DESC is used as both value and text, so the benefit schemes stored on the
                    // entity are descriptions. RowUpdating reads them back through the
                    // multi-select's Values.
                    this.BindDdl(ddlBenefitScheme, BenefitSchemeTable, false, "DESC", "DESC");
                    ddlBenefitScheme.SelectByValues(data.BenefitScheme);
                }

                //Allowance Code
                var lblAllowanceCode = (Label)e.Row.FindControl("lblAllowanceCode");
                if (lblAllowanceCode != null && !string.IsNullOrEmpty(data.AllowanceCode))
                {
                    lblAllowanceCode.Text = data.AllowanceCode;
                }

                var ddlAllowanceCode = (DropDownList)e.Row.FindControl("ddlAllowanceCode");
                if (ddlAllowanceCode != null)
                {
                    // Allowance codes for the credential's year are queried again each time a row
                    // containing this dropdown is bound.
                    var allownceParam = new AllownceParam
                    {
                        Field = AllownceParam.Fields.Code,
                        Query =
                        {
                            Year = this.Credential.Year.ToTrim(),
                        }
                    };

                    var allownceTable = new AllownceHandler(Credential).Get(allownceParam);

                    this.BindDdl(ddlAllowanceCode, allownceTable, false, "ALLOW_CODE", "DESC");
                    ddlAllowanceCode.Items.Insert(0, new ListItem("", ""));

                    ddlAllowanceCode.SelectByValue(data.AllowanceCode.ToTrim());
                }

                //Limit
                var lblLimit = (Label)e.Row.FindControl("lblLimit");
                if (lblLimit != null && data.MaxClaim != null)
                {
                    // MaxClaim is shown with thousands separators and two decimals. For example,
                    // 1234.5 becomes "1,234.50".
                    lblLimit.Text = data.MaxClaim.ToDouble().ToString("#,##0.00");
                }

                var txtLimit = (CustomTextBox)e.Row.FindControl("txtLimit");
                if (txtLimit != null && data.MaxClaim != null)
                {
                    txtLimit.Text = data.MaxClaim.ToDouble().ToString("#,##0.00");
                }

                //Formula
                var lblFormula = (Label)e.Row.FindControl("lblFormula");
                if (lblFormula != null && !string.IsNullOrEmpty(data.Formula))
                {
                    lblFormula.Text = data.Formula;
                }

                var txtFormula = (TextBox)e.Row.FindControl("txtFormula");
                if (txtFormula != null && !string.IsNullOrEmpty(data.Formula))
                {
                    txtFormula.Text = data.Formula;
                }

                //Method
                var lblMethod = (Label)e.Row.FindControl("lblMethod");
                if (lblMethod != null && !string.IsNullOrEmpty(data.ProrateMethod))
                {
                    // The stored method code is shown through the GetSubClaimMethod lookup, the
                    // same lookup that fills ddlMethod in the edit row.
                    lblMethod.Text = Resource.GetSubClaimMethod[data.ProrateMethod];
                }

                var ddlMethod = (DropDownList)e.Row.FindControl("ddlMethod");
                // The method dropdown is filled whenever it is present, including for new rows.
                if (ddlMethod != null)
                {
                    this.BindDdl(ddlMethod, Resource.GetSubClaimMethod, false);
                    ddlMethod.Items.Insert(0, new ListItem("", ""));
                    ddlMethod.SelectByValue(data.ProrateMethod);
                }

                //Block Year
                var lblBlockYear = (Label)e.Row.FindControl("lblBlockYear");
                if (lblBlockYear != null && !string.IsNullOrEmpty(data.BlockYear))
                {
                    lblBlockYear.Text = data.BlockYear;
                }

                var txtBlockYear = (CustomTextBox)e.Row.FindControl("txtBlockYear");
                if (txtBlockYear != null && !string.IsNullOrEmpty(data.BlockYear))
                {
                    txtBlockYear.Text = data.BlockYear;
                }

                //Default Amount
                var lblDefaultAmt = (Label)e.Row.FindControl("lblDefaultAmt");
                if (lblDefaultAmt != null && data.Default != null)
                {
                    lblDefaultAmt.Text = data.Default.ToDouble().ToString("#,##0.00");
                }

                var txtDefaultAmt = (CustomTextBox)e.Row.FindControl("txtDefaultAmt");
                if (txtDefaultAmt != null && data.Default != null)
                {
                    txtDefaultAmt.Text = data.Default.ToDouble().ToString("#,##0.00");
                }

                //IS Hidden Claim
                var lblIsHiddenClaim = (Label)e.Row.FindControl("lblIsHiddenClaim");
                // IsHiddenClaim is stored as a string flag. RowUpdating writes "1" or "0", and the
                // checkbox below is ticked only for "1".
                if (lblIsHiddenClaim != null && data.IsHiddenClaim!=null)
                {
                    lblIsHiddenClaim.Text = AppUtil.ReturnYesNo(data.IsHiddenClaim);
                }

                var chkIsHiddenClaim = (CheckBox)e.Row.FindControl("chkIsHiddenClaim");
                if (chkIsHiddenClaim != null && data.IsHiddenClaim != null)
                {
                    chkIsHiddenClaim.Checked = data.IsHiddenClaim == "1" ? true : false;
                }

                //Is Negative Claim
                var lblIsNegativeClaim = (Label)e.Row.FindControl("lblIsNegativeClaim");
                if (lblIsNegativeClaim != null&& !string.IsNullOrEmpty(data.IsNegativeClaim))
                {
                    lblIsNegativeClaim.Text = Resource.GetNegativeClaim[data.IsNegativeClaim];
                }

                var ddlIsNegativeClaim =(DropDownList)e.Row.FindControl("ddlIsNegativeClaim");
                // Unlike the other dropdowns, no blank entry is inserted here.
                if(ddlIsNegativeClaim!=null)
                {
                    this.BindDdl(ddlIsNegativeClaim, Resource.GetNegativeClaim, false);
                    ddlIsNegativeClaim.SelectByValue(data.IsNegativeClaim);
                }
            }
        }

        /// <summary>
        /// The row is still in display mode here, so the id comes from DataKeys value 0 and the
        /// code and claim code are read from its labels.
        /// </summary>
        protected void gvSubClaim_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var id = gvSubClaim.DataKeys[e.NewEditIndex].Values[0].ToInt();
            var row = gvSubClaim.Rows[e.NewEditIndex];

            CodeEntity existing = new CodeEntity()
            {
                Id = id,
                Code = ((Label)row.FindControl("lblCode")).Text.Trim(),
                MapClaimCode = ((Label)row.FindControl("lblClaimCode")).Text.Trim()
            };

            if (existing.Id > 0)
            {
                // The code is wrapped in single quotes before the lookup, for example ABC becomes
                // 'ABC'. Setting e.Cancel keeps the row in display mode after IsCodeInUsed has
                // shown its message.
                if (!string.IsNullOrEmpty(existing.Code) && IsCodeInUsed("'" + existing.Code + "'", existing.MapClaimCode))
                {
                    e.Cancel = true;
                    return;
                }
            }

            // EditIndex must be set and the grid rebound before the lookup below. Until the
            // rebind, the row holds the display template and has no ddlClaimCode.
            gvSubClaim.EditIndex = e.NewEditIndex;
            BindData();

            DropDownList ddlClaimCode = (DropDownList)gvSubClaim.Rows[gvSubClaim.EditIndex].FindControl("ddlClaimCode");
            // The row's claim-code dropdown posts back on change only when the token has a
            // SubCategory or ParentChildCode value.
            ddlClaimCode.AutoPostBack = !String.IsNullOrEmpty(ClaimToken.SubCategory) || !String.IsNullOrEmpty(ClaimToken.ParentChildCode);
        }

        protected void gvSubClaim_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvSubClaim.EditIndex = -1;
            BindData();
        }

        protected void gvSubClaim_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The new blank row has no stored Id, so the Id read from it is 0 and the save later
            // takes the insert path.
            var rowId = gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? gvSubClaim.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvSubClaim.Rows[e.RowIndex];

            // The entity is built entirely from the edit-row controls. The code is upper-cased,
            // and the hidden flag is stored as "1" or "0".
            CodeEntity codeEntity = new CodeEntity
            {
                Id = rowId,
                Category = "SUB",
                BenefitScheme = ((UiMultiSelect)row.FindControl("ddlBenefitScheme")).Values,
                MapClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                Code = ((TextBox)row.FindControl("txtCode")).Text.ToUpper(),
                Description = ((TextBox)row.FindControl("txtDesc")).Text,
                AllowanceCode = ((DropDownList)row.FindControl("ddlAllowanceCode")).SelectedValue,
                MaxClaim = ((CustomTextBox)row.FindControl("txtLimit")).Text.ToDouble(),
                Formula = ((TextBox)row.FindControl("txtFormula")).Text,
                ProrateMethod = ((DropDownList)row.FindControl("ddlMethod")).SelectedValue,
                IsHiddenClaim = ((CheckBox)row.FindControl("chkIsHiddenClaim")).Checked ? "1" : "0",
                IsNegativeClaim = ((DropDownList)row.FindControl("ddlIsNegativeClaim")).SelectedValue
            };

            // Method "BY" needs a block year. A value whose ToInt result is below 1, such as "0",
            // shows a prompt and returns with the row still in edit mode and nothing saved.
            if (codeEntity.ProrateMethod.Equals("BY"))
            {
                codeEntity.BlockYear = ((CustomTextBox)row.FindControl("txtBlockYear")).Text;

                if (codeEntity.BlockYear.ToInt() < 1)
                {
                    MsgBox.Prompt(this.Page, string.Format(SharedResource.Messages.Alert.RequireInput, "Block Year"));
                    return;
                }
            }
            else
            {
                // For every other method the block year is cleared, so an old value is not kept
                // after the method changes.
                codeEntity.BlockYear = string.Empty;
            }

            // Default is only filled when the default-value feature is on, matching the column
            // visibility set in InitControls.
            if (ClaimToken.EnableSubClaimDefaultValue)
                codeEntity.Default = ((CustomTextBox)row.FindControl("txtDefaultAmt")).Text.ToDouble();



            CodeManager codeManager = new CodeManager(Credential);

            // The duplicate check runs before any write. It passes the row's Id and the "SUB"
            // category, and a hit leaves the row in edit mode.
            if (codeManager.IsCodeExist(codeEntity.Code, null, codeEntity.Id, "SUB"))
            {
                MsgBox.Prompt(this.Page, string.Format("Same record exists."));
                return;
            }

            if (codeEntity.Id > 0)
            {
                // The stored record is read before the update so its old code and claim code can
                // locate the group-field rows that point at it.
                CodeEntity existingCodeEntity = this.Handler.Find<CodeEntity>(codeEntity.Id);

                // The conditions select group-field rows by the old SubClaim and ClaimCode. Those
                // rows are rewritten to the new values, which keeps them linked after a rename.
                var groupfield = new GroupFieldEntity()
                {
                    SubClaim = codeEntity.Code,
                    ClaimCode = codeEntity.MapClaimCode,
                    Conditions = new ConditionItem[]
                    {                        
                        new ConditionItem()
                        {
                            Name = "SubClaim",
                            Value = existingCodeEntity.Code
                        },
                        new ConditionItem()
                        {
                            Name = "ClaimCode",
                            Value = existingCodeEntity.MapClaimCode
                        }
                    },
                };

                this.Handler.Update<GroupFieldEntity>(groupfield);

                this.Handler.Update<CodeEntity>(codeEntity);
            }

            else
            {
                this.Handler.Insert<CodeEntity>(codeEntity);
            }

            gvSubClaim.EditIndex = -1;
            BindData();

            MsgBox.Prompt(this.Page, codeEntity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        /// <summary>
        /// Deleting reads the id from DataKeys value 0 and the code from value 1. A row with id 0,
        /// such as an unsaved blank row, does nothing and is not rebound.
        /// </summary>
        protected void gvSubClaim_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            CodeEntity codeEntity = new CodeEntity
            {
                Id = gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? gvSubClaim.DataKeys[e.RowIndex].Values[0].ToInt() : 0,
                Code = gvSubClaim.DataKeys[e.RowIndex].Values.Count > 0 ? gvSubClaim.DataKeys[e.RowIndex].Values[1].ToTrim() : "",
            };

            if (codeEntity.Id > 0)
            {
                // No claim code is passed here, so the in-use check runs with claimCode null,
                // unlike the edit path.
                if (!string.IsNullOrEmpty(codeEntity.Code) && IsCodeInUsed("'" + codeEntity.Code + "'"))
                    return;

                // Group fields are matched on the stored record's code and claim code, not on the
                // DataKeys values.
                CodeEntity existing = this.Handler.Find<CodeEntity>(codeEntity.Id);

                GroupFieldParam groupFieldParam = new GroupFieldParam()
                {
                    Query =
                    {
                        SubClaim= existing.Code,
                        ClaimCode = existing.MapClaimCode
                    }
                };

                // These group-field rows depend on the sub claim and are removed before the code
                // itself.
                List<GroupFieldEntity> groupFieldEntities = this.Handler.GetEntities<GroupFieldEntity>(groupFieldParam).ToList();

                if (groupFieldEntities!=null && groupFieldEntities.Count>0)
                {
                    foreach (var item in groupFieldEntities)
                    {
                        var groupfielddetail = new GroupFieldDetailEntity()
                        {
                            Conditions = new ConditionItem[]
                            {
                                new ConditionItem()
                                {
                                    Name="LinkId",
                                    Value = item.Id
                                }
                            }
                        };

                        // Each group field is deleted, followed by the detail rows whose LinkId
                        // equals its Id.
                        this.Handler.Delete<GroupFieldEntity>(item);

                        this.Handler.Delete<GroupFieldDetailEntity>(groupfielddetail);
                    }
                }

                this.Handler.Delete<CodeEntity>(codeEntity);

                // Travel settings whose ExpenseCode equals the deleted code are removed only when
                // travel requests are enabled.
                if (!string.IsNullOrEmpty(codeEntity.Code) && ClaimToken.EnableTravelRequest) {
                    var tvlSetting = new TravelSettingEntity()
                    {
                        SubClaim = codeEntity.Code,
                        Conditions = new ConditionItem[]
                        {
                            new ConditionItem()
                            {
                                Name = "ExpenseCode",
                                Value = codeEntity.Code
                            }
                        }
                    };
                    this.Handler.Delete<TravelSettingEntity>(tvlSetting);
                }

                gvSubClaim.EditIndex = -1;
                BindData();

                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// Rebinds with a blank row at the top that is already in edit mode.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            BindData(true);
        }
        #endregion

        /// <summary>
        /// Changing the filter drops any edit in progress and reloads the list for the new claim
        /// code.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvSubClaim.EditIndex = -1;
            BindData();
        }

        #region Method

        /// <summary>
        /// Loads the sub claims for the filter's current value, which starts out blank on first
        /// load. With isInserting, a blank "SUB" entity is put at index 0 and EditIndex is set to
        /// 0, so that new row is the one opened for editing.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            var codeManager = new CodeManager(Credential);
            var subclaimList = codeManager.GetSubClaim(ddlClaimCode.SelectedValue).ToCollection<CodeEntity>(false, true, false).ToList();

            if (isInserting)
            {
                subclaimList.Insert(0, new CodeEntity { Category = "SUB" });
                gvSubClaim.EditIndex = 0;
            }
            
            gvSubClaim.DataSource = subclaimList;
            gvSubClaim.DataBind();
            // The header row is marked as a table header so it renders inside a thead element.
            gvSubClaim.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Fill DDLClaimCode
        /// </summary>
        private void FillDdlClaimCode()
        {
            // Reads the same "MED" category as MapClaimTable, but directly rather than through its
            // ViewState cache.
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            var mapclaimTable = dropDownListManager.GetCategory("MED", null, null);

            BindDdl(this.ddlClaimCode, mapclaimTable, false, "CODE", "DESC");
            // The blank first item makes the filter start with no claim code selected.
            this.ddlClaimCode.Items.Insert(0, new ListItem("", ""));
        }
        #endregion
        #region Init Controls
        /// <summary>
        /// Runs on every request. It disables caching, hides the page when the role is empty, and
        /// sets the optional column visibility from the token flags each time.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                // Returning here skips the column setup. Page_Load still runs its role switch
                // afterwards, and its default case also hides the page.
                return;
            }

            this.SignInToken.Location = "Sub Claim Setup";
            gvSubClaim.Columns[Column.DefaultAmount].Visible = ClaimToken.EnableSubClaimDefaultValue;
            gvSubClaim.Columns[Column.IsHiddenClaim].Visible = ClaimToken.EnableHiddenClaim;
            gvSubClaim.Columns[Column.IsNegativeClaim].Visible = ClaimToken.EnableNegativeClaim;
        }
        #endregion

        /// <summary>
        /// Returns true only when editing and deleting used codes is disabled and the code is
        /// found. Tables are checked in order: MEDICAL first, then the two travel tables when
        /// travel requests are enabled. The first hit prompts the user and stops the search. When
        /// EnableEditDeleteCode is on, no lookup runs and the result is false.
        /// </summary>
        private bool IsCodeInUsed(string code, string claimCode = null)
        {
            if (!ClaimToken.EnableEditDeleteCode)
            {
                if (Handler.IsCodeExistIn("MEDICAL", code, claimCode))
                {
                    MsgBox.Prompt(this.Page, string.Format("{0} is used in {1}.", "Code", "claim record"));
                    return true;
                }
                else if (ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS", code, claimCode))
                {
                    MsgBox.Prompt(this.Page, string.Format("{0} is used in {1}.", "Code", "travel request record"));
                    return true;
                }
                else if (ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS_DTL", code, claimCode))
                {
                    MsgBox.Prompt(this.Page, string.Format("{0} is used in {1}.", "Code", "travel request detail"));
                    return true;
                }
                else
                    return false;
            }

            return false;
        }
    }
}
