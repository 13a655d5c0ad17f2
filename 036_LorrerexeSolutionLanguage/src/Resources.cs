/*
 * Holds the names and paths the language code builds on: the cookie name, default language,
 * language folder and supported-languages file. Paths join the application root, the folder and a
 * file name with backslashes.
 */
using System;
using System.IO;
using System.Web;

namespace Lorrerex.eSolution.Language
{
    public class Resources
    {
        public static string LanguageCookieName = "Language";
        public static string DefaultLanguage = "En";
        public static string LanguageFolder = "Language";
        public static string SupportedLanguageFileName = "SupportedLanguage.xml";
        static string _serverPath;

        /// <summary>
        /// Resolved once to the application root and then reused for the whole application.
        /// </summary>
        public static string ServerPath
        {
            get 
            {
                // The root is mapped on first use, which needs a current HttpContext. Set
                // ServerPath beforehand to use these paths outside a request.
                if (_serverPath == null)
                    _serverPath = HttpContext.Current.Server.MapPath("~");

                return _serverPath;
            }
            set { _serverPath = value; }
        }

        public static string GetLanguageFilePath(string languageName)
        {
            // Rejects null, names with invalid file-name characters such as path separators, and
            // "." or "..", so the result names one file inside the language folder. For example,
            // "Fr" maps to <root>\Language\Fr.xml.
            if (languageName == null
                || languageName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || languageName == "." || languageName == "..")
                throw new ArgumentException("Invalid language name.", "languageName");

            return ServerPath + "\\" + LanguageFolder + "\\" + languageName + ".xml";
        }
        
        public static string SupportedLanguageFilePath
        {
            get
            {
                return ServerPath + "\\" + LanguageFolder + "\\" + SupportedLanguageFileName;
            }
        }
    }
}
