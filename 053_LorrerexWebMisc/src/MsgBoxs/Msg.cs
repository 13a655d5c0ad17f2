/*
 * Defines the message kinds and follow-up actions the MsgBox renderers take; each PromptTypes
 * alias equals Alert or Error, so only two distinct values exist.
 */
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
        Error,
        // The other names the pages use: messages shown as an alert, or as an error.
        Information = Alert, Info = Alert, Msg = Alert, OK = Alert, Ok = Alert, Success = Alert, Completion = Alert,
        Warning = Alert, Exclamation = Alert, UnSorted = Alert, E = Error, Wrong = Error
    }

    /// <summary>
    /// MsgBoxAlert, MsgBoxUiDialog and the Bootstrap modal treat None given with a location as
    /// Redirect.
    /// </summary>
    public enum PromptActions
    {
        None, Nothing = None,
        /// <summary>
        /// Message box with redirect function
        /// </summary>
        Redirect,
        /// <summary>
        /// It is using within iFrame to update parent page
        /// </summary>
        RedirectToParent,
        /// <summary>
        /// Moves the top window, where RedirectToParent moves the parent.
        /// </summary>
        RedriectToTop,
        /// <summary>
        /// Message box with back button
        /// </summary>
        HistoryBack
    }
}
