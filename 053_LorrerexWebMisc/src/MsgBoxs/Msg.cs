using System;
using System.Web;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    /// <summary>
    /// Prompt Type
    /// </summary>
    public enum PromptTypes
    {
        /// <summary>
        /// Alert message
        /// </summary>
        Alert,
        /// <summary>
        /// Error message
        /// </summary>
        Error
    }

    public enum PromptActions
    {
        None,
        /// <summary>
        /// Message box with redirect function
        /// </summary>
        Redirect,
        /// <summary>
        /// It is using within iFrame to update parent page
        /// </summary>
        RedirectToParent,
        RedriectToTop,
        /// <summary>
        /// Message box with back button
        /// </summary>
        HistoryBack
    }
}
