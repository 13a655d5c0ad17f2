/*
 * Holds the shared language settings as mutable statics and builds the language folder's file
 * paths from them. Paths are rooted at the application's base directory unless ServerPath is
 * assigned.
 */
using System;

namespace Lorrerex.Solution.Language
{
    /// <summary>
    /// 资源工具类
    /// </summary>
    public class Resources
    {
        public static string LanguageCookieName = "Language";
        public static string DefaultLanguage = "En";
        public static string LanguageFolder = "Language";
        public static string SupportedLanguageFileName = "SupportedLanguage.xml";
        private static string _serverPath;
        public static string ServerPath
        {
            get
            {
                // Assigning null restores this default on the next read.
                if (_serverPath == null)
                    _serverPath = AppDomain.CurrentDomain.BaseDirectory;
                return _serverPath;
            }
            set
            {
                _serverPath = value;
            }
        }

        public static string GetLanguageFilePath(string languageName)
        {
            // Example: "En" gives ServerPath + "\Language\En.xml"; the name is not checked here.
            return ServerPath + "\\" + LanguageFolder + "\\" + languageName + ".xml";
        }

        public static string SupportedLanguageFilePath
        {
            get
            {
                return ServerPath + "\\" + LanguageFolder + "\\" + SupportedLanguageFileName;
            }
        }

        public static string LanguagePath
        {
            get
            {
                return ServerPath + "\\" + LanguageFolder;
            }
        }
    }
}
