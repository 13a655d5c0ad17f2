/*
 * Streams a stored claim attachment back to the browser for the signed-in user's company. The name
 * from the "attach" key is joined to the company upload folder, and the page answers with nothing
 * if that name resolves outside the folder. AttachUtil.Download then yields the bytes and, through
 * a ref argument, the file name. When that name ends in ".zip", UnzipPwdFile reopens the archive
 * and returns the inner file instead, going one level deeper when the extracted file is itself a
 * single-entry zip. The final name's extension then picks either an inline content type or a plain
 * download.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Misc.Utils;
using Ionic.Zip;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Application
{
    public partial class Attach : BasePage
    {
        /// <summary>
        /// Passed unchanged to AttachUtil.Download, and run through EncryptUtil.AesDecrypt before
        /// it is set as the password on each archive opened here.
        /// </summary>
        private const string AttachPassword = "ENCRYPTED_ATTACHMENT_PASSWORD_PLACEHOLDER";

        protected void Page_Load(object sender, EventArgs e)
        {
            string dstFileName = "";
            string errMsg = "";
            string attach = RequestKeys["attach"];
            string destination = WebPathUtil.ServerMapPath(WebPathUtil.CompanyUploadPath(this.SignInToken.Company));
            string zipFullPath = Path.Combine(destination, attach);

            // Keeps a name such as "..\other\x.zip" from reaching a file outside the company
            // folder.
            if (!IsInsideFolder(destination, zipFullPath))
                return;

            // A null result skips both the unzip step and the response below.
            byte[] fileContent = AttachUtil.Download(zipFullPath, destination, AttachPassword, ref dstFileName, ref errMsg);

            if (fileContent != null)
                if (Path.GetExtension(dstFileName) == ".zip")
                {
                    // The archive is read again from zipFullPath, and dstFileName is replaced by
                    // the name of the file found inside it.
                    fileContent = UnzipPwdFile(zipFullPath, destination, ref dstFileName, ref errMsg);
                }

            if (fileContent != null)
            {
                string extension = Path.GetExtension(dstFileName);
                if (!string.IsNullOrEmpty(extension))
                    extension = extension.ToLower();

                HttpContext.Current.Response.Clear();

                // Only PDF and the listed image types get a content type and open inline. Any
                // other extension, including none, goes out as an attachment download with no
                // content type set here.
                switch (extension)
                {
                    case ".pdf":
                        HttpContext.Current.Response.ContentType = "application/pdf";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".jpg":
                        HttpContext.Current.Response.ContentType = "image/jpg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".jpe":
                        HttpContext.Current.Response.ContentType = "image/jpe";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".jpeg":
                        HttpContext.Current.Response.ContentType = "image/jpeg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".bmp":
                        HttpContext.Current.Response.ContentType = "image/bmp";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".gif":
                        HttpContext.Current.Response.ContentType = "image/gif";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    case ".png":
                        HttpContext.Current.Response.ContentType = "image/png";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + dstFileName);
                        break;
                    default:
                        HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + dstFileName);
                        break;
                }

                HttpContext.Current.Response.BinaryWrite(fileContent);
                // Response.End stops the page at this point, so nothing is written after the file
                // bytes.
                HttpContext.Current.Response.End();
            }
        }

        /// <summary>
        /// Returns the bytes of the packed file, or null when an entry would land outside
        /// destination or when a step throws before the read, because the catch below only reads
        /// the message. finalFileName ends as the trimmed name of the last entry seen, and only
        /// that entry is read back.
        /// </summary>
        private byte[] UnzipPwdFile(string zipFullPath, string destination, ref string finalFileName, ref string errMsg)
        {
            byte[] fileContent = null;

            try
            {
                fileContent = null;

                //do unzip with password protected
                using (ZipFile zip = ZipFile.Read(zipFullPath))
                {
                    zip.Password = EncryptUtil.AesDecrypt(AttachPassword);

                    string dstFileName = "";
                    if (zip.EntryFileNames.Count > 0)
                    {
                        foreach (string f in zip.EntryFileNames)
                        {
                            if (!IsInsideFolder(destination, Path.Combine(destination, f)))
                                return null;
                            dstFileName = f.Trim();
                            finalFileName = dstFileName;
                        }
                    }
                    zip.ExtractAll(destination);

                    if (ZipFile.IsZipFile(destination + dstFileName))
                    using (ZipFile zip2 = ZipFile.Read(destination + dstFileName))
                    {
                        zip2.Password = EncryptUtil.AesDecrypt(AttachPassword);
                        string dstFileName2 = "";
                        // A nested archive is unpacked only when it holds exactly one entry.
                        // Otherwise the outer extracted file itself is returned.
                        if (zip2.EntryFileNames.Count > 0 && zip2.EntryFileNames.Count <= 1)
                        {
                            foreach (string f in zip2.EntryFileNames)
                            {
                                if (!IsInsideFolder(destination, Path.Combine(destination, f)))
                                    return null;
                                dstFileName2 = f.Trim();
                                finalFileName = dstFileName2;
                            }
                            zip2.ExtractAll(destination);

                            //read and return file content
                            fileContent = File.ReadAllBytes(destination + dstFileName2);
                            // The inner file is deleted once its bytes are in memory.
                            File.Delete(destination + dstFileName2);
                        }
                    }

                    //read and return file content
                    if (fileContent == null)
                        fileContent = File.ReadAllBytes(destination + dstFileName);

                    // The outer extracted file is deleted whether or not a nested archive was
                    // unpacked.
                    File.Delete(destination + dstFileName);
                }
            }
            catch (Exception ex)
            {
                //wrong password or something error
                string err = ex.Message.ToString();
            }

            return fileContent;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
