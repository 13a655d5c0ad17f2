/*
 * Picks the ASP.NET theme for a page and may add one matching stylesheet link. AssignTheme starts
 * from the SolutionTheme setting, which a cookie named after the SolutionName setting plus "Theme"
 * can override. It then looks for a page-specific css file in three places; the first one that
 * exists is linked through RegisterStyleSheet, and its theme is applied. IsThemeName screens every
 * cookie-supplied name before use. All members need a current HTTP request.
 */
using System;
using System.IO;
using System.Web;
using System.Configuration;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 主題設定管理類
    /// </summary>
    public static class ThemeHelper
    {
        /// <summary>
        /// Normalised to end in one slash: "/App" becomes "/App/", and "/" stays "/".
        /// </summary>
        public static string ApplicationPath
        {
            get { return HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/"; }
        }
        public static string sCssFolderPath
        {
            get { return ApplicationPath + "css/"; }
        }

        public static string sAppThemeFolderPath
        {
            get { return ApplicationPath + "App_Themes/"; }
        }



        /// <summary>
        /// 設定目前網頁的呈現樣式
        /// </summary>
        /// <param name="page"></param>
        public static void AssignTheme(Page page)
        {
            string sCurrentTheme = "Default";
            // With neither setting present, the cookie read is "eSolutionTheme", and the theme
            // stays "Default" unless a cookie supplies one.
            string sSolutionName = ConfigurationManager.AppSettings["SolutionName"] ?? "eSolution";
            string sSolutionTheme = ConfigurationManager.AppSettings["SolutionTheme"] ?? string.Empty;

            string sCookieTheme = HttpContext.Current.Request.Cookies[sSolutionName + "Theme"] != null ? HttpContext.Current.Request.Cookies[sSolutionName + "Theme"].Value : "";
            // A cookie value is used only if it is a bare folder name, so a value like "../x" is
            // ignored and the configured theme stands.
            if (!string.IsNullOrEmpty(sCookieTheme) && IsThemeName(sCookieTheme)) sSolutionTheme = sCookieTheme;

            // we do this to check if we have a css file for every solution page(ie. Login.aspx.css) and use it as a theme or stylesheet
            if (!string.IsNullOrEmpty(sSolutionTheme))
            {
                string sPageName = Path.GetFileName(HttpContext.Current.Request.PhysicalPath) ?? string.Empty;
                sCurrentTheme = sSolutionTheme;
                if (!string.IsNullOrEmpty(sPageName))
                {

                    // For theme Blue and page Login.aspx, the files are checked in this order:
                    // App_Themes/Blue/Login.aspx.css, css/Blue/Login.aspx.css, then css/Blue/ plus
                    // LoginSession.EApplication plus ".css".
                    List<string> FilePath = new List<string>
                    {
                        HttpContext.Current.Request.MapPath(sAppThemeFolderPath + sSolutionTheme + "/" + sPageName + ".css"),
                        HttpContext.Current.Request.MapPath(string.Format("{0}{1}/{2}.css", sCssFolderPath, sSolutionTheme, sPageName)),
                        HttpContext.Current.Request.MapPath(sCssFolderPath + sSolutionTheme + "/" + LoginSession.EApplication + ".css")
                    };
                    foreach (var i in FilePath)
                    {
                        if (File.Exists(i))
                        {
                            RegisterStyleSheet(page, sSolutionTheme, i);                            
                            // Page.Theme can only be assigned up to PreInit, so AssignTheme must
                            // be called no later than that event.
                            page.Theme = sSolutionTheme;
                            return;
                        }
                    }
                }
            }

            // Looks up a second cookie whose name equals the first cookie's value. If it exists
            // with an empty or valid value, it overrides sCurrentTheme, which otherwise holds the
            // configured theme or "Default".
            HttpCookie themeCookie = HttpContext.Current.Request.Cookies[sCookieTheme];
            if (themeCookie != null && (string.IsNullOrEmpty(themeCookie.Value) || IsThemeName(themeCookie.Value)))
                sCurrentTheme = themeCookie.Value;
            page.Theme = sCurrentTheme;
        }

        /// <summary>
        /// 檢查主題名稱是否為單一資料夾名稱
        /// </summary>
        /// <param name="sTheme"></param>
        /// <returns></returns>
        private static bool IsThemeName(string sTheme)
        {
            // Rejects "", "." and "..", names containing invalid file-name characters, and
            // anything with a directory part; "Blue" passes, but "a/Blue" does not.
            return !string.IsNullOrEmpty(sTheme)
                && sTheme != "." && sTheme != ".."
                && sTheme.IndexOfAny(Path.GetInvalidFileNameChars()) == -1
                && sTheme == Path.GetFileName(sTheme);
        }

        /// <summary>
        /// 附輸css檔案
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="sSolutionTheme"></param>
        /// <param name="sFilePath"></param>
        private static void RegisterStyleSheet(Page currentPage, string sSolutionTheme, string sFilePath)
        {            
            string sPath = string.Empty;
            // The URL folder is chosen from the matched physical path, ignoring case. An
            // App_Themes path maps to App_Themes/{theme}/, a path containing the theme name maps
            // to css/{theme}/, and anything else maps to css/.
            if (sFilePath.ToUpper().IndexOf("APP_THEMES") != -1)
            {                
                sPath = sAppThemeFolderPath + sSolutionTheme + "/";
            }
            else
            {
                if (sFilePath.ToUpper().IndexOf(sSolutionTheme.ToUpper()) != -1)
                {                    
                    sPath = sCssFolderPath + sSolutionTheme + "/";
                }
                else
                {
                    sPath = sCssFolderPath;
                }
            }
            string sLink = "<link type='text/css' rel='stylesheet' href='{0}{1}' ></link>";
            // Only the file name is kept from the physical path; a match under css/Blue for
            // Login.aspx gives the href {root}css/Blue/Login.aspx.css.
            sLink = string.Format(sLink, sPath, Path.GetFileName(sFilePath));

            // Because the key "LoadStyleSheet" is fixed, at most one link is written per page,
            // however often this runs.
            if (!currentPage.ClientScript.IsClientScriptBlockRegistered("LoadStyleSheet"))
            {
                currentPage.ClientScript.RegisterClientScriptBlock(currentPage.GetType(), "LoadStyleSheet", sLink);
            }
        } 
        
    }
	
}
