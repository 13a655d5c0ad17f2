using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using static Lorrerex.Shared.Resource;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    /// <summary>
    /// Imports shift definitions from an uploaded Excel workbook. The workbook must have at least
    /// five sheets, which go to five layout maps.
    /// </summary>
    public class BaseShiftImport : BasePage
    {
        #region declarations

        protected Button btnDownTemplate;
        protected FileUpload fuUploads;

        #endregion

        #region Event(s)

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The template file name can be set through TimeSheetToken. It falls back to
                // ShiftTemplate.xls when none is set.
                string fileName = String.IsNullOrEmpty(TimeSheetToken.ShiftUploadFile) ? "ShiftTemplate.xls" : TimeSheetToken.ShiftUploadFile;
                btnDownTemplate.OnClientClick = "try { window.open('" + ResolveClientUrl("~/TimeSheet/Template/Import/xls/" + fileName) + "','_blank'); } catch(e){ } return false; ";
            }
        }

        /// <summary>
        /// Each step runs only while result is still true, so the first failure shows one message
        /// and the later steps are skipped.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            bool result = true;
            //Data Table name would be the tab names in the XLS; 

            DataSet ds = new DataSet();

            #region Check the file

            if (!fuUploads.HasFile)
            {
                result = false;
                MsgBox.Prompt(this, String.Format(Messages.Alert.RequireSelect, "Excel File"));
            }

            string strFileType = string.Empty;

            if (result)
            {
                var extension = Path.GetExtension(fuUploads.FileName);
                // Path.GetExtension returns an empty string, not null, for a name without an
                // extension. That name fails the check too.
                if (extension != null)
                {
                    strFileType = extension.ToUpper();
                    if (strFileType != ".XLS" && strFileType != ".XLSX")
                    {
                        result = false;
                        MsgBox.Prompt(this, string.Format("{0} {1}", "Invalid file format.", "Only .xls && .xlsx are allowed."));
                    }
                }
            }

            #endregion

            //Append time to filename and upload for use(cache) only
            string strSystemFileName = Path.GetFileNameWithoutExtension(fuUploads.FileName) + "_" + DateTime.Now.ToString("yyyyMd_HHmmss") + strFileType;
            string fileTemp = Server.MapPath("~/TimeSheet/Upload/Temp/") + strSystemFileName;

            #region Save to Temp folder - for Use

            if (result)
            {
                try
                {
                    // The temp copy is the one read through OLE DB. The company copy below is kept
                    // as the downloadable log.
                    fuUploads.SaveAs(fileTemp);
                }
                catch (Exception)
                {
                    result = false;
                    MsgBox.Prompt(this, "Fail to save file.");
                }
            }
            #endregion

            #region Save to log - for Download / Replay - Company Directory
            //Save under This Application - per Base Module - per Company
            string strCompany = ReplaceIllegalChars(this.SignInToken.Company);
            string strFileDir = Credential.Module.Trim() + "/Template/Import/File/" + strCompany + "/";
            string strFileToDownload = strFileDir + strSystemFileName;
            string serverDir = Server.MapPath("~/" + strFileDir);
            string fileName = serverDir + strSystemFileName;

            if (result)
            {
                // Save file to see log and able to download anytime.
                try
                {
                    if (!Directory.Exists(serverDir)) { Directory.CreateDirectory(serverDir); }
                    fuUploads.SaveAs(fileName);
                }
                catch
                {
                    result = false;
                    MsgBox.Prompt(this, "Failed to clone the uploaded file to log.");
                }
            }
            #endregion

            #region Load File Into Data Table
            if (result)
            {
                try
                {
                    // Load Tables included: the workbook's sheets, named as OLE DB names them (Sheet1$), read
                    // through NPOI (ExcelReader): mono has no OLE DB Excel provider.
                    DataSet book = ExcelReader.GetDataSet(fileTemp);

                    // Load Sheets into Data Table collection.
                    if (book != null)
                    {
                        for (int i = 0; i < book.Tables.Count; i++)
                        {
                            // Only take excel sheet, and exclude names containing "$"
                            if (book.Tables[i].TableName.EndsWith("$"))
                            {
                                // LoadSheet from Excel sheet to Data Table, while sheeetName = Table Name = Data Table Name
                                DataTable tmpSheet = LoadSheet(fileTemp, book.Tables[i].TableName);
                                // Add data sheek as Table to Dataset.
                                ds.Tables.Add(tmpSheet);
                            }
                        }
                    }
                }
                catch
                {
                    result = false;
                    MsgBox.Prompt(this, "Fail to load data from excel.");
                }
            }
            #endregion

            // Remove this copy file to avoid having too many un-necessary files on server
            // The uploaded file logged (copied) is sufficient for replay/download.
            try
            {
                // This runs even after a failure. The delete is best-effort, and an error here is
                // ignored.
                File.Delete(fileTemp);
            }
            catch { }

            // Check if any data is available

            if (result && (ds.Tables.Count == 0))
            {
                result = false;
                MsgBox.Prompt(this, "There is no data to import.");
            }

            // There should be 5 tabs in the given spread sheet
            if (result && (ds.Tables.Count < 5))
            {
                result = false;
                MsgBox.Prompt(this, "Insufficient sheets to import.");
            }

            // On failure the logged copy is removed too, so the company folder holds only files
            // that passed these checks.
            if (!result)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch { }
            }

            // Save data for Audit Trail
            if (result)
            {
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    { strSystemFileName, "<a href='" + HttpUtility.HtmlAttributeEncode(strFileToDownload) + "' target='_blank'>Download</a>" }
                };
                var mngr = new ActionManager(Credential);
                mngr.Insert("Import Shift", data);
            }
            
            // Copy the Data Sheets (DataTable) to Respective Data Table Objects
            if (result)
            {
                string strErr = "";
                BrirenexImportHandler ci = new BrirenexImportHandler(Credential);
                String strImportXmlDir = Server.MapPath("~/TimeSheet/Template/Import/xml/");
                String xslLayoutMap = strImportXmlDir + "Shift.xml";
                String xslLayoutMap_ShiftRnd = strImportXmlDir + "ShiftRnd.xml";
                String xslLayoutMap_ShiftRatio = strImportXmlDir + "ShiftRatio.xml";
                String xslLayoutMap_ShiftBreak = strImportXmlDir + "ShiftBreak.xml";
                String xslLayoutMap_ShiftAction = strImportXmlDir + "ShiftAllowance.xml";

                // The five layout maps are passed in a fixed order. ImportBrirenexData fills strErr
                // when it returns false.
                result = ci.ImportBrirenexData(ds, xslLayoutMap, xslLayoutMap_ShiftRnd, xslLayoutMap_ShiftRatio
                    , xslLayoutMap_ShiftBreak, xslLayoutMap_ShiftAction, ref strErr);

                if (!result)
                {
                    MsgBox.Prompt(this, strErr);
                }
            }
            if (result)
            {
                MsgBox.Prompt(this, "File has been uploaded.");
            }
        }
        #endregion
        #region Common
        private static string ReplaceIllegalChars(string s)
        {
            return s.Replace("\"", "").Replace("/", "").Replace("\\", "").Replace(":", "")
                .Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "");
        }

        /// <summary>
        /// Reads the workbook again for each sheet. The sheet name, with "$" removed, becomes the
        /// DataTable name, which is how ImportBrirenexData can tell the sheets apart.
        /// </summary>
        private static DataTable LoadSheet(string filename, string sheetName)
        {
            DataTable dt = ExcelReader.GetSheet(filename, sheetName);

            dt.TableName = sheetName.Replace("$", "");

            return dt;
        }
        #endregion

    }
}
