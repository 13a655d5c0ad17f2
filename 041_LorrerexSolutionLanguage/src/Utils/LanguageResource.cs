/*
 * Holds one language's texts as lists of LanguageItem keyed by entity name, "project_page" for
 * page files. Lookups by resource ID search only the "share_default" entity, while lookups by page
 * use that page's own list. Within a list, the first item with a matching ID wins. A missing
 * entity yields null from GetResource, an empty string from Eval and EvalByControlID, and the
 * given default from the two-argument Eval.
 */
using System.Collections.Generic;
using System.Web;

namespace Lorrerex.Solution.Language.Utils
{
    public class LanguageResource
    {
        #region Methods

        #endregion

        #region Fields
        /// <summary>
        /// The entity key of the shared texts, from project folder "share" and page "default".
        /// </summary>
        public const string SHAREDFOLDERNAME="share_default";

        public string Name;

        #endregion Fields

        #region Properties

        #endregion Properties

        #region Constructors

        ~LanguageResource()
        {
        }

        public Dictionary<string, List<LanguageItem>> Entities = new Dictionary<string, List<LanguageItem>>();


        public LanguageResource()
        {
        }

        public LanguageResource(string name, Dictionary<string, List<LanguageItem>> entities)
        {
            this.Name = name;
            this.Entities = entities;
        }



        #endregion Constructors

        #region Destructor

        public virtual void Dispose()
        {
        }

        #endregion Destructor - Dispose


        public List<LanguageItem> GetResource(string key)
        {
            List<LanguageItem> result = new List<LanguageItem>();
            // TryGetValue sets result to null when the key is absent, so the list created above is
            // discarded and callers get null rather than an empty list.
            Entities.TryGetValue(key, out result);

            return result;
        }

        /// <summary>
        /// Get all of share languages.
        /// </summary>
        public List<LanguageItem> GetSharedResource()
        {
            return GetResource(SHAREDFOLDERNAME);
        }


        public string Eval(string resourceID)
        {
            List<LanguageItem> sharedList = GetSharedResource();
            if (sharedList != null)
                foreach (LanguageItem item in sharedList)
                {
                    if (item.ID == resourceID) 
                        return item.Value;
                }
            

            return "";
        }

        public string Eval(string resourceID,string defaultString)
        {
           
            List<LanguageItem> sharedList = GetSharedResource();
            if (sharedList == null) { return defaultString; }
            foreach (LanguageItem item in sharedList)
            {
                    if (item.ID == resourceID) 
                        return item.Value;
                
            }

            return defaultString;
        }

        public string EvalByControlID(string page, string controlID)
        {
            List<LanguageItem> list = GetResource(page);
            if (list == null) { return ""; }
            foreach (LanguageItem item in list)
            {
                if (item.ID == controlID)
                    return item.Value;
            }
            return "";
        }
        

       

        /// <summary>
        /// Get value of page controls.
        /// </summary>
        /// <param name="page">
        ///page : The page name as key in entities.</param>
        public List<LanguageItem> EvalPageControls(string page)
        {
            return GetResource(page);
        }

    }
}
