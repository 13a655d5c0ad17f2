/*
 * Renders prompts with Bootstrap in two ways: a modal built as markup on the server and appended
 * to the parent window's body, or a dismissible danger alert written into an existing element.
 * Prompt picks the inline alert whenever an id is given and the modal otherwise. Both register
 * their script as a startup script, which ASP.NET places at the end of the form, so the elements
 * it needs already exist.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    /// <summary>
    /// Message box using Bootstrap modal or alert
    /// </summary>
    internal sealed class MsgBoxBootstrap : MsgBoxBase
    {
        public static void Prompt(Control p, string message, PromptTypes pt = PromptTypes.Alert, string location = null, PromptActions pa = PromptActions.None, string title = null, string id = null)
        {
            //Alert if id != null
            if (!string.IsNullOrEmpty(id))
                MsgBoxBootstrap.Alert(p, message, id);
            else
                MsgBoxBootstrap.Modal(p, message, location, pa, title);
        }

        //Bootstrap 4.0 Modals
        public static void Modal(Control p, string message, string location = null, PromptActions pa = PromptActions.None, string title = null)
        {
            // An empty message shows no modal and so skips any redirect too.
            if (string.IsNullOrEmpty(message)) return;

            StringBuilder sbHtml = new StringBuilder();

            // The id is "divPrompt" plus the time to the second, and is how the script finds the
            // modal after appending it.
            string dynamicId = "divPrompt" + DateTime.Now.ToString("yyyyMMddHHmmss");

            // Remove line breaks; the markup is encoded as a javascript string below
            message = message.Replace("\r", "").Replace("\n","").Replace(":.",":");
            
            // The title is HTML-encoded and defaults to "Message"; the Ok and × buttons both close
            // the modal through data-dismiss.
            sbHtml.Append("<div id=\"" + dynamicId+ "\" class=\"modal\" tabindex=\"-1\" role=\"dialog\">")

            .Append("<div class=\"modal-dialog\" role=\"document\">")

            .Append("<div class=\"modal-content\">")

            .Append("<div class=\"modal-header\">")

            .Append("<h5 class=\"modal-title\">" + HttpUtility.HtmlEncode(title ?? "Message") + "</h5>")

            .Append("<button type=\"button\" class=\"close\" data-dismiss=\"modal\" aria-label=\"Close\">")

            .Append("<span aria-hidden=\"true\">&times;</span>")

            .Append("</button>")

            .Append("</div>")

            .Append("<div class=\"modal-body\">")

            .Append(message ?? "")

            .Append("</div>")

            .Append("<div class=\"modal-footer\">")

            .Append("<button type=\"button\" class=\"btn btn-primary\" data-dismiss=\"modal\">Ok</button>")

            .Append("</div>")

            .Append("</div>") //content

            .Append("</div>") //dialog

            .Append("</div>"); //modal


            StringBuilder script = new StringBuilder();
            
            script.Append("<script type='text/javascript'>");
            
            // The markup goes in as one encoded JavaScript literal and is appended through the
            // parent window's jQuery, so from inside an iframe the modal covers the outer page; at
            // top level parent is the window itself.
            script.AppendLine("parent.$('body').append('" + HttpUtility.JavaScriptStringEncode(sbHtml.ToString()) + "');");
            script.AppendLine("var $prompt = parent.$('#" + dynamicId + "');");
           
            if (!string.IsNullOrEmpty(location) && pa == PromptActions.None)
                pa = PromptActions.Redirect;

            string mode = "";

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

                // The action runs on hidden.bs.modal, after the user closes the modal, and moves
                // this frame's window unless the action names parent or top; with None no handler
                // is bound.
                script.AppendLine("$prompt.on('hidden.bs.modal', function () { " + mode + " });");
            }

            script.AppendLine("$prompt.modal();");
            script.Append("</script>");


            ScriptManager.RegisterStartupScript(p, p.GetType(), "MsgBoxBootstrapModal", script.ToString(), false);
        }

        public static void Alert(Control p, string message, string id)
        {
            // Unlike Modal there is no empty check; a null message throws on Replace.
            message = message.Replace("\r", "").Replace("\n", "").Replace(":.", ":");

            // The close button is appended before encoding, so it becomes part of the element's
            // HTML, and Bootstrap removes the alert when it is clicked.
            string msg = HttpUtility.JavaScriptStringEncode(message + @"<button type='button' class='close free-bs' data-dismiss='alert' aria-label='Close'><span aria-hidden='true'>&times;</span></button>");

            StringBuilder script = new StringBuilder();

            script.Append("<script type='text/javascript'>");
            
            // Looked up in this document, not the parent as Modal does.
            script.AppendLine("var $alert = $('#" + HttpUtility.JavaScriptStringEncode(id) + "');");
            script.AppendLine("$alert.addClass('alert alert-danger alert-dismissible fade show');");
            script.AppendLine("$alert.attr('role', 'alert');");
            script.AppendLine("$alert.html('" + msg+ "');");
            script.AppendLine("$alert.alert();");
            script.Append("</script>");


            // A separate key from Modal, so one request can register both.
            ScriptManager.RegisterStartupScript(p, p.GetType(), "MsgBoxBootstrapAlert", script.ToString(), false);
        }
    }
}
