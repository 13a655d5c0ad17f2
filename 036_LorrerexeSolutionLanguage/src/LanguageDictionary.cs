using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.IO;

namespace Lorrerex.eSolution.Language
{
    public class LanguageDictionary
    {
        /// <summary>
        /// Returns supported languages in the key/value pair.
        /// Key is the name of langagues.
        /// Value is the key of language in the language resource file.
        /// </summary>
        public static Hashtable SupportedLanguages()
        {
            return new LanguageFactory().Manager.GetSupportLanguages();
        }

        /// <summary>
        /// /Returns supported project based on the language in the key/value pair.
        /// </summary>
        public static Hashtable SupportedProjects(string language)
        {
            return new LanguageFactory().Manager.GetSupportProjects(language);
        }

        public static string LoadString(string resouceID)
        {
            // When the current language has no file, every overload returns an empty string rather
            // than failing.
            if (!IsLanguageExist()) return "";

            return new LanguageFactory().Manager.LanguageResource.Eval(resouceID);
        }

        /// <summary>
        /// Don't use if possible. will not supported in next release.
        /// </summary>
        public static string LoadString(string resouceID, string defaultString)
        {
            if (!IsLanguageExist()) return "";

            return new LanguageFactory().Manager.LanguageResource.Eval(resouceID, 
                defaultString);
        }

        public static string LoadString(Page page, string controlID)
        {
            if (!IsLanguageExist()) return "";

            return new LanguageFactory().Manager.LanguageResource.EvalByControlID(
                PageHelper.PeelPageName(page.Page.ToString()),
                controlID);
        }

        /// <summary>
        /// Reads the language from the cookie and falls back to DefaultLanguage when the cookie is
        /// missing or its value could not serve as a file name.
        /// </summary>
        public static string CurrentLanguage
        {
            get 
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies[Resources.LanguageCookieName];

                // The value feeds a file path and a cache key, so a name with path characters or a
                // dot segment is replaced by the default.
                return cookie == null || !IsPlainLanguageName(cookie.Value) ? Resources.DefaultLanguage :
                    cookie.Value.ToString();
            }
            set
            {
                HttpCookie cookie = new HttpCookie(Resources.LanguageCookieName, value);
                // DateTime.MaxValue makes the cookie persistent, so the choice survives browser
                // restarts.
                cookie.Expires = DateTime.MaxValue;

                // The new value is only seen by CurrentLanguage on the next request, because the
                // getter reads the request cookie, not the response.
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// Must stay in step with the check in Resources.GetLanguageFilePath; a name accepted here
        /// but rejected there would throw on every request.
        /// </summary>
        private static bool IsPlainLanguageName(string name)
        {
            return name != null
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "." && name != "..";
        }

        public static DataSet LoadLanguage(string language)
        {
            if (!IsLanguageExist()) return null;

            // A manager of its own: the cached one serves the cookie language to every user.
            return new LanguageManager().LoadLanguage(language);
        }

        public static DataSet GetDSLanguage(string language)
        {
            if (!IsLanguageExist()) return null;

            return new LanguageFactory().Manager.GetDSLanguage(language);
        }

        public static string LanguagePath(string language)
        {
            return Resources.GetLanguageFilePath(language);
        }

        /// <summary>
        /// Checks the file for the cookie language only, not for a language passed to LoadLanguage
        /// or GetDSLanguage.
        /// </summary>
        public static bool IsLanguageExist()
        {
            return File.Exists(LanguagePath(LanguageDictionary.CurrentLanguage));
        }

        /// <summary>
        /// Fires new instance of the language manager.
        /// </summary>
        /// <example>
        /// Calling this method after multi lingual file
        /// has been modified will take immediate effect.
        /// </example>
        public static void LanguageChanged(string language)
        {
            // Only replaces a manager that is already cached; an uncached language is loaded on
            // first use.
            new LanguageFactory().FireRefreshManagerEvent(language);
        }
    }
}
