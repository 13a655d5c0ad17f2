/*
 * Code-behind for a grid page that lists locations and lets a user add, edit, delete and attach a
 * QR image to each one. Every row event changes the grid's EditIndex or the stored data and then
 * calls BindData, which reloads every location from LocationHandler. Uploaded images live in a
 * per-company folder under Images\Qr, which SaveFile writes to and the Download and Remove
 * commands read from or delete in. A new record is made by binding a blank row in edit mode, and
 * RowUpdating then inserts it.
 */
#region Using
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
#endregion

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseLocationSetup : BasePage
    {
        /// <summary>
        /// Its EditIndex picks the row shown in edit mode, where -1 means no row is being edited.
        /// It must be set before BindData runs for the change to appear.
        /// </summary>
        protected GridView gvLocation;

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is bound only on the first request. Postbacks rely on the event handlers
            // below to rebind.
            if (!IsPostBack) BindData(false);
        }

        protected void gvLocation_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvLocation.EditIndex = -1;
            BindData(false);
        }

        protected void gvLocation_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // This is the same company folder SaveFile uploads into, with a trailing backslash so
            // a file name can be appended.
            string storagePath = Server.MapPath("../") + @"\Images\Qr\" + SignInToken.Company + @"\";

            switch (e.CommandName)
            {
                case "Add":
                    // A blank row is not added while another row is being edited, so only one row
                    // is ever in edit mode.
                    if (gvLocation.EditIndex > -1) return;
                    BindData(isEmpty: true);
                    break;
                case "Download":

                    // The file name is read from the link in the same row as the clicked button.
                    var fileName = (((e.CommandSource as LinkButton).NamingContainer as GridViewRow).FindControl("lbtnFileName") as LinkButton).Text;

                    string privateKey = "YOUR_PRIVATE_KEY";
                    string display = "";
                    string downloadName = "";
                    // Download fills downloadName and display through its ref parameters. A null
                    // result skips the response, so nothing is sent.
                    byte[] fileBytes = Misc.Utils.AttachUtil.Download(storagePath + fileName, storagePath, privateKey, ref downloadName, ref display);

                    if (fileBytes != null)
                    {
                        // Spaces are replaced because the unquoted filename in content-disposition
                        // would otherwise end at the first space.
                        downloadName = downloadName.Replace(" ", "_");
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + downloadName);
                        HttpContext.Current.Response.BinaryWrite(fileBytes);
                        // Ending the response stops the rest of the page from rendering after the
                        // file bytes.
                        HttpContext.Current.Response.End();

                    }
                    break;
                    
                case "Remove":
                    var id = e.CommandArgument;

                    LocationHandler handler = new LocationHandler(Credential);
                    LocationEntity entity = handler.GetEntity<LocationEntity>(new LocationParam()
                    {
                        Query = {Id = id.ToIntNull()}
                    });

                    // The stored file is cleared only when the lookup found a record.
                    if (entity.Id.HasValue)
                    {
                        string imagePath = storagePath + entity.FileName;
                        entity.FileName = "";
                        entity.QrImage = null;

                        if (System.IO.File.Exists(imagePath))
                        {
                            System.IO.File.Delete(imagePath);
                        }

                        // The grid is rebound only when the update changed at least one row.
                        if (handler.Update(entity) > 0) BindData();
                    }
                    break;
            }
        }

        protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            var ddlCategory = e.Row.FindControl("ddlCategory") as DropDownList;
            var hidCategory = e.Row.FindControl("hidCategory") as HiddenField;
            var lbtnFileName = e.Row.FindControl("lbtnFileName") as LinkButton;
            var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
            var fuQrCode = e.Row.FindControl("fuQrCode") as FileUpload;

            if (lbtnFileName != null)
            {
                // The file link shows only when the row has a stored file name, and the upload
                // control below shows only when it has none.
                lbtnFileName.Visible = !string.IsNullOrEmpty(lbtnFileName.Text.ToTrim());
            }

            if (lbtnDelete != null)
            {
                lbtnDelete.Visible = !string.IsNullOrEmpty(lbtnDelete.Text.ToTrim());
            }

            if (fuQrCode != null)
            {
                fuQrCode.Visible = string.IsNullOrEmpty(lbtnFileName.Text.ToTrim());
            }

            if (ddlCategory != null)
            {
                ddlCategory.Items.Add(new ListItem("Wifi", "wifi"));
                ddlCategory.Items.Add(new ListItem("Radius", "radius"));
                // If the hidden value matches neither item, FindByValue returns null and IndexOf
                // gives -1, so no category is selected.
                ddlCategory.SelectedIndex = ddlCategory.Items.IndexOf(ddlCategory.Items.FindByValue(hidCategory.Value.Trim()));
            }
        }

        protected void gvLocation_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Only the key is needed, because Delete receives an entity that holds just the Id.
            string id = gvLocation.DataKeys[e.RowIndex].Value.ToString();
            LocationEntity entity = new LocationEntity()
            {
                Id = id.ToIntNull()
            };

            LocationHandler handler = new LocationHandler(Credential);
            if (handler.Delete(entity) > 0)
            {
                MsgBox.Prompt(this, "Record has been deleted.");
            }
            else
            {
                MsgBox.Prompt(this, "Fail to delete record.");
            }

            // The grid is rebound whether or not the delete succeeded, so it always shows the
            // current data.
            BindData();
        }

        protected void gvLocation_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvLocation.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvLocation_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // When the key converts to no value, as for the blank row added by the Add command,
            // the record is inserted below rather than updated.
            var id = gvLocation.DataKeys[e.RowIndex].Value.ToString().ToIntNull();

            var row = gvLocation.Rows[e.RowIndex];
            string fileName = String.Empty;

            var distance = (row.FindControl("txtDistance") as BaseCustomTextBox).Text.ToDoubleNull();
            var category = (row.FindControl("ddlCategory") as DropDownList).SelectedValue.Trim();
            var longitude = (row.FindControl("txtLongitude") as BaseCustomTextBox).Text.ToDoubleNull();
            var latitude = (row.FindControl("txtLatitude") as BaseCustomTextBox).Text.ToDoubleNull();
            var location = (row.FindControl("txtLocation") as TextBox).Text.Trim();
            var ssid = (row.FindControl("txtSsid") as TextBox).Text.Trim();
            var jobNo = (row.FindControl("txtJobNo") as TextBox).Text.Trim();

            var fuQrCode = row.FindControl("fuQrCode") as FileUpload;
            var lbtnFileName = row.FindControl("lbtnFileName") as LinkButton;
            // The existing file name is kept unless a new upload is saved successfully.
            if (lbtnFileName != null) fileName = lbtnFileName.Text;

            if (fuQrCode.HasFile)
            {
                ResultItem result = SaveFile(fuQrCode);
                if (result.Ok)
                {
                    fileName = result.Message;
                }
            }
            LocationHandler handler = new LocationHandler(Credential);

            var entity = new LocationEntity()
            {
                Distance = distance,
                Category = category,
                Longitude = longitude,
                Latitude = latitude,
                Location = location,
                Ssid = ssid,
                FileName = fileName,
                JobNo = jobNo
            };

            if (!id.HasValue)
            {
                handler.Insert(entity);
            }
            else
            {
                LocationEntity oldEntity = handler.GetEntity<LocationEntity>(new LocationParam()
                {
                    Query = { Id = id.ToIntNull() }
                });

                if (fuQrCode.HasFile)
                {
                    // Only the update path stores the uploaded bytes in QrImage. An insert keeps
                    // only the file name.
                    entity.QrImage = fuQrCode.FileBytes;
                }

                entity.Id = id;
                handler.Update(entity);
            }

            MsgBox.Prompt(this, "Record has been saved.");
            // Edit mode is cleared before rebinding so the saved row shows as read-only.
            gvLocation.EditIndex = -1;
            BindData();
        }
        #endregion

        #region Search Function
        private void BindData(bool isEmpty = false)
        {
            LocationParam param = new LocationParam();

            LocationHandler handler = new LocationHandler(Credential);
            var data = handler.Get(param);

            if (isEmpty)
            {
                DataRow emptyRow = data.NewRow();
                data.Rows.Add(emptyRow);
                // The appended row is last, so with 3 rows loaded it gets index 3 and opens in
                // edit mode.
                gvLocation.EditIndex = data.Rows.Count - 1;
            }

            gvLocation.DataSource = data;
            gvLocation.DataBind();
        }

        private ResultItem SaveFile(FileUpload fuFile)
        {
            //upload file
            string path = Server.MapPath("../") + @"\Images\Qr\" + SignInToken.Company;
            // The name is built from the timestamp as year, month, day, hour, minute and second
            // digits. Two uploads in the same second therefore get the same name.
            string fileName = "timesheet_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            fileName = fileName.Replace("'", "");

            // This works out to 4 × 1024 × 1024 = 4,194,304 bytes, a 4 MB limit.
            int maxSize = (1 * 4 * 1024) * 1024;
            var allowExtensions = new string[] { "jpeg", "jpg", "png", "jfif" };
            ResultItem result = Upload(fuFile, path, fileName, fuFile.FileName, allowExtensions, maxSize);
            if (result.Success)
            {
                // On success, the Message carries the stored name, which is the base name plus
                // ".zip". RowUpdating saves that name as the record's FileName.
                result.Message = fileName + ".zip";
            }

            return result;
        }
        #endregion
    }
}
