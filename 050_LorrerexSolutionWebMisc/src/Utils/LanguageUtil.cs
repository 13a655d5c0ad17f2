/*
 * Looks up translations of UI strings in XML vocabulary files stored under ~/Language on the web
 * server, and writes such files. Each language has a shared folder and per-module subfolders, and
 * empty language or module arguments fall back to the values in the credential given at
 * construction. Translate builds both folder paths, reads each file with Read, and checks the
 * module vocabulary before the shared one. Read and Save rely on HttpContext.Current, so they work
 * only during a web request.
 */
using System;
using System.IO;
using System.Web;
using System.Xml.Serialization;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class LanguageUtil
    {
        private CredentialToken Credential { get; set; }
        /// <summary>
        /// File name appended to both folder paths by Translate; changing it switches every lookup
        /// to another vocabulary file.
        /// </summary>
        public string FileName = "Vocabulary.xml";

        public LanguageUtil(CredentialToken credential)
        {
            Credential = credential;
        }

        public LanguageUtil(string module, string language) : this(new CredentialToken { Module = module, Language = language }) { }

        public string GetSharedFolderPath(string language)
        {
            if (string.IsNullOrEmpty(language)) language = Credential.Language;
            // For example, language "en" yields "~/Language/en/".
            return ("~/Language/" + (language + "/"));
        }

        public string GetModuleFolderPath(string language, string module)
        {
            if (string.IsNullOrEmpty(language)) language = Credential.Language;
            if (string.IsNullOrEmpty(module)) module = Credential.Module;
            // With language "en" and module "Orders" this yields "~/Language/en/Orders/".
            return ("~/Language/" + (language + ("/" + module) + "/"));
        }

        public void Save(LanguageItem file, string path, string fileName)
        {
            string modulePath = HttpContext.Current.Server.MapPath(path);
            string moduleFile = (modulePath + fileName);

            if (!Directory.Exists(modulePath)) Directory.CreateDirectory(modulePath);
            if (!File.Exists(moduleFile)) File.Create(moduleFile).Close();

            XmlSerializer serializer = new XmlSerializer(typeof(LanguageItem));
            // This StreamWriter overwrites any existing content, so the whole file is replaced by
            // the serialized item.
            using (StreamWriter writer = new StreamWriter(moduleFile))
            {
                serializer.Serialize(writer, file);
            }
        }

        public LanguageItem Read(string path, string fileName)
        {
            LanguageItem language = null;
            string modulePath = HttpContext.Current.Server.MapPath(path);
            string moduleFile = (modulePath + fileName);
            // A missing folder or file yields null rather than an exception, and Translate treats
            // null as having no entries.
            if (Directory.Exists(modulePath) && File.Exists(moduleFile))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(LanguageItem));
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(moduleFile))
                {
                    language = (LanguageItem)serializer.Deserialize(reader);
                }
            }

            return language;
        }

        public string Translate(string value, string module = "", string language = "")
        {
            string result = value;

            LanguageItem moduleLanguage = null;
            LanguageItem sharedLanguage = null;

            // Any failure in reading or parsing either file leaves result as the untranslated
            // input, which is then returned.
            try
            {
                moduleLanguage = Read(GetModuleFolderPath(language, module), FileName);
                sharedLanguage = Read(GetSharedFolderPath(language), FileName);

                bool found = false;
                if (moduleLanguage != null)
                {
                    foreach (VocabularyItem vocabulary in moduleLanguage.VocabularyItems)
                    {
                        // Keys are trimmed and compared ignoring case in the current culture. The
                        // loop does not stop at a match, so the last matching entry wins.
                        if (vocabulary.Key != null && vocabulary.Value != null && vocabulary.Key.Trim().Equals(value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            result = vocabulary.Value.ToString().Trim();
                            found = true;
                        }
                    }
                }

                // The shared vocabulary is consulted only when the module file gave no match.
                if (sharedLanguage != null && !found)
                {
                    foreach (VocabularyItem vocabulary in sharedLanguage.VocabularyItems)
                    {
                        if (vocabulary.Key != null && vocabulary.Value != null && vocabulary.Key.Trim().Equals(value, StringComparison.CurrentCultureIgnoreCase))
                        {
                            result = vocabulary.Value.ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
