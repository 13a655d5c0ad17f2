/*
 * Edits the extra claim settings for one claim code and benefit scheme. The code comes from the
 * qryCode request parameter and is kept HTML-encoded in lblCode. The grid is loaded from
 * AddSettingAdapter on every request. RowDataBound then builds each row's value control from the
 * setting type given in an XML template. Because those controls are added at run time, BindData
 * must run on postbacks too, so that btnSave_Click can find them by IDs built from a prefix, the
 * claim code and the setting key. btnCreate seeds rows from the template's defaults, and each
 * delete rebinds the grid afterwards.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class AddClaimSetting : BasePage
    {
        private const string CheckBoxPrefix = "chk";
        private const string TextBoxPrefix = "txt";
        private const string AddSettingTemplate = "../Settings/AddSettingTemplate.xml";
        private const int SettingKeyCol = 1;
        private const int DescriptionCol = 2;
        private const int ValueCol = 3;



        /// <summary>
        /// Prefers the decoded label text, so the code survives postbacks without the query string.
        /// On the first call it stores qryCode, encoded, in the label and returns it raw. If
        /// qryCode is absent, the label stays empty and each call reads the request again.
        /// </summary>
        public string GetClaimCode
        {
            get
            {
                if (!string.IsNullOrEmpty(lblCode.Text))
                    return HttpUtility.HtmlDecode(lblCode.Text);
                else
                {
                    lblCode.Text = HttpUtility.HtmlEncode(Request.Params["qryCode"]);
                    return Request.Params["qryCode"];
                }
            }
        }
        
        /// <summary>
        /// Each read runs a fresh query for the selected scheme's text and the claim code, with an
        /// empty last argument, and opens and closes its own connection. btnSave_Click therefore
        /// reads it once into dv.
        /// </summary>
        private DataView GetData
        {
            get 
            {
                var ada = new AddSettingAdapter();

                OpenDB();
                var result = new DataView(ada.GetAddSetting(ref DbConn, ddlBenefitScheme.SelectedItem.Text.Trim(), GetClaimCode,""));
                // The grid and btnSave_Click both get rows in this order, and the save pairs them
                // by position to find each row's ID.
                result.Sort = "SETTINGKEY";
                CloseDB();

                return result;
            }
        }

        /// <summary>
        /// The template file is re-read from disk on every access. Its first table, sorted by
        /// SettingKey, supplies each key's display text, control type, default value and Remove
        /// flag.
        /// </summary>
        private DataView SettingTemplate
        {
            get
            {
                var ds = new DataSet();
                ds.ReadXml(Server.MapPath(AddSettingTemplate.Trim())); 
                return new DataView(ds.Tables[0]) { Sort = "SettingKey" };
            }
        }

        /// <summary>
        /// BindData sits outside the IsPostBack check so the dynamic check boxes and text boxes
        /// exist again on every postback and receive their posted values before click handlers read
        /// them. FillDdl runs only once, so the chosen scheme is kept.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                FillDdl();
            }
            BindData();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        private void BindData()
        {
            this.gvSetting.DataSource = GetData;
            this.gvSetting.DataBind();
        }

        /// <summary>
        /// For data rows, adds a delete confirmation and then matches the row's setting key against
        /// the template. If the key is found, it fills the description and adds a CheckBox or
        /// TextBox to the value column. Unknown keys or other types leave the value cell empty.
        /// </summary>
        protected void gvSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lbDelete = ((LinkButton)e.Row.Cells[0].Controls[0]);
                lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");  

                // Data key index SettingKeyCol (1) holds the setting key and index 2 the stored
                // value, both trimmed for comparison and display.
                string iIndex = gvSetting.DataKeys[e.Row.RowIndex].Values[SettingKeyCol].ToString().Trim();
                string sValue = gvSetting.DataKeys[e.Row.RowIndex].Values[2].ToString().Trim();                    
                var arrSelectedItem = SettingTemplate.Table.ToCollection<AddSettingItem>().ToArray();

                // Only keys whose ToInt32 result is positive get a description and a value
                // control.
                if (iIndex.ToInt32() > 0)
                {
                    var selectedItems = (from selectedItem in arrSelectedItem where selectedItem.sSettingKey == iIndex select selectedItem);
                    var arrFilteredItem = selectedItems as AddSettingItem[] ?? selectedItems.ToArray();
                    if (arrFilteredItem.Any())
                    {
                        Label lblDescription = e.Row.Cells[DescriptionCol].FindControl("lblDescription") as Label;
                        if (lblDescription != null)
                        {
                            lblDescription.Text = arrFilteredItem.First().SettingText;
                            string sSettingType = arrFilteredItem.First().SettingType;
                            // For claim code C01 and key 5, the IDs become chkC01_5 or txtC01_5.
                            // GetSettingValue builds the same strings, so the two places must
                            // change together.
                            string id = GetClaimCode + "_" + iIndex;

                            if (sSettingType.EqualsIgnoreCase("CheckBox"))
                            {                                
                                var chkboxItem = new CheckBox();
                                // Only a stored value of True, in any letter case, checks the box;
                                // empty or other text leaves it unchecked.
                                chkboxItem.Checked = sValue.EqualsIgnoreCase("True");
                                chkboxItem.ID = CheckBoxPrefix + id;
                                e.Row.Cells[ValueCol].Controls.Add(chkboxItem);                                
                            }
                            else if (sSettingType.EqualsIgnoreCase("Text"))
                            {
                                var txtBox = new TextBox();
                                txtBox.ID = TextBoxPrefix + id;
                                // Rows whose description contains Process Method get a 400-pixel
                                // box; all others get 150.
                                txtBox.Width = lblDescription.Text.Contains("Process Method") ? 400 : 150;
                                txtBox.Text = sValue;
                                e.Row.Cells[ValueCol].Controls.Add(txtBox);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats the first data key value as the setting row ID. Non-positive IDs are ignored and
        /// the grid is not rebound.
        /// </summary>
        protected void gvSetting_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var iIndex = gvSetting.DataKeys[e.RowIndex].Values[0].ToInt();
            if (iIndex > 0)
            {
                var ada = new AddSettingAdapter();
                OpenDB();
                ada.Delete(ref DbConn, iIndex);
                CloseDB();

                BindData();
            }
        }

        /// <summary>
        /// Builds one update per grid row under constant category CLM and MED. The ID comes from
        /// the matching row of a fresh GetData read, and the value from the row's dynamic control.
        /// All updates share one open connection.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (gvSetting.Rows.Count > 0)
            {
                int iRow = 0;
                var dv = GetData;

                var ada = new AddSettingAdapter();
                OpenDB();

                foreach (GridViewRow gvRow in gvSetting.Rows)
                {
                    string iKey = ((Label)gvRow.Cells[SettingKeyCol].FindControl("lblKey")).Text;
                    var item = new AddSettingItem()
                    {
                        Id = dv[iRow].Row["ID"].ToInt32(),
                        sCode = HttpUtility.HtmlDecode(lblCode.Text).Trim(),
                        sCategory = "CLM",
                        sCategoryCode = "MED",
                        sBenefitScheme = ddlBenefitScheme.SelectedItem.Text.Trim(),
                        sSettingKey = iKey,
                        sSettingValue = GetSettingValue(iKey, gvRow).ToString(),
                        bApplyToAll = false
                    };
                    ada.Update(ref DbConn, item);
                    iRow++;
                }

                CloseDB();

                MsgBox.MsgPrompt(Page, "Record saved successfully.");
            }
        }

        /// <summary>
        /// Runs only when the scheme shows no settings yet. It inserts one row per template entry
        /// not flagged Remove, using the template's default value, and then rebinds so the new rows
        /// get their controls.
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (gvSetting.Rows.Count==0)
            {
                var ada = new AddSettingAdapter();
                OpenDB();
                foreach (var item in SettingTemplate.Table.ToCollection<AddSettingItem>())
                {
                    if (item.Remove == true)
                        continue;
                    var items = new AddSettingItem()
                    {
                        sCategory = "CLM",
                        sCategoryCode = "MED",
                        sBenefitScheme = ddlBenefitScheme.SelectedItem.Text.Trim(),
                        sCode = GetClaimCode,
                        sSettingKey = item.sSettingKey,
                        sSettingValue = item.DefaultValue,
                        bApplyToAll = false
                    };
                    ada.Insert(ref DbConn, items);
                }
                CloseDB();

                BindData();
            }
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("DefineClaimSetting.aspx");
        }

        /// <summary>
        /// Removes every setting for the shown claim code and the selected scheme in one call, then
        /// rebinds so the grid shows what remains.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var ada = new AddSettingAdapter();
            OpenDB();
            ada.Delete(ref DbConn, HttpUtility.HtmlDecode(lblCode.Text).Trim(), ddlBenefitScheme.SelectedItem.Text.Trim());
            CloseDB();

            BindData();
        }
      
        protected void ddlBenefitScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Looks up the key's type in the template and rebuilds the matching control ID. It returns
        /// the check box state as a bool or the trimmed text. An unknown key, another type or a
        /// missing control yields an empty string. The caller calls ToString, so a checked box is
        /// saved as True, which RowDataBound reads back.
        /// </summary>
        private object GetSettingValue(string sSettingKey, GridViewRow row)
        {
            string sControlId = string.Empty;
            if (SettingTemplate != null)
            {
                // RowFilter and the SETTINGTYPE lookup below match the template's SettingKey and
                // SettingType columns because DataTable column names are compared without case.
                var filterGet = new DataView(SettingTemplate.Table) {RowFilter = "SETTINGKEY='" + sSettingKey + "'"};
                if (filterGet.Count > 0)
                {                    
                    string sSettingType = filterGet[0]["SETTINGTYPE"].ToString().ToUpper();
                    switch (sSettingType)
                    {
                        case "CHECKBOX":
                            sControlId = CheckBoxPrefix + GetClaimCode + "_" + sSettingKey;
                            var chkbox = (CheckBox)row.Cells[ValueCol].FindControl(sControlId);
                            if (chkbox != null)
                                return chkbox.Checked;
                            else
                                break;
                        case "TEXT":
                            sControlId = TextBoxPrefix + GetClaimCode + "_" + sSettingKey;
                            var txtBox = (TextBox)row.Cells[ValueCol].FindControl(sControlId);
                            if (txtBox != null)
                                return txtBox.Text.Trim();
                            else
                                break;
                    }
                }               
            }
            return "";
        }
        
        /// <summary>
        /// Runs once per page visit. GetData and the save, create and delete handlers use the
        /// selected item's text, not its value.
        /// </summary>
        private void FillDdl()
        {
            OpenDB();
            var ada = new DropDownListDataManager();
            var dv = ada.GetDropDownListCat(ref DbConn, DropDownListCategory.BenefitScheme, string.Empty);
            ddlBenefitScheme.Items.Clear();
            ddlBenefitScheme.DataSource = dv;
            ddlBenefitScheme.DataBind();            
            CloseDB();
        }
    }
}
