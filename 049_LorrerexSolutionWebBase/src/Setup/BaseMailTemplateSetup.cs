/*
 * Lets an admin pick a mail template file for the current module and edit the text between its
 * body tags. FillDdlFileName builds the file list once, on the first request, by searching the
 * module's template folder for .aspx files; each list item's value is the file's full path,
 * AES-encrypted. BindData and btnSave_Click decrypt that value to reach the file. Both work only
 * when the file holds exactly one "<body>" and one "</body>": BindData shows the text between them
 * and reveals the save button, and saving puts the trimmed edited text back between the same tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text.RegularExpressions;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using static Lorrerex.Shared.Resource;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseMailTemplateSetup : BasePage
    {
        protected Label lblFileName;
        protected DropDownList ddlFile;
        protected TextBox txtContent;
        protected Button btnSave;

        /// <summary>
        /// Both tags are matched as exact, case-sensitive text; "&lt;body&gt;" is 6 characters long
        /// and "&lt;/body&gt;" is 7, which the index arithmetic below depends on.
        /// </summary>
        protected const string StartWord = "<body>";
        protected const string EndWord = "</body>";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Later postbacks keep the file list and editor text from view state, so only the
            // first request builds and loads them.
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ddlFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Handles the Click event of the btnSave control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // With no file selected, nothing happens and no message is shown.
            if (string.IsNullOrEmpty(ddlFile.SelectedValue.Trim()))
            {
                return;
            }
            if (string.IsNullOrEmpty(txtContent.Text.Trim()))
            {
                MsgBox.Prompt(this, "Mail content can't be empty.");
                return;
            }
            // The dropdown value is the AES-encrypted full path set in FillDdlFileName; decrypting
            // it gives back the path on disk.
            string fullFile = EncryptUtil.AesDecrypt(ddlFile.SelectedValue.Trim());
            string content = "";
            content = File.ReadAllText(fullFile);
            try
            {
                // Regex.Escape leaves these tags unchanged, so each count is the number of literal
                // occurrences; unless each tag occurs exactly once, the file is not written.
                if(Regex.Matches(Regex.Escape(content), StartWord).Count == 1 && Regex.Matches(Regex.Escape(content), EndWord).Count == 1)
                {
                    // Adding 6 (the length of "<body>") gives the first character after the tag.
                    // For "<html><body>Hi</body></html>", contentStart is 12 and contentEnd is 14;
                    // strStart is Substring(0, 6) = "<html>" and strEnd is Substring(21) =
                    // "</html>". The new file is "<html><body>" + new text + "</body></html>".
                    int contentStart = content.IndexOf(StartWord) + 6;
                    int contentEnd = content.IndexOf(EndWord, contentStart);
                    string strStart = content.Substring(0, contentStart - StartWord.Length);
                    string strEnd = content.Substring(contentEnd + EndWord.Length);
                    string strNew = strStart + StartWord + txtContent.Text.Trim() + EndWord + strEnd;
                    File.WriteAllText(fullFile, strNew);
                    // Reads the file back from disk, so the editor shows what was actually saved.
                    BindData();
                }
            }
            catch(Exception)
            {
                MsgBox.Prompt(this, "Fail to save file.");
            }
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            //Fill mail template files.
            FillDdlFileName();
        }

        /// <summary>
        /// Binds the data.
        /// </summary>
        private void BindData()
        {
            //Initialize text.
            txtContent.Text = "";
            // The save button stays hidden unless the selected file passes the single-tag check
            // below.
            btnSave.Visible = false;
            if (string.IsNullOrEmpty(Credential.Module))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "module"));
                return;
            }
            else if (string.IsNullOrEmpty(ddlFile.SelectedValue))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "filename"));
                return;
            }
            // The text shown is taken from disk on every bind, so switching files throws away
            // unsaved edits.
            string fullFile = EncryptUtil.AesDecrypt(ddlFile.SelectedValue.Trim());
            try
            {
                string content = File.ReadAllText(fullFile);
                if(Regex.Matches(Regex.Escape(content), StartWord).Count == 1 && Regex.Matches(Regex.Escape(content), EndWord).Count == 1)
                {
                    btnSave.Visible = true;
                    int contentStart = content.IndexOf(StartWord) + StartWord.Length;
                    int contentEnd = content.IndexOf(EndWord, contentStart);
                    // Takes the text strictly between the tags; for "<body>Hi</body>" that is
                    // Substring(6, 2) = "Hi".
                    txtContent.Text = content.Substring(contentStart, contentEnd - contentStart);
                }
                else
                {
                    MsgBox.Prompt(this, "Invalid file content");
                }
            }
            catch (Exception)
            {
                MsgBox.Prompt(this, "Fail to load data from excel.");
            }
        }

        /// <summary>
        /// Fills the DDL file name.
        /// </summary>
        private void FillDdlFileName()
        {
            ddlFile.Items.Clear();
            // A null module becomes "", so both null and blank stop here with a prompt and leave
            // the list empty.
            string module = (Credential.Module ?? "").Trim();
            if (string.IsNullOrEmpty(module))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "module"));
                return;
            }
            string errMsg = "";
            string filterPath = GetTemplatePath(module);
            // A search error is shown, but any files already returned are still listed.
            List<string> listFile = GetFileByModule(module, ref errMsg);
            if(!string.IsNullOrEmpty(errMsg))
            {
                MsgBox.Prompt(this, errMsg);
            }
            if(listFile != null)
            {
                foreach (var file in listFile)
                {
                    // Turns the path into a label: it strips the template root, swaps backslashes
                    // for underscores and keeps the text before the first dot. For example
                    // "<root>BATCH\Notice.aspx" becomes "BATCH_Notice".
                    string fileView = file.Replace(filterPath, "").Replace("\\", "_");
                    // The value carries the encrypted full path, so the label can be shortened
                    // without losing the file's location.
                    string fileValue = EncryptUtil.AesEncrypt(file);
                    string [] fileArray = fileView.Split('.');
                    ddlFile.Items.Add(new ListItem(fileArray[0], fileValue));
                }
            }
        }

        private string GetTemplatePath(string module)
        {
            string folder = "~/" + module + "/Template/Mail/";
            // The exact name "System" maps to the site-level ~/Template/Mail/ folder; every other
            // module uses ~/<module>/Template/Mail/.
            if (module == "System") folder = "~/Template/Mail/";
            string path = Server.MapPath(folder);
            return path;
        }

        private List<string> GetFileByModule(string module, ref string errMsg)
        {
            string path = GetTemplatePath(module);
            List<string> listFile = DirSearch(path, ref errMsg);
            return listFile;
        }

        /// <summary>
        /// Searches files recursively by root folder.
        /// </summary>
        /// <returns>that contains full path to the all files</returns>
        protected List<string> DirSearch(string sDir, ref string errMsg)
        {
            List<string> files = new List<string>();
            try
            {
                // Lists only .aspx files directly inside sDir; subfolders are handled by the
                // recursion below.
                foreach (string f in Directory.GetFiles(sDir, "*.aspx"))
                {
                    files.Add(f);
                }
                // The list of allowed subfolder names is rebuilt at each level of the recursion.
                List<string> subFolderList = SubFolder();
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    string remoteFolder = d.Replace(sDir, "");
                    // A subfolder is searched only when its path, with sDir removed and
                    // upper-cased, equals an entry in the allowed list; every other folder is
                    // skipped along with its contents.
                    if (subFolderList.Contains(remoteFolder.ToUpper()))
                    {
                        List<string> subFolder = DirSearch(d, ref errMsg);
                        // A failing subfolder returns null, so its files are left out while the
                        // files already found are kept.
                        if (subFolder != null)
                        {
                            files.AddRange(subFolder);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any error at this level makes the method return null, so FillDdlFileName adds
                // nothing from this search, and errMsg holds the full exception text.
                errMsg = exp.ToString();
                return null;
            }
            return files;
        }

        private List<string> SubFolder()
        {
            // The company name (upper-cased) and "BATCH" are always allowed.
            List<string> result = new List<string> { Credential.Company.ToUpper(), "BATCH" };
            ModuleHandler moduleHandler = new ModuleHandler(Credential, false);
            BaseToken token = (BaseToken)moduleHandler.InitializeToken(Credential);
            // The System module (templates under the site root, GetTemplatePath) has no module token.
            if (token != null && !string.IsNullOrEmpty(token.MailTemplateSetupFolder))
            {
                // Folder names from the token are added exactly as split on commas, with no
                // trimming and no change of case.
                result.AddRange(token.MailTemplateSetupFolder.Split(','));
            }
            return result;
        }
    }
}
