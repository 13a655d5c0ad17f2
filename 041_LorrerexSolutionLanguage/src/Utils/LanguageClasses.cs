/*
 * Loads translated texts from XML files and applies them to ASP.NET pages. LanguageFactory keeps
 * one LanguageManager per language name in the application cache, keyed by the language string,
 * and builds it on first use for the cookie language. A LanguageManager fills its LanguageResource
 * by reading every Language\{language}\{project}\{page}.xml file into a list of LanguageItem rows
 * keyed "project_page". PageRender takes the list for the current page's key and hands it to
 * PageHelper. PageHelper flattens the page's control tree, finds each item's control by ID and
 * sets its text according to the control's type.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace Lorrerex.Solution.Language.Utils
{
    /// <summary>
    /// A row of SupportedLanguage.xml as mapped by DataSetHelper: Name becomes the dictionary key,
    /// LocalName its display value, and Supported must be "Y", in any case, for the language to be
    /// listed.
    /// </summary>
    public class LanguageElement
    {


        #region Methods

        #endregion

        #region Fields
        private string _name;
        private string _localName;
        private string _supported;
        #endregion Fields

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }


        public string LocalName
        {
            get { return _localName; }
            set { _localName = value; }
        }

        public string Supported
        {
            get { return _supported; }
            set { _supported = value; }
        }

        #endregion Properties

        #region Constructors

        ~LanguageElement()
        {
        }

        public LanguageElement()
        {
        }

        #endregion Constructors

        #region Destructor

        public virtual void Dispose()
        {
        }

        #endregion Destructor - Dispose
    }

    public class LanguageFactory
    {
        private LanguageManager _manager;

        public LanguageFactory()
        {
        }

        public LanguageManager Manager
        {
            get
            {

                // Each access re-reads the language cookie and builds a manager on a cache miss.
                // The cached instance is shared by every request using that language, and
                // Cache.Insert without expiry arguments sets no timeout, so edits on disk appear
                // only after FireRefreshManagerEvent or an eviction.
                System.Web.Caching.Cache cache = HttpContext.Current.Cache;
                if (cache[Lang.CurrentLanguage] == null)
                {
                    cache.Insert(Lang.CurrentLanguage, new LanguageManager(Lang.CurrentLanguage));
                }

                _manager = (LanguageManager)cache[Lang.CurrentLanguage];
                return _manager;

            }
            set { _manager = value; }
        }

        public void FireRefreshManagerEvent(string language)
        {
            System.Web.Caching.Cache cache = HttpContext.Current.Cache;
            // Only an already cached language is reloaded; an uncached one is loaded lazily by
            // Manager on its next use.
            if (cache[language] == null) { return; }
            
            cache.Insert(language, new LanguageManager(language));

        }

      

    }

    public class LanguageManager
    {
        #region Methods

        #endregion

        public LanguageManager()
        {
        }

       
        
        public LanguageManager(DataSet ds)
        {
        }

        /// <summary>
        /// The argument is used as a language name, and all of its page files are loaded at
        /// construction; Manager and FireRefreshManagerEvent use this constructor.
        /// </summary>
        public LanguageManager(string xml)
        {
            this.LoadLanguage2(xml);
        }

        #region Fields

        /// <summary>
        /// Filled by LoadLanguage2; the lookups made through Lang and PageRender read it.
        /// </summary>
        public LanguageResource Language = new LanguageResource();

        #endregion Fields

        #region Properties

        #endregion Properties

        #region Constructors

        ~LanguageManager()
        {
        }


        #endregion Constructors

        #region Destructor

        public virtual void Dispose()
        {
        }

        #endregion Destructor - Dispose

        public Dictionary<string,string> GetSupportLanguages()
        {
            List<LanguageElement> list = new List<LanguageElement>();

            Dictionary<string, string> languages = new Dictionary<string, string>();

            DataSet ds = new DataSet();

            ds.ReadXml(LanguageConfig.SupportedLanguageFilePath);
            list=DataSetHelper.DatasetToList<LanguageElement>(ds);

            foreach (LanguageElement l in list)
            {
                // Only rows whose Supported is "Y", in any case, are listed, and a repeated Name
                // makes Add throw.
                if (l.Supported.ToUpper() == "Y")
                languages.Add(l.Name, l.LocalName);
            }
            return languages ;

        }

        public Dictionary<string, string> GetSupportProjects2(string language)
        {
            string p = LanguageConfig.LanguagePath + "\\" + language;
            // Each subfolder of the language folder is a project, and its name serves as both key
            // and value; a missing language folder throws DirectoryNotFoundException.
            string[] dirs = Directory.GetDirectories(p);

            Dictionary<string, string> projects = new Dictionary<string, string>();
            foreach (string pr in dirs)
                projects.Add(Path.GetFileName(pr), Path.GetFileName(pr));
              
              return projects;
          
        }





        public Dictionary<string, string> GetProjectPages(string language,string project)
        {
            string p = LanguageConfig.LanguagePath +"\\"+ language + "\\"+ project;
            // Every file in the project folder counts as a page, keyed by its name without
            // extension, so two files that differ only in extension make Add throw.
            string[] pages = Directory.GetFiles(p);

            Dictionary<string, string> projects = new Dictionary<string, string>();
            foreach (string pr in pages)
                projects.Add(Path.GetFileNameWithoutExtension(pr), Path.GetFileNameWithoutExtension(pr));

            return projects;

        }

        /// <summary>
        /// Reads the single file Language\{language}.xml and sets the name, but leaves Entities
        /// untouched, unlike LoadLanguage2.
        /// </summary>
        public DataSet LoadLanguage(string language)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(LanguageConfig.GetLanguageFilePath(language));
            this.Language.Name = language;
            
            return ds;
        }

        public DataSet LoadLanguage2(string language)
        {
            this.Language.Name = language;

            DataSet result = new DataSet();
            Dictionary<string, string> projects = GetSupportProjects2(language);

            foreach (KeyValuePair<string, string> kvpPr in projects)
            {
                Dictionary<string, string> pages = GetProjectPages(language, kvpPr.Key);
                foreach (KeyValuePair<string, string> kvpPg in pages)
                {
                    // ".xml" is appended to the page key whatever the file's real extension was.
                    string path = LanguageConfig.LanguagePath + "\\" + language + "\\" + kvpPr.Key + "\\" + kvpPg.Key + ".xml";
                   
                    DataSet pageDs = new DataSet();
                    pageDs.ReadXml(path);
                    result.Merge(pageDs);
                    // Keys are lowercase "project_page": for example, folder "Share" with page
                    // "Default" gives "share_default", the shared key LanguageResource looks up.
                    // Adding a key twice throws, so calling this again on the same manager fails
                    // once any page exists.
                    this.Language.Entities.Add(kvpPr.Key.ToLower() + "_" + kvpPg.Key.ToLower(), DataSetHelper.DatasetToList<LanguageItem>(pageDs));
                 
                }
            }

            return result;
        }


        public DataSet GetLanguage(string language) 
        {
            DataSet result = new DataSet();
            Dictionary<string, string> projects = GetSupportProjects2(language);

            foreach (KeyValuePair<string, string> kvpPr in projects)
            {
                Dictionary<string, string> pages = GetProjectPages(language, kvpPr.Key);
                foreach (KeyValuePair<string, string> kvpPg in pages)
                {
                    string path = LanguageConfig.LanguagePath + "\\" + language + "\\" + kvpPr.Key + "\\" + kvpPg.Key + ".xml";

                    // Every page file is read into the same DataSet, whereas LoadLanguage2 reads
                    // each file into its own DataSet and merges it.
                    result.ReadXml(path);
                }
            }
            
            return result;
        }

      
    }

    class PageHelper
    {
        public static string PeelPageName(string pageName)
        {
            // Strips the "ASP." namespace and "_aspx" suffix from a compiled page's type name: for
            // example, "ASP.hr_employee_aspx" gives "hr_employee".
            return pageName.Replace("ASP.", "").Replace("_aspx", "");
        }

        [Obsolete]
        private static void SetText<T>(T obj, string text) where  T:System.Web.UI.ITextControl
        {
            obj.Text = text;  
        }

        private static void SetText(ref System.Web.UI.Control ctrl, string value)
        {
            Type tt = ctrl.GetType();
            // Sets the first public property named Text that reflection finds; a control without
            // one is left unchanged, and a read-only Text makes SetValue throw.
            System.Reflection.PropertyInfo[] props = tt.GetProperties();
            foreach (System.Reflection.PropertyInfo propInfo in props)
            {
                if (propInfo.Name == "Text")
                {
                    propInfo.SetValue(ctrl, value,null);
                    break;

                }

            }
        }


        private static void SetPanelText(ref System.Web.UI.Control ctrl, string value)
        {
            System.Web.UI.WebControls.Panel pn = (System.Web.UI.WebControls.Panel)ctrl; 
            // GroupingText is the Panel's caption, rendered as the legend of a fieldset.
            pn.GroupingText = value;
        }

        private static void SetText(ref System.Web.UI.Control ctrl,string[] items,string  value)
        {
            Type tt = ctrl.GetType();
           
            try 
            {
                // items is either {id, header} or {id, index, header}, and the header name is
                // always its last element.
                int i = (items.Length == 2) ? 0 : Convert.ToInt32(items[1]);
                string headerslename = (items.Length == 2) ? items[1] : items[2];

                // Only a control whose runtime type is exactly GridView is handled. The first row
                // inside its first child is walked, and every cell whose text equals the header
                // name, ignoring case, gets the new text.
                if (tt.ToString() == "System.Web.UI.WebControls.GridView")
                {
                    System.Web.UI.WebControls.GridView grd = (System.Web.UI.WebControls.GridView)ctrl ;
                    for (int j = 0; j < grd.Controls[0].Controls[0].Controls.Count; j++)
                    {
                         System.Web.UI.WebControls.DataControlFieldHeaderCell txt = (System.Web.UI.WebControls.DataControlFieldHeaderCell)(grd.Controls[0].Controls[0].Controls[j]);
                         if (txt.Text != null && txt.Text.ToUpper() == headerslename.ToUpper())
                             txt.Text = value;  
                    }
                
                }

            }
            catch (Exception err)
            {

                // The failure is rethrown as a plain Exception carrying only the message, and
                // SetPageControlsText then wraps it again.
                throw new Exception(err.Message);
            }
  
        }

        public static void SetPageControlsText(System.Web.UI.Page page, List<LanguageItem> pageControls)
        {
            // A page with no entity in the resource passes null here and is left untouched.
            if (pageControls == null) { return; }
            List<System.Web.UI.Control> lstControls = new List<System.Web.UI.Control>();

            // The control tree is flattened once, so each item lookup is a linear scan of this
            // list.
            GetPageControls(page, ref lstControls);


            foreach (LanguageItem pgc in pageControls)
            {
                try
                {
                    System.Web.UI.Control ctrl = FindControl(lstControls, pgc.ID);
                    if (ctrl != null)
                    {
                        // Dispatch is on the exact runtime type name, so subclasses of GridView or
                        // Panel fall through to the reflection-based default.
                        switch (ctrl.GetType().ToString())
                        {
                            case "Lorrerex.eSolution.Controls.UltraWebGrid":
                            case "System.Web.UI.WebControls.GridView":
                                SetText(ref ctrl, new string[] { pgc.ID, pgc.Value }, pgc.Value.ToString());
                                break;
                            case "System.Web.UI.WebControls.Panel":
                                SetPanelText(ref ctrl, pgc.Value.ToString());
                                break;
                            default:
                            SetText(ref ctrl, pgc.Value.ToString());
                            break;
                        }
                    }
                }
                catch (Exception err)
                {
                    // The first failing item stops the loop, and the items after it are not
                    // applied; a null Value also ends up here through ToString.
                    throw new InvalidControlException("Unsupported control [" + pgc.ID + "] " + err.Message );
                }
            }
        }



        public static System.Web.UI.Control FindControl(List<System.Web.UI.Control> controls, string id)
        {
            foreach (System.Web.UI.Control ctrl in controls)
            {
                // When IDs repeat across naming containers, the first control in depth-first order
                // wins; a null id matches the first control that has no ID.
                if (ctrl.ID ==   id)

                    return ctrl;

            }

            return null;
        }



        public static void GetPageControls(System.Web.UI.Control control,ref List<System.Web.UI.Control> controls)
        {
            // A pre-order walk: each control is added before its children, and the starting
            // control itself is not added.
            foreach (System.Web.UI.Control ctr in control.Controls)
            {
                if (ctr.HasControls())
                {
                    controls.Add(ctr);
                    GetPageControls(ctr,ref controls);
                }
                else
                {
                    controls.Add(ctr);
                }
            }
        }

        [Obsolete]
        static void log(string message)
        {
            System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(@"c:\temp.txt", true);

            //to write data to a file use WriteLine method
            //You should give your text as a parameter
            streamWriter.WriteLine(message);

            //StreamWriter class creates a buffer to store data temporary so it is necesarry to clrea the buffer
            streamWriter.Flush();

            //StreamWriter class implements IDisposable interface so we need to close the file after using it. Otherwise the resource will not be released
            streamWriter.Close();

        }
        
    }


    public class PageRender : IRenderPage
    {

        public PageRender()
        {
        }


        ~PageRender()
        {
        }

        public static void SetPageLanguage(System.Web.UI.Page page)
        {
            // The item list for the page's key in the cookie language; it is null when that
            // language has no file for this page.
            List<LanguageItem> controls = new LanguageFactory().Manager.Language.EvalPageControls(PageHelper.PeelPageName( page.Page.ToString()));
            PageHelper.SetPageControlsText(page, controls);
        }

    }


    /// <summary>
    /// Holds a page reference behind IRenderContex; its finalizer and Dispose do no work.
    /// </summary>
    public class RenderContex : IRenderContex
    {

        #region Methods

        #endregion

        #region Fields
        private System.Web.UI.Page _page;
        #endregion Fields

        #region Properties

        #endregion Properties

        #region Constructors

        ~RenderContex()
        {
        }

        public RenderContex()
        {
        }

        #endregion Constructors

        #region Destructor

        public virtual void Dispose()
        {
        }

        #endregion Destructor - Dispose



        public System.Web.UI.Page page
        {
            get { return _page; }
            set { _page = value; }
        }
    }
}
