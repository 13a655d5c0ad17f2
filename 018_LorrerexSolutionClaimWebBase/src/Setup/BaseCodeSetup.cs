/*
 * A page for maintaining claim codes grouped into categories. A category dropdown chooses which
 * codes the grid shows, and the grid supports inline add, edit and delete of single codes. A
 * separate panel adds, renames, merges or deletes whole categories. Every query and write is
 * limited to CategoryCode "Claim" and the category value, and each change ends by rebinding the
 * grid through BindData. Before a code or category is changed or removed, IsCodeInUsed checks
 * whether it is used in claim or travel records, unless ClaimToken allows editing used codes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BaseCodeSetup : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl mainHeader;
        protected Label lblCategory;
        protected DropDownList ddlCategory;
        protected Button btnAddNew;
        protected Button btnEditCategory;
        protected Button btnDeleteCategory;
        protected CustomTextBox txtFilter;
        protected HtmlGenericControl subHeader;
        protected Label lblCategoryCodeNew;
        protected TextBox txtCategoryCodeNew;
        protected Label lblCategoryDescNew;
        protected TextBox txtCategoryDescNew;
        protected Button btnSave;
        protected Button btnBack;
        protected Button btnConfirm;
        protected HtmlGenericControl mainContent;
        protected GridView gvCode;

        /// <summary>
        /// Zero-based indexes into gvCode.Columns for the optional columns that InitControls shows
        /// or hides. They must match the grid's column order, or the wrong columns are toggled.
        /// </summary>
        private struct Column
        {
            public const int SubClaim = 6;
            public const int ChildCode = 7;
            public const int DefaultAmount = 8;
        }

        /// <summary>
        /// Claim codes for each row's ddlClaimCode, fetched once through GetCategory("MED") and
        /// cached in ViewState under "VsMapClaim". Later row bindings and postbacks reuse the table
        /// without querying again. Because it lives in ViewState, the table travels to the browser
        /// and back with the page.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    var mn = new DropDownListManager(Credential, ClaimToken);
                    var dt = mn.GetCategory("MED");

                    ViewState.Add("VsMapClaim", dt);
                    return dt;
                }

                return (DataTable)ViewState["VsMapClaim"];
            }
        }

        #region Event

        #region PageEvent

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls runs on every request and before the role check. Column visibility and
            // the delete confirmation are therefore set on postbacks too.
            InitControls();

            // Only the hr and admin roles go on. Any other role hides the whole page and skips
            // binding.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    break;
                default:
                    Page.Visible = false;
                    return;
            }

            // On first load the category list has its blank item at index 0 selected, so BindData
            // shows an empty grid until a category is picked. Postbacks rebind only from event
            // handlers.
            if (!Page.IsPostBack)
            {
                FillDdlCategory();
                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #endregion PageEvent

        #region GridView

        protected void gvCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Copies each data row's columns into whichever read-only labels or edit controls the
        /// row's current template holds. FindControl returns null for controls the template lacks,
        /// so each block is guarded. An empty or whitespace value leaves the control's text
        /// unchanged.
        /// </summary>
        protected void gvCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var drv = (DataRowView)e.Row.DataItem;

                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(drv["CODE"].ToTrim()))
                {
                    lblCode.Text = drv["CODE"].ToTrim();
                }

                var txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(drv["CODE"].ToTrim()))
                {
                    txtCode.Text = drv["CODE"].ToTrim();
                }

                var lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !string.IsNullOrEmpty(drv["DESC"].ToTrim()))
                {
                    lblDesc.Text = drv["DESC"].ToTrim();
                }

                var txtDesc = (TextBox)e.Row.FindControl("txtDesc");
                if (txtDesc != null && !string.IsNullOrEmpty(drv["DESC"].ToTrim()))
                {
                    txtDesc.Text = drv["DESC"].ToTrim();
                }

                var lblCategoryCode = (Label)e.Row.FindControl("lblCategoryCode");
                if (lblCategoryCode != null && !string.IsNullOrEmpty(drv["CATEGORY"].ToTrim()))
                {
                    lblCategoryCode.Text = drv["CATEGORY"].ToTrim();
                }

                var lblCategoryDesc = (Label)e.Row.FindControl("lblCategoryDesc");
                if (lblCategoryDesc != null && !string.IsNullOrEmpty(drv["LONG_DESC"].ToTrim()))
                {
                    lblCategoryDesc.Text = drv["LONG_DESC"].ToTrim();
                }

                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(drv["MAPCLAIM"].ToTrim()))
                {
                    lblClaimCode.Text = drv["MAPCLAIM"].ToTrim();
                }

                var ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    // The claim-code list gets a blank first item, so a row with no MAPCLAIM shows
                    // nothing selected. SelectByValue then picks the stored value when the list
                    // contains it.
                    BindDdl(ddlClaimCode, MapClaimTable, false, "CODE", "DESC");
                    ddlClaimCode.Items.Insert(0, new ListItem(string.Empty, string.Empty));
                    ddlClaimCode.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlClaimCode, drv["MAPCLAIM"].ToTrim());

                    // Postback on change is needed only when a dependent sub-claim or child-code
                    // list exists to refresh, as set in ClaimToken.
                    ddlClaimCode.AutoPostBack = !string.IsNullOrEmpty(ClaimToken.SubCategory) ||
                                                !string.IsNullOrEmpty(ClaimToken.ParentChildCode);
                }

                var lblSubClaim = (Label)e.Row.FindControl("lblSubClaim");
                if (lblSubClaim != null && !string.IsNullOrEmpty(drv["MAP_REF"].ToTrim()))
                {
                    lblSubClaim.Text = drv["MAP_REF"].ToTrim();
                }

                var ddlSubClaim = (DropDownList)e.Row.FindControl("ddlSubClaim");
                // Sub-claim options depend on the value just selected in ddlClaimCode, so this
                // must run after that list is bound. For example, MAPCLAIM "X" fills ddlSubClaim
                // with the SUB entries for "X".
                if (ddlClaimCode != null && ddlSubClaim != null)
                {
                    FillDdlSubClaim(ddlSubClaim, ddlClaimCode.SelectedValue);
                    ddlSubClaim.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlSubClaim, drv["MAP_REF"].ToTrim());
                }

                var lblChildCode = (Label)e.Row.FindControl("lblChildCode");
                if (lblChildCode != null && !string.IsNullOrEmpty(drv["MAP_REL"].ToTrim()))
                {
                    lblChildCode.Text = drv["MAP_REL"].ToTrim();
                }

                var ddlChildCode = (DropDownList)e.Row.FindControl("ddlChildCode");
                if (ddlChildCode != null)
                {
                    FillDdlChildCode(ddlChildCode);
                    ddlChildCode.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlChildCode, drv["MAP_REL"].ToTrim());
                }

                var lblDefaultAmt = (Label)e.Row.FindControl("lblDefaultAmt");
                // PERCENTS is shown only when it converts to a number. For example, 1234.5
                // displays as "1,234.50".
                if (lblDefaultAmt != null && drv["PERCENTS"].ToDoubleNull().HasValue)
                {
                    lblDefaultAmt.Text = drv["PERCENTS"].ToDouble().ToString("#,##0.00");
                }

                var txtDefaultAmt = (CustomTextBox)e.Row.FindControl("txtDefaultAmt");
                if (txtDefaultAmt != null && drv["PERCENTS"].ToDoubleNull().HasValue)
                {
                    txtDefaultAmt.Text = drv["PERCENTS"].ToDouble().ToString("#,##0.00");
                }
            }
        }

        /// <summary>
        /// Edit mode is refused for a stored row (Id above zero) whose code is in use, and
        /// IsCodeInUsed shows the reason. The code is wrapped in single quotes with inner quotes
        /// doubled, the same form the category checks pass. For example, O'K becomes 'O''K'.
        /// </summary>
        protected void gvCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var id = gvCode.DataKeys[e.NewEditIndex].Values[0].ToInt();

            var row = gvCode.Rows[e.NewEditIndex];
            var entity = new CodeEntity
            {
                Id = id,
                Code = ((Label)row.FindControl("lblCode")).Text.Trim(),
                MapClaimCode = ((Label)row.FindControl("lblClaimCode")).Text.Trim(),
            };

            if (entity.Id > 0 && (!string.IsNullOrEmpty(entity.Code) &&
                IsCodeInUsed("'" + entity.Code.Replace("'", "''") + "'", entity.MapClaimCode)))
            {
                e.Cancel = true;
                return;
            }

            // Setting EditIndex and rebinding is what switches the row to its edit template; the
            // event by itself does not.
            gvCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // -1 means no row is in edit mode. Rebinding restores the read-only templates and
            // drops an unsaved row added by btnAddRow_Click, because that row exists only in the
            // bound table.
            gvCode.EditIndex = -1;
            BindData();
        }

        protected void gvCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // When the row has no key values, Id falls back to 0. That value sends the entity to
            // Insert below.
            var id = gvCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCode.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvCode.Rows[e.RowIndex];
            // Values come from the edit template's controls. The code is upper-cased, and the
            // category comes from ddlCategory rather than from the row.
            var entity = new CodeEntity
            {
                Id = id,
                Code = ((TextBox)row.FindControl("txtCode")).Text.ToUpper(),
                Description = ((TextBox)row.FindControl("txtDesc")).Text,
                Category = ddlCategory.SelectedValue,
                CategoryCode = "Claim",
                CategoryDesc = ((Label)row.FindControl("lblCategoryDesc")).Text,
                MapClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                MapSubClaim = ((DropDownList)row.FindControl("ddlSubClaim")).SelectedValue
            };
            // The child code is kept only when the chosen claim code occurs in the ParentChildCode
            // string. This is a substring test, so with ParentChildCode "MED,DEN" the claim code
            // "DEN" qualifies.
            if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode) &&
                ClaimToken.ParentChildCode.Contains(entity.MapClaimCode))
                entity.MapChildCode = ((DropDownList)row.FindControl("ddlChildCode")).SelectedValue;
            // The default amount is read only when the token enables it, the same setting that
            // makes InitControls show that column.
            if (ClaimToken.EnableSubCodeDefaultValue)
                entity.Default = ((TextBox)(CustomTextBox)row.FindControl("txtDefaultAmt")).Text.ToDouble();

            var mn = new CodeManager(Credential);
            // On a duplicate, the row stays in edit mode so the user can correct the code.
            if (mn.IsCodeExist(entity.Code, null, entity.Id, entity.Category, entity.CategoryCode))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
            }
            else
            {
                // Id decides between update and insert. Leaving edit mode and rebinding afterwards
                // shows the stored data.
                if (entity.Id > 0)
                    Handler.Update<CodeEntity>(entity);
                else
                    Handler.Insert<CodeEntity>(entity);

                gvCode.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page,entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
            }
        }

        protected void gvCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCode.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvCode.Rows[e.RowIndex];
            // When the deleted row is the one being edited, code and claim code come from the edit
            // controls, because the labels exist only in the read-only template.
            var entity = new CodeEntity
            {
                Id = id,
                Code = gvCode.EditIndex != e.RowIndex ?
                    ((Label)row.FindControl("lblCode")).Text.Trim() : ((TextBox)row.FindControl("txtCode")).Text.Trim(),
                MapClaimCode = gvCode.EditIndex != e.RowIndex ? ((Label)row.FindControl("lblClaimCode")).Text.Trim() :
                    ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue
            };

            // A row without a positive Id, such as the unsaved new row, has nothing stored to
            // delete.
            if (entity.Id <= 0) return;

            // The last code of a category cannot be removed here. The user is pointed to the
            // category delete instead.
            if (gvCode.Rows.Count == 1)
            {
                MsgBox.Prompt(Page, string.Format("Please delete from {0}.", "category"));
                return;
            }

            // Deletion stops silently here when the code is in use, since IsCodeInUsed has already
            // shown its message.
            if (!string.IsNullOrEmpty(entity.Code) &&
                    IsCodeInUsed("'"+entity.Code.Replace("'", "''")+"'", entity.MapClaimCode))  return;

            Handler.Delete<CodeEntity>(entity);
            gvCode.EditIndex = -1;
            BindData();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        #endregion GridView

        #region Control

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // A category must be chosen first. BindData(true) then adds a blank row at the top in
            // edit mode.
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Messages.Alert.RequireSelect, "Category"));
                return;
            }

            BindData(true);
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // Switches to the category panel in add mode. btnSave_Click reads the CommandName set
            // here to choose its branch.
            SetVisibleControl();

            btnSave.CommandName = CodeParam.CommandActions.ADD.ToString();
            btnSave.Text = CommandActions.Insert.ToString();
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            #region Validation

            //Category
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Messages.Alert.RequireSelect, "Category"));
                return;
            }

            #endregion Validation

            // Opens the category panel in edit mode, filled with the selected category.
            SetVisibleControl();

            btnSave.CommandName = CodeParam.CommandActions.EDIT.ToString();
            btnSave.Text = CommandActions.Update.ToString();

            var param = new CodeParam
            {
                Query =
                {
                    Category = ddlCategory.SelectedValue,
                    CategoryCode = "Claim"
                }
            };

            var entities = Handler.GetEntities<CodeEntity>(param).ToList();
            if (entities.Any())
            {
                // All codes of the category are joined into one quoted list. For example, codes A
                // and B'C give 'A','B''C', so IsCodeInUsed checks them together without a claim
                // code.
                var strCode = string.Join("','", entities.Select(x => (x.Code ?? string.Empty).Replace("'", "''")).ToArray());
                if (!string.IsNullOrEmpty(strCode) && IsCodeInUsed("'" + strCode + "'"))
                {
                    // A code in use closes the panel again. IsCodeInUsed has already shown why.
                    BackToMain();
                }
                else
                {
                    // The first entity fills the form, since every entity was fetched for the same
                    // category.
                    txtCategoryCodeNew.Text = entities[0].Category.ToTrim();
                    txtCategoryDescNew.Text = entities[0].CategoryDesc.ToTrim();
                }
            } 
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region Validation

            // Removes the whole selected category after the same in-use check that btnEdit_Click
            // makes.
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Messages.Alert.RequireSelect, "Category"));
                return;
            }
 
            var param = new CodeParam
            {
                Query =
                {
                    Category = ddlCategory.SelectedValue,
                    CategoryCode = "Claim"
                }
            };
 
            var entities = Handler.GetEntities<CodeEntity>(param).ToList();
            if (entities.Any())
            {
                var strCode = string.Join("','", entities.Select(x => (x.Code ?? string.Empty).Replace("'", "''")).ToArray());
                if (!string.IsNullOrEmpty(strCode) && IsCodeInUsed("'" + strCode + "'"))  return;
            }
            
            #endregion Validation
            
            // Category and CategoryCode are also passed as Conditions, the same pair the EDIT
            // branch of btnSave_Click uses to target an existing category.
            var entity = new CodeEntity
            {
                Category = ddlCategory.SelectedValue,
                CategoryCode = "Claim",
                Conditions = new[] {
                        new ConditionItem { Name = "Category", Value = ddlCategory.SelectedValue },
                        new ConditionItem { Name = "CategoryCode", Value = "Claim" } } 
            };

            Handler.Delete<CodeEntity>(entity);
            gvCode.EditIndex = -1;
            // The category list is refilled before BindData, so the grid follows the refreshed
            // list.
            FillDdlCategory();
            BindData();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Both panel modes need a non-empty code and description before anything is written.
            if (btnSave.CommandName.Equals(CodeParam.CommandActions.ADD.ToString()) ||
                btnSave.CommandName.Equals(CodeParam.CommandActions.EDIT.ToString()))
            {
                if (string.IsNullOrEmpty(txtCategoryCodeNew.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Messages.Alert.RequireInput, "Category Code"));
                    return;
                }

                if (string.IsNullOrEmpty(txtCategoryDescNew.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Messages.Alert.RequireInput, "Description"));
                    return;
                }
            }

            switch (btnSave.CommandName)
            {
                case "ADD":
                    var mn1 = new CodeManager(Credential);
                    // An existing category code is not inserted again. A startup script asks
                    // whether to merge, and on confirmation clicks the hidden btnConfirm. That
                    // click posts back to btnConfirm_Click with the entered values still in the
                    // text boxes. The return keeps the panel open for that.
                    var exist1 = mn1.IsCategoryExist(txtCategoryCodeNew.Text.Trim().ToUpper());
                    if (exist1)
                    {
                        string js = "if(confirm('Category exists. Do you want to merge them?'))$('#" + btnConfirm.ClientID + "').click();";
                        Page.ClientScript.RegisterStartupScript(GetType(), UniqueID, js, true);

                        return;
                    }
                    
                    // The category code is stored trimmed and upper-cased. For example, " med "
                    // becomes "MED".
                    var entity1 = new CodeEntity
                    {
                        Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                        CategoryCode = "Claim",
                        CategoryDesc = txtCategoryDescNew.Text.Trim()
                    };

                    Handler.Insert<CodeEntity>(entity1);

                    MsgBox.Prompt(Page, "Record has been inserted.");
                    break;

                case "EDIT":
                    var mn = new CodeManager(Credential);
                    // The new code is checked together with the current category value from
                    // ddlCategory before the rename.
                    var exist = mn.IsCategoryExist(txtCategoryCodeNew.Text.Trim().ToUpper(), ddlCategory.SelectedValue);

                    if (exist)
                    {
                        MsgBox.Prompt(Page, "Same record exists.");
                        return;
                    }

                    // Category holds the new code, while Conditions hold the old value from
                    // ddlCategory. This lets the update target the rows under the old category.
                    var entity = new CodeEntity
                    {
                        Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                        CategoryCode = "Claim",
                        CategoryDesc = txtCategoryDescNew.Text.Trim(),
                        Conditions = new[] { 
                        new ConditionItem { Name = "Category", Value = ddlCategory.SelectedValue },
                        new ConditionItem { Name = "CategoryCode", Value = "Claim" } } 
                    };

                    Handler.Update<CodeEntity>(entity);
                    MsgBox.Prompt(Page, "Record has been updated.");
                    break;
            }

            // After a successful add or edit the panel closes, the category list is refilled to
            // show the new or renamed code, and the grid rebinds.
            BackToMain();
            FillDdlCategory();
            BindData();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // Runs from the hidden button clicked by the merge prompt that btnSave_Click
            // registers. The text boxes still hold the values entered there.
            var entity = new CodeEntity
            {
                Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                CategoryCode = "Claim",
                CategoryDesc = txtCategoryDescNew.Text.Trim()
            };

            // The merge updates every row whose Category equals the new code, giving them the
            // description entered here. Only rows with CategoryCode "Claim" are updated.
            entity.Conditions = new[] {
                new ConditionItem {Name = "Category", Value = entity.Category},
                new ConditionItem {Name = "CategoryCode", Value = "Claim"}};
            Handler.Update<CodeEntity>(entity);
            
            BackToMain();
            FillDdlCategory();
            BindData();

            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvCode.EditIndex = -1;
            BindData();
        }

        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the dependent lists of the row being edited. Both Bind helpers do nothing
            // when no row is in edit mode.
            if (!string.IsNullOrEmpty(ClaimToken.SubCategory))
                BindDdlSubClaim();

            if (!string.IsNullOrEmpty(ClaimToken.ParentChildCode))
                BindDdlChildCode();
        }
        
        #endregion Control

        #endregion Event

        #region Initial func

        private void InitControls()
        {
            // Runs on every request from Page_Load, before any role check. It disables caching of
            // the page, hides the page for a blank role, and sets the optional grid columns.
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Code Setup";

                //Delete
                btnDeleteCategory.OnClientClick = "return confirm('Are you sure you want to delete?');";

                // Each optional column is shown only when ClaimToken enables the matching feature,
                // the same settings RowDataBound and RowUpdating check.
                gvCode.Columns[Column.SubClaim].Visible = !string.IsNullOrEmpty(ClaimToken.SubCategory);
                gvCode.Columns[Column.ChildCode].Visible = !string.IsNullOrEmpty(ClaimToken.ParentChildCode);
                gvCode.Columns[Column.DefaultAmount].Visible = ClaimToken.EnableSubCodeDefaultValue;
            }
        }

        private void BackToMain()
        {
            // Returns from the category panel to the grid and clears the panel's inputs, so the
            // next add starts empty.
            txtCategoryCodeNew.Text = string.Empty;
            txtCategoryDescNew.Text = string.Empty;
            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        private void SetVisibleControl()
        {
            // Shows the category panel. btnConfirm is made Visible so that it is rendered, then
            // hidden with display:none. The merge script can click it while it stays invisible.
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
            btnConfirm.Visible = true;
            btnConfirm.Style["display"] = "none";
        }

        #endregion Initial func

        #region Protected func

        /// <summary>
        /// Returns true and shows a message when the code is found in claim records or, when travel
        /// requests are enabled, in travel request headers or details. The checks run in that
        /// order, and the first hit ends them. code must already be a quoted list such as 'A','B'.
        /// With EnableEditDeleteCode set, every check is skipped and the result is false.
        /// </summary>
        private bool IsCodeInUsed(string code, string claimCode = null)
        {
            const string strMed = "MEDICAL", strTrv = "TRV_TRANS", strTrvDtl = "TRV_TRANS_DTL";

            if (!ClaimToken.EnableEditDeleteCode && Handler.IsCodeExistIn(strMed, code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "claim record"));
                return true;
            }

            if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn(strTrv, code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request record"));
                return true;
            }

            if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn(strTrvDtl, code, claimCode))
            {
                MsgBox.Prompt(Page, string.Format("{0} is used in {1}.", "Code", "travel request detail"));
                return true;
            }

            return false;
        }

        private void BindData(bool isInserting = false)
        {
            // Loads the selected category's codes in ascending code order. With no category
            // selected it binds an empty table.
            if (ddlCategory.SelectedIndex > 0)
            {
                var param = new CodeParam
                {
                    Query =
                    {
                        Category = ddlCategory.SelectedValue,
                        CategoryCode = "Claim"
                    },
                    Field = CodeParam.Fields.CATEGORY | CodeParam.Fields.CATEGORYCODE |
                            CodeParam.Fields.CODE | CodeParam.Fields.DESCRIPTION,
                    OrderBy = CodeParam.OrderBys.CODE_ASC
                };

                var dt = Handler.Get<CodeEntity, CodeParam>(param);

                // isInserting adds a blank row at position 0 that carries the category and its
                // display text, and puts it in edit mode. The row exists only in this table until
                // it is saved.
                if (isInserting)
                {
                    //New Row
                    var dr = dt.NewRow();
                    dr["CATEGORY"] = ddlCategory.SelectedValue;
                    dr["CATEGORY_CODE"] = "Claim";
                    dr["LONG_DESC"] = ddlCategory.SelectedItem.Text;

                    dt.Rows.InsertAt(dr, 0);
                    gvCode.EditIndex = 0;
                }

                gvCode.DataSource = dt;
            }
            else
            {
                //empty data
                gvCode.DataSource = new DataTable();
            }

            gvCode.DataBind();
            // Places the header row in a thead section when rendered.
            gvCode.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        private void BindDdlSubClaim()
        {
            // Refills the edit row's sub-claim list for its current claim code. The earlier
            // selection is not restored.
            if (gvCode.EditIndex > -1)
            {
                var row = gvCode.Rows[gvCode.EditIndex];
                var claimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue;
                var ddlSubClaim = (DropDownList)row.FindControl("ddlSubClaim");

                FillDdlSubClaim(ddlSubClaim, claimCode);
            }
        }

        private void BindDdlChildCode()
        {
            if (gvCode.EditIndex > -1)
            {
                var row = gvCode.Rows[gvCode.EditIndex];
                var ddlChildCode = (DropDownList)row.FindControl("ddlChildCode");

                FillDdlChildCode(ddlChildCode);
            }
        }

        /// <summary>
        /// Refills the category list from "CODECATEGORY" and adds a blank item at index 0. The
        /// handlers treat that item as no selection (SelectedIndex &lt;= 0).
        /// </summary>
        private void FillDdlCategory()
        {
            var mn = new DropDownListManager(Credential, ClaimToken);
            var dt = mn.Get("CODECATEGORY").ToTable();
            BindDdl(ddlCategory, dt, false, "CODE", "DESC");
            ddlCategory.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        private void FillDdlSubClaim(DropDownList ddlField, string claimCode)
        {
            var mn = new DropDownListManager(Credential, ClaimToken);
            // Sub-claims are fetched for the given claim code, and a blank first item is added.
            var dt = mn.Get("SUB", claimCode).ToTable();
            BindDdl(ddlField, dt, false, "CODE", "DESC");
            ddlField.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        private void FillDdlChildCode(DropDownList ddlField)
        {
            var mn = new DropDownListManager(Credential, ClaimToken);
            // Child-code options come from the same "CODECATEGORY" list used for ddlCategory, with
            // a blank first item.
            var dt = mn.Get("CODECATEGORY").ToTable();
            BindDdl(ddlField, dt, false, "CODE", "DESC");
            ddlField.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }
        #endregion Protected func
    }
}
