/*
 * Base class for the renderers, holding a Page-based Prompt and five helpers that each pass
 * PromptTypes.Alert with one fixed action.
 */
using System.Linq;
using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    internal abstract class MsgBoxBase
    {
        public static void Prompt(Page p, string message, PromptTypes pt = PromptTypes.Alert, string location = null, PromptActions pa = PromptActions.None)
        {
        }

        /// <summary>
        /// Prompt and redirect from a page
        /// </summary>
        /// <param name="page">Current page make a call</param>
        /// <param name="errMsg">Alert message</param>
        /// <param name="location">where the next page go</param>
        public static void PromptAndRedirect(Page page, string errMsg, string location)
        {
            Prompt(page, errMsg, PromptTypes.Alert, location, PromptActions.Redirect);
        }

        /// <summary>
        /// Same as PromptAndRedirect but with RedirectToParent, which the renderers write as
        /// parent.window.location.
        /// </summary>
        public static void PromptAndRedirectToParent(Page page, string errMsg, string location)
        {
            Prompt(page, errMsg, PromptTypes.Alert, location, PromptActions.RedirectToParent);
        }

        /// <summary>
        /// Passes a null message, giving only the location and RedirectToParent.
        /// </summary>
        public static void RedirectToParent(Page page, string location)
        {
            Prompt(page, null, PromptTypes.Alert, location, PromptActions.RedirectToParent);
        }

        /// <summary>
        /// RedriectToTop is written by the renderers as top.window.location.
        /// </summary>
        public static void RedirectToTop(Page page, string location)
        {
            Prompt(page, null, PromptTypes.Alert, location, PromptActions.RedriectToTop);
        }

        /// <summary>
        /// No location is passed, as HistoryBack is written as history.back(-1) and reads none.
        /// </summary>
        public static void AlertAndBack(Page page, string errMsg)
        {
            Prompt(page, errMsg, PromptTypes.Alert, null, PromptActions.HistoryBack);
        }
    }
}
