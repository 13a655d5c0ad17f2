/*
 * Shows a prompt through a jAlert function, taking the top window's one when it exists and the
 * current window's otherwise. The message, a type word and an optional title are passed as encoded
 * string arguments; with an action set, its script is passed both in a result callback and in the
 * close function of an options object.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    /// <summary>
    /// Message box using UI Dialog
    /// </summary>
    internal sealed class MsgBoxUiDialog : MsgBoxBase
    {
        public static void Prompt(Control p, string message, PromptTypes pt = PromptTypes.Alert, string location = null, PromptActions pa = PromptActions.None, string title = null)
        {
            // An empty message registers nothing, redirect included.
            if (string.IsNullOrEmpty(message)) return;

            StringBuilder sb = new StringBuilder();

            // Encode the message as a javascript string literal
            message = HttpUtility.JavaScriptStringEncode(message.Replace("\r", "").Replace("\n","").Replace(":.",":"));

            //webserver asynchronous
            sb.Append("<script language='javascript'>");

            // Error gives "error"; every other value, being an alias of Alert, gives "highlight".
            string alertType = "highlight";

            if (pt == PromptTypes.Error)
                alertType = "error";

            // A location with None means Redirect, as in the other renderers.
            if (!string.IsNullOrEmpty(location) && pa == PromptActions.None)
                pa = PromptActions.Redirect;

            string mode = string.Empty;

            if (pa != PromptActions.None)
            {                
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

                sb.AppendLine("var hideCloseBtn = { close : function() { " + mode + " } }; ");
                // The typeof test covers top's jQuery lacking jAlert, but still reads top.$, which
                // must exist.
                sb.AppendLine(string.Format("var j$ = typeof(top.$.jAlert) != 'undefined' ? top.$.jAlert : $.jAlert;\r\n j$('{0}', '{1}', function (result) {{ ", message, alertType));
                sb.AppendLine(mode);
                sb.AppendLine("}");
                // A non-empty title is encoded and quoted, else the literal null is passed; e.g.
                // title "Done" ends the call with ,hideCloseBtn,'Done');
                sb.AppendLine(string.Format(",hideCloseBtn,{0});", !string.IsNullOrEmpty(title) ? string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(title)) : "null"));
            }
            else
            {
                // With no action, the callback and options are null.
                sb.AppendLine(string.Format("var j$ = typeof(top.$.jAlert) != 'undefined' ? top.$.jAlert : $.jAlert;\r\n j$('{0}', '{1}', null, null, {2});", message, alertType, 
                    !string.IsNullOrEmpty(title) ? string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(title)) : "null"));
            }

            sb.Append("</script>");

            // Registered as a client script block, which ASP.NET writes at the start of the form
            // rather than the end.
            ScriptManager.RegisterClientScriptBlock(p, p.GetType(), "MsgBoxUiDialog", sb.ToString(), false);
        }
    }
}
