/*
 * Converts attachment files into new password-protected files, a batch of records at a time.
 * MigrateOldAttachment checks the requested count and the folder, then loads the attachment rows
 * through the shared DbConn and walks the first N of them. Each row holds up to three file slots,
 * and ZipFile handles one slot. For each slot it writes the new file, records the new name against
 * the record id and slot, and only then deletes the old file. Per-file errors are joined into one
 * HTML message that is shown in lblMigrateAttachmentMsg.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class Migrate : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnMigrateAttachment_Click(object sender, EventArgs e)
        { 
            OpenDB();
            // The folder is mapped to a physical path that ends in a slash, because file names are
            // later appended to it directly.
            var strAttachmentFileLocation = HttpContext.Current.Server.MapPath("~/eClaim.New/xml_attachments/");
            lblMigrateAttachmentMsg.Text = MigrateOldAttachment(txtAttachmentMigrateCount.Text, strAttachmentFileLocation, FileAttachUtil.Password);
            CloseDB();
        }

        private string GetAttachmentCount()
        {
            return GetAttachmentData().Rows.Count.ToString();
        }

        private DataTable GetAttachmentData()
        {
            var adapter = new BusinessLogicsAdapter();
            // Loads the whole attachment table through DbConn, so the caller must have opened it.
            return adapter.GetAttachmentData(ref DbConn);
        }
        /// <summary>
        /// The checks run in order and return the first failure message. Past them, the result is
        /// either the joined per-file errors or "Success.".
        /// </summary>
        public string  MigrateOldAttachment(string noOfRecordToMigrate, string filePath, string password)
        {
            var recordToMigrate = 0;
			
            if (string.IsNullOrEmpty(filePath))
            {
                return "File path is missing";
            }
			
			if (string.IsNullOrEmpty(noOfRecordToMigrate))
            {
                return string.Format("Please input {0}.","number of records to migrate");                
            }

            try
            {
                // Text that is not a number or is too large for an int, such as "12a", makes
                // int.Parse throw, and that is turned into a message. A negative count parses, so
                // the loop then runs zero times.
                recordToMigrate = int.Parse(noOfRecordToMigrate);
            }
            catch
            {
                return string.Format("Invalid {0}.","number of records to migrate");
            }
			
            var dtRecords = GetAttachmentData();
            var totalRecords = 0;
			
            if (dtRecords != null)
            {
                totalRecords = dtRecords.Rows.Count;
            }
			
            if (totalRecords <= 0)
            {
                return "No record to migrate.";
            }

            // Asking for 50 when only 20 rows exist processes 20.
            if (totalRecords < recordToMigrate)
            {
                recordToMigrate = totalRecords;
            }
			
            var strMessage = "";

            var bExisting = Directory.Exists(filePath);
            // If the folder cannot be created, the method returns before any file or record is
            // touched.
            try
            {
                if (!bExisting)
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch
            {
                return "Could not create file path to migrate.";
            }

            for (var i = 0; i < recordToMigrate; i++)
            {
                if (dtRecords.Rows.Count < i)
                {
                    break;
                }

                // DATE_SERIALNUM is the record id handed to the database update. FILE1 to FILE3
                // are the three slots, numbered 1 to 3 in the ZipFile calls.
                var id = int.Parse(dtRecords.Rows[i]["DATE_SERIALNUM"].ToString().Trim());
                var attachmentFileName1 = dtRecords.Rows[i]["FILE1"].ToString().Trim();
                var attachmentFileName2 = dtRecords.Rows[i]["FILE2"].ToString().Trim();
                var attachmentFileName3 = dtRecords.Rows[i]["FILE3"].ToString().Trim();

                var attachmentFullPath1 = filePath + attachmentFileName1;
                var attachmentFullPath2 = filePath + attachmentFileName2;
                var attachmentFullPath3 = filePath + attachmentFileName3;

                // Empty slots are skipped, and so are names containing ".ZIP" in any case, such as
                // "a.Zip". For "receipt.pdf" the new file is written as filePath + "receipt".
                if (!string.IsNullOrEmpty(attachmentFileName1) && !attachmentFileName1.ToUpper().Contains(".ZIP"))
                {
                    var newAttachmentFileName = Path.GetFileNameWithoutExtension(attachmentFullPath1);
                    var newAttachmentFullPath = filePath + newAttachmentFileName;
                    strMessage += ZipFile(id, attachmentFileName1, attachmentFullPath1, newAttachmentFileName, newAttachmentFullPath, FileAttachUtil.Password, 1);
                }

                if (!string.IsNullOrEmpty(attachmentFileName2) && !attachmentFileName2.ToUpper().Contains(".ZIP"))
                {
                    var newAttachmentFileName = Path.GetFileNameWithoutExtension(attachmentFullPath2);
                    var newAttachmentFullPath = filePath + newAttachmentFileName;
                    strMessage += ZipFile(id, attachmentFileName2, attachmentFullPath2, newAttachmentFileName, newAttachmentFullPath, FileAttachUtil.Password, 2);
                }

                if (!string.IsNullOrEmpty(attachmentFileName3) && !attachmentFileName3.ToUpper().Contains(".ZIP"))
                {   
                    var newAttachmentFileName = Path.GetFileNameWithoutExtension(attachmentFullPath3);
                    var newAttachmentFullPath = filePath + newAttachmentFileName;
                    strMessage += ZipFile(id, attachmentFileName3, attachmentFullPath3, newAttachmentFileName, newAttachmentFullPath, FileAttachUtil.Password, 3);
                }
            }

            // An empty message means no attempted file reported an error.
            if (string.IsNullOrEmpty(strMessage))
            {
                strMessage = "Success.";
            }
            
            return strMessage;
        }

        /// <summary>
        /// The old file is deleted only after both the write and the database update succeed. If
        /// the update throws, the new file is deleted, and any failure while deleting the old file
        /// is ignored.
        /// </summary>
        private string ZipFile(int id, string oldFileName, string oldFilePath,
            string newFileName, string newFilePath, string password, int fileIndex)
        {
            var strErr = "";
            
            var bFileZipped = FileAttachUtil.Upload(oldFilePath, newFilePath, password, false);
            if (!bFileZipped)
            {
                strErr += (oldFileName + " could not be zipped. <br /> ");
                return strErr;
            }
             
            try
            {
                var adapter = new BusinessLogicsAdapter();
                if (!adapter.UpdateZipAttachFile(ref DbConn, newFileName, id, fileIndex))
                {
                    bFileZipped = false;
                    strErr += (oldFileName + " file info could not be updated. <br /> ");
                }
            }
            catch
            {
                strErr += (oldFileName + " file info could not be updated. <br /> ");
                File.Delete(newFilePath);
                bFileZipped = false;
            }

            if (!bFileZipped)
            {
                return strErr;
            }

            try
            {
                File.Delete(oldFilePath);
            }
            catch
            {
            }
            
            return strErr;
        }
    }
}
