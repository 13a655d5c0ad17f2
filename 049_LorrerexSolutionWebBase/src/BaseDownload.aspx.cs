/*
 * Serves a stored file to the browser from parameters carried in an encrypted query string.
 * Page_Load first decodes the query into RequestKeys, which the Module, Company, File, Password
 * and Timeout properties read on every access. It then maps the company's upload folder under the
 * module and lets an optional module-specific DownloadManager, loaded by reflection, replace the
 * file location or password. Finally it reads the bytes through AttachUtil.Download and writes
 * them out with a content type chosen from the file extension. Requests without a file name, or
 * whose paths resolve outside the expected folders, get no file.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.Data;
using Lorrerex.Misc.Utils;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Shared;


namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseDownload : System.Web.UI.Page
    {
        #region Declaration        
        /// <summary>
        /// Module-relative root: for m=payroll, Module gives "Payroll" and this yields "/Payroll/";
        /// Upload then appends "Upload" and UploadPath adds a trailing slash.
        /// </summary>
        private string Path { get { return "/" + Module + "/"; } }
        private string Upload { get { return Path + "Upload"; } }
        private string UploadPath { get { return Upload + "/"; } }

        /// <summary>
        /// Falls back to the DefaultCompany config key when the request carries no c value.
        /// </summary>
        private string Company { get { return (!string.IsNullOrEmpty(RequestKeys["c"]) ? RequestKeys["c"] : ConfigUtil.Key("DefaultCompany")); } }
        /// <summary>
        /// Upper-cases only the first letter, so "payroll" becomes "Payroll". The result names both
        /// the upload folder and the assembly and type probed for a DownloadManager.
        /// </summary>
        private string Module { get { return (!string.IsNullOrEmpty(RequestKeys["m"]) ? RequestKeys["m"].Substring(0, 1).ToUpper() + RequestKeys["m"].Substring(1, RequestKeys["m"].Length - 1) : string.Empty); } }
        private string Password { get { return (!string.IsNullOrEmpty(RequestKeys["p"]) ? RequestKeys["p"] : string.Empty); } }
        private string File { get { return (!string.IsNullOrEmpty(RequestKeys["file"]) ? RequestKeys["file"] : string.Empty); } }
        /// <summary>
        /// Holds date-time text; Page_Load refuses the download once the server clock has passed
        /// it.
        /// </summary>
        private string Timeout { get { return (!string.IsNullOrEmpty(RequestKeys["t"]) ? RequestKeys["t"] : string.Empty); } }

        /// <summary>
        /// Filled by GetRequestKeys; the properties above see no values until that has run.
        /// </summary>
        protected Lorrerex.Web.Misc.Utils.RequestUtil RequestKeys = new Lorrerex.Web.Misc.Utils.RequestUtil();
        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run first, because every property used below reads from RequestKeys.
            GetRequestKeys();

            if(string.IsNullOrEmpty(File))
                return;

            // Compared against server local time through Convert.ToDateTime, so a t value that
            // cannot be parsed throws instead of passing.
            if (!string.IsNullOrEmpty(Timeout) && DateTime.Now > Convert.ToDateTime(Timeout))
                throw new Exception(Lorrerex.Shared.Resource.Messages.Alert.PageExpired);
            
            string contactPerson="";
            string name = "";
            // Example: m=payroll and c=ABC map "~/Payroll/Upload//ABC/" to a physical folder. The
            // check below returns unless that folder lies inside the mapped Upload folder, so a
            // company code that climbs out of it yields no file.
            string path = ServerMapPath(CompanyUploadPath(Company));
            if (!IsWithinFolder(path, ServerMapPath(Upload)))
                return;

            // File may include subfolders; the combined path is checked further down unless the
            // manager supplies its own location.
            string fileUrl = System.IO.Path.Combine(path, File);
            bool fileUrlFromManager = false;
            string pswd = Password;
            
            try
            {                
                
                // Both names follow the module, e.g. assembly Lorrerex.Solution.Payroll and type
                // Lorrerex.Solution.Payroll.Managers.DownloadManager. A module without such a type
                // leaves o null or throws into the empty catch, and either way the default path
                // and password stand.
                string assemblyName = "Lorrerex.Solution." + Module;
                string reflect = "Lorrerex.Solution." + Module + ".Managers.DownloadManager";
                
                object o = ReflectionUtilSingleton.Instance.CreateInstance(assemblyName, reflect);
            
                if (o != null)
                {
                    Shared.Items.DownloadItem item = new Lorrerex.Solution.Shared.Items.DownloadItem()
                    {
                        File = File,
                        Company = Company,
                        BasedPath = ServerMapPath("")
                    };

                    // DownloadFile reports back through the item it receives: a non-empty FileUrl
                    // or Password set on it replaces the defaults.
                    object outDb = ReflectionUtilSingleton.Instance.InvokeMethod(o, "DownloadFile", new object[] { item });

                    if (!string.IsNullOrEmpty(item.FileUrl))
                    {
                        fileUrl = item.FileUrl;
                        // Marks the location as manager-supplied, which exempts it from the folder
                        // check below.
                        fileUrlFromManager = true;
                    }

                    if (!string.IsNullOrEmpty(item.Password))
                        pswd = item.Password;                    
                }
            }
            catch { }

            // Only the request-built path must resolve inside the company folder; for example,
            // file=../x.pdf resolves outside it and the request gets no file.
            if (!fileUrlFromManager && !IsWithinFolder(fileUrl, path))
                return;

             // name and contactPerson are passed by reference and read afterwards; name supplies
             // both the extension and the file name sent to the browser. A null result writes
             // nothing.
             byte[] filebytes = AttachUtil.Download(fileUrl, path , pswd, ref name , ref contactPerson);

            if (!string.IsNullOrEmpty(contactPerson))
            {
                StringBuilder body = new StringBuilder();

                body.Append("message: " + contactPerson + "\n");                
                body.Append("mapPath: " + path + "\n");                
                body.Append("name: " + name);                
            }

            if (filebytes != null)
            {
                Response.Clear();
                // GetExtension keeps the leading dot, hence the ".pdf"-style cases; lower-casing
                // lets "A.PDF" match as well.
                string ext = System.IO.Path.GetExtension(name);
                if (!string.IsNullOrEmpty(ext)) ext = ext.ToLower();
                switch ( ext )
                {
                    case ".pdf":
                        Response.ContentType = "application/pdf";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpg":
                        Response.ContentType = "image/jpg";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpe":
                        Response.ContentType = "image/jpe";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".jpeg":
                        Response.ContentType = "image/jpeg";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".bmp":
                        Response.ContentType = "image/bmp";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".gif":
                        Response.ContentType = "image/gif";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                    case ".png":
                        Response.ContentType = "image/png";
                        Response.AddHeader("content-disposition", "inline;filename=" + name);
                        break;
                        // Any other extension, or none, is sent as an attachment without a
                        // ContentType being set, so the browser offers a save instead of
                        // displaying the file.
                        default:
                        Response.AddHeader("content-disposition", "attachment;filename=" + name);
                        break;
                }
                Response.BinaryWrite(filebytes);
                // Ends the response so the page's own markup is not appended after the file bytes.
                Response.End();
            }
        }
        #endregion

        #region Functions
        private string CompanyUploadPath(string companyCode) { return UploadPath + "/" + companyCode + "/"; }

        /// <summary>
        /// Appending one separator to the normalized folder keeps a sibling such as "...\Upload2"
        /// from matching "...\Upload\". GetFullPath resolves ".." segments first, and the
        /// comparison ignores case.
        /// </summary>
        private static bool IsWithinFolder(string fullPath, string folder)
        {
            string root = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string target = System.IO.Path.GetFullPath(fullPath);
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        ///<summary>
        /// Gets the file path in the server of the specified relative path.
        /// </summary>
        /// <param name="path">The relative path. (must begin with '/')</param>
        private string ServerMapPath(string path)
        {
            // The "~" prefix makes MapPath resolve from the application root.
            return HttpContext.Current.Server.MapPath("~" + path);
        }

        private void GetRequestKeys()
        {
            string qs = Request.QueryString.ToString();

            if (!string.IsNullOrEmpty(qs))
            {
                // Only the lower-case escapes of '/' and '=' are restored before Verify. A string
                // that fails verification leaves RequestKeys empty, so File is empty and Page_Load
                // returns.
                qs = qs.Replace("%2f", "/");
                qs = qs.Replace("%3d", "=");
                if (!EncryptUtil.Verify(qs)) return;
                qs = EncryptUtil.AesDecrypt(qs);

                // Each pair splits at '=', and any parts after the second are joined back, so
                // "file=a=b.pdf" yields key file with value "a=b.pdf".
                string[] array1 = qs.Split(new char[1] { '&' });
                for (int i = 0; i < array1.Length; i++)
                {
                    string[] array2 = array1[i].Split(new char[1] { '=' });
                    RequestKeys[array2[0]] = array2[1];
                    for (int j = 2; j < array2.Length; j++)
                    {
                        RequestKeys[array2[0]] += "=" + array2[j];
                    }
                }
            }
        }
        #endregion
    }
}
