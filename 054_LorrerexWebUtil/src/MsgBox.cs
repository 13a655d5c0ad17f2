/*
 * Shows browser alerts and does client-side redirects for a Web Forms page. Each method builds a
 * small JavaScript block and registers it as a startup script, so it runs when the page's response
 * loads. The message helpers all go through Prompt, which picks ScriptManager or ClientScript
 * registration. The redirect helpers register through ClientScript directly. Startup scripts are
 * unique by type and key. A second Prompt in the same request is therefore ignored, as is a second
 * redirect helper call. A Prompt and a redirect use different types, so both can run.
 */
using System;
using System.Web;
using System.Web.UI;


namespace Lorrerex.WebUtil
{
    public class MsgBox
    {

        public MsgBox()
        {
        }

        /// <summary>
        /// Line breaks are made uniform as \n before encoding, and ":." becomes ":".
        /// JavaScriptStringEncode then escapes quotes and newlines, so the text cannot end the
        /// single-quoted alert argument early. For example, "Saved:.\r\nOK" is shown as "Saved:"
        /// and "OK" on two lines.
        /// </summary>
        private static void Prompt(Page WebPage, string Msg)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(Msg))
                Msg = Msg.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace(":.", ":");
            sb.Append("<script language='javascript'>"); 
            sb.Append("window.alert('" + HttpUtility.JavaScriptStringEncode(Msg) + "');");
            sb.Append("</script>"); 
            // Mono's ScriptManager drops the script when the page has no ScriptManager; .NET hands it to ClientScript.
            if (ScriptManager.GetCurrent(WebPage) == null) WebPage.ClientScript.RegisterStartupScript(typeof(Page), "MsgBox", sb.ToString(), false);
            else ScriptManager.RegisterStartupScript(WebPage,typeof(Page),"MsgBox", sb.ToString(),false); 
        }

        /// <summary>
        /// Shows the alert and asks WebControl.SetFocus for the control. It always returns false,
        /// so a validation routine can return this call's result directly. InvalidInput and
        /// CodeExist behave the same way.
        /// </summary>
        public static bool MandatoryFail(Page page, string field, System.Web.UI.Control c)
        {
            MsgBox.Prompt(page, field + " is mandatory field.");
            WebControl.SetFocus(page, c);
            return false;
        }
        public static bool InvalidInput(Page page, string field, System.Web.UI.Control c)
        {
            MsgBox.Prompt(page, field + " has invalid input. Please check again."); 
            WebControl.SetFocus(page, c);
            return false;
        }
        public static void UpdateSuccess(Page page)
        {
            MsgBox.Prompt(page, "Update Successfully.");
        }
        public static void SaveSuccess(Page page)
        {
            MsgBox.Prompt(page, "Save Successfully.");
        }
        public static void DeletSuccess(Page page)
        {
            MsgBox.Prompt(page, "Data Deleted.");
        }

        public static bool CodeExist(Page page, string field, System.Web.UI.Control c)
        {
            MsgBox.Prompt(page, field + " exist.");
            WebControl.SetFocus(page, c);
            return false;
        }
		
        /// <summary>
        /// Shows the exception's Source and Message. A null Source still gives ", message", because
        /// string concatenation treats null as empty.
        /// </summary>
        public static void ErrCatch(Page page, Exception err)
        {
            MsgBox.Prompt(page, err.Source + ", " + err.Message);
        }

        public static void SessionExpired(Page page)
        {
            MsgBox.Prompt(page, "Session has Expired.");
        }

        public static void ErrPrompt(Page page,String str)
        {
            MsgBox.Prompt(page, "Error: " + str);
        }

        public static void DuplicateError(Page page)
        {
            MsgBox.Prompt(page, "Duplicate Employee ID");
        }
        public static void MsgPrompt(Page page, String str)
        {
            MsgBox.Prompt(page, str);
        }

        /// <summary>
        /// The alert runs first and the redirect to strLocation follows in the same script.
        /// Apostrophes are removed from the message before encoding, and a null message throws at
        /// Replace.
        /// </summary>
        public static void PromptAndRedirect(Page page, string strMsg, string strLocation)
        {
            string strScript = string.Empty;
            strMsg=strMsg.Replace("'", "");
            strScript += "<script language='javascript'>";
            strScript += "  window.alert('" + HttpUtility.JavaScriptStringEncode(strMsg) + "');window.location='" + HttpUtility.JavaScriptStringEncode(strLocation) + "';";
            strScript += "</script>";
            // This three-argument overload does not add script tags, which is why the string
            // carries its own.
            page.ClientScript.RegisterStartupScript(typeof(MsgBox), "MsgBox", strScript);
        }

        /// <summary>
        /// The same as PromptAndRedirect, but it navigates window.parent. That targets the frame
        /// containing this page, or the page itself when it is not framed.
        /// </summary>
        public static void PromptAndRedirectToParent(Page page, string strMsg, string strLocation)
        {
            string strScript = string.Empty;
            strMsg=strMsg.Replace("'", "");
            strScript += "<script language='javascript'>";
            strScript += "  window.alert('" + HttpUtility.JavaScriptStringEncode(strMsg) + "');window.parent.location='" + HttpUtility.JavaScriptStringEncode(strLocation) + "';";
            strScript += "</script>";
            page.ClientScript.RegisterStartupScript(typeof(MsgBox), "MsgBox", strScript);
        }

        public static void RedirectToParent(Page page, string strLocation)
        {
            string strScript = string.Empty;
            strScript += "<script language='javascript'>";
            strScript += "  window.parent.location='" + HttpUtility.JavaScriptStringEncode(strLocation) + "';";
            strScript += "</script>";
            page.ClientScript.RegisterStartupScript(typeof(MsgBox), "MsgBox", strScript);
        }
        /// <summary>
        /// Navigates the outermost window, so every nested frame is replaced by strLocation.
        /// </summary>
        public static void RedirectToTop(Page page, string strLocation)
        {
            string strScript = string.Empty;
            strScript += "<script language='javascript'>";
            strScript += "  window.top.location='" + HttpUtility.JavaScriptStringEncode(strLocation) + "';";
            strScript += "</script>";
            page.ClientScript.RegisterStartupScript(typeof(MsgBox), "MsgBox", strScript);
        }

        /// <summary>
        /// Alerts errMsg, then moves one step back in browser history instead of staying on the
        /// posted page.
        /// </summary>
        public static void AlertAndBack(Page page, string errMsg)
        {
            string strScript = "<script>alert('" + HttpUtility.JavaScriptStringEncode(errMsg) + "');history.back();</script>";
            page.ClientScript.RegisterStartupScript(typeof(MsgBox), "MsgBox", strScript);
        }
    }
}
