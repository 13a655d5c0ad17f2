/*
 * Code-behind for a timesheet attachment page: it lets a user upload, download or clear the one
 * file linked to a timesheet record. Page_Load copies the signed-in user's details into a
 * credential token that every TimeSheetHandler call uses, and on first load it shows the record
 * named by the "id" request key. Upload saves the file under a per-company Upload folder and
 * stores the generated name on the record. ShowHide switches the controls between the "no file"
 * and "file attached" states, driven only by whether the stored file name is empty.
 */
namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    using Lorrerex.Misc.Utils;
    using Lorrerex.Misc;
    using Lorrerex.Shared.Handlers;
    using Lorrerex.Shared;
    using Lorrerex.Solution.Shared.Handlers;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.Shared;
    using Lorrerex.Solution.TimeSheet.Entities;
    using Lorrerex.Solution.TimeSheet.Handlers;
    using Lorrerex.Solution.TimeSheet.Params;
    using Lorrerex.Solution.TimeSheet.Tokens;
    using Lorrerex.Solution.TimeSheet.Web.Base.Core;
    using Lorrerex.Web.Misc;
    using System;

    public class BaseAttachment : BasePage
    {
        protected global::System.Web.UI.WebControls.Button btnUpload;

        protected global::System.Web.UI.WebControls.FileUpload fuFile;

        protected global::System.Web.UI.WebControls.HiddenField hidEmpNo;

        protected global::System.Web.UI.WebControls.Label lblAttachmentText;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.LinkButton lbtnViewAttachment;

        protected global::System.Web.UI.WebControls.LinkButton lbtnClearAttachment;

        public TimeSheetEntity ent;
        private CredentialToken _token;

        private global::System.Data.DataTable _layout;
        private global::System.Data.DataTable Layout
        {
            get
            {
                if (_layout == null)
                {
                    var layoutParam = new LayoutParam { Query = { Module = "TimeSheet", Type = "journal" } };
                    _layout = new LayoutHandler(Credential).Get(layoutParam);

                    if (!string.IsNullOrEmpty(SignInToken.Language) && SignInToken.Language != "En")
                    {
                        _layout = new global::System.Data.DataView(_layout) { RowFilter = "LANGUAGE='" + SignInToken.Language + "'" }.ToTable();
                    }
                }

                return _layout;
            }
        }

        /// <summary>
        /// Loads the record once per request from the "id" request key and caches it in ent, so the
        /// button handlers and BindData all change the same instance.
        /// </summary>
        public TimeSheetEntity timesheet
        {
            get
            {
                if (ent == null)
                {
                    ent = new TimeSheetHandler(_token).GetEntity<TimeSheetEntity>(new TimeSheetParam { Query = { Id = RequestKeys["id"].ToTrim().ToIntNull() } });
                }

                return ent;
            }
        }

        protected void Page_Load(object sender, global::System.EventArgs e)
        {
            // The token is rebuilt on every request, including postbacks; ASP.NET runs Page_Load
            // before control click events, so _token is set before any handler uses it.
            CredentialToken token = new CredentialToken
            {
                Company = SignInToken.Company,
                LoginId = SignInToken.LoginId,
                EmpNo = SignInToken.EmpNo,
                EmpName = SignInToken.EmpName,
                Role = SignInToken.Role,
                Period = SignInToken.Period,
                Module = SignInToken.Module,
            };
            ((global::Lorrerex.Shared.Tokens.CredentialToken)token).DbType = SignInToken.DbType;
            token.Ip = SignInToken.Ip;
            token.Location = SignInToken.Location;
            _token = token;

            if (!IsPostBack)
            {
                // Without an id there is no record to show, so the controls keep their markup
                // defaults.
                if (RequestKeys["id"] != null)
                {
                    BindData();
                }
            }
        }

        protected void lbtnViewAttachment_Click(object sender, global::System.EventArgs e)
        {
            string filename = timesheet.FileName;
            string token = "YOUR_ATTACHMENT_TOKEN";

            // Files live under the page folder in Upload, then a subfolder named after the
            // signed-in company, so one company's names are never looked up in another's folder.
            string attachpath = Server.MapPath(".") + "\\Upload\\" + SignInToken.Company + "\\";
            string orgFileName = "";
            string FileType = "";
            byte[] bData = AttachUtil.Download(attachpath + filename, attachpath, token, ref orgFileName, ref FileType);

            if (bData != null)
            {
                // Spaces become underscores because the file name goes into the
                // content-disposition header without quotes.
                orgFileName = orgFileName.Replace(" ", "_");

                global::System.Web.HttpContext.Current.Response.Clear();
                global::System.Web.HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + orgFileName);
                global::System.Web.HttpContext.Current.Response.BinaryWrite(bData);
                // Ending the response stops the page markup from being added after the file bytes.
                global::System.Web.HttpContext.Current.Response.End();
            }
        }

        protected void lbtnClearAttachment_Click(object sender, global::System.EventArgs e)
        {
            // The name is cleared on the cached entity first; the controls switch back to upload
            // mode only if the update reports at least one changed row.
            timesheet.FileName = "";

            TimeSheetHandler handler = new TimeSheetHandler(_token);
            if (handler.Update<TimeSheetEntity>(timesheet, null, false) > 0)
            {
                ShowHide("");
            }
        }

        protected void btnUpload_Click(object sender, global::System.EventArgs e)
        {
            if (fuFile.HasFile)
            {
                ResultItem result = SaveFile();
                if (result.Ok)
                {
                    if (timesheet != null)
                    {
                        timesheet.FileName = result.Message.ToTrim();
                        TimeSheetHandler handler = new TimeSheetHandler(_token);
                        // If the update result is -1 or lower, or the record is missing, the
                        // method returns without changing the controls or showing a message.
                        if (handler.Update<TimeSheetEntity>(timesheet, null, false) > -1)
                        {
                            ShowHide(timesheet.FileName);
                            return;
                        }
                    }
                }
                else
                {
                    // Failed uploads show the message returned by SaveFile; no record is changed.
                    lblMessage.Text = result.Message;
                    lblMessage.Visible = true;
                }
            }
        }

        private void BindData()
        {
            hidEmpNo.Value = timesheet.EmpNo;

            ShowHide(timesheet.FileName);
        }

        private ResultItem SaveFile()
        {
            // No trailing separator here, unlike the download path, so the folder and file name
            // are passed to Upload separately.
            string attachpath = Server.MapPath(".") + "\\Upload\\" + SignInToken.Company;
            // Any path part in the employee number is cut off, so "a\b" leaves "b". The result
            // looks like "timesheet_E001_" followed by a 14-digit timestamp.
            string filename = "timesheet_" + global::System.IO.Path.GetFileName(hidEmpNo.Value.Replace("\\", "/")) + "_" + global::System.DateTime.Now.ToString("yyyyMMddHHmmss");
            filename = filename.Replace("'", "");

            // 1024 * 4096 = 4,194,304 bytes, the largest upload this page allows.
            int MAX_FILE_SIZE = 1024 * 4096;
            string[] extAllows = { "zip", "pdf", "jpeg", "gif", "png", "doc", "docx", "xls", "xlsx" };
            ResultItem result = Upload(fuFile, attachpath, filename, fuFile.FileName, extAllows, MAX_FILE_SIZE);
            if (result.Success)
            {
                // On success the stored name is the generated base name plus ".zip", whatever the
                // type of the uploaded file.
                result.Message = filename + ".zip";
            }

            return result;
        }

        public void ShowHide(string filename)
        {
            // An empty name shows the upload controls and hides the attachment label and links. It
            // does not hide lblMessage, so an upload error stays visible.
            fuFile.Visible = string.IsNullOrEmpty(filename);
            btnUpload.Visible = string.IsNullOrEmpty(filename);
            lblAttachmentText.Text = filename;
            lblAttachmentText.Visible = !string.IsNullOrEmpty(filename);
            lbtnViewAttachment.Visible = !string.IsNullOrEmpty(filename);
            lbtnClearAttachment.Visible = !string.IsNullOrEmpty(filename);
            if (!string.IsNullOrEmpty(filename))
            {
                lblMessage.Visible = false;
            }
        }
    }
}
