namespace Lorrerex.eSolution.Language
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Collections;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Load language dictionary from xml file and provide basic language support
    /// </summary>
    public class LanguageManager
    {
        /// <summary>
        /// Gets Current Language Resource set
        /// </summary>
        /// <value>LanguageResource</value>
        public Resource LanguageResource = new Resource();

        /// <summary>
        /// Initialize a new instance of the Language Manager.
        /// </summary>
        public LanguageManager() { }

        /// <summary>
        /// Initialize a new instance of the Language Manager.
        /// </summary>
        public LanguageManager(DataSet ds) { }

        /// <summary>
        /// Initialize a new instance of the Language Manager.
        /// </summary>
        public LanguageManager(string xml)
        {
            // The argument is used as a language name that picks the file LoadLanguage reads.
            LoadLanguage(xml);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~LanguageManager() { }

        /// <summary>
        /// Resources Dispose
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>
        /// Get All Support Languages
        /// </summary>
        /// <returns>Hashtable languages</returns>
        public Hashtable GetSupportLanguages()
        {
            List<LanguageElement> entities = new List<LanguageElement>();
            Hashtable htLanguages = new Hashtable();

            //Get All Support Languages
            DataSet ds = new DataSet();

            ds.ReadXml(Resources.SupportedLanguageFilePath);

            entities = DataSetHelper.ConvertDsToList<LanguageElement>(ds);

            foreach (LanguageElement element in entities)
            {
                // Entries flagged other than "Y" are skipped. A missing Supported value throws on
                // ToUpper, and a repeated Name throws from Hashtable.Add.
                if (element.Supported.ToUpper() == "Y")
                    htLanguages.Add(element.Name, element.LocalName);
            }

            return htLanguages;
        }

        /// <summary>
        /// Get All Support Projects
        /// </summary>
        /// <returns>Hashtable projects</returns>
        public Hashtable GetSupportProjects(string language)
        {
            Hashtable htProjects = new Hashtable();

            //Load language file
            DataSet ds = new DataSet();

            ds.ReadXml(Resources.GetLanguageFilePath(language));

            List<ResourceElement> entities = DataSetHelper.ConvertDsToList<ResourceElement>(ds);

            foreach (ResourceElement element in entities)
            {
                // Keys are upper-cased, so "Sales" and "SALES" collapse into one entry whose value
                // keeps the spelling seen first. A null Project throws here.
                if (!htProjects.ContainsKey(element.Project.ToUpper()))
                    htProjects.Add(element.Project.ToUpper(), element.Project);
            }

            return htProjects;
        }

        /// <summary>
        /// Load language resources
        /// </summary>
        /// <param name="language">current language name</param>
        /// <returns>language DataSet</returns>
        public DataSet LoadLanguage(string language)
        {
            DataSet ds = new DataSet();

            ds.ReadXml(Resources.GetLanguageFilePath(language));

            //Set Langauge Manager Name
            LanguageResource.Name = language;
            // Name is assigned before Entities. If the conversion throws, the resource already
            // carries the new name with the old entries.
            LanguageResource.Entities = DataSetHelper.ConvertDsToList<ResourceElement>(ds);
            return ds;
        }

        /// <summary>
        /// Reads the same file as LoadLanguage but leaves LanguageResource unchanged.
        /// </summary>
        public DataSet GetDSLanguage(string language)
        {
            DataSet ds = new DataSet();

            ds.ReadXml(Resources.GetLanguageFilePath(language));

            return ds;
        }
    }
}
