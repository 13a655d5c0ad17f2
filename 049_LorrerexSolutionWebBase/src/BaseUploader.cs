/*
 * An ASP.NET page lets a signed-in user attach, download, replace and remove one file for a record
 * picked by the request keys category and id. An upload is checked, renamed, optionally zipped
 * with a password, saved under the mapped folder, replaces the previous attachment on disk, and
 * then has its name stored. Record lookups and updates go through an UploaderManager type loaded
 * by reflection from a module-specific assembly, with the user's credential as constructor
 * argument. A null reply means no result. btnAttach.Text carries the stored file name that the
 * upload, download and remove handlers all resolve against the folder.
 */
using System;
using System.Security.Principal;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using System.IO;
using System.Web;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Description: Basic Uploader
    /// </summary>
    public class BaseUploader : BasePage
    {
        #region Controls

        protected HtmlForm form1;
        protected Label lblAttach;
        /// <summary>
        /// Its Text is the current stored file name. It is both what the user sees and the key used
        /// to find the file on disk for download, replacement and removal.
        /// </summary>
        protected LinkButton btnAttach;
        protected FileUpload txtAttach;
        protected Button btnUpload;
        protected Button btnRemove;
        protected Label lblErrMsg;

        #endregion

        /// <summary>
        /// Empty when the key is absent. Passed as the first argument to every manager call.
        /// </summary>
        private string Category 
        { 
            get {
                return RequestKeys.ContainsKey("category") ? RequestKeys["category"].ToTrim() : "";
            }
        }

        /// <summary>
        /// An empty id makes GetFile skip the lookup entirely.
        /// </summary>
        private string Id
        {
            get
            {
                return RequestKeys.ContainsKey("id") ? RequestKeys["id"].ToTrim() : "";
            }
        }

        /// <summary>
        /// A non-empty password switches uploads to the zip branch and downloads to the decompress
        /// branch, so both requests must carry the same value.
        /// </summary>
        private string Password
        {
            get
            {
                return RequestKeys.ContainsKey("password") ? RequestKeys["password"].ToTrim() : "";
            }
        }

        /// <summary>
        /// A site-relative folder, resolved with Server.MapPath by each handler. It defaults to
        /// "Upload".
        /// </summary>
        private string FilePath
        {
            get
            {
                return RequestKeys.ContainsKey("path") ? RequestKeys["path"].ToTrim() : "Upload";
            }
        }

        /// <summary>
        /// Compared against the renamed name, so any prefix added by RenameFile counts toward it.
        /// </summary>
        private int MaxLength
        {
            get
            {
                return RequestKeys.ContainsKey("maxlength") ? RequestKeys["maxlength"].ToInt() : 50;
            }
        }

        /// <summary>
        /// Defaults to 1048576 bytes, which is 1 MB.
        /// </summary>
        private int SizeLimit
        {
            get
            {
                return RequestKeys.ContainsKey("sizelimit") ? RequestKeys["sizelimit"].ToInt() : 1048576;
            }
        }

        /// <summary>
        /// Builds the module's assembly name from ModuleEntity.FullName. For "System", every
        /// occurrence of "System" in that name becomes "Shared". "Claim" and "ePayroll" get
        /// ".Business" appended. With no module the result is empty.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                if (!string.IsNullOrEmpty(SignInToken.Module))
                {
                    ModuleEntity master = new ModuleEntity()
                    {
                        Name = this.Credential.Module
                    };

                    var dllName = master.FullName;

                    //Exceptional case
                    switch (this.Credential.Module)
                    {
                        case "System":
                            dllName = dllName.Replace("System", "Shared");
                            break;
                        case "Claim":
                        case "ePayroll":
                            dllName += ".Business";
                            break;
                    }

                    return dllName;
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Appended to AssemblyName to form the type name. An assembly named A gives the type
        /// "A.Managers.UploaderManager".
        /// </summary>
        private static string UploaderManager
        {
            get { return ".Managers.UploaderManager"; }
        }

        #region "Page Events"

        /// <summary>
        /// InitControls runs on every request. GetFile runs only on the first load; the click
        /// handlers call it again themselves after a successful change.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();

            if (!this.Page.IsPostBack)
                this.GetFile();
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the btnUpload control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="EventArgs" /> instance containing the event data.
        /// </param>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Specify the path on the server to
            // save the uploaded file to.
            var savePath = Server.MapPath(this.FilePath);

            // Check whether the directory (savePath) exists
            var isExists = System.IO.Directory.Exists(savePath);

            // Determine if the directory already exists.
            if (!isExists)
                System.IO.Directory.CreateDirectory(savePath);            

            // HasFile is also false for a zero-length upload, so empty files get this message too.
            if (!txtAttach.HasFile || txtAttach.PostedFile == null || String.IsNullOrEmpty(txtAttach.PostedFile.FileName))
            {
                lblErrMsg.Text = "Please select a file to upload.";
                lblErrMsg.CssClass = "error-msg";
                return;
            }

            // Keeps only the name part, dropping any client directory path sent with the upload.
            var filename = Path.GetFileName(txtAttach.PostedFile.FileName);

            if (string.IsNullOrEmpty(filename))
                return;

            //restrict extension from uploading: programs, and the pages, services and handlers the web server runs
            var fileExtension = Path.GetExtension(filename);
            // The comparison is on the upper-cased extension, so ".aspx" and ".AsPx" are both
            // rejected. A name with no extension passes. The extension taken here is reused later
            // to name the raw copy in the zip branch.
            if (!string.IsNullOrEmpty(fileExtension) && Array.IndexOf(new[] { ".EXE", ".DLL", ".ASPX", ".ASMX", ".ASHX", ".SVC" }, fileExtension.ToUpperInvariant()) >= 0)
            {
                lblErrMsg.Text = "Invalid file format.";
                lblErrMsg.CssClass = "error-msg";
                return;
            }

            // FileBytes reads the whole upload into memory before the size check.
            var fileSize = txtAttach.FileBytes.Length;
            // The file must be strictly smaller than the limit, so a file of exactly 1048576 bytes
            // is rejected by default.
            if (fileSize >= this.SizeLimit)
            {
                // With the default limit the message reads 1048576 bytes, 1024 KB or 1 MB.
                lblErrMsg.Text = "Please upload file less than " + this.SizeLimit + " bytes or " + (this.SizeLimit / 1024.0) + " KB or " + (this.SizeLimit / 1024.0 / 1024.0) + " MB.";
                lblErrMsg.CssClass = "error-msg";
                return;
            }

            //rename file here
            filename = this.RenameFile(filename);

            // The default rename adds a 14-character prefix. With the default limit of 50, the
            // cleaned original name must therefore be under 36 characters.
            if (filename.Length >= this.MaxLength)
            {
                lblErrMsg.Text = "Please rename file name to characters less than " + this.MaxLength + ".";
                lblErrMsg.CssClass = "error-msg";
                return;
            }               

            if (string.IsNullOrEmpty(this.Password))
            {                
                //save file to server                
                var fullFilePath = Path.Combine(savePath, filename);

                // Deleting first lets a same-named upload replace the existing file.
                if (File.Exists(fullFilePath))
                    File.Delete(fullFilePath);

                txtAttach.PostedFile.SaveAs(fullFilePath);
            }
            else
            {
                //compress file here
                var file = Path.GetFileNameWithoutExtension(filename);
                // The raw copy uses the renamed stem plus the original extension. The zip uses the
                // same stem with ".zip", and that zip name is what gets stored and shown.
                var file1 = file + fileExtension;
                
                //get zip filename
                filename = file + ".zip";

                var fullFilePath = Path.Combine(savePath, file1);
                var fullFilePath1 = Path.Combine(savePath, filename);

                // copyCompleted records that the raw copy exists, so it is removed even when
                // compression fails. error is set if either saving or compressing throws.
                bool copyCompleted = false;
                bool error = false;

                try
                {
                    txtAttach.PostedFile.SaveAs(fullFilePath);
                    copyCompleted = true;

                    //save file and compression and encrypt
                    AttachUtil.Upload(fullFilePath, fullFilePath1, this.Password, true);
                }
                catch (Exception)
                {
                    error = true;
                }

                // The raw copy is always discarded once written; only the zip stays on disk.
                // Deletion failures are swallowed.
                if (copyCompleted)
                {
                    try
                    {
                        if (File.Exists(fullFilePath))
                            File.Delete(fullFilePath);
                    }
                    catch
                    { }
                }

                if (error)
                {
                    lblErrMsg.Text = "Fail to save file.";
                    lblErrMsg.CssClass = "error-msg";
                    return;
                }
            }

            //delete old attachment if any
            if (!string.IsNullOrEmpty(this.btnAttach.Text))
            {
                // The previous name comes from the link text and is resolved in the same folder as
                // the new file.
                var oldFilePath = Path.Combine(savePath, this.btnAttach.Text);
                if (File.Exists(oldFilePath))
                    File.Delete(oldFilePath);
            }

            //update db and get file
            if (this.UpdateFile(filename))
            {
                lblErrMsg.Text = "Record has been updated.";
                lblErrMsg.CssClass = "success-msg";

                this.GetFile();
            }
            else
            {
                lblErrMsg.Text = "Fail to update record.";
                lblErrMsg.CssClass = "error-msg";
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRemove control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="EventArgs" /> instance containing the event data.
        /// </param>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            // Removal depends on the link text that GetFile loaded.
            if (string.IsNullOrEmpty(this.btnAttach.Text))
            {
                lblErrMsg.Text = "Record not found.";
                lblErrMsg.CssClass = "error-msg";
                return;
            }                  

            // The disk file is deleted only after the manager reports success, so a failed removal
            // leaves it in place.
            if (this.RemoveFile())
            {
                var filePath = Server.MapPath(this.FilePath);
                var fullFilePath = Path.Combine(filePath, this.btnAttach.Text);

                if (File.Exists(fullFilePath))
                    File.Delete(fullFilePath);

                lblErrMsg.Text = "Record has been deleted.";
                lblErrMsg.CssClass = "success-msg";

                this.GetFile();
            }
            else
            {
                lblErrMsg.Text = "Fail to delete record.";
                lblErrMsg.CssClass = "error-msg";
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAttach control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="EventArgs" /> instance containing the event data.
        /// </param>
        protected void btnAttach_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(btnAttach.Text))
            {
                lblErrMsg.Text = "Record not found.";
                lblErrMsg.CssClass = "error-msg";
                return;
            }

            var savePath = Server.MapPath(this.FilePath);
            var filePath = Path.Combine(savePath, btnAttach.Text);

            byte[] buffData;
            var tempFileName = "";
            string serverMsg = "";

            // Download fills tempFileName through ref with the name to send to the browser.
            if (!string.IsNullOrEmpty(this.Password))
            {
                //decompress
                buffData = AttachUtil.Download(filePath, savePath + "/", this.Password, ref tempFileName, ref serverMsg);
            }
            else
            {
                // Without a password, the stored name is sent as is and the file is read whole.
                tempFileName = btnAttach.Text;
                buffData = File.ReadAllBytes(filePath);
            }

            // When the buffer is null nothing is sent and the page renders normally.
            if (buffData != null)
            {
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.AddHeader("content-disposition", string.Format("attachment;filename={0}", tempFileName));
                HttpContext.Current.Response.BinaryWrite(buffData);
                // Response.End stops page processing so only the file bytes reach the client.
                HttpContext.Current.Response.End();
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            // An empty role hides the whole page. The request is still processed, and the return
            // ends only this method.
            if (string.IsNullOrEmpty(this.Credential.Role))
            {
                this.Page.Visible = false;
                return;
            }
        }

        /// <summary>
        /// Get file name
        /// </summary>
        private void GetFile()
        {
            if (!string.IsNullOrEmpty(this.Id))
            {
                //get file name from db
                object[] objParam = { this.Category, this.Id };
                object[] objCons = { this.Credential };
                // The manager's GetFile(category, id) result is cast to string. Null leaves the
                // link text unchanged.
                object ret = InvokeMethod(objParam, objCons, UploaderManager, "GetFile");
                
                if (ret != null)
                    this.btnAttach.Text = (string)ret;
            }
        }

        /// <summary>
        /// Rename file
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>string</returns>
        private string RenameFile(string fileName)
        {
            //call business logic
            object[] objParam = { this.Category, fileName };
            object[] objCons = { this.Credential };
            // A non-null manager result is used as is. Otherwise illegal characters are removed
            // and the local time is prefixed as "yyyyMMdd_HHmm_". Two uploads of one name within
            // the same minute therefore get the same name.
            object ret = InvokeMethod(objParam, objCons, UploaderManager, "RenameFile");

            if (ret != null)
                return (string)ret;

            //default handling
            fileName = StrUtil.RemoveIllegalChars(fileName);
            fileName = DateTime.Now.ToString("yyyyMMdd_HHmm_") + fileName;

            return fileName;
        }

        /// <summary>
        /// Updates the file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>bool</returns>
        private bool UpdateFile(string fileName)
        {
            //call business logic
            object[] objParam = { this.Category, this.Id, fileName };
            object[] objCons = { this.Credential };
            // Null from a missing type, a missing method or an exception counts as failure.
            object ret = InvokeMethod(objParam, objCons, UploaderManager, "UpdateFile");

            if (ret != null)
                return (bool)ret;

            return false;
        }

        /// <summary>
        /// Removes the file.
        /// </summary>
        /// <returns></returns>
        private bool RemoveFile()
        {
            object[] objParam = { this.Category, this.Id };
            object[] objCons = { this.Credential };
            // As with UpdateFile, any null result is treated as a failed removal.
            object ret = InvokeMethod(objParam, objCons, UploaderManager, "RemoveFile");

            if (ret != null)
                return (bool)ret;

            return false;
        }
        #endregion

        #region Reflection
        /// <summary>
        /// Invokes the method.
        /// </summary>
        /// <param name="objParam">The objparam set for dynamic method.</param>
        /// <param name="constructorObjParam">The constructor objParam set for dynamic method.</param>
        /// <param name="callFullName">Full path of reflection for class.</param>
        /// <param name="methodName">Method name to call in class.</param>
        /// <returns></returns>
        private object InvokeMethod(object[] objParam, object[] constructorObjParam, string callFullName, string methodName)
        {
            // Only the method call is wrapped in try. A failure while creating the instance is not
            // caught here and propagates to the handler.
            var reflection = ReflectionUtilSingleton.Instance;

            //create object
            var constructor = reflection.CreateInstance(AssemblyName, AssemblyName + callFullName, constructorObjParam);

            //call method and get result
            object result;

            try
            {
                result = reflection.InvokeMethod(constructor, methodName, objParam);
            }
            catch
            {
                result = null;
            }

            return result;
        }
        #endregion
    }
}
