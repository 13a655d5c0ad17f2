/*
 * Emits the message as markup inside a div with id TestCafeMessage, through the startup-script
 * slot, so no dialog and no follow-up action run; an empty message emits nothing.
 */
using System.Linq;
using System.Text;
using System.Web.UI;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    internal class MsgBoxTestCafe : MsgBoxBase
    {
        public static void Prompt(Control p, string message, PromptTypes pt = PromptTypes.Alert, string location = null, PromptActions pa = PromptActions.None)
        {
            if (string.IsNullOrEmpty(message)) return;

            StringBuilder sb = new StringBuilder();

            sb.Append(string.Format("<div id='TestCafeMessage'>{0}</div>", message));

            ScriptManager.RegisterStartupScript(p, p.GetType(), "MsgBoxTestCafe", sb.ToString(), false);
        }       
    }
}
