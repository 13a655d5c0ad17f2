/*
 * Holds the path settings for language files, each built from ServerPath joined with backslashes.
 * ServerPath defaults lazily to the application's base directory and can be overridden by
 * assigning it. With the defaults, GetLanguageFilePath("En") gives "{ServerPath}\Language\En.xml"
 * and LanguagePath gives "{ServerPath}\Language".
 */
using System;
using System.Web;
using Lorrerex.Solution.Language.Utils;
namespace Lorrerex.Solution.Language.Utils
{
    public class LanguageConfig
    {

        public LanguageConfig()
        {
        }


        private static string _serverPath;
        public static string ServerPath
        {
            get
            {
                if (_serverPath == null) { _serverPath = AppDomain.CurrentDomain.BaseDirectory; }
                return _serverPath;
            }
            set { _serverPath = value; }
        }
  
        public static string LanguageCookieName = "Language";
        /// <summary>
        /// Used by Lang.CurrentLanguage when the cookie is missing or holds an invalid name.
        /// </summary>
        public static string DefaultLanguage = "En";

        public static string  LanguageFolder="Language";
        public static string SupportedLanguageFileName = "SupportedLanguage.xml";

        public static string GetLanguageFilePath(string languageName)
        { 
            return ServerPath + "\\" + LanguageFolder + "\\" + languageName + ".xml";
        }

        public static string SupportedLanguageFilePath
        {
            get { return ServerPath +"\\" +LanguageFolder + "\\" + SupportedLanguageFileName; }
        }

        public static string LanguagePath
        {
            get { return ServerPath +"\\"+  LanguageFolder; }
        }
    }

   
}
