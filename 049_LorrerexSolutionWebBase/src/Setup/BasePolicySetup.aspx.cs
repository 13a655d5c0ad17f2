/*
 * Admin-only page for editing the policy record of the signed-in module, optionally narrowed by a
 * map code. On first load, InitControls reads the "map_field" parameter into three hidden fields.
 * FillDdlMapCode then uses those fields to fill the map-code list from a code category, or hides
 * that row. BindData then loads the matching policy into the form. On save, the page updates the
 * record when hidId holds an Id and inserts one otherwise, then rebinds.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [Lorrerex.Misc.Attributes.Role("admin")]
    public partial class BasePolicySetup : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The order matters: FillDdlMapCode reads the hidden fields that InitControls
                // sets, and BindData reads the drop-down's selection.
                InitControls();
                FillDdlMapCode();
                BindData();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Policy text is HTML-encoded before it is stored, and BindData decodes it for
            // display.
            var entity = new PolicyEntity
                             {
                                 Id = hidId.Value.ToInt(),
                                 Module = SignInToken.Module,
                                 MapCode = ddlMapCode.SelectedValue,
                                 Code = txtCode.Text.Trim(),
                                 Description = txtDesc.Text.Trim(),
                                 Policy = Server.HtmlEncode(txtPolicy.Text)
                             };
            // hidId holds the Id of the record that BindData last loaded; when it is empty, no
            // record matched, so a new one is inserted.
            if (!string.IsNullOrEmpty(hidId.Value))
            {
                entity.Id = hidId.Value.ToInt();
                BaseHandler.Update<PolicyEntity>(entity);
            }
            else
            {
                BaseHandler.Insert<PolicyEntity>(entity);
            }
            MsgBox.Prompt(Page, "Record has been updated.");
            // Rebinding reloads the record from the store, so after an insert hidId picks up the
            // new record's Id.
            BindData();
        }

        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlMapCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// The form is cleared first so that, when no record matches, hidId stays empty and the
        /// next save inserts.
        /// </summary>
        private void BindData()
        {
            //清空數據
            hidId.Value = "";
            txtCode.Text = "";
            txtDesc.Text = "";
            txtPolicy.Text = "";

            //抓取資料
            var param = new PolicyParam {
                Field = PolicyParam.Fields.Policy,
                Query = {
                    Module = SignInToken.Module,
                    MapCode = !string.IsNullOrEmpty(ddlMapCode.SelectedValue)
                                  ? ddlMapCode.SelectedValue
                                  : "_Blank"
                }
            };
            // When no map code is selected (the empty first item, or a hidden list), the query
            // uses the literal "_Blank" as the map code.
            var entity = BaseHandler.GetEntity<PolicyEntity>(param);

            //绑定數據
            if (entity == null) return;
            hidId.Value = entity.Id.ToString();
            txtCode.Text = entity.Code;
            txtDesc.Text = entity.Description;
            txtPolicy.Text = Server.HtmlDecode(entity.Policy.ToTrim());
        }

        /// <summary>
        /// All three hidden map values must be set; otherwise the map-code row is hidden.
        /// </summary>
        private void FillDdlMapCode()
        {
            //如有設定參數則填入 MapCode 選項
            if (!string.IsNullOrEmpty(hidMapCode.Value) && !string.IsNullOrEmpty(hidMapCategory.Value) &&
                !string.IsNullOrEmpty(hidMapText.Value))
            {
                lblMapCode.Text = hidMapText.Value;

                //抓取代碼檔
                CodeParam param = new CodeParam {
                    Query = {Category = hidMapCategory.Value},
                    OrderBy = CodeParam.OrderBys.CodeAsc
                };
                var codeTable = new CodeHandler(Credential).Get(param);

                //填入 DDL
                ddlMapCode.Items.Clear();
                // The empty first item allows selecting no map code.
                ddlMapCode.Items.Add("");
                foreach (DataRow row in codeTable.Rows)
                {
                    // Each item shows the DESC column and carries the CODE column as its value, in
                    // ascending code order.
                    ddlMapCode.Items.Add(new System.Web.UI.WebControls.ListItem(row["DESC"].ToTrim(), row["CODE"].ToTrim()));
                }
            }
            else
            {
                trMapCode.Visible = false;
            }
        }

        /// <summary>
        /// Copies the first row's VALUE1, VALUE2 and VALUE3 into the code, category and label
        /// hidden fields, and shows the map-code row only when all three are non-empty.
        /// </summary>
        private void InitControls()
        {
            //抓取 Policy MapCode 參數設定
            var paramTable = new ParamHandler(Credential).Get(
                new ParamParam {
                    Field = ParamParam.Fields.Value,
                    Query = {
                        Code = "map_field",
                        Module = Credential.Module,
                        Category = "policy"
                    }
                });

            //有就加入隱藏變數中
            if (paramTable != null && paramTable.Rows.Count > 0)
            {
                hidMapCode.Value = paramTable.Rows[0]["VALUE1"].ToTrim();
                hidMapCategory.Value = paramTable.Rows[0]["VALUE2"].ToTrim();
                hidMapText.Value = paramTable.Rows[0]["VALUE3"].ToTrim();
            }

            //如設定 map_code 參數，則顯示相關欄位
            if (!string.IsNullOrEmpty(hidMapCode.Value) && !string.IsNullOrEmpty(hidMapCategory.Value) &&
                !string.IsNullOrEmpty(hidMapText.Value)) trMapCode.Visible = true;
        }
    }
}
