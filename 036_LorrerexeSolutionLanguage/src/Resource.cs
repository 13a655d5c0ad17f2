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
    /// Basic Resource entities of Languages.
    /// Can be Load from Xml or DataSet
    /// </summary>
    public class Resource
    {
        #region Instance Fields
        public string Name;                                 //Language Name;
        /// <summary>
        /// Must be set before any Eval method runs. The default constructor leaves it null, and the
        /// loops would then throw.
        /// </summary>
        public List<ResourceElement> Entities;              //All Resource Entries
        #endregion

        #region Constructors, Destructors, and Finalizers
        /// <summary>
        /// Initialize a new instance of the Resources class.
        /// </summary>
        public Resource()
        {
        }

        /// <summary>
        /// Initialize a new instance of the Resources class.
        /// </summary>
        public Resource(string name, List<ResourceElement> entities)
        {
            Name = name;
            Entities = entities;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Resource() { }

        /// <summary>
        /// Resource Dispose
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region Methods
        /// <summary>
        /// Get Resource Value from Id
        /// </summary>
        /// <param name="resourceID">ResourceID</param>
        /// <returns>resource value from its resourceId</returns>
        public string Eval(string resourceID)
        {
            foreach (ResourceElement entity in Entities)
            {
                // The first entry whose ID matches exactly, case included, wins. An unknown id
                // gives an empty string, not null.
                if (entity.ID == resourceID)
                    return entity.Value;
            }

            return "";
        }

        /// <summary>
        /// Get Resource Value from Id with Default
        /// </summary>
        /// <param name="resourceID">ResourceID</param>
        /// <param name="defaultString">Default String</param>
        /// <returns>resource value from its resourceId</returns>
        public string Eval(string resourceID, string defaultString)
        {
            foreach (ResourceElement entity in Entities)
            {
                // Same lookup as Eval(resourceID), but a miss returns defaultString unchanged.
                if (entity.ID == resourceID)
                    return entity.Value;
            }

            return defaultString;
        }

        /// <summary>
        /// Get Resource Value from page and Control
        /// </summary>
        /// <param name="page">Page Name</param>
        /// <param name="controlID">Control ID</param>
        /// <returns>resource value</returns>
        public string EvalByControlID(string page, string controlID)
        {
            foreach (ResourceElement entity in Entities)
            {
                // controlID is compared against the entry's ID field. Both it and Page must match
                // exactly, whereas EvalPageControls ignores case on the page name.
                if (entity.ID == controlID && entity.Page == page)
                    return entity.Value;
            }
            return "";
        }

        /// <summary>
        /// Get Resource Value from Page Group By Page
        /// </summary>
        /// <param name="page">Page Name</param>
        /// <returns>resource value from its page and control</returns>
        public Hashtable EvalPageControls(string page)
        {
            Hashtable htPageControls = new Hashtable();

            foreach (ResourceElement entity in Entities)
            {
                // An entry with a null Page throws on ToUpper. Two entries for the same Control on
                // one page make Hashtable.Add throw, and a null Control throws as a key.
                if (entity.Page.ToUpper() == page.ToUpper())
                    htPageControls.Add(entity.Control, entity.Value);
            }

            return htPageControls;
        }
        #endregion
    }
}
