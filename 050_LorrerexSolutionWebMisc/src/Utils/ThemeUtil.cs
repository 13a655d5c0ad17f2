/*
 * Picks the visual theme for ASP.NET pages and adds matching stylesheet links to them. The theme
 * comes from app settings and can be overridden by a cookie naming an existing App_Themes folder.
 * AssignTheme sets Page.Theme, while AssignStyle probes a fixed list of CSS files for the current
 * page, theme, module and language and registers a link tag for each file found.
 * SupportedBrowserList redirects browsers that are not on a built-in list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.Solution.Shared.Items;
using System.IO;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public static class ThemeUtil
    {
        #region Parameters
        /// <summary>
        /// Request.ApplicationPath is "/" at the site root; the trailing slash is trimmed first, so these paths start with a single "/" there.
        /// </summary>
        public static string ApplicationPath { get { return HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/"; } }
        public static string CssFolderPath
        {
            get { return ApplicationPath + "css/"; }
        }
        public static string AppThemeFolderPath
        {
            get { return ApplicationPath + "App_Themes/"; }
        }

        /// <summary>
        /// Module of the SignInToken in session, or empty when no one is signed in. An empty module
        /// makes the module probes look for "&lt;theme&gt;/.css" and ".css" under css/.
        /// </summary>
        public static string CurrentModule
        {
            get
            {
                if (HttpContext.Current.Session["SignInToken"]!=null)
                {
                    var token = (SignInToken)HttpContext.Current.Session["SignInToken"];
                    return token.Module;
                }
                return "";
            }
            
        }

        #endregion
        #region Functions

        /// <summary>
        /// Candidates are checked in list order, and the files found are numbered 0, 1, 2… in that
        /// order. The order is: page CSS under App_Themes, page CSS under css/&lt;theme&gt;, module
        /// CSS under the theme, module CSS at the css root, then language CSS. For Home.aspx the
        /// first probe is App_Themes/&lt;theme&gt;/Home.aspx.css. Credential must not be null,
        /// because its Language is read.
        /// </summary>
        public static void AssignStyle(Page page, CredentialToken Credential)
        {
            HttpRequest _Request = HttpContext.Current.Request;
            string PhysicalName = Path.GetFileName(_Request.PhysicalPath) ?? string.Empty;

            string solutionTheme = GetTheme();

            // Nothing is added when the request's physical path has no file name.
            if (!string.IsNullOrEmpty(PhysicalName))
            {
                List<string> pathList = new List<string>
                {
                    _Request.MapPath(AppThemeFolderPath + solutionTheme + "/" + PhysicalName + ".css"),
                    _Request.MapPath(CssFolderPath + solutionTheme + "/" + PhysicalName + ".css"),
                    _Request.MapPath(CssFolderPath + solutionTheme + "/" + CurrentModule + ".css"),                    
                    _Request.MapPath(CssFolderPath + CurrentModule + ".css"),
                    _Request.MapPath(CssFolderPath + GetLanguageFolder() + "/" + Credential.Language + ".css")
                };
                
                int i = 0;
                foreach (string filePath in pathList)
                {
                    if (File.Exists(filePath))
                    {
                        RegisterStyleSheet(page,solutionTheme, filePath, i);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// The default is the SolutionTheme setting, or OrangeTree when it is unset. The
        /// "&lt;SolutionName&gt;Theme" cookie (SolutionName defaults to eSolution) replaces it only
        /// when its value names an existing App_Themes folder. A cookie named by that value is then
        /// consulted too and wins under the same rule. For example, eSolutionTheme=Blue with an
        /// App_Themes/Blue folder gives Blue.
        /// </summary>
        private static string GetTheme()
        {
            HttpRequest _Request = HttpContext.Current.Request;
            var solutionName = ConfigurationManager.AppSettings["SolutionName"] ?? "eSolution";
            var solutionTheme = ConfigurationManager.AppSettings["SolutionTheme"] ?? "OrangeTree";
            var cookieValue = HttpContext.Current.Request.Cookies[solutionName + "Theme"] != null ? _Request.Cookies[solutionName + "Theme"].Value : "";
            if (IsThemeFolder(cookieValue)) solutionTheme = cookieValue;
            HttpCookie cookie = _Request.Cookies[cookieValue];
            if (cookie != null && IsThemeFolder(cookie.Value)) solutionTheme = cookie.Value;

            return solutionTheme;
        }

        /// <summary>
        /// Rejects empty names, names made only of dots, and names containing characters invalid in
        /// file names, such as path separators. So ".." or "a/b" is refused before the folder
        /// check.
        /// </summary>
        private static bool IsThemeFolder(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Trim('.').Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return false;
            return Directory.Exists(HttpContext.Current.Request.MapPath(AppThemeFolderPath + name));
        }
        private static string GetLanguageFolder()
        {
            return "Languages";
        }

        public static void AssignTheme(Page page)
        {
            string themeName = GetTheme();
            // Assign the theme name to the current page
            page.Theme = themeName;
        }

        /// <summary>
        /// Chooses the href folder from where the file was found, using case-insensitive substring
        /// matches on the full physical path. A path containing APP_THEMES maps to
        /// App_Themes/&lt;theme&gt;/, one containing the theme name to css/&lt;theme&gt;/, one
        /// containing LANGUAGES to css/Languages/, and anything else to css/.
        /// </summary>
        private static void RegisterStyleSheet(Page currentPage, string solutionTheme, string filePath, int count)
        {
            string writePath;
            if (filePath.ToUpper().IndexOf("APP_THEMES", StringComparison.Ordinal) != -1)
            {
                writePath = AppThemeFolderPath + solutionTheme + "/";
            }
            else
            {
                if (filePath.ToUpper().IndexOf(solutionTheme.ToUpper(), StringComparison.Ordinal) != -1)
                {
                    writePath = CssFolderPath + solutionTheme + "/";
                }
                else if (filePath.ToUpper().IndexOf(GetLanguageFolder().ToUpper(), StringComparison.Ordinal) != -1)
                {
                    writePath = CssFolderPath + GetLanguageFolder() + "/";
                }
                else
                {
                    writePath = CssFolderPath;
                }
            }

            string strRegisterString =
                @"<link type='text/css' rel='stylesheet' href='{0}{1}' ></link>";

            strRegisterString = string.Format(strRegisterString, HttpUtility.HtmlAttributeEncode(writePath), HttpUtility.HtmlAttributeEncode(Path.GetFileName(filePath)));


            // The key "LoadStyleSheet<count>" makes a repeat registration with the same count do
            // nothing, so calling AssignStyle twice on a page does not duplicate the links.
            if (!currentPage.ClientScript.IsClientScriptBlockRegistered("LoadStyleSheet" + count.ToString()))
            {
                currentPage.ClientScript.RegisterClientScriptBlock(currentPage.GetType(),
                     "LoadStyleSheet" + count.ToString(), strRegisterString);
            }
        }

        /// <summary>
        /// Matches by substring of the uppercased browser type. For example, "Chrome120" contains
        /// CHROME and passes. Any other browser is redirected to redirectToPage.
        /// </summary>
        public static void SupportedBrowserList(string redirectToPage)
        {
            //System supported browser list
            var supportedBrowserList = "CHROME,EDGE,SAFARI";
            var browser = HttpContext.Current.Request.Browser.Type.ToString().ToUpper();
            if (!supportedBrowserList.Split(',').Any(s => browser.Contains(s)))
                HttpContext.Current.Response.Redirect(redirectToPage);
        }


        #endregion
    }
}
