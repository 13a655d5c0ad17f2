/*
 * Edits, per claim code and sub-claim, which template field each group-field row uses and whether
 * it is required, storing each row as a master GroupFieldEntity plus a linked
 * GroupFieldDetailEntity. The two drop-downs drive everything: BindData loads rows only when both
 * have a non-blank selection, and TemplateTable reads the XML template named by the chosen claim
 * code's record to label each grid row and fill its field choices. Grid events change EditIndex
 * and rebind, and RowUpdating inserts or updates the master/detail pair depending on whether both
 * data-key ids are positive. On first load claim codes fill first, then sub-claims, then the grid,
 * because each step reads the previous selection.
 */
namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    using Lorrerex.Solution.Claim.Business.Managers;
    using Lorrerex.Solution.Claim.Web.Base.Core;
    using Lorrerex.Solution.Claim.Core.Entities;
    using Lorrerex.Solution.Claim.Core.Params;
    using Lorrerex.Solution.Claim.Core.Utils;
    using Lorrerex.Misc;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Shared.Entities;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Shared.Interfaces;
    using Lorrerex.Shared.Items;
    using static Lorrerex.Shared.Resource.Messages;
    using Lorrerex.Web.Misc.MsgBoxs;
    using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

    [Role("admin")]
    public class BaseGroupFieldSetup : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Label lblClaimCode;
        protected DropDownList ddlClaimCode;
        protected Label lblSubClaim;
        protected DropDownList ddlSubClaim;
        protected GridView gvGroupField;

        /// <summary>
        /// Builds the field list for the selected claim code. It looks up the code record in
        /// category MED to get the template file name, loads that XML file from the template folder
        /// and returns its Template table. It returns null when either drop-down is on the blank
        /// first item. Nothing is cached, so each read repeats the lookup and the file load.
        /// </summary>
        private DataTable TemplateTable
        {
            get
            {
                if (ddlClaimCode.SelectedIndex > 0 && ddlSubClaim.SelectedIndex > 0)
                {
                    var param = new CodeParam {Field = CodeParam.Fields.FileName};
                    param.Query.Code = ddlClaimCode.SelectedValue;
                    param.Query.Category = "MED";
                    var code = Handler.GetEntity<CodeEntity, CodeParam>(param);
                    var xmlDs = XmlUtil.GetXml(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + code.TemplateFile + ".xml"));
                    return xmlDs.Tables["Template"];
                }
                return null;
            }
        }

        /// <summary>
        /// InitControls runs on every request, including postbacks. The lists and grid are filled
        /// only on the first GET, so postback selections and edits are not overwritten. Roles other
        /// than hr and admin get a hidden page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    {
                        if (!Page.IsPostBack)
                        {
                            FillDdlClaimCode();
                            FillDdlSubClaim();
                            BindData();
                        }
                        break;
                    }
                default:
                    {
                        Page.Visible = false;
                        break;
                    }
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvGroupField_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// Fills each data row's display and edit controls. FindControl returns null for controls
        /// that are not in the row's current template, so each block is guarded.
        /// </summary>
        protected void gvGroupField_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dataItem = (DataRowView)e.Row.DataItem;
                if (dataItem != null)
                {
                    var template = string.Empty;
                    // Finds the template entry whose UseField matches the stored FIELD. The label
                    // then reads HEADERTEXT - USEFIELD in upper case: header Amount with field amt
                    // gives AMOUNT - AMT. With no match the label keeps its bound text.
                    var dv = new DataView(TemplateTable) { RowFilter = "UseField = '" + dataItem["FIELD"].ToTrim() + "'" };
                    if (dv.Count > 0)
                    {
                        template = dv[0].Row["HeaderText"].ToTrim().ToUpper() + " - " + dv[0].Row["UseField"].ToTrim().ToUpper();
                    }
                    var lblColumnName = (Label)e.Row.FindControl("lblColumnName");
                    if (lblColumnName != null && !string.IsNullOrEmpty(template))
                    {
                        lblColumnName.Text = template;
                    }
                    var ddlColumnName = (DropDownList)e.Row.FindControl("ddlColumnName");
                    if (ddlColumnName != null)
                    {
                        // Options come from GetTemplateData. A blank item is put first and
                        // selected as the default before SelectByValue tries to pick the stored
                        // FIELD.
                        BindDdl(ddlColumnName, GetTemplateData(TemplateTable), false);
                        ddlColumnName.Items.Insert(0, new ListItem("", ""));
                        ddlColumnName.SelectedIndex = 0;
                        WebUtil.SelectByValue(ddlColumnName, dataItem["FIELD"].ToTrim());
                    }
                    var lblRequiredField = (Label)e.Row.FindControl("lblRequiredField");
                    // IS_REQUIRED feeds both the read-only Yes/No label and the edit check box.
                    if (lblRequiredField != null && dataItem["IS_REQUIRED"] != null)
                    {
                        lblRequiredField.Text = AppUtil.ReturnYesNo(dataItem["IS_REQUIRED"].ToTrim());
                    }
                    var chkRequiredField = (CheckBox)e.Row.FindControl("chkRequiredField");
                    if (chkRequiredField != null && dataItem["IS_REQUIRED"] != null)
                    {
                        chkRequiredField.Checked = dataItem["IS_REQUIRED"].ToBoolean();
                    }
                }
            }
        }

        /// <summary>
        /// A new EditIndex only shows after a rebind, so every edit-state handler calls BindData.
        /// </summary>
        protected void gvGroupField_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvGroupField.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvGroupField_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvGroupField.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Reads the row's two data keys, master id first and detail id second, and the entered
        /// values, then writes both records.
        /// </summary>
        protected void gvGroupField_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var id = gvGroupField.DataKeys[e.RowIndex].Values.Count > 0 ? gvGroupField.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var detailId = gvGroupField.DataKeys[e.RowIndex].Values.Count > 0 ? gvGroupField.DataKeys[e.RowIndex].Values[1].ToInt() : 0;
            var gridViewRow = gvGroupField.Rows[e.RowIndex];
            // The master is matched by its Id condition. ClaimCode and SubClaim come from the
            // current drop-down selections, not from the row.
            var master = new GroupFieldEntity { ClaimCode = ddlClaimCode.SelectedValue, SubClaim = ddlSubClaim.SelectedValue, Conditions = new[] { new ConditionItem { Name = "Id", Value = id } } };
            var detail = new GroupFieldDetailEntity
            {
                LinkId = id,
                Field = gvGroupField.EditIndex == -1 ? ((Label)gridViewRow.FindControl("lblColumnName")).Text.Trim() : ((DropDownList)gridViewRow.FindControl("ddlColumnName")).SelectedValue,
                IsRequired = gvGroupField.EditIndex == -1 ? ((Label)gridViewRow.FindControl("lblRequiredField")).Text.Equals("Yes") : ((CheckBox)gridViewRow.FindControl("chkRequiredField")).Checked,
                Conditions = new[] { new ConditionItem { Name = "Id", Value = detailId } }
            };
            // When both ids are positive the pair already exists, so the master is updated, then
            // the detail. Otherwise a new master is inserted and its returned id becomes the
            // detail's LinkId. If that id is not positive, no detail is written.
            if (id > 0 && detailId > 0)
            {
                Handler.Update<GroupFieldEntity>(master);
                Handler.Update<GroupFieldDetailEntity>(detail);
            }
            else
            {
                var masterId = Handler.InsertReturnId<GroupFieldEntity>(master);
                if (masterId > 0)
                {
                    detail.LinkId = masterId;
                    Handler.Insert<GroupFieldDetailEntity>(detail);
                }
            }
            // Leaves edit mode and rebinds before the prompt, so the grid shows the saved state.
            gvGroupField.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, id > 0 && detailId > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        /// <summary>
        /// Deletes only when both keys are positive, removing the master before the detail. Field
        /// values come from the drop-down and check box when this row is the one in edit mode, and
        /// from the labels otherwise.
        /// </summary>
        protected void gvGroupField_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvGroupField.DataKeys[e.RowIndex].Values.Count > 0 ? gvGroupField.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            var detailId = gvGroupField.DataKeys[e.RowIndex].Values.Count > 0 ? gvGroupField.DataKeys[e.RowIndex].Values[1].ToInt() : 0;
            var gridViewRow = gvGroupField.Rows[e.RowIndex];
            var master = new GroupFieldEntity { ClaimCode = ddlClaimCode.SelectedValue, SubClaim = ddlSubClaim.SelectedValue, Conditions = new[] { new ConditionItem { Name = "Id", Value = id } } };
            var detail = new GroupFieldDetailEntity
            {
                LinkId = master.Id,
                Field = gvGroupField.EditIndex != e.RowIndex ? ((Label)gridViewRow.FindControl("lblColumnName")).Text.Trim() : ((DropDownList)gridViewRow.FindControl("ddlColumnName")).SelectedValue,
                IsRequired = gvGroupField.EditIndex != e.RowIndex ? ((Label)gridViewRow.FindControl("lblRequiredField")).Text.Equals("Yes") : ((CheckBox)gridViewRow.FindControl("chkRequiredField")).Checked,
                Conditions = new[] { new ConditionItem { Name = "Id", Value = detailId } }
            };
            if (id > 0 && detailId > 0)
            {
                Handler.Delete<GroupFieldEntity>(master);
                Handler.Delete<GroupFieldDetailEntity>(detail);
                gvGroupField.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// A blank row can be added only once both a claim code and a sub-claim are chosen, since
        /// the row's template and stored keys depend on them.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlClaimCode.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Claim Code"));
            }
            else if (ddlSubClaim.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Sub Claim"));
            }
            else BindData(true);
        }

        /// <summary>
        /// Sub-claims depend on the claim code, so they are refilled before the rebind. Edit mode
        /// is cleared because row indexes no longer point to the same records.
        /// </summary>
        protected void ddlClaimCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvGroupField.EditIndex = -1;
            FillDdlSubClaim();
            BindData();
        }

        protected void ddlSubClaim_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvGroupField.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// With isInserting, a blank row is placed at index 0 and put straight into edit mode, so
        /// its Update goes through RowUpdating. Without both selections the grid binds an empty
        /// table, so earlier rows disappear.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            if (ddlClaimCode.SelectedIndex > 0 && ddlSubClaim.SelectedIndex > 0)
            {
                var manager = new GroupFieldManager(Credential);
                var dt = manager.GetGroupField(ddlClaimCode.SelectedValue, ddlSubClaim.SelectedValue);
                if (isInserting)
                {
                    dt.Rows.InsertAt(dt.NewRow(), 0);
                    gvGroupField.EditIndex = 0;
                }
                gvGroupField.DataSource = dt;
            }
            else
            {
                gvGroupField.DataSource = new DataTable();
            }
            gvGroupField.DataBind();
        }

        /// <summary>
        /// Claim codes come from category MED, the same category TemplateTable uses. The blank
        /// first item is what the SelectedIndex &gt; 0 checks elsewhere treat as no selection.
        /// </summary>
        private void FillDdlClaimCode()
        {
            var manager = new DropDownListManager(Credential, ClaimToken);
            var dt = manager.GetCategory("MED");
            BindDdl(ddlClaimCode, dt);
            ddlClaimCode.Items.Insert(0, new ListItem("", ""));
        }

        private void FillDdlSubClaim()
        {
            var manager = new DropDownListManager(Credential, ClaimToken);
            // With no claim code selected, the sub-claim list is bound from null and then gets
            // only the blank item.
            var dt = ddlClaimCode.SelectedIndex > 0 ? manager.Get("SUB", ddlClaimCode.SelectedValue).ToTable() : null;
            BindDdl(ddlSubClaim, dt);
            ddlSubClaim.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Sets no-cache and names the sign-in location. A user with no role gets a hidden page,
        /// and the location is not set.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            SignInToken.Location = "Grouping Field Setup";
        }

        /// <summary>
        /// Turns the template into USEFIELD to HEADERTEXT - USEFIELD pairs for the drop-down. Only
        /// rows whose ViewFolder is True are kept, sorted by header text. The header is upper-cased
        /// but the key is not. Dictionary.Add throws on a repeated USEFIELD. Returns null for a
        /// null template.
        /// </summary>
        private Dictionary<string, string> GetTemplateData(DataTable template)
        {
            if (template != null)
            {
                var dataSource = new Dictionary<string, string>();
                var dv = new DataView(template) { RowFilter = "ViewFolder='True'", Sort = "HEADERTEXT" };
                var dt = dv.ToTable();
                foreach (DataRow dataRow in dt.Rows)
                {
                    var key = dataRow["USEFIELD"].ToTrim();
                    var val = dataRow["HEADERTEXT"].ToTrim().ToUpper() + " - " + key;
                    dataSource.Add(key, val);
                }
                return dataSource;
            }
            return null;
        }
    }
}
