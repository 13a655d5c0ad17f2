/*
 * Admin page that runs one-off data migrations from an older set of claim column names to new
 * ones. The setting and formula handlers replace only CURRENCY1 and EXG_RATE inside stored text.
 * The group-field and mail-template handlers swap whole field names through GetNewField, writing
 * each row back by Id. The template button applies the same renames to company template XML files
 * picked in ddlTemplate. The attachment button zips MEDICAL uploads into the company folder and
 * points each row at the new file name, and Page_Load gates access by role and fills the template
 * list on first load.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using XmlUtil = Lorrerex.Solution.Claim.Core.Utils.XmlUtil;

#endregion

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public partial class Migrate : BasePage
    {
        /// <summary>
        /// Old column names that the migration renames. Used as the filter when loading group-field
        /// and mail-template rows, and kept in step with the cases of GetNewField and
        /// RenameColumns, which map the same ten names; a name added here without a case there is
        /// written back unchanged.
        /// </summary>
        protected List<string> Fields = new List<string>
        {
            "AC_CODE", "BATCH", "CO_ID", 
            "CURR_SUPERVISOR_CODE", "EXG_RATE", "REASON",
            "CURRENCY1", "DEPARTURE_FROM", "ORDERING", "STRING9"
            
        };

        public DataTable ClaimCodeTable;
        #region ========== 事件 ==========

        #region Page_Load 页面载入
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the role check, so the script links and SignInToken.Location are set on
            // every request; an empty role already hides the page there, and the switch below then
            // hides it again and returns.
            InitControls();
            // Only the hr and admin roles go on to load data; any other role, including an empty
            // one, hides the whole page and stops here.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    break;
                default:
                    Page.Visible = false;
                    return;
            }
            // Filled only on first load so a postback keeps the user's template selection for
            // btnTemplate_Click.
            if (!Page.IsPostBack)
            {
                FillDdlTemplate();
                BindData();
            }
        }
        #endregion

        #region Page_Unload 页面释放
        protected void Page_Unload(object sender, EventArgs e)
        {

        }
        #endregion

        protected void btnClaimCode_Click(object sender, EventArgs e)
        {
            // Loads the SettingValue of each setting whose value is like CURRENCY1 or EXG_RATE.
            var p = new SettingParam
                {
                    Field = SettingParam.Fields.SettingValue,
                    Query =
                        {
                            LikeSettingValues = new List<string> { "CURRENCY1", "EXG_RATE" }
                        }
                };
            var table = Handler.Get<SettingEntity>(p);
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Plain substring replace, case-sensitive, so a value such as
                    // CURRENCY1*EXG_RATE becomes RECEIPT_AMOUNT*EXCHANGE_RATE and all other text
                    // is kept.
                    var settingValue = row["SETTINGVALUE"].ToTrim().Replace("CURRENCY1", "RECEIPT_AMOUNT").Replace("EXG_RATE", "EXCHANGE_RATE");
                    var setting = new SettingEntity
                        {
                            Id = row["ID"].ToInt(),
                            SettingValue = settingValue
                        };
                    Handler.Update<SettingEntity>(setting);
                }
            }
            // Shown even when no row matched, so the message does not mean anything changed.
            MsgBox.Prompt(Page,"Record has been updated.");
        }

        protected void btnSubClaim_Click(object sender, EventArgs e)
        {
            // Same rewrite as btnClaimCode_Click, applied to code formulas; CustomField limits the
            // query to the ID and FORMULA columns read below.
            var p = new CodeParam
                {
                    Field = CodeParam.Fields.Formula,
                    Query =
                        {
                            LikeFormulas = new List<string> { "CURRENCY1", "EXG_RATE" }
                        },
                    Column = { CustomField = "ID,FORMULA" }
                };
            var table = Handler.Get<CodeEntity>(p);
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    var formula = row["FORMULA"].ToTrim().Replace("CURRENCY1", "RECEIPT_AMOUNT").Replace("EXG_RATE", "EXCHANGE_RATE");
                    var codeEntity = new CodeEntity
                    {
                        Id = row["ID"].ToInt(),
                        Formula = formula
                    };
                    Handler.Update<CodeEntity>(codeEntity);
                }
            }
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void btnGroupField_Click(object sender, EventArgs e)
        {
            // Restricts the rows to those whose FIELD is one of the old names in Fields.
            var p = new GroupFieldDetailParam()
                {
                    Query = {InField = Fields}
                };
            var table = Handler.Get<GroupFieldDetailEntity>(p);
            if (table != null & table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Whole-value rename keyed by Id, e.g. FIELD CO_ID becomes COMPANY; a name
                    // outside the mapping is written back unchanged.
                    Handler.Update<GroupFieldDetailEntity>(new GroupFieldDetailEntity
                        {
                            Id = row["ID"].ToInt(),
                            Field = GetNewField(row["FIELD"].ToTrim())
                        });
                }
            }
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void btnMailTemplate_Click(object sender, EventArgs e)
        {
            // Same whole-name rename as btnGroupField_Click, applied to mail-template detail rows.
            var p = new MailTemplateDetailParam()
                {
                    Query = { InField = Fields }
                };
            var table = Handler.Get<MailTemplateDetailEntity>(p);
            if (table != null & table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    Handler.Update<MailTemplateDetailEntity>(new MailTemplateDetailEntity
                    {
                        Id = row["ID"].ToInt(),
                        Field = GetNewField(row["FIELD"].ToTrim())
                    });
                }
            }
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void btnTemplate_Click(object sender, EventArgs e)
        {
            // The dropdown yields comma-separated file names; with no selection the handler falls
            // back to ddlTemplate.UnselectedValues instead of doing nothing.
            var list = !string.IsNullOrEmpty(ddlTemplate.Values) ? ddlTemplate.Values.Split(',').ToList()
                : ddlTemplate.UnselectedValues.Split(',').ToList();
            // Each file goes through the three steps in this order; RenameColumns loads the file
            // from disk and saves it back itself.
            foreach (var file in list)
            {
                InitTemplateIdAttribute(file);
                RenameColumns(file);
                AddDefaultColumns(file);
            }
            MsgBox.Prompt(Page, "Record has been updated.");
        }

        protected void btnAttach_Click(object sender, EventArgs e)
        {
            // Only MEDICAL rows with at least one non-empty FILE1, FILE2 or FILE3 are loaded; each
            // of the three columns is then handled on its own.
            var dt = Handler.Open(
                "select DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,FILE1,FILE2,FILE3 from MEDICAL where (FILE1 is not null and FILE1<>'') or (FILE2 is not null and FILE2<>'') or (FILE3 is not null and FILE3<>'')");
            if (dt != null & dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // ZipAttachment returns at once for an empty name, so a row with only FILE2
                    // set touches only FILE2. The returned status is not checked, so a failed file
                    // leaves its column as it was and the loop goes on.
                    ZipAttachment(row["DATE_SERIALNUM"].ToTrim(), row["EMPCODE"].ToTrim(), row["MEDICAL_CODE"].ToTrim(), row["FILE1"].ToTrim(),"FILE1");
                    ZipAttachment(row["DATE_SERIALNUM"].ToTrim(), row["EMPCODE"].ToTrim(), row["MEDICAL_CODE"].ToTrim(), row["FILE2"].ToTrim(),"FILE2");
                    ZipAttachment(row["DATE_SERIALNUM"].ToTrim(), row["EMPCODE"].ToTrim(), row["MEDICAL_CODE"].ToTrim(), row["FILE3"].ToTrim(),"FILE3");
                }
            }
            MsgBox.Prompt(Page, "Record has been updated.");
        }
        #endregion
        #region ========== 初始化 ==========
        #region BindData 绑定数据
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            
        }
        #endregion

        #region FillDdlTemplate 绑定模板下拉
        private void FillDdlTemplate()
        {
            // Lists template XML files whose names start with the signed-in company code, e.g.
            // company C01 matches C01Claim.xml. Text and value are both FileInfo.Name, so the
            // selected values are bare file names that RenameColumns appends to
            // WebPathUtil.TemplateXmlPath.
            var dirInfo = new DirectoryInfo(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXml));
            var tplFiles = dirInfo.GetFiles("" + SignInToken.Company + "*.xml").ToList();
            ddlTemplate.DataTextField = "NAME";
            ddlTemplate.DataValueField = "NAME";
            ddlTemplate.DataSource = tplFiles;
            ddlTemplate.DataBind();
        }
        #endregion

        #endregion
        #region ========== 其它 ==========
        #region InitControls 初始化控件
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            // Hides the page for a request with no role; Page_Load still runs its own role check
            // afterwards.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }
            SignInToken.Location = "Migrate";
            // Points the three script links at the ADS or SQL versions; any other DbType leaves
            // the links as they are.
            switch (SignInToken.DbType)
            {
                case "ADS":
                    hplCreateTable.NavigateUrl = "../DBScripts/ads_table_claim.txt";
                    hplCreateTable.Target = "_blank";
                    hplCreateTable.Text = "ads_table_claim";
                    hplFirstInstall.NavigateUrl = "../DBScripts/ads_table_claim_1st_install.txt";
                    hplFirstInstall.Target = "_blank";
                    hplFirstInstall.Text = "ads_table_claim_1st_install";
                    hplMigrate.NavigateUrl = "../DBScripts/ads_table_claim_migrate.txt";
                    hplMigrate.Target = "_blank";
                    hplMigrate.Text = "ads_table_claim_migrate";
                    break;
                case "SQL":
                    hplCreateTable.NavigateUrl = "../DBScripts/sql_table_claim.txt";
                    hplCreateTable.Target = "_blank";
                    hplCreateTable.Text = "sql_table_claim";
                    hplFirstInstall.NavigateUrl = "../DBScripts/sql_table_claim_1st_install.txt";
                    hplFirstInstall.Target = "_blank";
                    hplFirstInstall.Text = "sql_table_claim_1st_install";
                    hplMigrate.NavigateUrl = "../DBScripts/sql_table_claim_migrate.txt";
                    hplMigrate.Target = "_blank";
                    hplMigrate.Text = "sql_table_claim_migrate";
                    break;
            }

        }
        #endregion

        /// <summary>
        /// Renames the UseField of templates in one XML file. GetXmlMenuTable gives one row per
        /// template with its Id and UseField; each old name is matched after ToTrimUp, and its
        /// Template node is found by Id. A row whose Id has no matching node is skipped.
        /// </summary>
        private void RenameColumns(string file)
        {
            var path = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + file);
            var doc = XmlUtil.GetXmlDoc(path);
            var templates = doc.SelectSingleNode("Templates").ChildNodes;
            DataTable dtTemplateXmlMenu = XmlUtil.GetXmlMenuTable(path);
            foreach (DataRow row in dtTemplateXmlMenu.Rows)
            {
                var id = row["Id"].ToTrim();
                var columnName = row["UseField"].ToTrimUp();
                var template = doc.SelectSingleNode("Templates/Template[@Id='" + id + "']");
                if (template != null)
                {
                    switch (columnName)
                    {
                        case "AC_CODE":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "ACCOUNT_CODE");
                            break;
                        case "BATCH":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "BATCH_NO");
                            break;
                        // CO_ID is the only case that also sets ViewFolder and EditForm to false
                        // besides renaming.
                        case "CO_ID":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "COMPANY");
                            XmlUtil.SetXmlNodeValue(doc, template, "ViewFolder", "false");
                            XmlUtil.SetXmlNodeValue(doc, template, "EditForm", "false");
                            break;
                        case "CURR_SUPERVISOR_CODE":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "CURR_SUP_NO");
                            break;
                        case "EXG_RATE":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "EXCHANGE_RATE");
                            break;
                        case "REASON":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "REASON_REJECTION");
                            break;
                        case "DEPARTURE_FROM":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "DEPARTURE");
                            break;
                        case "ORDERING":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "SORT_NO");
                            break;
                        case "CURRENCY1":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "RECEIPT_AMOUNT");
                            break;
                        case "STRING9":
                            XmlUtil.SetXmlNodeValue(doc, template, "UseField", "FILE1");
                            break;
                    }
                }
            }
            // Renumbers the Template nodes after every rename is in place, then writes the whole
            // document back over the source file.
            TemplateUtil.ReIndexId(templates);
            doc.Save(path);
        }

        /// <summary>
        /// Moves one MEDICAL attachment into a zip in the company upload folder and sets the given
        /// column to the zip name. Status -1 carries an exception message; an empty attach returns
        /// a new ResultItem untouched.
        /// </summary>
        private ResultItem ZipAttachment(string id, string empNo, string claimCode, string attach,string column)
        {
            var result = new ResultItem();
            if (!string.IsNullOrEmpty(attach))
            {
                // Source is the stored name under ~/Claim/Upload; the destination folder is
                // created when missing.
                var tempFile = Server.MapPath(Path.Combine("~/Claim/Upload/", attach));
                var deleteOnComplete = false;
                var folder = WebPathUtil.ServerMapPath(WebPathUtil.CompanyUploadPath(SignInToken.Company));
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                // Column name plus a timestamp down to milliseconds keeps names distinct for one
                // employee and claim, e.g. CLM_E01_C9_FILE1_240131093015123.zip.
                string guid = "CLM_" + empNo + "_" + claimCode + "_" + column + "_" + DateTime.Now.ToString("yyMMddHHmmssfff");
                // Passed through StrUtil.RemoveIllegalChars since the employee and claim codes
                // come straight from the row.
                guid = StrUtil.RemoveIllegalChars(guid);
                var fileName = guid + ".zip";
                var destFile = Path.Combine(folder, fileName);
                try
                {
                    // Set only after the upload and the update succeed, so the source file is kept
                    // when either fails.
                    var upload = AttachUtil.Upload(tempFile, destFile, "YOUR_ATTACHMENT_KEY", true);
                    if(upload)
                    {
                        // The row is matched by DATE_SERIALNUM converted with ToInt, and only the
                        // named column changes; quotes in the file name are doubled for the SQL
                        // literal.
                        var sql = "update MEDICAL set " + column + "='" + fileName.Replace("'", "''") + "' where DATE_SERIALNUM=" + id.ToInt();
                        Handler.ExecuteNonQuery(sql);
                        deleteOnComplete = true;
                    }
                    // Reached also when Upload returned false, so status 1 alone does not confirm
                    // the move or the update.
                    result.Status = 1;
                    result.Message = fileName;
                }
                catch (Exception ex)
                {
                    result.Status = -1;
                    result.Message = ex.Message;
                }

                // A failed delete turns the result into -1 even though the zip and the row update
                // are already done.
                if (deleteOnComplete)
                {
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch (Exception ex)
                    {
                        result.Status = -1;
                        result.Message = ex.Message;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Maps one old column name to its new one by exact, case-sensitive match, e.g. EXG_RATE
        /// gives EXCHANGE_RATE; any other name comes back unchanged.
        /// </summary>
        private string GetNewField(string field)
        {
            switch (field)
            {
                case "AC_CODE":
                    return "ACCOUNT_CODE";
                case "BATCH":
                    return "BATCH_NO";
                case "CO_ID":
                    return "COMPANY";
                case "CURR_SUPERVISOR_CODE":
                    return "CURR_SUP_NO";
                case "EXG_RATE":
                    return "EXCHANGE_RATE";
                case "REASON":
                    return "REASON_REJECTION";
                case "CURRENCY1":
                    return "RECEIPT_AMOUNT";
                case "DEPARTURE_FROM":
                    return "DEPARTURE";
                case "ORDERING":
                    return "SORT_NO";
                case "STRING9":
                    return "FILE1";
                default:
                    return field;
            }
        }
        #endregion
    }
}
