/*
 * In-memory text for one language, mapping lowercase project_page keys to lists of ID/Value
 * entries. A missing key gives an empty list rather than an exception, so every lookup falls
 * through to its default. Shared text sits under share_default and is searched by both Eval
 * overloads, while page text is searched by EvalByControlID and returned whole by
 * EvalPageControls. Each search scans in order and returns the first ID that matches.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Language.Resource
{
    public class Resource
    {
        /// <summary>
        /// LanguageManager builds this key from project folder share and page file default.xml.
        /// </summary>
        public const  string SHAREDFOLDERNAME="share_default";

        public string Name;

        public Dictionary<string, List<ResourceElement>> Entities = new Dictionary<string, List<ResourceElement>>();

        public Resource()
        {
        }

        public Resource(string name, Dictionary<string, List<ResourceElement>> entities)
        {
            this.Name = name;
            // The caller's dictionary is kept by reference, so later changes to it show up here.
            this.Entities = entities;
        }

        ~Resource()
        {
        }

        public virtual void Dispose()
        {
        }

        public List<ResourceElement> GetResource(string key)
        {
            List<ResourceElement> value=new List<ResourceElement>();
            
            // TryGetValue sets value to null on a miss, so a new empty list replaces it.
            if (!Entities.TryGetValue(key, out value ))
                value = new List<ResourceElement>();

            return value;
        }

        public List<ResourceElement> GetSharedResource()
        { 
           return GetResource(SHAREDFOLDERNAME);
        }

        public string Eval(string resourceID)
        {
            List<ResourceElement> source = this.GetSharedResource();
            foreach (ResourceElement ele in source)
            {
                // IDs are compared ordinally and with case, and the first match wins if an ID
                // repeats.
                if (ele.ID == resourceID)
                    return ele.Value ;
            }
            return "";
        }

      
        public string Eval(string resourceID, string defaultString)
        {
            List<ResourceElement> source = this.GetSharedResource();
            foreach (ResourceElement ele in source)
            {
                if(ele.ID==resourceID)
                    return ele.Value  ;
            }
            return defaultString;
        }

        /// <summary>
        /// The page argument must be the lowercase project_page key, such as admin_login, or the
        /// search finds nothing and returns "".
        /// </summary>
        public string EvalByControlID(string page, string controlID)
        {
            List<ResourceElement> source = GetResource(page);
            foreach (ResourceElement element in source)
            {
                if (element.ID == controlID)
                    return element.Value ;
            }

            return "";
        }


        public List<ResourceElement> EvalPageControls(string page)
        {
            return this.GetResource(page);
        }
    }
}
