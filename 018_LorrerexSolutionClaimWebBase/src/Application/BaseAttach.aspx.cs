/*
 * Streams an uploaded attachment back to the browser. Page_Load resolves the "attach" request
 * value against the signed-in company's upload folder and stops if the result falls outside that
 * folder, using IsWithinFolder as the guard. It then asks AttachUtil to load the bytes along with
 * the stored file name. The response disposition depends on the extension: PDF and common image
 * types are shown inline, and anything else is offered as a download.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Application
{
    public partial class BaseAttach : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            string name = "";
            string contentType = "";

            // The request value is treated as a path relative to the company folder. If it were
            // rooted, Path.Combine would return it unchanged, so the containment check below is
            // what keeps it under serverPath.
            string InvoiceNo = RequestKeys["attach"];

            string serverPath = WebPathUtil.ServerMapPath(WebPathUtil.CompanyUploadPath(SignInToken.Company));
            string uniquePath = Path.Combine(serverPath, InvoiceNo);

            // A value such as "..\\other\\x.pdf" resolves outside the company root, and the page
            // then returns without writing a response body.
            if (!IsWithinFolder(serverPath, uniquePath)) return;

            // name is filled by reference, and its extension drives the content-type switch below.
            byte[] data = AttachUtil.Download(uniquePath, serverPath, "YOUR_ATTACHMENT_KEY", ref name, ref contentType);

            // When Download yields null, nothing is written and the page renders normally.
            if (data != null)
            {
                string fileextension = Path.GetExtension(name);

                // Lowercasing lets ".PDF" match the ".pdf" case. A name without an extension gives
                // an empty string, which falls through to the default branch.
                if (!string.IsNullOrEmpty(fileextension)) fileextension = fileextension.ToLower();

                // Clear discards anything already buffered, so the response carries only the file
                // bytes and the headers set here.
                HttpContext.Current.Response.Clear();

                switch (fileextension)
                {
                    case ".pdf":
                        HttpContext.Current.Response.ContentType = "application/pdf";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpg":
                        HttpContext.Current.Response.ContentType = "image/jpg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpe":
                        HttpContext.Current.Response.ContentType = "image/jpe";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpeg":
                        HttpContext.Current.Response.ContentType = "image/jpeg";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".bmp":
                        HttpContext.Current.Response.ContentType = "image/bmp";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".gif":
                        HttpContext.Current.Response.ContentType = "image/gif";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".png":
                        HttpContext.Current.Response.ContentType = "image/png";
                        HttpContext.Current.Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    // All other extensions, including none, are sent as attachment so the browser
                    // saves the file rather than rendering it.
                    default:
                        HttpContext.Current.Response.AddHeader("content-disposition", "attachment;filename=" + name);
                        break;
                }

                HttpContext.Current.Response.BinaryWrite(data);
                // End stops page processing so the page's own markup is not appended after the
                // binary data.
                HttpContext.Current.Response.End();
            }
        }

        private static bool IsWithinFolder(string basePath, string path)
        {
            string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
