/*
 * Lists every DLL in the site's bin folder, showing its file version and last-write time in a
 * grid. A drop-down can filter the list by the first dotted segment of the file name. PreInit
 * applies the theme and decodes the query keys. Load binds only on the first request, and the Show
 * button and filter changes rebind. The class also exposes the session's SignInToken and builds a
 * CredentialToken either from that token or, when nobody is signed in, from a company key or a
 * configured default.
 */
using System;
using System.IO;
using System.Web;
using System.Data;

using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;
using System.Diagnostics;


namespace Lorrerex.Solution.Web.Base
{
    public abstract class BaseVersion : System.Web.UI.Page
    {
        protected BaseCustomGridView gvVersion;
        protected System.Web.UI.WebControls.DropDownList ddlFilter;

        #region PAGE PROPERTIES

        protected void Page_PreInit(object sender, EventArgs e)
        {
            if (this.Context != null)
            {
                ThemeUtil.AssignTheme(this);
            }
            // Runs in PreInit so RequestKeys is filled before Load and before any use of
            // Credential.
            GetRequestKeys();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the grid keeps its earlier binding, and only the button or filter
            // handlers rebind it.
            if (!this.IsPostBack)
            {
                BindData();
            }
        }

        protected void btnShow_Click(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }
        #endregion

        #region PROTECTED METHODS
        private void BindData()
        {
            // The path is resolved relative to the current page's location.
            string rootFolder = Server.MapPath("bin");

            string[] fileList = Directory.GetFiles(rootFolder);
            DataTable dt = new DataTable();
            dt.Columns.Add("FILE_NAME");
            dt.Columns.Add("VERSION");
            dt.Columns.Add("MODIFIED_DATE");
            // The grid's first column is hidden on every bind.
            gvVersion.Columns[0].Visible = false;

            ddlFilter.Visible = true;

            foreach (string str in fileList)
            {
                FileInfo file = new FileInfo(str);

                // The last four characters are compared after lowercasing, so "Foo.DLL" yields
                // ".dll" and is listed.
                if (file.Name.ToLower().Substring(file.Name.Length - 4).Equals(".dll"))
                {
                    // The time is shown as year-month-day with a 24-hour clock.
                    string dt_modified_date = !File.Exists(str) ? "Not available" : file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");

                    // With a filter selected, only files whose first dotted segment matches it
                    // case-insensitively are kept. For example, "Abc.Web.dll" gives "Abc", which
                    // matches a selected "ABC". An empty selection lists every DLL.
                    if (!string.IsNullOrEmpty(this.ddlFilter.SelectedValue.Trim()))
                    {
                        string[] namespaceAssemblys = file.Name.Split('.');
                        if (namespaceAssemblys.Length > 0)
                        {
                            if (!namespaceAssemblys[0].Trim().ToUpper().Equals(this.ddlFilter.SelectedValue.Trim().ToUpper()))
                                continue;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    string version = "";
                    // The version stays empty when reading the version info throws.
                    try
                    {
                        FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(file.FullName);
                        version = fileVersion.FileVersion;
                    }
                    catch { }

                    DataRow dr = dt.NewRow();
                    dr["FILE_NAME"] = file.Name;
                    dr["MODIFIED_DATE"] = dt_modified_date;
                    dr["VERSION"] = version;
                    dt.Rows.Add(dr);
                }
            }

            gvVersion.DataSource = dt;
            gvVersion.DataBind();
        }
        #endregion

        #region PRIVATE METHODS

        protected SignInToken SignInToken
        {
            // Reads through the page's Session and writes through HttpContext.Current.Session,
            // which refer to the same session during a request.
            get { return Session["SignInToken"] as SignInToken; }
            set { HttpContext.Current.Session["SignInToken"] = value; }
        }

        protected RequestUtil RequestKeys = new RequestUtil();
        /// <summary>
        /// Unlike the change-password page, only %2f and %3d are restored here. A non-Base64 query
        /// is parsed directly as plain "name=value" pairs instead of being ignored.
        /// </summary>
        protected void GetRequestKeys()
        {
            String tempKeys = Request.QueryString.ToString();
            if (!string.IsNullOrEmpty(tempKeys))
            {
                tempKeys = tempKeys.Replace("%2f", "/"); tempKeys = tempKeys.Replace("%3d", "=");
                if (tempKeys.IsBase64String()) tempKeys = tempKeys.AesDecrypt();
                String[] keys = tempKeys.Split('&');
                foreach (string key in keys)
                {
                    String[] para = key.Split('=');
                    RequestKeys[para[0]] = para[1];
                }
            }
        }

        /// <summary>
        /// Without a sign-in, the company comes from a non-blank "company" key, or else from the
        /// DefaultCompany setting, and Module is fixed to "Recruit". With a sign-in, the token's
        /// fields are copied.
        /// </summary>
        protected CredentialToken Credential
        {
            get
            {
                if (SignInToken == null)
                {
                    if (string.IsNullOrEmpty(ConfigUtil.Key("DefaultCompany")) && !RequestKeys.ContainsKey("company") && string.IsNullOrEmpty(RequestKeys["company"].ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()))
                    {
                        throw new Exception("Session timeout.");
                    }
                    else
                    {
                        string companyname = RequestKeys.ContainsKey("company") && !string.IsNullOrEmpty(RequestKeys["company"].ToString(System.Globalization.CultureInfo.InvariantCulture).Trim()) ? RequestKeys["company"].Trim() : ConfigUtil.Key("DefaultCompany");
                        return new CredentialToken { Company = companyname, Module = "Recruit", Ip = Request.ServerVariables["REMOTE_ADDR"] };
                    }
                }
                else
                {
                    CredentialToken credential = new CredentialToken()
                    {
                        Company = SignInToken.Company,
                        LoginId = SignInToken.LoginId,
                        EmpNo = SignInToken.EmpNo,
                        EmpName = SignInToken.EmpName,
                        Role = SignInToken.Role,
                        Period = SignInToken.Period,
                        Module = SignInToken.Module
                    };
                    // DbType and the caller's REMOTE_ADDR are set after the initializer, so every
                    // credential built from a token carries the current client's address.
                    credential.DbType = SignInToken.DbType;
                    credential.Ip = Request.ServerVariables["REMOTE_ADDR"];
                    return credential;
                }
            }
        }
        #endregion
    }
}
