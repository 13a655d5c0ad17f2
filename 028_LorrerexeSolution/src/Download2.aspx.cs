/*
 * Streams a stored file back to the browser from a folder built out of an encrypted query string.
 * GetRequestKeys must run first: it verifies and decrypts the query and fills RequestKeys, which
 * the Module, AttachFolder, Password and File properties then read. Page_Load joins those values
 * into a mapped folder, checks that the folder and the file sit where expected, and passes the
 * path and password to FileAttachUtil.Download. Any returned bytes are written with a content type
 * and disposition chosen by the extension of the name Download reports. With no query, a failed
 * verification or no file key, Page_Load stops before any file lookup.
 */
namespace Lorrerex.eSolution
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.SessionState;

    using System.IO;

    using Lorrerex.Misc.Utils;
    using Lorrerex.DataUtil;
    using Lorrerex.Web.Misc.Utils;
    using Lorrerex.WebUtil;

    public class Download2 : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Starts empty and is filled only by GetRequestKeys, so every property below reads empty
        /// until that call has run.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();

        /// <summary>
        /// With m=leave and no f key, the chain gives Path "/Leave/", Upload "/Leave/Upload",
        /// UploadPath "/Leave/Upload/" and CompanyUploadPath "/Leave/Upload//".
        /// </summary>
        private string Path
        {
            get { return "/" + Module + "/"; }
        }

        private string Upload
        {
            get { return Path + AttachFolder; }
        }

        private string UploadPath
        {
            get { return Upload + "/"; }
        }

        private string AttachFolder
        {
            get
            {
                return !string.IsNullOrEmpty(RequestKeys["f"]) ?
                    RequestKeys["f"] : "Upload";
            }
        }

        private string Module
        {
            get
            {
                // Upper-cases only the first character, so "leave" becomes "Leave"; a
                // one-character value works because Substring(1, 0) returns an empty string.
                return !string.IsNullOrEmpty(RequestKeys["m"]) ?
                    RequestKeys["m"].Substring(0, 1).ToUpper() + RequestKeys["m"].Substring(1, RequestKeys["m"].Length - 1) : string.Empty;
            }
        }

        private string Password
        {
            get
            {
                return !string.IsNullOrEmpty(RequestKeys["p"]) ?
                    RequestKeys["p"] : string.Empty;
            }
        }

        private string File
        {
            get
            {
                return !string.IsNullOrEmpty(RequestKeys["file"])
                    ? RequestKeys["file"] : string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            GetRequestKeys();
            if (string.IsNullOrEmpty(File)) return;
            string sFileName = string.Empty;
            string sMessage = string.Empty;
            string sModulePath = ServerMapPath(Path);
            string sTempCompanyPath = ServerMapPath(CompanyUploadPath());
            // File comes straight from the decrypted query and may hold subfolders or "..", which
            // the checks on the next line resolve through GetFullPath.
            string sTempPathFile = System.IO.Path.Combine(sTempCompanyPath, File);
            // The module folder must sit directly under the site root, the upload folder directly
            // under the module folder, and the file anywhere inside the upload folder; if any test
            // fails, nothing is read.
            if (!IsDirectChild(sModulePath, ServerMapPath("/")) || !IsDirectChild(sTempCompanyPath, sModulePath) || !IsUnderFolder(sTempPathFile, sTempCompanyPath)) return;
            // sFileName is filled by Download, so the header and the extension test use that name,
            // not the requested File value.
            byte[] bData = Lorrerex.WebUtil.FileAttachUtil.Download(sTempPathFile, sTempCompanyPath, Password, ref sFileName, ref sMessage);
            if (!string.IsNullOrEmpty(sMessage))
            {
                StringBuilder sbMsg = new StringBuilder();
                sbMsg.Append("message: " + sMessage + "\n");
                sbMsg.Append("mapPath: " + sTempCompanyPath + "\n");
                sbMsg.Append("name: " + sFileName);
            }
            if (bData != null)
            {
                HttpContext.Current.Response.Clear();

                string ext = System.IO.Path.GetExtension(sFileName);

                // Lower-casing lets ".PDF" or ".Png" match the cases below.
                if (!string.IsNullOrEmpty(ext))
                    ext = ext.ToLower();

                switch (ext)
                {
                    case ".pdf":
                        HttpContext.Current.Response.ContentType = "application/pdf";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".jpg":
                        HttpContext.Current.Response.ContentType = "image/jpg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".jpe":
                        HttpContext.Current.Response.ContentType = "image/jpe";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".jpeg":
                        HttpContext.Current.Response.ContentType = "image/jpeg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".bmp":
                        HttpContext.Current.Response.ContentType = "image/bmp";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".gif":
                        HttpContext.Current.Response.ContentType = "image/gif";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    case ".png":
                        HttpContext.Current.Response.ContentType = "image/png";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + sFileName);
                        break;
                    // Unlisted extensions get no ContentType of their own and are sent as an
                    // attachment, so the browser saves them instead of showing them.
                    default:
                        HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + sFileName);
                        break;
                }
                HttpContext.Current.Response.BinaryWrite(bData);
                // Ends the request right after the bytes, so no page markup is appended to the
                // file.
                HttpContext.Current.Response.End();
            }
        }

        private string CompanyUploadPath()
        {
            return UploadPath + "/";
        }

        private string ServerMapPath(string path)
        {
            return HttpContext.Current.Server.MapPath("~" + path);
        }

        /// <summary>
        /// Takes the parent of sPath after trimming trailing separators and compares it with
        /// sFolder, ignoring case: C:\site\Leave is a direct child of C:\site, while C:\site itself
        /// fails because its parent is C:\.
        /// </summary>
        private static bool IsDirectChild(string sPath, string sFolder)
        {
            char[] seps = new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            string sParent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(sPath).TrimEnd(seps));
            string sBase = System.IO.Path.GetFullPath(sFolder).TrimEnd(seps);
            return sParent != null && string.Equals(sParent.TrimEnd(seps), sBase, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsUnderFolder(string sPath, string sFolder)
        {
            char[] seps = new char[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
            string sFull = System.IO.Path.GetFullPath(sPath).TrimEnd(seps);
            string sBase = System.IO.Path.GetFullPath(sFolder).TrimEnd(seps);
            // Appending the separator keeps C:\site\Upload2\a.pdf from counting as inside
            // C:\site\Upload.
            return string.Equals(sFull, sBase, StringComparison.OrdinalIgnoreCase)
                || sFull.StartsWith(sBase + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private void GetRequestKeys()
        {
            string sQueryString = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(sQueryString))
            {
                // Only these lower-case escapes are turned back into "/" and "=" before the
                // signature check and decryption.
                sQueryString = sQueryString.Replace("%2f", "/");
                sQueryString = sQueryString.Replace("%3d", "=");
                // An unverified query leaves RequestKeys empty, so File is empty and Page_Load
                // stops.
                if (!EncryptUtil.Verify(sQueryString)) return;
                sQueryString = EncryptUtil.AesDecrypt(sQueryString);

                string[] args = sQueryString.Split('&');
                foreach (string item in args)
                {
                    string[] pair = item.Split('=');
                    RequestKeys[pair[0]] = pair[1];
                    // Parts after the second are joined back with "=", so "p=a=b" yields the key p
                    // with the value "a=b".
                    for (int i = 2; i < pair.Length; i++)
                    {
                        RequestKeys[pair[0]] += "=" + pair[i];
                    }
                }
            }
        }
    }
}
