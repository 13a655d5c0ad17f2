/*
 * Lists, uploads, downloads and deletes attachments linked to a record, handing all business work
 * to a module-specific UploadFile class reached through reflection. The module query key becomes
 * an assembly name, with "2" appended under IsWeb2. InvokeMethod calls that assembly's
 * "<assembly>.UploadFile.UploadFile" methods Validate, GetAttachPath, Insert, Delete and GetData.
 * On first load the page copies size and extension limits from the module token into view state
 * and binds the grid for link_id, and later postbacks read those limits back. Save reads every
 * posted file whose key contains txtFILE, stores it under the attach path and then records it
 * through Insert.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared.Items;


namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Description: Base Upload
    /// - bind controls
    /// - calls other controls to bind data using reflection
    /// </summary>
    public class BaseUpload : BasePage
    {
        #region Constants
        /// <summary>
        /// This is appended to AssemblyName to form the full type name of the business class.
        /// </summary>
        private const string UploadFileClassName = ".UploadFile.UploadFile";
        #endregion

        #region Controls

        protected HiddenField hidMaxFileSize;
        protected HiddenField hidValidExt;
        protected HtmlContainerControl tblAttachment;
        protected FileUpload txtFILE;
        protected HtmlGenericControl dvFilesControls;
        protected BaseCustomGridView gv;
        protected Button btnSave;

        #endregion

        #region Properties

        /// <summary>
        /// </summary>
        /// <value>
        /// The link id.
        /// </value>
        private int? LinkId
        {
            get
            {
                // The value is null when link_id is absent or not an integer, and BindData then
                // leaves the grid unbound.
                var linkId = RequestKeys["link_id"].ToIntNull();
                return linkId;
            }
        }

        /// <summary>
        /// </summary>
        /// <value>
        /// The module.
        /// </value>
        private string Module
        {
            get
            {
                return RequestKeys["module"].ToTrim();
            }
        }

        /// <summary>
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow save]; otherwise, <c>false</c>.
        /// </value>
        private bool AllowSave
        {
            get
            {
                // Only the exact trimmed value "1" enables saving; anything else, including an
                // absent key, hides the save button.
                var allowSave = RequestKeys["allow_save"].ToTrim().Equals("1");
                return allowSave;
            }
        }

        /// <summary>
        /// Gets or sets the max size of the file.
        /// </summary>
        /// <value>
        /// The max size of the file.
        /// </value>
        public double MaxFileSize
        {
            get
            {
                // The getter falls back to 4194304 bytes (4 MB) when view state has no value, or
                // has a zero or negative one.
                var mf = this.ViewState["MaxFileSize"] != null ? (double?)(this.ViewState["MaxFileSize"].ToDoubleNull()) : null;

                if (mf == null || mf <= 0)
                {
                    return 4194304.0;
                }
                return (double)mf;
            }
            set
            {
                this.ViewState["MaxFileSize"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the file extension.
        /// </summary>
        /// <value>
        /// The file extension.
        /// </value>
        public string FileExtension
        {
            get
            {
                // The value is empty when unset, and Save treats empty as having no extension
                // list.
                return this.ViewState["FileExtension"] == null ? "" : this.ViewState["FileExtension"].ToString().Trim();
            }
            set
            {
                this.ViewState["FileExtension"] = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Description: Handle page load event
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Limits and the grid are set only on first load; postbacks read them back from view
            // state.
            if (!IsPostBack)
            {
                this.InitControl();

                this.BindData();
            }
        }

        protected void gv_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "ViewAttachment")
            {
                string id = e.CommandArgument.ToString();
                string serverMsg = "";

                // Validation runs before each download, and a failed result shows its message
                // instead of sending the file.
                var validate = Validate();
                if (!validate.Item1)
                {
                    MsgBox.Prompt(this, validate.Item2);
                }
                else
                {
                    var row = (GridViewRow)((Control)e.CommandSource).NamingContainer;
                    // The attach path comes from the business class and is mapped to a physical
                    // folder for DownloadFile.
                    string strPath = Server.MapPath(GetAttachPath());
                    DownloadFile(strPath, id, ref serverMsg);
                }
            }
            else if (e.CommandName == "DeleteAttachment")
            {
                // The command argument is the attachment id; it is converted to int and passed,
                // along with the credential, to the business Delete method.
                string id = e.CommandArgument.ToString();

                //call business logic
                //assembly and namespace, eg: Leave.Business = Call method
                object ret = this.InvokeMethod(new object[] { this.Credential, id.ToInt() }, UploadFileClassName, "Delete");

                MsgBox.Prompt(this, "Record has been deleted.");

                // Rebinding refreshes the rows and recomputes which delete buttons are visible.
                this.BindData();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Rebinding after Save shows the newly inserted rows, even when some of the files
            // failed.
            this.Save();
            this.BindData();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Description: Initialize control
        /// </summary>
        private void InitControl()
        {
            // The master page's smb control is hidden when both the master page and the control
            // exist.
            if (this.Master != null)
            {
                var smb = this.Master.FindControl("smb");
                if (smb != null)
                {
                    smb.Visible = false;
                }
            }

            if (this.AllowSave)
                this.btnSave.Visible = true;
            else
                this.btnSave.Visible = false;

            // The module token's size and extension limits are copied into view state so later
            // postbacks can read them.
            var token = this.GetModuleToken();
            this.MaxFileSize = token.FileSize.ToDouble();
            this.FileExtension = token.FileExtension;
        }

        public string GetAttachPath()
        {
            //assembly and namespace, eg: Leave.Business = Call method
            var ret = this.InvokeMethod(new object[] { this.Credential,RequestKeys.Keys }, UploadFileClassName, "GetAttachPath");

            // A null result from the business class becomes an empty path.
            if (ret == null)
                return "";

            return ret.ToString().Trim();
        }

        /// <summary>
        /// Validate input
        /// </summary>
        /// <returns>bool</returns>
        private Tuple<bool, string> Validate()
        {
            //assembly and namespace, eg: Leave.Business = Call method
            var ret = this.InvokeMethod(new object[]
                                         { RequestKeys.Keys }, 
                                         UploadFileClassName, "Validate");

            // A null result counts as a failed validation with a generic message; any other result
            // is cast to Tuple<bool, string>.
            if (ret == null)
                return new Tuple<bool, string>(false, "Could not validate.");

            return (Tuple<bool, string>)ret;
        }

        /// <summary>
        /// Upload file(s)
        /// </summary>
        private void Save()
        {
            var validate = Validate();
            if (!validate.Item1)
            {
                MsgBox.Prompt(this, validate.Item2);
                return;
            }

            var files = Request.Files;

            bool success = false;
            bool error = false;
            string sMessage = "";

            string strPath = Server.MapPath(GetAttachPath());
            string[] fileExtension = null;
            // The list is split on commas; null means UploadPostedFile gets no extension list.
            if (this.FileExtension != "")
                fileExtension = this.FileExtension.Split(',');

            // The view-state limit is used when it is positive; otherwise the limit is 4 MB.
            double iMaxFileSize = 4194304.0; //4MB
            if (MaxFileSize.IsDouble() && MaxFileSize > 0.0)
                iMaxFileSize = MaxFileSize;

            for (int i = 0; i < files.Count; i++)
            {
                HttpPostedFile postedFile = files[i];
                // Several file inputs can be posted; only keys containing txtFILE that carry a
                // file name are processed.
                if (!files.Keys[i].Contain("txtFILE") || String.IsNullOrEmpty(postedFile.FileName))
                    continue;

                // Zero-length files are skipped and do not count toward success.
                if (postedFile.ContentLength > 0)
                {
                    success = true;
                    // The matching description field has the same key with txtFILE replaced by
                    // txtDesc; for example, "ctl00$txtFILE2" pairs with "ctl00$txtDesc2".
                    string strKey = files.Keys[i].Replace("txtFILE", "txtDesc");
                    string desc = "";
                    if (Request.Form[strKey] != null && !string.IsNullOrWhiteSpace(Request.Form[strKey]))
                        desc = Request.Form[strKey];

                    string actualFileName = Path.GetFileName(postedFile.FileName);

                    //format: yyyyMMddHHmmss + filename, max size: 50
                    string serverFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Path.GetFileNameWithoutExtension(postedFile.FileName);
                    // The "yyyyMMddHHmmss_" prefix is 15 characters, so any base name over 35
                    // characters exceeds 50. Such a name is cut to 48; for example, a 40-character
                    // base gives 55 characters and is cut to 48.
                    if (serverFileName.Length > 50)
                        serverFileName = serverFileName.Substring(0, 48);

                    //save file to server
                    var result = UploadPostedFile(postedFile, strPath, serverFileName, "", fileExtension, iMaxFileSize);
                    // A failed file adds its message and the loop continues, so messages from
                    // several files accumulate.
                    if (!result.Success)
                    {
                        sMessage += result.Message;
                        error = true;
                    }
                    else
                    {
                        try
                        {
                            //save data to db
                            object[] objParam = { this.Credential, this.LinkId, this.RequestKeys.Keys, actualFileName, serverFileName + ".zip", desc };
                            // The record stores the original file name and the server name with
                            // ".zip" appended, plus the link id, the request keys and the
                            // description.
                            var ret = this.InvokeMethod(objParam, UploadFileClassName, "Insert");
                            // A null result or an exception from Insert replaces any collected
                            // messages and stops processing the remaining files.
                            if (ret == null)
                            {
                                sMessage = "Fail to save data.";
                                error = true;
                                break;
                            }
                        }
                        catch
                        {
                            sMessage = "Fail to save data.";
                            error = true;
                            break;
                        }
                    }
                }
            }

            // An error takes precedence; the success message shows only when at least one
            // non-empty file was handled and nothing failed.
            if (error)
            {
                MsgBox.Prompt(this, sMessage);
            }
            else if (success)
            {
                //message
                MsgBox.Prompt(this, "File has been uploaded.");
            }
        }

        //get module token
        private BaseToken GetModuleToken()
        {
            // The result of InitializeToken is cast to BaseToken, and null passes straight
            // through.
            var module = new ModuleHandler(Credential, false);
            var obj = module.InitializeToken(this.Credential);
            if (obj == null)
                return null;

            return (BaseToken)obj;
        }

        /// <summary>
        /// Handel data binding
        /// </summary>
        private void BindData()
        {
            // Without link_id the grid stays unbound and keeps whatever it last showed.
            if (!this.LinkId.HasValue)
                return;

            object[] objParam = { this.Credential, this.LinkId };
            // GetData receives the credential and the link id, and its result is bound directly as
            // the grid's data source.
            var ret = this.InvokeMethod(objParam, UploadFileClassName, "GetData");

            this.gv.DataSource = ret;
            this.gv.DataBind();

            foreach (GridViewRow row in this.gv.Rows)
            {
                HiddenField hidSubmittedBy = (HiddenField)row.FindControl("hidSubmittedBy");                
                ImageButton btnDeleteAttachment = (ImageButton)row.FindControl("btnDelete");
                
                // The delete button shows only on rows whose trimmed hidden SubmittedBy value
                // equals the current user id; both controls must exist in the row template.
                if (hidSubmittedBy.Value.Trim().Equals(Credential.UserId))            
                {
                    btnDeleteAttachment.Visible = true;
                }
                else
                {
                    btnDeleteAttachment.Visible = false;
                }                
            }
        }

        /// <summary>
        /// Get Assembly Name
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                // The module query value maps to a web name through ModuleEntity, and IsWeb2
                // appends "2"; for example, a WebName of "Leave" becomes "Leave2".
                var module = new ModuleEntity { Value = this.Module };
                var moduleName = module.WebName;

                if (this.IsWeb2)
                    moduleName = moduleName + "2";
                
                return moduleName;
            }
        }

        //invokes business methods
        private object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            // The same AssemblyName names both the assembly to load and the prefix of the type
            // name, so the business class must live in that assembly.
            var reflection = ReflectionUtilSingleton.Instance;

            return reflection.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);           
        }

        #endregion

    }
}
