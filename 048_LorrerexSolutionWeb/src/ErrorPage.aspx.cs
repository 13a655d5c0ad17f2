/*
 * Shows details of the last server error on first load and then clears it. Message, source, help
 * link and stack traces are HTML-encoded, so their text is shown literally rather than read as
 * markup. After load, a script hides the blocking overlay in the top window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Web
{
    public partial class ErrorPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback the labels keep their view-state text, and the error is not read or
            // cleared again.
            if (!Page.IsPostBack)
            {
                string url = Request["url"];
                InitControl(url);
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            // The script runs only when the top window has jQuery, and calls its HideBlockUI once
            // the document is ready.
            string script = "<script type='text/javascript'>if(typeof top.jQuery != \"undefined\"){top.jQuery(document).ready(function(){top.HideBlockUI();});}</script>";
            Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "HideBlockUI", script);
        }

        private void InitControl(string url)
        {
            if(!string.IsNullOrEmpty(url))
            {
                lblUrl.Text = Server.HtmlEncode(url);
            }

            // With no last error the labels stay empty, and ClearError still runs.
            Exception exceptionError = Server.GetLastError();

            if (exceptionError != null)
            {
                Exception inner;
                // For a CustomException the wrapped Exception supplies the text and the inner
                // chain, and lblType shows ExceptionType; for other errors lblType stays empty.
                if (exceptionError is CustomException)
                {
                    var customException = exceptionError as CustomException;
                    lblMessage.Text = Server.HtmlEncode(customException.Exception.Message);
                    lblSource.Text = Server.HtmlEncode(customException.Exception.Source);
                    lblType.Text = Server.HtmlEncode(customException.ExceptionType.ToString());
                    lblHelpLink.Text = Server.HtmlEncode(customException.Exception.HelpLink);
                    inner = customException.Exception.InnerException;
                }
                else
                {
                    lblMessage.Text = Server.HtmlEncode(exceptionError.Message);
                    lblSource.Text = Server.HtmlEncode(exceptionError.Source);
                    lblHelpLink.Text = Server.HtmlEncode(exceptionError.HelpLink);
                    inner = exceptionError.InnerException;
                }
               
                var sbErrDetail = new StringBuilder();
                // The outer exception's stack trace comes first. Then each inner exception's stack
                // trace follows in its own fieldset, walking the chain until InnerException is
                // null.
                sbErrDetail.AppendLine(Server.HtmlEncode(exceptionError.StackTrace));
                while (inner != null)
                {
                    sbErrDetail.AppendLine(string.Format("<fieldset>{0}</fieldset>", Server.HtmlEncode(inner.StackTrace)));

                    inner = inner.InnerException;
                }
                ltlErrDetail.Text = sbErrDetail.ToString();
            }
            //投放在sys页面上的全局错误处理完之后，清空错误信息
            Server.ClearError();
        }
        protected void btnSendEmail_Click(object sender, EventArgs e)
        {
        }
    }
}
