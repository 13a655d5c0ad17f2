/*
 * Loads language text from a folder tree under Resources.LanguagePath laid out as
 * language\project\page.xml. GetSupportProjects2 lists the project subfolders of one language, and
 * GetProjectPages lists the page files of one project. LoadLanguage2 walks both levels, merges
 * every page into one returned DataSet, and stores each page's rows in LanguageResource.Entities
 * for later lookups. GetDSLanguage does the same walk without touching LanguageResource.
 * GetSupportLanguages reads a separate list of supported languages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
namespace Lorrerex.Solution.Language
{
    public class LanguageManager
    {
        ~LanguageManager()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// 语言资源
        /// </summary>
        public Resource.Resource LanguageResource = new Resource.Resource();
        /// <summary>
        /// LanguageResource stays empty until LoadLanguage or LoadLanguage2 is called.
        /// </summary>
        public LanguageManager()
        {

        }

        public LanguageManager(DataSet ds)
        {
        }


        /// <summary>
        /// The argument is passed straight to LoadLanguage2 as the language folder name, so the
        /// whole tree for that language is read during construction.
        /// </summary>
        public LanguageManager(string xml)
        {
            this.LoadLanguage2(xml);
        }
        /// <summary>
        /// 获取支持的语言
        /// </summary>
        public Dictionary<string, string> GetSupportLanguages()
        {
            List<LanguageElement> list = new List<LanguageElement>();//存储加载的DataSet数据
            Dictionary<string, string> retrunDict = new Dictionary<string, string>();

            DataSet ds = new DataSet();
            ds.ReadXml(Resources.SupportedLanguageFilePath);
            list = DataSetHelper.ConvertDsToList<LanguageElement>(ds);
            foreach (LanguageElement item in list)
            {
                // Returns a Name to LocalName map. A Name that appears twice makes Dictionary.Add
                // throw ArgumentException.
                if (item.Supported.ToUpper() == "Y")
                    retrunDict.Add(item.Name, item.LocalName);
            }
            return retrunDict;
        }

      
        
        /// <summary>
        /// 获取每种语言都有的子项目列表
        /// </summary>
        public Dictionary<string, string> GetSupportProjects2(string language)
        {
            // Each direct subfolder of LanguagePath\language is one project, stored with its
            // folder name as both key and value. For example, ...\en\Admin gives Admin -> Admin.
            string langPath = Resources.LanguagePath + "\\" + language;
            string[] directorys = Directory.GetDirectories(langPath);
            Dictionary<string, string> retrunDict = new Dictionary<string, string>();

            foreach (string dir in directorys)
                retrunDict.Add(Path.GetFileName(dir), Path.GetFileName(dir));

            return retrunDict;
        }

        /// <summary>
        /// 获取项目中所有页面
        /// </summary>
        public Dictionary<string, string> GetProjectPages(string langauge, string project)
        {
            string langPath = Resources.LanguagePath + "\\" + langauge + "\\" + project;
            // Every file is taken, whatever its extension, and the extension is stripped. For
            // example, Login.xml gives Login. Two files that differ only in extension would give
            // the same key and make Add throw.
            string[] files = Directory.GetFiles(langPath);
            Dictionary<string, string> retrunDict=new Dictionary<string,string>();
            
            foreach (string file in files)
                retrunDict.Add(Path.GetFileNameWithoutExtension(file), Path.GetFileNameWithoutExtension(file));

            return retrunDict;
        }


        /// <summary>
        /// 载入某语言，
        /// </summary>
        public DataSet LoadLanguage(string language)
        {
            DataSet ds = new DataSet();
          
            // Reads one file chosen by Resources.GetLanguageFilePath and sets the resource name,
            // but it leaves Entities unchanged.
            ds.ReadXml(Resources.GetLanguageFilePath(language));
            this.LanguageResource.Name = language;
            return ds;
        }

        /// <summary>
        /// 载入某语言，
        /// </summary>
        public DataSet LoadLanguage2(string language)
        {
            // The name is set before any file is read, so it changes even if a later read throws.
            this.LanguageResource.Name = language;
            DataSet ds = new DataSet();
            Dictionary<string, string> projects = this.GetSupportProjects2(language);
            foreach (KeyValuePair<string, string> project in projects)
            {
                Dictionary<string, string> files = this.GetProjectPages(language, project.Key);
                foreach (KeyValuePair<string, string> file in files)
                {
                    // The .xml extension is added back here, because GetProjectPages returned
                    // names without it.
                    string path = Resources.LanguagePath + "\\" + language + "\\" + project.Key + "\\" + file.Key + ".xml";
                    // Reading into the same DataSet each time gathers all pages of the language
                    // into the one DataSet that is returned.
                    ds.ReadXml(path);
                    // A separate DataSet is used so that the list stored for this page holds only
                    // this page's rows.
                    DataSet pageDs = new DataSet();
                    pageDs.ReadXml(path);
                    // The key is project_page in lowercase: project Admin with page Login.xml
                    // gives admin_login, and folder share with default.xml gives share_default,
                    // the shared key. Entities is not cleared first, so a second load into the
                    // same manager throws on the first key that repeats.
                    LanguageResource.Entities.Add(project.Key.ToLower() + "_" + file.Key.ToLower(),DataSetHelper.ConvertDsToList<ResourceElement>(pageDs));
                }
            }

            return ds;
        }

        /// <summary>
        /// Builds the same merged DataSet as LoadLanguage2 but stores nothing in LanguageResource.
        /// </summary>
        public DataSet GetDSLanguage(string language)
        {
                   DataSet ds = new DataSet();
            Dictionary<string, string> projects = this.GetSupportProjects2(language);
            foreach (KeyValuePair<string, string> project in projects)
            {
                Dictionary<string, string> files = this.GetProjectPages(language, project.Key);
                foreach (KeyValuePair<string, string> file in files)
                {
                    string path = Resources.LanguagePath + "\\" + language + "\\" + project.Key + "\\" + file.Key + ".xml";
                    ds.ReadXml(path);
                }
            }

            return ds;
        }
    }
}
