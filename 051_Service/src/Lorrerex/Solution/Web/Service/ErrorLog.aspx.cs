/*
 * Web page for browsing and downloading the log files that ImportUtilities.ErrorLog writes. On
 * first load it fills the company drop-down with the subfolder names under the Log folder and
 * lists the files of the selected one, and changing the selection rebuilds the list. Each list row
 * carries its file name and folder, and the Download command streams that file back as an
 * attachment.
 */
using System;
using System.Data;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using System.IO;

namespace Lorrerex.Solution.Web.Service
{
    public partial class ErrorLog : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // FillDdlCompany runs first because BindFileName reads the selected value, which
                // with no explicit choice is the first folder added.
                FillDdlCompany();
                BindFileName();
            }
        }

        /// <summary>
        /// Builds an ID/FILENAME/FOLDER_NAME table from the selected folder and binds it to
        /// dlistErrLog. With no selection the list is bound empty. IDs start at 1 and follow the
        /// order Directory.GetFiles returns.
        /// </summary>
        public void BindFileName()
        {
            DataTable dtErrLog = new DataTable();
            dtErrLog.Columns.Add(new DataColumn("ID"));
            dtErrLog.Columns.Add(new DataColumn("FILENAME"));
            dtErrLog.Columns.Add(new DataColumn("FOLDER_NAME"));

            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue))
            {
                string strErrFolder = HostingEnvironment.MapPath(ImportUtilities.LogFolderPath + ddlCompany.SelectedValue.Trim() + "/");

                if (!string.IsNullOrEmpty(strErrFolder))
                {
                    string[] files = Directory.GetFiles(strErrFolder);
                    int count = 0;
                    foreach (string filepath in files)
                    {
                        DataRow dr = dtErrLog.NewRow();
                        count++;
                        // Removing the mapped folder prefix leaves the bare file name that the
                        // list shows and that Download later joins back to the folder.
                        string fileName = filepath.Replace(strErrFolder, "");
                        dr["ID"] = count;
                        dr["FILENAME"] = fileName;
                        dr["FOLDER_NAME"] = ddlCompany.SelectedValue.Trim();

                        dtErrLog.Rows.Add(dr);
                    }
                }
            }

           dlistErrLog.DataSource = dtErrLog;
           dlistErrLog.DataBind();
        }

        /// <summary>
        /// Adds one drop-down item per subfolder of the Log folder, with the trimmed folder name as
        /// both text and value.
        /// </summary>
        public void FillDdlCompany()
        {
            string strErrFolder = HostingEnvironment.MapPath(ImportUtilities.LogFolderPath);
            if (!string.IsNullOrEmpty(strErrFolder))
            {
                string[] dirs = Directory.GetDirectories(strErrFolder);
                foreach (string dir in dirs)
                {
                    string dirName = dir.Replace(strErrFolder, "");
                    ddlCompany.Items.Add(new ListItem(dirName.Trim(), dirName.Trim()));
                }
            }
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFileName();
        }

        /// <summary>
        /// The link's text is the file name and CommandArgument is the folder, and together they
        /// rebuild the path under the Log folder. Any failure while sending the file is silently
        /// ignored.
        /// </summary>
        protected void dlistErrLog_Command(object sender, DataListCommandEventArgs e)
        {
            if (e.CommandName == "Download")
            {
                try
                {
                    LinkButton thisLnk = (LinkButton)e.CommandSource;
                    string folderName = e.CommandArgument.ToString();

                    Response.Clear();
                    Response.ContentType = "application/octet-stream";
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + thisLnk.Text.Trim());
                    Response.WriteFile(Server.MapPath(ImportUtilities.LogFolderPath + folderName + "/" + thisLnk.Text.Trim()));
                    Response.End();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
