/*
 * Turns navigation codes into page URLs and records the current page and module titles in
 * LoginSession. ProcessRedirect saves a requested "goto" code in LoginSession.GoTo and redirects
 * to Index.aspx; ProcessMain later maps that saved code to a page. ProcessLeftNew builds the menu
 * visibility items from the EPaySlipSession settings. Admin status is decided by an EmpNo of ADMIN
 * or ADMINISTRATOR in any letter case.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.ePaySlip
{
    public class eSolutionProcess
    {

        /// <summary>
        /// A null or unrecognised code returns "" and leaves LoginSession.Page unchanged. Both view
        /// codes go to the same login page and differ only in the Page title they set.
        /// </summary>
        public string ProcessGoTo(object oGoTo)
        {
            string sPage = string.Empty;
            if (oGoTo != null)
            {
                string sGoTo = oGoTo.ToString();
                if (sGoTo == "Pys-ViewPaySlip")
                {
                    sPage = "~/ePaySlip/PaySlipLogin.aspx";
                    LoginSession.Page = "View PaySlip";
                }
                else if (sGoTo == "Pys-ViewPayHistory")
                {
                    sPage = "~/ePaySlip/PaySlipLogin.aspx";
                    LoginSession.Page = "View Pay History";
                }
                else if (sGoTo == "Pys-ChangePwd")
                {
                    sPage = "~/ChangePwd.aspx";
                    LoginSession.Page = "Change Password";
                }
                else if (sGoTo == "Pys-MiscSetup")
                {
                    sPage = "~/MiscSetup.aspx?category=ePaySlip";
                    LoginSession.Page = "Misc Setup";
                }
                else if (sGoTo == "Pys-AccessSetup")
                {
                    sPage = "~/AccessSetup.aspx?category=ePaySlip";
                    LoginSession.Page = "Access Setup";
                }
                else if (sGoTo == "Pys-ActionLog")
                {
                    sPage = "~/ActionLog.aspx?category=ePaySlip";
                    LoginSession.Page = "Action Log";
                }
            }
            return sPage;
        }

        public string ProcessGoToWithDefault()
        {
            string sPage = string.Empty;
            // The ToUpper comparison makes "admin" and "Administrator" both count as
            // administrator.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            {
                sPage = "~/MiscSetup.aspx?category=ePaySlip";
                LoginSession.Module = "Administrator";
                LoginSession.Page = "Misc Setup";
            }
            else
            {
                sPage = "~/ePaySlip/PaySlipLogin.aspx";
                LoginSession.Module = "Employee";
                LoginSession.Page = "View PaySlip";
            }
            return sPage;
        }
		
        public string ProcessRedirect()
        {
            // Only the three employee codes are recorded here; admin codes such as Pys-MiscSetup
            // are ignored, although ProcessGoTo accepts them.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["goto"]))
            {
                if (HttpContext.Current.Request["goto"] == "Pys-ViewPaySlip")
                {
                    LoginSession.GoTo = "Pys-ViewPaySlip";
                    LoginSession.Page = "View PaySlip";
                }
                else if (HttpContext.Current.Request["goto"] == "Pys-ViewPayHistory")
                {
                    LoginSession.GoTo = "Pys-ViewPayHistory";
                    LoginSession.Page = "View Pay History";
                }
                else if (HttpContext.Current.Request["goto"] == "Pys-ChangePwd")
                {
                    LoginSession.GoTo = "Pys-ChangePwd";
                    LoginSession.Page = "Change Password";
                }
            }

            // Response.Redirect(string) ends the response, so the return below is not normally
            // reached.
            HttpContext.Current.Response.Redirect("~/Index.aspx");
            return string.Empty;
        }

        public string ProcessRedirectWithQuery(DbConnect DbConn)
        {
            return string.Empty;
        }

        public MenuActionItemList ProcessLeftNew(string sModule)
        {
            MenuActionItemList MenuActionItem = new MenuActionItemList();

            // The role menu item gets "admin" or "emp" as its third argument, using the same EmpNo
            // test as the other methods.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            {
                MenuActionItem.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
            }
            else
            {
                MenuActionItem.AddItem("VisibleRoleMenu", sModule, "emp", "true", "");
            }

            // The history item is added only when the setting is exactly "1"; with no token in
            // session the value is "" and nothing is added.
            if (EPaySlipSession.PayHistory == "1") MenuActionItem.AddItem("VisibleMenuItem", sModule, "emp", "pysEmpViewPayHistory", "true");
            // Adds the change-password item with visibility "false" when changing is turned off
            // ("1") or when the password method is "2".
            if (EPaySlipSession.HidChangePwd == "1" || EPaySlipSession.PwdMtd == "2") MenuActionItem.AddItem("VisibleMenuItem", sModule, "emp", "pysEmpChangePwd", "false");

            return MenuActionItem;
        }

        public string ProcessMain()
        {
            string sPage = string.Empty;

            // The admin check comes first, so an administrator always gets MiscSetup whatever GoTo
            // holds; an empty or unknown GoTo falls through to the login page.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                sPage = "~/MiscSetup.aspx?category=ePaySlip";
            else if (LoginSession.GoTo == "Pys-ViewPaySlip")
                sPage = "~/ePaySlip/PaySlipLogin.aspx";
            else if (LoginSession.GoTo == "Pys-ViewPayHistory")
                sPage = "~/ePaySlip/PaySlipLogin.aspx";
            else if (LoginSession.GoTo == "Pys-ChangePwd")
                sPage = "~/ChangePwd.aspx";
            else
                sPage = "~/ePaySlip/PaySlipLogin.aspx";

            return sPage;
        }


    }
}
