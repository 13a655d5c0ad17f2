/*
 * Lets an admin or HR user view, create, edit and delete the "MED" category settings for one claim
 * code and the benefit scheme picked in the drop-down. Each value is read from the settings store
 * through SettingData, and its description and input type come from the AddSettingTemplate.xml
 * template through SettingTemplate. On every request, BindData rebinds the grid, and
 * gvSetting_RowDataBound adds a CheckBox or TextBox to each row whose key appears in the template.
 * btnSave_Click reads those controls back with GetSettingValue, using the same generated IDs. It
 * pairs each grid row with a data row by position, so the grid and SettingData must keep the same
 * SETTINGKEY order.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Items;
using Lorrerex.Web.Misc.MsgBoxs;
using WebUtil = Lorrerex.Solution.Claim.Web.Core.Utils.WebUtil;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [RoleAttribute("admin")]
    public partial class DefineSettingConfig : BasePage
    {
        #region Constant Variables

        /// <summary>
        /// Cell indexes into each gvSetting row, used when finding the delete button, the key and
        /// description labels, and the cell that holds the value control.
        /// </summary>
        private const int ColDelete = 0;
        private const int ColKey = 1;
        private const int ColDescription = 2;
        private const int ColValue = 3;

        #endregion

        #region Properties

        /// <summary>
        /// The claim code is read once from the "code" request key and then kept in lblClaimCode,
        /// so later postbacks take it from the label. While it is empty, the request key is read
        /// again on each access.
        /// </summary>
        private string ClaimCode
        {
            get
            {
                if (!string.IsNullOrEmpty(lblClaimCode.Text)) return lblClaimCode.Text;

                lblClaimCode.Text = RequestKeys.ContainsKey("code") ? RequestKeys["code"] : string.Empty;
                return lblClaimCode.Text;
            }
        }

        /// <summary>
        /// Runs a fresh query on each access for the "MED" settings that match the selected
        /// scheme's text and the claim code, sorted by SETTINGKEY. btnSave_Click depends on this
        /// sort matching the grid's row order.
        /// </summary>
        private DataView SettingData
        {
            get
            {
                var param = new SettingParam
                {
                    Field = SettingParam.Fields.SelectAll,
                    Query =
                    {
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        ClaimCode = ClaimCode,
                        Category = "MED"
                    }
                };

                var table = Handler.Get<SettingEntity>(param);
                return new DataView(table)
                {
                    Sort = "SETTINGKEY"
                };
            }
        }

        /// <summary>
        /// Reloads the XML template file on each access and wraps its first table, sorted by
        /// SettingKey. Each template row gives a key's description, its input type, its default
        /// value and whether it is flagged for removal.
        /// </summary>
        private DataView SettingTemplate
        {
            get
            {
                var ds = XmlUtil.GetXml(WebPathUtil.ServerMapPath(WebPathUtil.TemplateSettingPath + "AddSettingTemplate.xml"));
                return new DataView(ds.Tables[0])
                {
                    Sort = "SettingKey"
                };
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// InitControls may already have hidden the page, but the switch still runs, and any role
        /// other than "hr" or "admin" is hidden here. The scheme list is filled only on the first
        /// request so the user's choice survives postbacks. The grid is rebound on every request so
        /// the dynamic value controls exist again before the button handlers read them.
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
                        FillDdlBenefitScheme();
                    }
                    BindData();
                    break;
                default:
                    this.Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {

        }

        protected void gvSetting_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// Sets up the delete confirmation and, for keys that parse to a positive number and appear
        /// in the template, fills in the key and description labels. It then adds a CheckBox or
        /// TextBox holding the stored value. DataKeys values 1 and 2 are the key and value, and
        /// value 0 is the record id used by gvSetting_RowDeleting.
        /// </summary>
        protected void gvSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var ibtn = (ImageButton)e.Row.Cells[ColDelete].Controls[0];
                ibtn.OnClientClick = "if(!confirm('Are you sure you want to delete?')) return false;";

                var key = gvSetting.DataKeys[e.Row.RowIndex].Values[1].ToTrim();
                var value = gvSetting.DataKeys[e.Row.RowIndex].Values[2].ToTrim();

                var templates =
                    SettingTemplate.Table.ToCollection<SettingEntity>().ToList();

                if (key.ToInt() > 0)
                {
                    var templateSetting = templates.Where(setting => setting.SettingKey == key).ToList();
                    if (templateSetting.Any())
                    {
                        var lblKey = (Label)e.Row.Cells[ColDescription].FindControl("lblKey");
                        if (lblKey != null)
                        {
                            lblKey.Text = key;
                        }

                        var lblDesc = (Label)e.Row.Cells[ColDescription].FindControl("lblDesc");
                        if (lblDesc != null)
                        {
                            lblDesc.Text = templateSetting.First().SettingText;

                            var settingType = templateSetting.First().SettingType;
                            var id = ClaimCode + "_" + key;
                            // A control ID is the prefix plus claim code, an underscore and the
                            // key, for example "chk" + "A1" + "_" + "5" gives "chkA1_5".
                            // GetSettingValue rebuilds exactly this ID. Template types other than
                            // CheckBox and Text get no input control.
                            if (settingType.EqualsIngoreCase("CheckBox"))
                            {
                                var chk = new CheckBox
                                {
                                    Checked = value.ToBoolean(),
                                    ID = "chk" + id
                                };
                                e.Row.Cells[ColValue].Controls.Add(chk);
                            }
                            else if (settingType.EqualsIngoreCase("Text"))
                            {
                                var txt = new TextBox
                                {
                                    ID = "txt" + id,
                                    Width = lblDesc.Text.Contains("Process Method") ? Unit.Pixel(400) : Unit.Pixel(150),
                                    Text = value
                                };
                                e.Row.Cells[ColValue].Controls.Add(txt);
                            }
                        }
                    }
                }
            }
        }

        protected void gvSetting_RowEditing(object sender, GridViewEditEventArgs e)
        {

        }

        protected void gvSetting_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
        }

        protected void gvSetting_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

        }

        /// <summary>
        /// The id comes from the row's first data key. With no keys, the id is 0 and nothing is
        /// deleted or rebound.
        /// </summary>
        protected void gvSetting_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvSetting.DataKeys[e.RowIndex].Values.Count > 0 ? gvSetting.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            var setting = new SettingEntity
            {
                Id = id
            };

            if (id > 0)
            {
                Handler.Delete<SettingEntity>(setting);
                BindData();
                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }

        /// <summary>
        /// Creates the setting rows for this claim code and scheme only when the grid is empty. It
        /// inserts one row per template entry not flagged Remove, using the template's default
        /// value.
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (gvSetting.Rows.Count == 0)
            {
                var templates =
                    SettingTemplate.Table.ToCollection<SettingEntity>().ToList();

                foreach (var template in templates)
                {
                    if (template.Remove == true)
                        continue;

                    var entity = new SettingEntity
                    {
                        Category = "MED",
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        ClaimCode = ClaimCode,
                        SettingKey = template.SettingKey,
                        SettingValue = template.DefaultValue
                    };

                    this.Handler.Insert<SettingEntity>(entity);
                }
            }

            this.BindData();
            MsgBox.Prompt(this.Page, string.Format("{0} has been created.", "Setup Table"));
        }

        /// <summary>
        /// Deletes by claim code and scheme conditions only, so every setting for that pair goes,
        /// whatever its category.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            SettingEntity entity =
                new SettingEntity
                {
                    Conditions = new ConditionItem[]
                    {
                        new ConditionItem {Name = "ClaimCode", Value = this.ClaimCode},
                        new ConditionItem {Name = "BenefitScheme", Value = ddlBenefitScheme.SelectedItem.Text}
                    }
                };

            this.Handler.Delete<SettingEntity>(entity);
            this.BindData();
            MsgBox.Prompt(this.Page, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // i is the position in SettingData that matches the current grid row. It advances for
            // skipped rows too, so later rows still take the right record ID.
            if (gvSetting.Rows.Count > 0)
            {
                int i = 0;
                var setting = SettingData;
                foreach (GridViewRow row in gvSetting.Rows)
                {
                    var key = ((Label) row.Cells[ColKey].FindControl("lblKey")).Text;
                    if (string.IsNullOrEmpty(key))
                    {
                        i++;
                        continue;
                    }

                    var entity = new SettingEntity
                    {
                        Id = setting[i].Row["ID"].ToInt(),
                        ClaimCode = this.ClaimCode,
                        Category = "MED",
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        SettingKey = key,
                        SettingValue = GetSettingValue(key, row).ToString()
                    };

                    this.Handler.Update<SettingEntity>(entity);
                    i++;
                }

                this.BindData();
                MsgBox.Prompt(this.Page, "Record has been updated.");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the list page, passing the role in an AES-encrypted query string.
            Response.Redirect("DefineSetting.aspx?" + EncryptUtil.AesEncrypt("role=" + this.Credential.Role));
        }

        protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        private void BindData()
        {
            gvSetting.DataSource = SettingData;
            gvSetting.DataBind();
        }

        private void FillDdlBenefitScheme()
        {
            var manager = new DropDownListManager(this.Credential, this.ClaimToken);
            var tbl = manager.Get("BEN", null).ToTable();

            BindDdl(ddlBenefitScheme, tbl, trimCode: false, codeField: "CODE", descField: "DESC");
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }

            this.SignInToken.Location = "Define Setting";
            this.btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";          
        }

        /// <summary>
        /// Looks up the key's type in the template and reads the matching control from the row's
        /// value cell. It returns a bool for CheckBox, so the caller's ToString stores "True" or
        /// "False", and trimmed text for Text. It returns an empty string when the key, the type or
        /// the control is not found.
        /// </summary>
        private object GetSettingValue(string key, GridViewRow row)
        {
            if (SettingTemplate != null)
            {
                var dv = new DataView(SettingTemplate.Table)
                {
                    RowFilter = "SETTINGKEY='" + key.Replace("'", "''") + "'"
                };

                if (dv.Count > 0)
                {
                    switch (dv[0]["SETTINGTYPE"].ToString().ToUpper())
                    {
                        case "CHECKBOX":
                            var id = "chk" + ClaimCode + "_" + key;
                            var chk = (CheckBox)row.Cells[ColValue].FindControl(id);
                            if (chk != null) return chk.Checked;
                            break;
                        case "TEXT":
                            id = "txt" + ClaimCode + "_" + key;
                            var txt = (TextBox)row.Cells[ColValue].FindControl(id);
                            if (txt != null)
                                return txt.Text.Trim();
                            break;
                    }
                }
            }
            return "";
        }
    }
}
