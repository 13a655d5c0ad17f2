/*
 * Applies translated text to an ASP.NET page. A new LanguageFactory supplies the manager, whose
 * resource list for the page name taken from page.Page.ToString() goes to PageHelper, which sets
 * the control text.
 */
using System.Web.UI;


namespace Lorrerex.Solution.Language
{
    public class PageRender : IRenderPage
    {
        public PageRender()
        {
        }

        ~PageRender()
        {
        }

        /// <summary>
        /// 设置页面语言
        /// </summary>
        public static void SetPageLanguage(Page page)
        {
            LanguageFactory langFactory = new LanguageFactory();
            PageHelper.SetPageControlsText(page, langFactory.Manager.LanguageResource.EvalPageControls(PageHelper.PeelPageName(page.Page.ToString())));
        }
    }
}
