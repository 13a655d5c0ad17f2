/*
 * Maintains the codes that belong to "Claim" categories. A category drop-down selects a category,
 * a GridView edits its codes inline, and a second panel (subHeader) adds, renames or deletes whole
 * categories. The ASP.NET event handlers delegate to shared helpers: BindData reloads the grid for
 * the selected category, the FillDdl methods populate drop-downs through DropDownListManager, and
 * IsCodeInUsed blocks changes to codes that are already referenced. Page state lives in
 * gvCode.EditIndex, btnSave.CommandName, the panel visibility flags and the claim-code table
 * cached in ViewState. Handlers that write data rebind the grid afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public partial class CodeSetup : BasePage
    {
        /// <summary>
        /// Loads the "MED" category table on first access and stores it in ViewState under
        /// "VsMapClaim". Every grid row's ddlClaimCode then binds from this one table instead of
        /// querying per row, and the cached copy is reused on later postbacks.
        /// </summary>
        private DataTable MapClaimTable
        {
            get
            {
                if (ViewState["VsMapClaim"] == null)
                {
                    var dropDownBindingManager = new DropDownListManager(Credential, ClaimToken);
                    var dtCode = dropDownBindingManager.GetCategory("MED");
                    ViewState.Add("VsMapClaim", dtCode);
                    return dtCode;
                }
                return (DataTable)ViewState["VsMapClaim"];
            }
        }
        #region Page Event

        /// <summary>
        /// InitControls runs on every request, before the role switch. Only the "hr" and "admin"
        /// roles get a working page; any other role hides it. The category list and grid are filled
        /// only on the first load, and on postbacks the event handlers decide when to rebind.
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
                        FillDdlCategory();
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

        protected void gvCode_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Copies the bound DataRow into whichever controls the row's current template contains.
        /// FindControl returns null for controls the template lacks (labels in edit mode, text
        /// boxes in item mode), which is why every assignment is null-checked. Empty or whitespace
        /// values leave the control's markup default in place.
        /// </summary>
        protected void gvCode_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var rowView = (DataRowView)e.Row.DataItem;
                var lblCode = (Label)e.Row.FindControl("lblCode");
                if (lblCode != null && !string.IsNullOrEmpty(rowView["CODE"].ToTrim()))
                {
                    lblCode.Text = rowView["CODE"].ToTrim();
                }
                var txtCode = (TextBox)e.Row.FindControl("txtCode");
                if (txtCode != null && !string.IsNullOrEmpty(rowView["CODE"].ToTrim()))
                {
                    txtCode.Text = rowView["CODE"].ToTrim();
                }
                var lblDesc = (Label)e.Row.FindControl("lblDesc");
                if (lblDesc != null && !string.IsNullOrEmpty(rowView["DESC"].ToTrim()))
                {
                    lblDesc.Text = rowView["DESC"].ToTrim();
                }
                var txtDesc = (TextBox)e.Row.FindControl("txtDesc");
                if (txtDesc != null && !string.IsNullOrEmpty(rowView["DESC"].ToTrim()))
                {
                    txtDesc.Text = rowView["DESC"].ToTrim();
                }
                var lblCategoryCode = (Label)e.Row.FindControl("lblCategoryCode");
                if (lblCategoryCode != null && !string.IsNullOrEmpty(rowView["CATEGORY"].ToTrim()))
                {
                    lblCategoryCode.Text = rowView["CATEGORY"].ToTrim();
                }
                var lblCategoryDesc = (Label)e.Row.FindControl("lblCategoryDesc");
                if (lblCategoryDesc != null && !string.IsNullOrEmpty(rowView["LONG_DESC"].ToTrim()))
                {
                    lblCategoryDesc.Text = rowView["LONG_DESC"].ToTrim();
                }
                var lblClaimCode = (Label)e.Row.FindControl("lblClaimCode");
                if (lblClaimCode != null && !string.IsNullOrEmpty(rowView["MAPCLAIM"].ToTrim()))
                {
                    lblClaimCode.Text = rowView["MAPCLAIM"].ToTrim();
                }
                // The list gets a blank first entry, and its index is reset to that entry before
                // SelectByValue tries the stored MAPCLAIM value. AutoPostBack is on only when
                // sub-category or parent-child settings exist, because
                // ddlClaimCode_SelectedIndexChanged refreshes only those dependent lists.
                var ddlClaimCode = (DropDownList)e.Row.FindControl("ddlClaimCode");
                if (ddlClaimCode != null)
                {
                    this.BindDdl(ddlClaimCode, MapClaimTable);
                    ddlClaimCode.Items.Insert(0, new ListItem("", ""));
                    ddlClaimCode.SelectedIndex = 0;
                    ddlClaimCode.SelectByValue(rowView["MAPCLAIM"].ToTrim());
                    ddlClaimCode.AutoPostBack = !string.IsNullOrEmpty(this.ClaimToken.SubCategory) || !string.IsNullOrEmpty(this.ClaimToken.ParentChildCode);
                }
                var lblSubClaim = (Label)e.Row.FindControl("lblSubClaim");
                if (lblSubClaim != null && !string.IsNullOrEmpty(rowView["MAP_REF"].ToTrim()))
                {
                    lblSubClaim.Text = rowView["MAP_REF"].ToTrim();
                }
                // The sub-claim options depend on the claim code selected just above, so this step
                // must come after ddlClaimCode is bound and selected. It is skipped when the row
                // has no ddlClaimCode.
                var ddlSubClaim = (DropDownList)e.Row.FindControl("ddlSubClaim");
                if (ddlClaimCode != null && ddlSubClaim != null)
                {
                    this.FillDdlSubClaim(ddlSubClaim, ddlClaimCode.SelectedValue);
                    ddlSubClaim.SelectedIndex = 0;
                    ddlSubClaim.SelectByValue(rowView["MAP_REF"].ToTrim());
                }
                var lblChildCode = (Label)e.Row.FindControl("lblChildCode");
                if (lblChildCode != null && !string.IsNullOrEmpty(rowView["MAP_REL"].ToTrim()))
                {
                    lblChildCode.Text = rowView["MAP_REL"].ToTrim();
                }
                var ddlChildCode = (DropDownList)e.Row.FindControl("ddlChildCode");
                if (ddlChildCode != null)
                {
                    // Child codes come from the "CODECATEGORY" list, the same source as
                    // ddlCategory, and do not depend on the claim code.
                    this.FillDdlChildCode(ddlChildCode);
                    ddlChildCode.SelectedIndex = 0;
                    ddlChildCode.SelectByValue(rowView["MAP_REL"].ToTrim());
                }
                var lblDefaultAmt = (Label)e.Row.FindControl("lblDefaultAmt");
                // PERCENTS is shown with thousands separators and two decimals, so 1234.5 becomes
                // "1,234.50". A null value leaves the control untouched.
                if (lblDefaultAmt != null && rowView["PERCENTS"].ToDoubleNull() != null)
                {
                    lblDefaultAmt.Text = rowView["PERCENTS"].ToDouble().ToString("#,##0.00");
                }
                var txtDefaultAmt = (CustomTextBox)e.Row.FindControl("txtDefaultAmt");
                if (txtDefaultAmt != null && rowView["PERCENTS"].ToDoubleNull() != null)
                {
                    txtDefaultAmt.Text = rowView["PERCENTS"].ToDouble().ToString("#,##0.00");
                }
            }
        }

        /// <summary>
        /// Reads the item-template labels of the row that is about to enter edit mode. For a saved
        /// row (Id &gt; 0), a code that is in use cancels the edit; IsCodeInUsed has already shown
        /// the message. The code is passed quoted, so O'K becomes 'O''K'.
        /// </summary>
        protected void gvCode_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var id = gvCode.DataKeys[e.NewEditIndex].Values[0].ToInt();
            var row = gvCode.Rows[e.NewEditIndex];
            var code = new CodeEntity
            {
                Id = id,
                Code = ((Label)row.FindControl("lblCode")).Text.Trim(),
                MapClaimCode = ((Label)row.FindControl("lblClaimCode")).Text.Trim(),
            };
            if (code.Id > 0)
            {
                if (!string.IsNullOrEmpty(code.Code) && IsCodeInUsed("'" + EscapeQuotes(code.Code) + "'", code.MapClaimCode))
                {
                    e.Cancel = true;
                    return;
                }
            }
            // EditIndex must be set before BindData so that the rebind renders this row with its
            // edit template.
            gvCode.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvCode_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCode.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// A row without a data key gets Id 0 and takes the insert path. The code is upper-cased,
        /// and the category comes from ddlCategory rather than from the row.
        /// </summary>
        protected void gvCode_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCode.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvCode.Rows[e.RowIndex];
            var code = new CodeEntity
            {
                Id = id,
                Code = ((TextBox)row.FindControl("txtCode")).Text.ToUpper(),
                Description = ((TextBox)row.FindControl("txtDesc")).Text,
                Category = ddlCategory.SelectedValue,
                CategoryCode = "Claim",
                CategoryDesc = ((Label)row.FindControl("lblCategoryDesc")).Text,
                MapClaimCode = ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue,
                MapSubClaim = ((DropDownList)row.FindControl("ddlSubClaim")).SelectedValue,
            };
            // The child code is saved only when the configured ParentChildCode text contains the
            // chosen claim code. This is a substring test, and an empty claim code also matches
            // because string.Contains("") returns true.
            if (!string.IsNullOrEmpty(this.ClaimToken.ParentChildCode) && this.ClaimToken.ParentChildCode.Contains(code.MapClaimCode))
                code.MapChildCode = ((DropDownList)row.FindControl("ddlChildCode")).SelectedValue;
            // The default amount is read only when that feature is enabled, which matches the
            // DefaultAmount column's visibility set in InitControls.
            if (this.ClaimToken.EnableSubCodeDefaultValue)
                code.Default = ((TextBox)((CustomTextBox)row.FindControl("txtDefaultAmt"))).Text.ToDouble();
            var codeManager = new CodeManager(Credential);
            // The duplicate check gets the row's own Id along with the category keys. On a match
            // the user is told and nothing is written.
            if (codeManager.IsCodeExist(code.Code, null, code.Id, code.Category, code.CategoryCode))
            {
                MsgBox.Prompt(
                    Page, string.Format("Same record exists."));
                return;
            }
            // The Id decides between update and insert, and the confirmation message below uses
            // the same test.
            if (code.Id > 0)
                Handler.Update<CodeEntity>(code);
            else
                Handler.Insert<CodeEntity>(code);
            gvCode.EditIndex = -1;
            BindData();
            MsgBox.Prompt(
                Page, code.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        /// <summary>
        /// A row in edit mode is read from its text box and drop-down; any other row is read from
        /// its labels.
        /// </summary>
        protected void gvCode_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvCode.DataKeys[e.RowIndex].Values.Count > 0 ? gvCode.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var row = gvCode.Rows[e.RowIndex];
            var code = new CodeEntity
            {
                Id = id,
                Code = gvCode.EditIndex != e.RowIndex ? ((Label)row.FindControl("lblCode")).Text.Trim() : ((TextBox)row.FindControl("txtCode")).Text.Trim(),
                MapClaimCode = gvCode.EditIndex != e.RowIndex ? ((Label)row.FindControl("lblClaimCode")).Text.Trim() : ((DropDownList)row.FindControl("ddlClaimCode")).SelectedValue
            };
            // An unsaved row (Id 0) is ignored, and nothing is deleted or rebound.
            if (code.Id > 0)
            {
                // When only one code is left in the category, it cannot be deleted here, and the
                // user is sent to delete the whole category instead.
                if (gvCode.Rows.Count == 1)
                {
                    MsgBox.Prompt(
                        Page,
                        string.Format("Please delete from {0}.", "category"));
                    return;
                }
                if (!string.IsNullOrEmpty(code.Code) && IsCodeInUsed("'" + EscapeQuotes(code.Code) + "'", code.MapClaimCode)) return;
                Handler.Delete<CodeEntity>(code);
                gvCode.EditIndex = -1;
                BindData();
                MsgBox.Prompt(
                    Page, "Record has been deleted.");
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank entry that FillDdlCategory inserts, so an index of 0 or less
            // means no category is chosen.
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Category"));
                return;
            }
            BindData(true);
        }

        /// <summary>
        /// Shows the category panel in add mode; btnSave_Click reads the "ADD" command name later.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();
            btnSave.CommandName = "ADD";
            btnSave.Text = "Insert";
        }

        /// <summary>
        /// Editing a category first checks every code in it. The codes are escaped and joined into
        /// one quoted list: A and B'C become 'A','B''C'. If any code is in use, the page returns to
        /// the main panel. Otherwise the first code's category and description prefill the form.
        /// With no codes, the form opens empty.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Category"));
                return;
            }
            SetVisibleControl();
            btnSave.CommandName = "EDIT";
            btnSave.Text = "Update";
            var codeParam = new CodeParam
            {
                Query =
                {
                    Category = ddlCategory.SelectedValue,
                    CategoryCode = "Claim"
                }
            };
            var codes = Handler.GetEntities<CodeEntity, CodeParam>(codeParam).ToList();
            if (codes.Any())
            {
                var code = string.Join("','", codes.Select(x => EscapeQuotes(x.Code)).ToArray());
                if (!string.IsNullOrEmpty(code) && IsCodeInUsed("'" + code + "'"))
                {
                    BackToMain();
                    return;
                }
                txtCategoryCodeNew.Text = codes[0].Category.ToTrim();
                txtCategoryDescNew.Text = codes[0].CategoryDesc.ToTrim();
            }
        }

        /// <summary>
        /// Deleting a whole category runs the same all-codes in-use check. It then deletes through
        /// Conditions matching the selected category and "Claim", and refreshes the category list
        /// and the grid.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlCategory.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Category"));
                return;
            }
            var codeParam = new CodeParam
            {
                Query =
                    {
                        Category = ddlCategory.SelectedValue,
                        CategoryCode = "Claim"
                    }
            };
            var codes = Handler.GetEntities<CodeEntity, CodeParam>(codeParam).ToList();
            if (codes.Any())
            {
                var code = string.Join("','", codes.Select(x => EscapeQuotes(x.Code)).ToArray());
                if (!string.IsNullOrEmpty(code) && IsCodeInUsed("'" + code + "'")) return;
            }
            var code2 = new CodeEntity
            {
                Category = ddlCategory.SelectedValue,
                CategoryCode = "Claim",
                Conditions = new[]
                {
                    new ConditionItem(){Name = "Category", Value = ddlCategory.SelectedValue},
                    new ConditionItem(){Name = "CategoryCode", Value = "Claim"}
                }
            };
            Handler.Delete<CodeEntity>(code2);
            gvCode.EditIndex = -1;
            FillDdlCategory();
            BindData();
            MsgBox.Prompt(
                Page, "Record has been deleted.");
        }

        /// <summary>
        /// Both ADD and EDIT require a category code and a description; any other command name
        /// skips validation and the write steps and only returns to the main panel.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (string.IsNullOrEmpty(txtCategoryCodeNew.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Category Code"));
                    return;
                }
                if (string.IsNullOrEmpty(txtCategoryDescNew.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Description"));
                    return;
                }
            }
            // When the new category already exists, a startup script asks the user to merge, and
            // on confirmation it clicks the hidden btnConfirm. Returning here keeps the panel and
            // its text boxes filled, so btnConfirm_Click can read them on the next postback.
            if (btnSave.CommandName.Equals("ADD"))
            {
                var codeManager = new CodeManager(Credential);
                var isCategoryExist = codeManager.IsCategoryExist(txtCategoryCodeNew.Text.Trim().ToUpper());
                if (isCategoryExist)
                {
                    string script = "if(confirm('Category exists. Do you want to merge them?'))$('#" + btnConfirm.ClientID + "').click();";
                    Page.ClientScript.RegisterStartupScript(GetType(), UniqueID, script, true);
                    return;
                }
                var code = new CodeEntity
                {
                    Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                    CategoryCode = "Claim",
                    CategoryDesc = txtCategoryDescNew.Text.Trim()
                };
                Handler.Insert<CodeEntity>(code);
                MsgBox.Prompt(Page, "Record has been inserted.");
            }
            // A rename passes the currently selected category to the existence check. The update's
            // Conditions target the old category key, while the entity carries the new code and
            // description.
            if (btnSave.CommandName.Equals("EDIT"))
            {
                var codeManager = new CodeManager(Credential);
                var isCategoryExist = codeManager.IsCategoryExist(txtCategoryCodeNew.Text.Trim().ToUpper(), ddlCategory.SelectedValue);
                if (isCategoryExist)
                {
                    MsgBox.Prompt(Page, "Same record exists.");
                    return;
                }
                var code = new CodeEntity
                {
                    Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                    CategoryCode = "Claim",
                    CategoryDesc = txtCategoryDescNew.Text.Trim(),
                    Conditions = new[]
                    {
                        new ConditionItem(){Name = "Category", Value = ddlCategory.SelectedValue},
                        new ConditionItem(){Name = "CategoryCode", Value = "Claim"}
                    }
                };
                Handler.Update<CodeEntity>(code);
                MsgBox.Prompt(Page, "Record has been updated.");
            }
            // Both paths return to the main panel and reload the categories and the grid so that a
            // new or renamed category appears.
            BackToMain();
            FillDdlCategory();
            BindData();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
        }

        /// <summary>
        /// Runs after the user accepts the merge prompt. The Conditions match the entered category
        /// itself, so the update targets that existing category's rows with the entered
        /// description.
        /// </summary>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            var code = new CodeEntity
            {
                Category = txtCategoryCodeNew.Text.Trim().ToUpper(),
                CategoryCode = "Claim",
                CategoryDesc = txtCategoryDescNew.Text.Trim()
            };
            code.Conditions = new[] { new ConditionItem { Name = "Category", Value = code.Category }, new ConditionItem { Name = "CategoryCode", Value = "Claim" } };
            Handler.Update<CodeEntity>(code);
            BackToMain();
            FillDdlCategory();
            BindData();
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Leaving edit mode before rebinding keeps a row index from the previous category from
        /// being opened in the new one.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvCode.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Refreshes only the lists that are enabled, for the row currently being edited.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.ClaimToken.SubCategory)) BindDdlSubClaim();
            if (!string.IsNullOrEmpty(this.ClaimToken.ParentChildCode)) BindDdlChildCode();
        }
        #endregion

        #region Page Function

        /// <summary>
        /// Binds the codes of the selected category in ascending code order, or an empty table when
        /// no category is chosen. With isInserting, a blank row carrying the category values is put
        /// at position 0 and EditIndex is set to 0, so the new row opens directly in edit mode.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            if (ddlCategory.SelectedIndex > 0)
            {
                var codeParam = new CodeParam
                {
                    Field = CodeParam.Fields.All,
                    Query = { Category = ddlCategory.SelectedValue, CategoryCode = "Claim" },
                    OrderBy = CodeParam.OrderBys.CodeAsc
                };
                var dt = Handler.Get<CodeEntity, CodeParam>(codeParam);
                if (isInserting)
                {
                    var row = dt.NewRow();
                    row["CATEGORY"] = ddlCategory.SelectedValue;
                    row["CATEGORY_CODE"] = "Claim";
                    row["LONG_DESC"] = ddlCategory.SelectedItem.Text;
                    dt.Rows.InsertAt(row, 0);
                    gvCode.EditIndex = 0;
                }
                gvCode.DataSource = dt;
            }
            else
            {
                gvCode.DataSource = new DataTable();
            }
            gvCode.DataBind();
            // Setting TableSection makes the header row render inside a thead element.
            gvCode.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        private void BindDdlSubClaim()
        {
            // This works only while a row is being edited, because the dependent drop-downs exist
            // only in the edit template.
            if (gvCode.EditIndex > -1)
            {
                var row = gvCode.Rows[gvCode.EditIndex];
                var ddlClaimCode = (DropDownList)row.FindControl("ddlClaimCode");
                var claimCode = ddlClaimCode.SelectedValue;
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
        /// The blank entry inserted at index 0 is the "no category" choice that the SelectedIndex
        /// &lt;= 0 checks rely on.
        /// </summary>
        private void FillDdlCategory()
        {
            var dropDownBindingManager = new DropDownListManager(Credential, ClaimToken);
            var dtCategory = dropDownBindingManager.Get("CODECATEGORY").ToTable();
            BindDdl(ddlCategory, dtCategory);
            ddlCategory.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Fills a sub-claim list with the "SUB" entries for the given claim code, followed by a
        /// blank first entry.
        /// </summary>
        private void FillDdlSubClaim(DropDownList ddlField, string claimCode)
        {
            var dropDownBindingManager = new DropDownListManager(Credential, ClaimToken);
            var dtChildCode = dropDownBindingManager.Get("SUB", claimCode).ToTable();
            this.BindDdl(ddlField, dtChildCode);
            ddlField.Items.Insert(0, new ListItem("", ""));
        }

        private void FillDdlChildCode(DropDownList ddlField)
        {
            var dropDownBindingManager = new DropDownListManager(Credential, ClaimToken);
            var dtChildCode = dropDownBindingManager.Get("CODECATEGORY").ToTable();
            this.BindDdl(ddlField, dtChildCode);
            ddlField.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// A user with no role gets a hidden page and no further setup. Otherwise the optional grid
        /// columns are shown or hidden from the ClaimToken settings, using the fixed indexes in
        /// Column.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            {
                SignInToken.Location = "Code Setup";
                btnDeleteCategory.OnClientClick = "return confirm('Are you sure you want to delete?');";
                gvCode.Columns[(int)Column.SubClaim].Visible = !string.IsNullOrEmpty(this.ClaimToken.SubCategory);
                gvCode.Columns[(int)Column.ChildCode].Visible = !string.IsNullOrEmpty(this.ClaimToken.ParentChildCode);
                gvCode.Columns[(int)Column.DefaultAmount].Visible = this.ClaimToken.EnableSubCodeDefaultValue;
            }
        }

        /// <summary>
        /// Returns from the category panel to the main view and clears the form so that the next
        /// add starts empty.
        /// </summary>
        private void BackToMain()
        {
            txtCategoryCodeNew.Text = string.Empty;
            txtCategoryDescNew.Text = string.Empty;
            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        /// <summary>
        /// Hides the main view and shows the category panel used by add and edit.
        /// </summary>
        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
        }

        /// <summary>
        /// Checks up to three sources in order, stops at the first match and shows a message naming
        /// it. The whole check is skipped when EnableEditDeleteCode is set, and the travel sources
        /// are checked only with EnableTravelRequest. The code argument is a quoted list, and
        /// claimCode is null for category-wide checks.
        /// </summary>
        private bool IsCodeInUsed(string code, string claimCode = null)
        {
            if (!ClaimToken.EnableEditDeleteCode && Handler.IsCodeExistIn("MEDICAL", code, claimCode))
            {
                MsgBox.Prompt(Page,
                    string.Format("{0} is used in {1}.", "Code", "claim record"));
                return true;
            }
            if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS", code, claimCode))
            {
                MsgBox.Prompt(Page,
                    string.Format("{0} is used in {1}.", "Code",
                        "travel request record"));
                return true;
            }
            if (!ClaimToken.EnableEditDeleteCode && ClaimToken.EnableTravelRequest && Handler.IsCodeExistIn("TRV_TRANS_DTL", code, claimCode))
            {
                MsgBox.Prompt(Page,
                    string.Format("{0} is used in {1}.", "Code",
                        "travel request detail"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Doubles single quotes so that a code can sit inside the quoted list: O'K becomes O''K.
        /// Null stays null.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #region Page Struct
        /// <summary>
        /// Column positions in gvCode used by InitControls; they must match the column order in the
        /// markup.
        /// </summary>
        private struct Column
        {
            public const int SubClaim = 6;
            public const int ChildCode = 7;
            public const int DefaultAmount = 8;
        }
        #endregion
    }
}
