/*
 * Shows a prompt with the browser's window.alert, then runs the chosen follow-up action, all in
 * one script block registered on the page. Because window.alert blocks until dismissed, a redirect
 * or history step runs only after the user clicks OK.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    /// <summary>
    /// Message box using javascript window.alert function
    /// </summary>
    internal class MsgBoxAlert :MsgBoxBase
    {
        public static void Prompt(Control p, string message, PromptTypes pt = PromptTypes.Alert, string location = null, PromptActions pa = PromptActions.None)
        {
            // A null or empty message registers nothing, so no redirect or back step happens
            // either.
            if (string.IsNullOrEmpty(message)) return;

            // Only \r is removed below, so line breaks stay: "Saved:.\r\nDone" becomes
            // Saved:\nDone in the script and shows on two lines.
            StringBuilder sb = new StringBuilder();

            // Encode the message as a javascript string literal
            message = HttpUtility.JavaScriptStringEncode(message.Replace("\r", "").Replace(":.", ":"));

            //webserver asynchronous
            sb.Append("<script language='javascript'>");
            if (!string.IsNullOrEmpty(message)) sb.Append(string.Format("window.alert('{0}');", message));

            // A location with action None means Redirect; e.g. location "/home.aspx" gives
            // window.location='/home.aspx'; after the alert.
            if (!string.IsNullOrEmpty(location) && pa == PromptActions.None)
                pa = PromptActions.Redirect;

            string mode = string.Empty;

            switch (pa)
            {
                case PromptActions.Redirect:
                    mode = string.Format("window.location='{0}';", HttpUtility.JavaScriptStringEncode(location));
                    break;
                case PromptActions.RedirectToParent:
                    mode = string.Format("{1}window.location='{0}';", HttpUtility.JavaScriptStringEncode(location), "parent.");
                    break;
                case PromptActions.RedriectToTop:
                    mode = string.Format("{1}window.location='{0}';", HttpUtility.JavaScriptStringEncode(location), "top.");
                    break;
                case PromptActions.HistoryBack:
                    mode = "history.back(-1);";
                    break;
            }

            sb.Append(mode);

            sb.Append("</script>");

            // Mono's ScriptManager drops the script when the page has no ScriptManager; .NET hands it to ClientScript.
            if (ScriptManager.GetCurrent(p.Page) == null) p.Page.ClientScript.RegisterClientScriptBlock(p.GetType(), "MsgBoxAlert", sb.ToString(), false);
            else ScriptManager.RegisterClientScriptBlock(p, p.GetType(), "MsgBoxAlert", sb.ToString(), false);
        }        
    }
}
