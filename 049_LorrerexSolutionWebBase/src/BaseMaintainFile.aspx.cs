/*
 * Lets a user pick an application module, upload files that are saved to a temporary folder and
 * passed to AttachUtil to make a .zip under the Maintain/Script folder, and list or delete the
 * files kept there. The first load fills the module list, sets the default zip name and which
 * upload rows show, then lists the folder. Later postbacks come through the grid command, the
 * dropdown change and the upload button. The dropdown selection drives both the zip name and the
 * visible rows, and the file grid is rebuilt from disk after every delete or upload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseMaintainFile : System.Web.UI.Page
    {
        /// <summary>
        /// Value of the last dropdown item; module values are lowercased, so none can equal this
        /// upper-case value.
        /// </summary>
        public const string Other = "-OTHER-";

        /// <summary>
        /// Mapped again on each read; the mapped path keeps the trailing separator, so callers
        /// append a file name directly.
        /// </summary>
        public string ModulePath
        {
            get { return Server.MapPath("~/Maintain/Script/"); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // First request only: the module list must be filled before DisplayByApplication reads
            // its selection, and the grid is bound last.
            if (!IsPostBack)
            {
                dvFile.Visible = true;
                FillDdlApplication();
                DisplayByApplication();
                BindData();
            }

            // Runs on every request, postbacks included, so each delete image always carries the
            // current client name of its file slot.
            RegisterJs();
        }

        protected void gvFiles_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Only DelFile deletes, but the grid is rebound for any row command; File.Delete does
            // nothing if the named file is already gone.
            if (e.CommandName == "DelFile")
            {
                string deleteFile = ModulePath + e.CommandArgument.ToString().Trim();
                System.IO.File.Delete(deleteFile);
            }

            BindData();
        }

        protected void ddlApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The default name is set before DisplayByApplication because that method clears the
            // text box for Other; in the reverse order, Other would keep "Other" as its zip name.
            AssignDefaultNewFileName();
            DisplayByApplication();
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // A blank zip name is accepted only for Other, whose name later comes from the first
            // saved file.
            if (string.IsNullOrEmpty(txtZipName.Text.Trim()))
            {
                if (ddlApplication.SelectedValue.Trim().Equals(Other))
                {
                    //zip filename is null as project doesn't want to assign zip filename (it will default follow file name)
                }
                else
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "file name"));
                    return;
                }
            }

            // If none of the ten slots has a file, the user is prompted and nothing is saved or
            // rebound.
            if (!file1.HasFile && !file2.HasFile && !file3.HasFile && !file4.HasFile && !file5.HasFile &&
                !file6.HasFile && !file7.HasFile && !file8.HasFile && !file9.HasFile && !file10.HasFile)
            {
                MsgBox.Prompt(this, "Please select at least one file to upload.");
            }
            else
            {
                // Each selected file is saved here under its client file name. Only paths that
                // saved without an exception go into lsDocs, in slot order from file1 to file10,
                // and a slot whose save throws is left out without a message.
                string docPath = Server.MapPath("~/Upload/Temp/");
                List<string> lsDocs = new List<string>();

                if (file1.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file1.FileName;
                        file1.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file2.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file2.FileName;
                        file2.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file3.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file3.FileName;
                        file3.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file4.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file4.FileName;
                        file4.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file5.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file5.FileName;
                        file5.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file6.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file6.FileName;
                        file6.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file7.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file7.FileName;
                        file7.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file8.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file8.FileName;
                        file8.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file9.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file9.FileName;
                        file9.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                if (file10.HasFile)
                {
                    try
                    {
                        string savePath = docPath + file10.FileName;
                        file10.SaveAs(savePath);
                        lsDocs.Add(savePath);

                    }
                    catch
                    {
                    }
                }

                // If every save threw, lsDocs is empty and no zip is made, but the grid is still
                // rebound.
                if (lsDocs.Count > 0)
                {
                    // GetFileName drops any folder part typed in, so "sub/Payroll" gives
                    // "Payroll.zip".
                    string zipName = System.IO.Path.GetFileName(txtZipName.Text.Trim()) + ".zip";

                    // For Other the typed name is ignored: a first saved file "notes.txt" gives
                    // "notes.zip".
                    if (ddlApplication.SelectedValue.Trim().Equals(Other))
                    {
                        //zip filename is null as project doesn't want to assign zip filename (it will default follow file name)
                        zipName = System.IO.Path.GetFileNameWithoutExtension(lsDocs[0]) + ".zip";
                    }
                    
                    string savePath = ModulePath + zipName;
                    // Receives the temporary paths in slot order and the full target path of the
                    // zip under ModulePath.
                    AttachUtil.UploadMultipleFiles(lsDocs, savePath, EncryptUtil.AesDecrypt(""), true);
                }

                BindData();
            }
        }

        /// <summary>
        /// For Other, only slot 1 stays visible, and the name row is hidden and emptied so the
        /// blank-name check in btnUpload passes. Any other choice shows the name row and all ten
        /// slots without touching the text.
        /// </summary>
        private void DisplayByApplication()
        {
            if (ddlApplication.SelectedValue.Trim().Equals(Other))
            {
                txtZipName.Text = "";
                trFileName.Visible = false;

                trFile2.Visible = false;
                trFile3.Visible = false;
                trFile4.Visible = false;
                trFile5.Visible = false;
                trFile6.Visible = false;
                trFile7.Visible = false;
                trFile8.Visible = false;
                trFile9.Visible = false;
                trFile10.Visible = false;
            }
            else
            {
                trFileName.Visible = true;

                trFile2.Visible = true;
                trFile3.Visible = true;
                trFile4.Visible = true;
                trFile5.Visible = true;
                trFile6.Visible = true;
                trFile7.Visible = true;
                trFile8.Visible = true;
                trFile9.Visible = true;
                trFile10.Visible = true;
            }
        }

        /// <summary>
        /// Builds one row per file under ModulePath, subfolders included, with the bare name and
        /// last write time. The folder must exist or GetFiles throws, and an empty folder binds an
        /// empty grid.
        /// </summary>
        private void BindData()
        {
            DataTable resultTable = new DataTable();

            DataColumn modifyColumn = new DataColumn();
            modifyColumn.ColumnName = "MODIFIED_DATE";
            modifyColumn.DataType = typeof (DateTime);

            resultTable.Columns.Add("FILE_NAME");
            resultTable.Columns.Add(modifyColumn);

            string[] folders = System.IO.Directory.GetFiles(ModulePath, "*.*", System.IO.SearchOption.AllDirectories);
            if (folders.Any())
            {
                foreach (string filePath in folders)
                {
                    DataRow newRow = resultTable.NewRow();

                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);

                    newRow["FILE_NAME"] = System.IO.Path.GetFileName(filePath);
                    newRow["MODIFIED_DATE"] = fileInfo.LastWriteTime;

                    resultTable.Rows.Add(newRow);
                }
            }

            gvFiles.DataSource = resultTable;
            gvFiles.DataBind();
        }

        /// <summary>
        /// Rebuilds the list as a blank item, one item per ';'-separated ModuleList entry, and
        /// Other last. Each item shows FirstCharToUpper text with a lowercased value, so "FINANCE"
        /// shows "Finance" with value "finance".
        /// </summary>
        private void FillDdlApplication()
        {
            ddlApplication.Items.Clear();
            ddlApplication.Items.Add("");

            List<string> source = ConfigUtil.Key("ModuleList").Split(';').ToList();

            string firstValue = "";

            if (source.Any())
            {
                foreach (string vendor in source)
                {
                    string module = FirstCharToUpper(vendor);
                    ddlApplication.Items.Add(new ListItem(module, vendor.ToLower()));

                    // The first entry with a non-empty value becomes the default selection; if
                    // there is none, the blank item at index 0 stays selected.
                    if (string.IsNullOrEmpty(firstValue))
                        firstValue = vendor.ToLower();
                }
            }

            //insert OTHER as flat option allow that client manual assign file(upload outside project directory)
            ddlApplication.Items.Add(new ListItem("Other", Other));

            if (!string.IsNullOrEmpty(firstValue))
            {
                ddlApplication.SelectedIndex = ddlApplication.Items.IndexOf(ddlApplication.Items.FindByValue(firstValue));
            }

            // Copies the selected item's text into the zip name, giving an empty name when the
            // blank item is selected.
            AssignDefaultNewFileName();
        }

        /// <summary>
        /// Uses the display text, not the value, so a module "hr" defaults to "HR".
        /// </summary>
        private void AssignDefaultNewFileName()
        {
            txtZipName.Text = ddlApplication.SelectedItem.Text;
        }

        /// <summary>
        /// Pairs each delete image with its own slot's UniqueID for the client-side ClearDoc call;
        /// the ten pairs must stay in step.
        /// </summary>
        private void RegisterJs()
        {
            imgDelete1.Attributes.Add("onclick", "ClearDoc('" + file1.UniqueID + "');");
            imgDelete2.Attributes.Add("onclick", "ClearDoc('" + file2.UniqueID + "');");
            imgDelete3.Attributes.Add("onclick", "ClearDoc('" + file3.UniqueID + "');");
            imgDelete4.Attributes.Add("onclick", "ClearDoc('" + file4.UniqueID + "');");
            imgDelete5.Attributes.Add("onclick", "ClearDoc('" + file5.UniqueID + "');");
            imgDelete6.Attributes.Add("onclick", "ClearDoc('" + file6.UniqueID + "');");
            imgDelete7.Attributes.Add("onclick", "ClearDoc('" + file7.UniqueID + "');");
            imgDelete8.Attributes.Add("onclick", "ClearDoc('" + file8.UniqueID + "');");
            imgDelete9.Attributes.Add("onclick", "ClearDoc('" + file9.UniqueID + "');");
            imgDelete10.Attributes.Add("onclick", "ClearDoc('" + file10.UniqueID + "');");
        }

        /// <summary>
        /// Null or empty input gives "". A two-character input is fully upper-cased ("hr" to "HR").
        /// Any other length keeps only the first letter upper and lowers the rest, so "pAYROLL"
        /// becomes "Payroll" and "x" becomes "X".
        /// </summary>
        private static string FirstCharToUpper(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";
            if (input.Length == 2)
                return input.ToUpper();
            return input.First().ToString().ToUpper() + input.Substring(1).ToLower();
        }
    }
}
