namespace Lorrerex.eSolution.Language
{
    #region Using Directives

    using System.Data.OleDb;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Security.Cryptography;

    #endregion

    /// <summary>
    /// Renders language resources on a page
    /// </summary>
    public class PageRender: IRenderPage
    {
        #region Constuctor, Destructor, and Dispose
        /// <summary>
        /// Initialize a new instance of PageRender class.
        /// </summary>
        public PageRender() { }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PageRender() { }
        #endregion

        #region Methods
        public static void SetPageLanguage(Page page)
        {
            // Without a language the page keeps its design-time text and no translation is looked
            // up.
            if (!LanguageDictionary.IsLanguageExist())
                return;

            // The page is identified by PeelPageName applied to page.Page.ToString().
            // EvalPageControls matches that name ignoring case.
            PageHelper.SetPageControlsText(page, new LanguageFactory().Manager.LanguageResource.EvalPageControls(PageHelper.PeelPageName(page.Page.ToString())));
        }
        #endregion
    }
}
