/*
 * Lets a user view and edit the "MED" settings stored for one claim code and one benefit scheme,
 * shown as rows of a grid. The claim code comes from the request key "code" and the scheme from a
 * dropdown. An XML template gives each setting key its description, control type and default
 * value. While binding, each row gets a checkbox or textbox whose ID is built from a prefix, the
 * claim code and the key. Save finds those controls again by the same IDs and updates each stored
 * record. Page_Load rebinds on every request, so the dynamic controls exist again when the button
 * handlers look them up.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using XmlUtil = Lorrerex.Solution.Claim.Core.Utils.XmlUtil;
using MsgBoxs = Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public partial class BaseDefineSettingConfig : BasePage
    {
        #region Constant

        /// <summary>
        /// Grid cell indexes; ColKey is also used as the index into a row's DataKeys values in
        /// gvSetting_RowDataBound.
        /// </summary>
        private const int ColDelete = 0;
        private const int ColKey = 1;
        private const int ColDescription = 2;
        private const int ColValue = 3;

        #endregion

        #region Private Properties

        /// <summary>
        /// Reads the request key "code" only while lblClaimCode is empty and keeps the result in
        /// the label, so later reads reuse it; it is an empty string when the key is absent.
        /// </summary>
        private string ClaimCode
        {
            get
            {
                if (!string.IsNullOrEmpty(lblClaimCode.Text))
                    return lblClaimCode.Text;

                lblClaimCode.Text = RequestKeys.ContainsKey("code") ? RequestKeys["code"] : string.Empty;
                return lblClaimCode.Text;
            }
        }

        /// <summary>
        /// Queries the store again on every access, for the selected scheme's display text, the
        /// claim code and category "MED", sorted by SETTINGKEY; btnSave_Click relies on this order
        /// matching the grid's row order.
        /// </summary>
        private DataView SettingData
        {
            get
            {
                //Get all setting data
                var param = new SettingParam
                {
                    Field = SettingParam.Fields.All,
                    Query =
                    {
                        //Condition.
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        ClaimCode = ClaimCode,
                        Category = "MED"
                    }
                };
                var result = Handler.Get<SettingEntity>(param);
                var view = new DataView(result)
                {
                    Sort = "SETTINGKEY"
                };

                return view;
            }
        }

        /// <summary>
        /// Reloads AddSettingTemplate.xml on every access; rows of its first table map to
        /// SettingEntity with SettingKey, SettingType, SettingText, DefaultValue and Remove.
        /// </summary>
        private DataView SettingTemplate
        {
            get
            {
                //Get template xml data
                DataSet xmlData = XmlUtil.GetXml(WebPathUtil.ServerMapPath(WebPathUtil.TemplateSettingPath + "AddSettingTemplate.xml"));
                var view = new DataView(xmlData.Tables[0])
                {
                    Sort = "SettingKey"
                };

                return view;
            }
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            //Set control
            InitControls();

            //Security.
            switch (Credential.Role)
            {
                // hr and admin may use the page; the dropdown is filled only on the first request
                // so the chosen scheme survives postbacks, while the grid is rebound on each
                // request.
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        //Fill combo box
                        FillDdlBenefitScheme();
                    }

                    //Bind data
                    BindData();
                    break;

                default:
                    // Any other role gets an invisible page.
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {


        }

        protected void gvSetting_RowCommand(object sender, GridViewCommandEventArgs e)
        {


        }

        protected void gvSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows get no value controls.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var key = gvSetting.DataKeys[e.Row.RowIndex].Values[ColKey].ToTrim();
                var value = gvSetting.DataKeys[e.Row.RowIndex].Values[2].ToTrim();
                // The template is read from disk again for every bound row.
                var template = SettingTemplate.Table.ToCollection<SettingEntity>(false, true, false).ToList();

                // Only keys whose ToInt result is positive get a label and a value control.
                if (key.ToInt() > 0)
                {
                    var collection = template.Where(setting => setting.SettingKey == key).ToList();

                    // A key missing from the template leaves the row without a description or
                    // value control.
                    if (collection.Any())
                    {
                        //key
                        var lblControlKey = (Label)e.Row.Cells[ColDescription].FindControl("lblKey");
                        if (lblControlKey != null)
                        {
                            lblControlKey.Text = key;
                        }

                        //description
                        var lblControlDesc = (Label)e.Row.Cells[ColDescription].FindControl("lblDesc");
                        if (lblControlDesc != null)
                        {
                            lblControlDesc.Text = collection.First().SettingText;

                            //value
                            string type = collection.First().SettingType;
                            // For example, claim code "C1" and key "12" give IDs "chkC1_12" or
                            // "txtC1_12", the same IDs GetSettingValue searches for.
                            string value_id = ClaimCode + "_" + key;

                            // Types other than CheckBox and Text get no control, so
                            // GetSettingValue returns null for them and btnSave_Click leaves their
                            // stored value alone.
                            if (type.EqualsIngoreCase("CheckBox"))
                            {
                                var chkControl = new CheckBox
                                {
                                    Checked = value.ToBoolean(),
                                    ID = "chk" + value_id
                                };

                                e.Row.Cells[ColValue].Controls.Add(chkControl);
                            }
                            else if (type.EqualsIngoreCase("Text"))
                            {
                                var txtControl = new TextBox
                                {
                                    ID = "txt" + value_id,
                                    Width = lblControlDesc.Text.Contains("Process Method") ? 400 : 150,//修改所有IsProcessMethod的长度为400，其余的保持不变
                                    Text = value
                                };

                                e.Row.Cells[ColValue].Controls.Add(txtControl);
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

        protected void gvSetting_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get id
            var id = gvSetting.DataKeys[e.RowIndex].Values.Count > 0
               ? gvSetting.DataKeys[e.RowIndex].Values[0].ToInt()
               : 0;

            var entity = new SettingEntity
            {
                Id = id
            };

            // An id of 0 or less deletes nothing, and no message is shown.
            if (id > 0)
            {
                //Delete data
                Handler.Delete<SettingEntity>(entity);

                //Refresh data from database
                BindData();

                //Prompt success
                MsgBoxs.MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            // Seeds the setup only when the grid is empty; otherwise it just rebinds but still
            // shows the "created" prompt.
            if (gvSetting.Rows.Count == 0)
            {
                var template = SettingTemplate.Table.ToCollection<SettingEntity>(false, true, false).ToList();
                foreach (var setting in template)
                {
                    // Template entries flagged Remove are not inserted.
                    if (setting.Remove == true)
                        continue;

                    var entity = new SettingEntity
                    {
                        Category = "MED",
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        ClaimCode = ClaimCode,
                        SettingKey = setting.SettingKey,
                        SettingValue = setting.DefaultValue
                    };

                    Handler.Insert<SettingEntity>(entity);
                }
            }

            //Refresh data from database
            BindData();

            //Prompt success
            MsgBoxs.MsgBox.Prompt(Page, string.Format("{0} has been created.", "Setup Table"));
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // This condition-based delete targets the records matching the claim code and the
            // selected scheme's display text; category is not among the conditions.
            var entity = new SettingEntity
            {
                Conditions = new[]
                {
                    new Lorrerex.Shared.Items.ConditionItem
                    {
                        Name = "ClaimCode",
                        Value = ClaimCode
                    },
                    new Lorrerex.Shared.Items.ConditionItem
                    {
                        Name = "BenefitScheme",
                        Value = ddlBenefitScheme.SelectedItem.Text
                    },
                 
                }
            };

            //Recycle mode
            Handler.Delete<SettingEntity>(entity);

            //Refresh data from database
            BindData();

            //Prompt success
            MsgBoxs.MsgBox.Prompt(Page, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // index walks the freshly fetched SettingData in step with the grid rows, including
            // rows that are skipped.
            if (gvSetting.Rows.Count > 0)
            {
                var index = 0;
                var view = SettingData;

                foreach (GridViewRow row in gvSetting.Rows)
                {
                    // The key is read back from the lblKey label that gvSetting_RowDataBound
                    // filled.
                    var key = ((Label)row.Cells[ColKey].FindControl("lblKey")).Text;
                    var settingValue = GetSettingValue(key, row);

                    // Rows without a value control keep their stored value.
                    if (settingValue == null)
                    {
                        index++;
                        continue;
                    }

                    // The record id comes from the view row at the same position as the grid row,
                    // so the grid and SettingData must list the same rows in the same order.
                    var entity = new SettingEntity
                    {
                        Id = view[index]["ID"].ToInt(),
                        ClaimCode = ClaimCode,
                        Category = "MED",
                        BenefitScheme = ddlBenefitScheme.SelectedItem.Text,
                        SettingKey = key,
                        SettingValue = settingValue.ToString()
                    };

                    Handler.Update<SettingEntity>(entity);

                    index++;
                }

                //Refresh data from database
                BindData();

                //Prompt success
                MsgBoxs.MsgBox.Prompt(Page, "Record has been updated.");
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Returns to the setting list, passing the role as an AES-encrypted query string.
            Response.Redirect("DefineSetting.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role));
        }

        protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Refresh data from database
            BindData();
        }

        #region Private Function

        /// <summary>
        /// DataBind fires gvSetting_RowDataBound for each row, which rebuilds the dynamic value
        /// controls.
        /// </summary>
        private void BindData()
        {
            //Bind data
            gvSetting.DataSource = SettingData;
            gvSetting.DataBind();
        }

        private void FillDdlBenefitScheme()
        {
            // Fills the scheme list from the "BEN" dropdown data; the page then uses
            // SelectedItem.Text, not the item value, as BenefitScheme everywhere.
            var manager = new DropDownListManager(Credential, ClaimToken);

            var data = manager.Get("BEN", null, null).ToTable();
            BindDdl(ddlBenefitScheme, data, false, "CODE", "DESC");
        }

        private void InitControls()
        {
            //Set page no cache.
            WebUtil.SetNoCache(this);

            //Security
            if (string.IsNullOrEmpty(Credential.Role))
            {
                // An empty role hides the page; Page_Load's default branch also hides it.
                Page.Visible = false;
            }
            else
            {
                //Required by SignOut.ascx
                SignInToken.Location = "Define Setting";

                // Asks the browser for confirmation before the delete that removes the whole setup
                // for the claim code and scheme.
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
        }

        private object GetSettingValue(string key, GridViewRow row)
        {
            if (SettingTemplate != null)
            {
                // Filters a copy of the template down to the given key's row.
                var template = new DataView(SettingTemplate.Table)
                {
                    RowFilter = "SETTINGKEY='" + key + "'"
                };

                if (template.Count > 0)
                {
                    // The type is compared in upper case; a checkbox yields a bool, which
                    // btnSave_Click turns into "True" or "False", and a textbox yields its trimmed
                    // text.
                    switch (template[0]["SETTINGTYPE"].ToString().ToUpper())
                    {
                        case "CHECKBOX":
                            var value_id = "chk" + ClaimCode + "_" + key;
                            var chkControl = (CheckBox)row.Cells[ColValue].FindControl(value_id);
                            if (chkControl != null) return chkControl.Checked;
                            break;

                        case "TEXT":
                            value_id = "txt" + ClaimCode + "_" + key;
                            var txtControl = (TextBox)row.Cells[ColValue].FindControl(value_id);
                            if (txtControl != null) return txtControl.Text.Trim();
                            break;
                    }
                }
            }
            // Null means the key is not in the template, its type is unknown, or no matching
            // control was found in the row.
            return null;
        }


        #endregion
    }
}
