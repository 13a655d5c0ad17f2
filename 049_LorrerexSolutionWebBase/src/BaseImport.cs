/*
 * Lets a user pick an import template, upload a CSV or Excel file, and push its rows into the
 * template's table. It can also list and delete rows already in that table. Template rows are
 * loaded from ImportHandler by ID. Each row supplies the XML mapping file, the downloadable
 * template name, a redirect URL, a query filter and an identifier. XmlUtil.GetCompanyFields reads
 * the XML mapping to get the table name and fields; BindData uses them to fill gvView, and
 * btnDelete_Click uses them to log and delete checked rows. An upload is saved to a temp folder
 * that is cleared after reading and to a per-company folder that is logged as a download link,
 * then parsed and handed to ImportDataManager, whose error table fills gvError.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc.Utils;
using System.Text.RegularExpressions;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Web.Service.Managers;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Shared;
using Lorrerex.Data;
namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// The protected control fields at the end of the class are the code-behind side of the page
    /// markup and are bound to it by ID.
    /// </summary>
    [Role("admin,hr")]
    public class BaseImport : BasePage
    {
        #region properties
        /// <summary>
        /// Takes the key from RequestKeys first and falls back to Request["value"]. FillDdlTemplate
        /// matches it against the VALUE column to preselect a template, and ReInitControls hides
        /// tblHeader when it is set.
        /// </summary>
        private string Value
        {
            get
            {
                string value = this.RequestKeys["value"];
                if (string.IsNullOrEmpty(value))
                    value = Request["value"];
                return value;
            }
        }
        #endregion

        #region Page Control

        /// <summary>
        /// The dropdown and download link are set up only on first load, so a postback keeps the
        /// user's choice. BindData runs on every request, so a Delete postback finds the grid
        /// rebuilt and bound before its click handler, which runs after Page_Load, reads the rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                FillDdlTemplate();
                PrepareTemplate();
                ReInitControls();
                // popup=1 hides the site-map bar and the title; the title stays visible when no
                // bar is found.
                if (this.RequestKeys["popup"].Trim().Equals("1"))
                {
                    Control c = this.FindSiteMapBar();
                    if (c != null)
                    {
                        c.Visible = false;
                        lblTitle.Visible = false;
                    }
                }
            }
            BindData();
            gvError.Visible = false;
        }

        /// <summary>
        /// Collects the IDs of checked rows, logs the mapped field values of each matching grid
        /// row, and deletes each ID from the XML-defined table through XmlTableHandler. The data
        /// source it reads is the one BindData set earlier in this same postback.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            List<string> idList = new List<string>();
            DataTable templateInfo = GetTemplateInfoById(ddlTemplate.SelectedValue);
            string xmlFullPath = GetXmlFullPath(templateInfo);
            string companyField = string.Empty;
            string tableName = string.Empty;
            string fields = string.Empty;
            Dictionary<string, object> query = new Dictionary<string, object>();
            XmlUtil xmlUtil = new XmlUtil();
            List<XmlCompanyFieldEntity> companyFieldList = new List<XmlCompanyFieldEntity>();
            Dictionary<string, string> sort = new Dictionary<string, string>();
            XmlExtraFieldEntity extraField = null;
            bool isDeleted = false;

            // The return value says whether the template's XML could be read; if it could not,
            // nothing is deleted and only the grid is rebound.
            bool isWellDefinedXml = xmlUtil.GetCompanyFields(xmlFullPath, ref companyFieldList, ref tableName, ref fields, ref query, ref sort, ref companyField, ref extraField);

            if (isWellDefinedXml)
            {
                XmlTableHandler handler = new XmlTableHandler(Credential)
                {
                    TableName = tableName
                };

                foreach (GridViewRow gvr in gvView.Rows)
                {
                    Control c1 = gvr.FindControl("ID");
                    Control gvChk1 = gvr.FindControl("CHK_ALL");

                    // A row lacking either control, or with a blank ID label, contributes no ID.
                    if (gvChk1 == null || c1 == null)
                        continue;

                    if (((CheckBox)gvChk1).Checked)
                    {
                        string value = ((Label)c1).Text.Trim();
                        if (!string.IsNullOrEmpty(value))
                            idList.Add(value);
                    }
                }

                if (idList.Count > 0)
                {
                    // After the Location entry, each logged row adds a key Data0, Data1 and so on,
                    // numbered by counter across all IDs, so no two keys collide.
                    Dictionary<string, object> detailLog = new Dictionary<string, object>
                    {
                        {"Location", "Delete From Import Function"}
                    };

                    object dataSourceObj = gvView.DataSource;
                    DataTable SourceData = null;
                    if (dataSourceObj != null)
                        SourceData = (DataTable)dataSourceObj;

                    try
                    {
                        int counter = 0;
                        foreach (string id in idList)
                        {
                            DataRow[] selectedRows = SourceData.Select("ID = " + id);
                            //Log Delation Info and Delete data 
                            if (selectedRows.Any())
                            {
                                foreach (DataRow dr in selectedRows)
                                {
                                    string findData = "";
                                    foreach (XmlCompanyFieldEntity item in companyFieldList)
                                    {
                                        // Brackets are stripped so a field written as [EMP_NO]
                                        // matches the column EMP_NO. Each value is logged as
                                        // name[value], for example EMP_NO[A01],.
                                        string fieldName1 = item.FieldName.Replace("[", "").Replace("]", "");
                                        if (SourceData.Columns.Contains(fieldName1))
                                            findData += fieldName1 + "[" + dr[fieldName1].ToString().Trim() + "],";
                                    }
                                    detailLog.Add("Data" + counter, findData);
                                    counter++;
                                }
                            }

                            Dictionary<string, object> queryCondition = new Dictionary<string, object>
                            {
                                {"ID", id}
                            };
                            // The delete runs even when no grid row matched the ID. isDeleted
                            // turns true after the first delete; if a later one throws, the catch
                            // ends the loop and isDeleted stays true.
                            handler.Delete(queryCondition);
                            isDeleted = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The log entry is written whether or not every delete succeeded.
                    var action = new ActionManager(Credential);
                    action.Insert("Delete Import Data", detailLog);
                }
            }


            if (isDeleted)
            {
                MsgBox.Prompt(this, "Record has been deleted.");
            }



            // Rebinding reloads the table so deleted rows drop out of the grid.
            BindData();
        }

        /// <summary>
        /// Runs a chain of checks, each guarded by validated, so the first failure shows its
        /// message and the remaining steps are skipped. The checks are: file chosen, template
        /// chosen, extension, temp save, company-folder copy and parse. The parsed table is then
        /// trimmed by SkipFirstLine and passed to ImportDataManager with a role filter. Finally the
        /// page either rebinds the view or redirects to the template's URL.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            bool validated = true;

            string olapExt = Path.GetExtension(fuUploads.FileName);
            // Appending a yyyyMd_HHmmss stamp before the extension turns data.xlsx into
            // data_<stamp>.xlsx, which keeps uploads of the same name apart.
            string newFileName = Path.GetFileNameWithoutExtension(fuUploads.FileName) + "_" +
                                 DateTime.Now.ToString("yyyyMd_HHmmss") + olapExt;
            string fullPathOlapFile = Server.MapPath("~/Upload/Temp/") + newFileName;
            DataSet tmpDs = new DataSet();

            #region validate such as selecting file

            if (!fuUploads.HasFile)
            {
                validated = false;
                MsgBox.Prompt(this, "Please select a excel file.");
            }

            if (validated)
            {
                if (string.IsNullOrEmpty(ddlTemplate.SelectedValue))
                {
                    validated = false;
                    MsgBox.Prompt(this, "Please select template.");
                }
            }
            if (validated)
            {
                // The upper-cased extension is kept, because it is compared again below to choose
                // between the CSV parser and the workbook reader.
                if (olapExt != null)
                {
                    olapExt = olapExt.ToUpper();
                    if (olapExt == ".CSV" || olapExt == ".XLS" || olapExt == ".XLSX")
                    {
                    }
                    else
                    {
                        validated = false;
                        MsgBox.Prompt(this, "Invalid File Format. Only .csv .xls or .xlsx is allowed.");

                    }
                }

            }
            #endregion

            //save upload file to temporary folder
            if (validated)
            {
                try
                {
                    // This temp copy is the one parsed, and it is deleted after reading whatever
                    // the outcome.
                    fuUploads.SaveAs(fullPathOlapFile);
                }
                catch
                {
                    validated = false;
                    MsgBox.Prompt(this, "File could not be saved.");
                }
            }


            // save file to web uploadfile folder load from File folder and remote file
            string company = ReplaceIllegalChars(SignInToken.Company);
            // The company name, stripped of file-name characters, becomes a folder under the
            // module's Template/Import/File path. getFile is the app-relative path logged later as
            // the download link.
            string PagePath = Credential.Module.Trim() + @"/Template/Import/File/" + company + @"/";
            string getFile = PagePath + newFileName;
            string dirFullPath = Server.MapPath("~/" + PagePath);
            string remoteFile = dirFullPath + newFileName;

            if (validated)
            {
                try
                {
                    // check directory exists or not

                    if (!Directory.Exists(dirFullPath))
                    {
                        Directory.CreateDirectory(dirFullPath);
                    }
                    // save the uploaded file to remote folder
                    fuUploads.SaveAs(remoteFile);
                }
                catch
                {
                    validated = false;
                    MsgBox.Prompt(this, "Failed to clone the uploaded file to log.");
                }
            }

            // Anything that is not CSV is read as a workbook, through NPOI (ExcelReader): mono has no OLE DB Excel provider.
            if (validated && olapExt == ".CSV")
            {
                string message = "";
                // A null table with no message gets a generic message. Any message, including
                // exception text from the parser, fails the upload.
                DataTable csvData = this.ConvertCsvToDataSet(fullPathOlapFile, ref message);
                if (csvData == null && string.IsNullOrEmpty(message))
                {
                    message = "Could not load data from excel.";
                }
                else if (csvData != null)
                {
                    tmpDs.Tables.Add(csvData);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    validated = false;
                    MsgBox.Prompt(this, message);
                }
            }
            else
            {
                if (validated)
                {
                    try
                    {
                        // Only the sheet named "Sheet1" is read; a workbook without it fails and
                        // shows the reader's message.
                        tmpDs.Tables.Add(ExcelReader.GetSheet(fullPathOlapFile, "Sheet1$"));
                    }
                    catch (Exception ex)
                    {
                        validated = false;
                        MsgBox.Prompt(this, "Could not load data from excel. " + ex.Message);
                    }
                }
            }

            try
            {
                // This runs even when validation failed before the temp file was written.
                // File.Delete does not raise an error for a missing file, and any other error is
                // ignored.
                File.Delete(fullPathOlapFile);
            }
            catch
            {
            }

            if (validated)
            {
                // Every path that leaves validated true has added exactly one table, so Tables[0]
                // is the parsed data.
                if (tmpDs.Tables[0] == null)
                {
                    validated = false;
                    MsgBox.Prompt(this, "There is no data to import.");
                }
            }

            if (!validated)
            {
                try
                {
                    // A failed upload removes the company-folder copy, so only files that reached
                    // the import step remain as logged downloads.
                    File.Delete(remoteFile);
                }
                catch
                {
                }
            }
            if (validated)
            {
                // The log entry holds an HTML link to the kept copy, keyed by the stored file
                // name; the path is attribute-encoded before it goes into href.
                Dictionary<string, object> detailLog = new Dictionary<string, object>
                {
                    { newFileName, "<a href='" + HttpUtility.HtmlAttributeEncode(getFile) + "' target='_blank'>Download</a>"}
                };
                var action = new ActionManager(Credential);
                action.Insert("Import Data", detailLog);
            }

            // SkipFirstLine gives the number of leading rows to drop; a value that is not an
            // integer is ignored.
            if (validated && ConfigurationManager.AppSettings["SkipFirstLine"] != null)
            {
                //Skip the configured number of leading rows of data
                if (ConfigurationManager.AppSettings["SkipFirstLine"].IsInt())
                {
                    int skipEmp = ConfigurationManager.AppSettings["SkipFirstLine"].ToInt();
                    DataTable dt = tmpDs.Tables[0];
                    // The first AcceptChanges marks every row Unchanged, so Delete only flags rows
                    // as Deleted instead of removing them while the foreach runs. The second
                    // AcceptChanges removes the flagged rows. With SkipFirstLine=2, rows 0 and 1
                    // go and row 2 becomes the first.
                    dt.AcceptChanges();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (skipEmp > 0)
                        {
                            dr.Delete();
                            skipEmp--;
                        }
                        else
                        {
                            break;
                        }
                    }
                    dt.AcceptChanges();
                }
            }


            string redirectPath = "";
            if (validated)
            {
                string message = "";
                DataTable finalTemplate = tmpDs.Tables[0];
                DataTable templateInfo = GetTemplateInfoById(ddlTemplate.SelectedValue);
                string xmlFullPath = GetXmlFullPath(templateInfo);
                redirectPath = GetRedirectUrl(templateInfo);
                string sqlFilter = "";
                string identifier = "";
                if (templateInfo != null && templateInfo.Rows.Count > 0)
                {
                    // QUERY and IDENTIFIER from the template row are only defaults.
                    sqlFilter = templateInfo.Rows[0]["QUERY"].ToString().Trim();
                    identifier = templateInfo.Rows[0]["IDENTIFIER"].ToString().Trim();
                }
                // A module token replaces the filter with the role's query code, and an admin gets
                // no filter. Employees are fetched only when both a filter and an identifier
                // remain; otherwise ValidEmployees is null.
                if (ModuleToken != null) sqlFilter = ModuleToken.Role.GetRoleQueryCode(Credential.Role, null);
                if (Credential.IsAdmin) sqlFilter = "";

                DataTable hr_employees = null;
                if (!string.IsNullOrEmpty(sqlFilter) && !string.IsNullOrEmpty(identifier))
                {
                    EmpHandler empHandler = new EmpHandler(Credential);
                    EmpParam empParam = new EmpParam();
                    hr_employees = empHandler.GetByRole(Credential.Role, sqlFilter, empParam);
                }

                ImportDataManager importMep = new ImportDataManager
                {
                    QueryCode = sqlFilter,
                    Identifier = identifier,
                    ValidEmployees = hr_employees
                };
                // Item1 reports success and Item2 holds the rows to report, while message carries
                // the warning shown on failure. gvError is bound even when Item2 is null, but is
                // only made visible when it is not.
                var returnedResult = importMep.ImportExcelData(finalTemplate, xmlFullPath, Credential.Company, Credential.UserId, Credential.Ip, new List<string>(), ref message);
                validated = returnedResult.Item1;
                DataTable errorTables = returnedResult.Item2;
                gvError.DataSource = errorTables;
                gvError.DataBind();

                if (errorTables != null)
                {
                    gvError.Visible = true;
                }
                if (!validated)
                {
                    MsgBox.Prompt(this, message, PromptTypes.Warning);
                }
            }
            // With no URL on the template the view is rebound in place. Otherwise the prompt
            // redirects under the solution name, so Emp/List.aspx becomes
            // /<solution>/Emp/List.aspx.
            if (validated)
            {
                if (string.IsNullOrEmpty(redirectPath))
                {
                    BindData();
                    MsgBox.Prompt(this, "Record has been imported.");
                }
                else
                {
                    redirectPath = string.Format(@"/{0}/{1}", SignInToken.SolutionName, redirectPath);
                    MsgBox.Prompt(this, "Record has been imported.", PromptTypes.Info, redirectPath, PromptActions.Redirect);
                }
            }
        }

        protected void gvView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        /// <summary>
        /// The download button's script and the grid both depend on the selected template, so both
        /// are rebuilt.
        /// </summary>
        protected void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrepareTemplate();
            BindData();
        }
        #endregion

        #region private methods and functions
        /// <summary>
        /// Returns the trimmed URL column of the first template row, or an empty string when there
        /// is no template.
        /// </summary>
        private string GetRedirectUrl(DataTable templateInfo)
        {
            string returnValue = "";
            if (templateInfo != null && templateInfo.Rows.Count > 0)
            {
                returnValue = templateInfo.Rows[0]["URL"].ToString().Trim();
            }
            return returnValue;
        }
        /// <summary>
        /// Builds the physical path of the XML mapping under the module's Template/Import/xml
        /// folder. With no template row, the result is the bare folder path, and GetCompanyFields
        /// receives that.
        /// </summary>
        private string GetXmlFullPath(DataTable templateInfo)
        {
            string xmlName = "";
            if (templateInfo != null && templateInfo.Rows.Count > 0)
            {
                xmlName = templateInfo.Rows[0]["XML"].ToString().Trim();
            }
            string filePath = Server.MapPath("~/" + Credential.Module.Trim() + @"/Template/Import/xml/");
            string xmlFullPath = filePath + xmlName;
            return xmlFullPath;
        }
        /// <summary>
        /// Removes the characters " / \ : * ? &lt; &gt; | so a company name can serve as a single
        /// folder name; for example, A/B:C becomes ABC.
        /// </summary>
        private static string ReplaceIllegalChars(string s)
        {
            string returnValue = s.Replace(@"""", "").Replace(@"/", "").Replace(@"\", "").Replace(@":", "").Replace(@"*", "").Replace(@"?", "").Replace(@"<", "").Replace(@">", "").Replace(@"|", "");
            return returnValue;
        }
        /// <summary>
        /// Hides the header table when a template key came with the request.
        /// </summary>
        private void ReInitControls()
        {
            if (!string.IsNullOrEmpty(this.Value))
            {
                tblHeader.Visible = false;
            }
        }
        /// <summary>
        /// Sets btnDownload's client script to open the template file in a new window; without a
        /// usable template, the button calls the page script AlertEmptyTemplate instead. Returning
        /// false stops the button from posting back, and the try/catch means a script error does
        /// not cause a postback either.
        /// </summary>
        private void PrepareTemplate()
        {
            string script = @" AlertEmptyTemplate(); ";

            if (!string.IsNullOrEmpty(ddlTemplate.SelectedValue.Trim()))
            {
                DataTable importInfo = GetTemplateInfoById(ddlTemplate.SelectedValue.Trim());
                if (importInfo != null && importInfo.Rows.Count > 0)
                {
                    string templateName = importInfo.Rows[0]["CSV"].ToString().Trim();
                    string fileLocation = "csv";
                    if (!string.IsNullOrEmpty(templateName))
                    {
                        // A name without .CSV is treated as an Excel template stored in a folder
                        // named after the text after the first dot, so book.xlsx is looked up
                        // under Template/Import/xlsx/ and a name with no dot under xls/. CSV
                        // templates are always under csv/.
                        if (!templateName.ToUpper().Contains(".CSV"))
                        {
                            lblDownloadTempDesc.Text = @"[ Download Excel Template ]";
                            if (templateName.Split('.').Length > 1)
                                fileLocation = templateName.Split('.')[1];
                            else
                                fileLocation = "xls";
                        }
                        else
                        {
                            lblDownloadTempDesc.Text = @"[ Download CSV Template ]";
                        }
                        string templateFilePath = @"~/" + Credential.Module.Trim() + @"/Template/Import/" + fileLocation + @"/" + templateName;
                        script = @"window.open('" + this.ResolveClientUrl(templateFilePath) + @"','_blank'); ";
                    }
                }
            }
            btnDownload.OnClientClick = @"try { " + script + @" } catch(e){ } return false; ";
        }
        /// <summary>
        /// Hides the grid and the Delete button, and rebuilds them only when the request has view=1
        /// and a template is selected. The first column is a checkbox template with a select-all
        /// header, and each mapped field adds a column headed by its alias. The query selects ID
        /// plus the mapped fields, using the filters and sort read from the XML.
        /// </summary>
        private void BindData()
        {
            gvView.Visible = false;
            btnDelete.Visible = false;
            if (!(this.RequestKeys["view"].Trim().Equals("1")))
                return;
            if (string.IsNullOrEmpty(ddlTemplate.SelectedValue.Trim()))
                return;

            DataTable templateInfo = GetTemplateInfoById(ddlTemplate.SelectedValue);
            string xmlFullPath = GetXmlFullPath(templateInfo);
            string companyField = string.Empty;
            string tableName = string.Empty;
            string fields = string.Empty;
            Dictionary<string, object> query = new Dictionary<string, object>();
            XmlUtil xmlUtil = new XmlUtil();
            List<XmlCompanyFieldEntity> companyFieldList = new List<XmlCompanyFieldEntity>();
            Dictionary<string, string> sort = new Dictionary<string, string>();

            XmlExtraFieldEntity extraField = null;
            bool getData = xmlUtil.GetCompanyFields(xmlFullPath, ref companyFieldList, ref tableName, ref fields, ref query, ref sort, ref companyField, ref extraField);




            if (getData)
            {
                /***add ID for delete***/
                gvView.Columns.Clear();
                List<string> colList = new List<string>();

                TemplateField f1 = new TemplateField();
                f1.ItemTemplate = new GvCheckBoxTemplate("CHK_ALL");
                f1.ItemStyle.Width = 20;
                f1.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                f1.HeaderTemplate = new GvCheckBoxHeader();
                gvView.Columns.Add(f1);

                if (!colList.Contains("ID"))
                {
                    colList.Add("ID");
                }


                foreach (XmlCompanyFieldEntity item in companyFieldList)
                {
                    colList.Add(item.FieldName);
                    // The raw, possibly bracketed name goes into the query column list, while the
                    // bracket-free name is the data column the item template reads.
                    string fieldName1 = item.FieldName.Replace("[", "").Replace("]", "");
                    TemplateField field = new TemplateField();
                    field.HeaderText = item.Alias;
                    field.ItemTemplate = new GvItemTemplate(fieldName1, false);
                    gvView.Columns.Add(field);
                }


                XmlTableHandler handler = new XmlTableHandler(Credential)
                {
                    TableName = tableName
                };
                DataTable t1 = null;
                handler.Get(ref t1, colList, query, null, sort);
                gvView.Visible = true;
                btnDelete.Visible = true;
                gvView.DataSource = t1;
                gvView.DataBind();


                if (gvView.HeaderRow != null)
                {
                    // SelectAll is the header checkbox built by GvCheckBoxHeader; clicking it
                    // calls the page's SelectAllChild script with its client ID.
                    Control c = this.gvView.HeaderRow.FindControl("SelectAll");
                    if (c != null)
                    {
                        CheckBox selectAll = (CheckBox)c;
                        selectAll.Attributes.Add("onclick", "SelectAllChild('" + selectAll.ClientID + "');");
                    }
                }
            }

        }


        /// <summary>
        /// Loads the import template row by numeric ID, or returns null for an empty ID; callers
        /// treat null or an empty table as no template. int.Parse relies on the dropdown values,
        /// which are the IDs added by FillDdlTemplate.
        /// </summary>
        private DataTable GetTemplateInfoById(string id)
        {
            DataTable returnValue = null;
            if (!string.IsNullOrEmpty(id))
            {
                ImportParam p = new ImportParam { Query = { Id = int.Parse(id) } };
                ImportHandler h = new ImportHandler(this.Credential);
                returnValue = h.Get(p);
            }
            return returnValue;

        }
        /// <summary>
        /// Lists the module's templates, with NAME as the text and ID as the value, then preselects
        /// the row whose VALUE equals Value. Single quotes are doubled for the DataTable filter
        /// expression, and when nothing matches the first item stays selected.
        /// </summary>
        private void FillDdlTemplate()
        {
            ddlTemplate.Items.Clear();
            ImportParam p = new ImportParam { Query = { Module = Credential.Module } };
            ImportHandler h = new ImportHandler(this.Credential);
            DataTable t = h.Get(p);
            if (t != null)
            {
                foreach (DataRow item in t.Rows)
                {
                    ddlTemplate.Items.Add(new ListItem(item["NAME"].ToString().Trim(), item["ID"].ToString().Trim()));
                }
                if (!string.IsNullOrEmpty(Value))
                {
                    DataRow[] drSelected = t.Select(" VALUE = '" + Value.Replace("'", "''") + "'");
                    if (drSelected.Any())
                    {
                        ddlTemplate.SelectedIndex = ddlTemplate.Items.IndexOf(ddlTemplate.Items.FindByValue(drSelected[0]["ID"].ToString().Trim()));
                    }
                }
            }
        }
        /// <summary>
        /// Turns each line into one DataTable row. Columns are named 0, 1, 2 and so on, growing to
        /// the widest line seen, so shorter lines leave the later columns null. No line is treated
        /// as a header. Any exception returns null, with the exception text in errorMsg.
        /// </summary>
        private DataTable ConvertCsvToDataSet(string filePath, ref string errorMsg)
        {
            var csvData = new DataTable();
            try
            {

                string[] allLines = File.ReadLines(filePath).ToArray();

                foreach (var line in allLines)
                {
                    var delimitterRegx = @",";
                    var input = line;

                    var remainingData = new List<string>(Regex.Split(input, delimitterRegx));
                    var parsedData = new List<string>();

                    while (remainingData.Any())
                    {
                        var parsingData = remainingData.FirstOrDefault();
                        if (parsingData.StartsWith("\"") || parsingData.StartsWith("'"))
                        {
                            var lastIndex = remainingData.IndexOf(remainingData.Where(f => f.EndsWith("\"")).FirstOrDefault());
                            if (lastIndex < 0)
                            {
                                remainingData.RemoveAt(0);
                            }
                            else
                            {
                                for (var i = 1; i <= lastIndex; i++)
                                {
                                    parsingData += "," + remainingData[i];
                                }
                                parsingData = parsingData.Substring(1, parsingData.Length - 2);
                                remainingData.RemoveRange(0, lastIndex + 1);
                            }
                        }
                        else
                        {
                            remainingData.RemoveAt(0);
                        }
                        parsedData.Add(parsingData);
                    }

                    var data = parsedData.ToArray();
                    // Columns are added before the row is created so ItemArray fits the row; every
                    // value is stored as a string.
                    if (data.Length > csvData.Columns.Count)
                    {
                        var start = csvData.Columns.Count;
                        var end = data.Length;
                        for (var i = start; i < end; i++)
                        {
                            csvData.Columns.Add(i.ToString());
                        }
                    }
                    var row = csvData.NewRow();
                    row.ItemArray = data;
                    csvData.Rows.Add(row);
                }
            }
            catch (Exception e)
            {
                errorMsg = e.ToString();
                csvData = null;
            }
            return csvData;
        }
        #endregion



        /// <summary>
        /// Server controls that the page markup declares and binds to these fields by ID.
        /// </summary>
        protected Label lblTitle;
        protected System.Web.UI.HtmlControls.HtmlTable tblHeader;
        protected Label lblTemplate;
        protected DropDownList ddlTemplate;
        protected Label lblStep1;
        protected Label lblStep2;
        protected Label lblStep3;
        protected Label lblDownloadTempDesc;
        protected Button btnDownload;
        protected FileUpload fuUploads;
        protected Button btnUpload;
        protected BaseCustomGridView gvView;
        protected GridView gvError;
        protected Button btnDelete;
    }
}
