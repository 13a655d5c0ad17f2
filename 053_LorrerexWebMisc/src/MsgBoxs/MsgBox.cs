/*
 * Routes a prompt to one renderer chosen by the MessageType app setting, compared in lower case so
 * 'Bootstrap' and 'bootstrap' match alike; an unlisted value shows nothing. Validate skips this
 * choice and always writes a Bootstrap inline alert.
 */
using System;
using System.Configuration;

namespace Lorrerex.Web.Misc.MsgBoxs
{
    public sealed class MsgBox
    {
        public const string Alert = "Alert";
        public const string UiDialog = "UiDialog";

        public static void Validate(System.Web.UI.Control p, string message, string id)
        {
            MsgBoxBootstrap.Alert(p, message, id);
        }

        public static void Prompt(System.Web.UI.Control p, string message, PromptTypes pt = PromptTypes.Alert, 
            string location = null, PromptActions pa = PromptActions.None, string title = null, string id = null)
        {
            var msgType = ConfigurationManager.AppSettings["MessageType"];
            // An unset setting becomes UiDialog, which lowers to 'uidialog' and picks the jAlert
            // dialog.
            msgType = msgType ?? UiDialog;

            switch(msgType.ToLower())
            {
                case "alert":
                    MsgBoxAlert.Prompt(p, message, pt, location, pa);
                    break;
                case "uidialog":
                    // On mobile user agents, MobileMessageType 'alert' (matched exactly,
                    // case-sensitive) swaps in window.alert, dropping the title.
                    if (Lorrerex.Web.Misc.Utils.MobileUtil.IsMobileUserAgent && ConfigurationManager.AppSettings["MobileMessageType"] == "alert")
                        MsgBoxAlert.Prompt(p, message, pt, location, pa);
                    else
                        MsgBoxUiDialog.Prompt(p, message, pt, location, pa, title);

                    break;
                case "testcafe":
                    MsgBoxTestCafe.Prompt(p, message, pt, location, pa);
                    break;
                case "bootstrap":
                    // Only this path passes the id on.
                    MsgBoxBootstrap.Prompt(p, message, pt, location, pa, title, id);
                    break;
            }
        }
    }
}
