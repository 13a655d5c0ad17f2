/*
 * Sends a signed-in user to a destination URL for the module held in the session, chosen from
 * request parameters. Page_Load first records the requested module and, when HoldsAccess allows
 * it, the link's role into LoginSession, and it forces a password change when the session flags
 * one. Otherwise it maps the goto code to a URL, or with no code the module's landing page,
 * through ModuleUtil lookups or fixed tables. For the ASP-based modules it writes a session row
 * through StoreSessionId and SqlText before it builds a redirect URL carrying the session id.
 * Last, a mismatch between the signed-in and logged employee numbers replaces most destinations
 * with the access-denied page, and the URL is opened by a server redirect or by a client script
 * chosen by the target parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Globalization;
using System.Configuration;
using Lorrerex.Solution.Shared;
namespace Lorrerex.eSolution
{
    public partial class GoTo : Class.BasePage
    {
        /// <summary>
        /// Runs the whole routing on each request and keeps no state of its own: it reads and
        /// writes LoginSession, the Session tokens and the request, so the order of its steps
        /// matters. The module and access are set first because every routing test below reads
        /// LoginSession.EApplication, and the password check comes before any goto so a pending
        /// change wins over every link.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // sGoTO collects the destination. It stays empty when no branch matches, and an empty
            // value means no redirect at the end, unless the logged-employee check turns it into
            // the access-denied page.
            string sGoTO = string.Empty;
            string sTarget = string.Empty;
            // Request[...] searches the query string, form, cookies and server variables in turn,
            // so a posted field or a cookie named system also switches the module. A value of only
            // spaces passes the empty check and is stored as an empty string after Trim.
            string strApp = Request["system"];
            if (!String.IsNullOrEmpty(strApp))
            {
                LoginSession.EApplication = strApp.Trim();
            }

            // A link's access or role (role first) is taken only where the user holds it; else the session keeps its own.
            if ((Request["access"] != null || Request["role"] != null) && HoldsAccess(!string.IsNullOrEmpty(Request["role"]) ? Request["role"] : Request["access"] ?? ""))
            {
                // Role wins over access when both are given, which is the same choice HoldsAccess
                // was asked about; for example access=emp&role=sup stores sup. A role that is
                // present but empty falls back to access. When neither is non-empty, the empty
                // string reaches HoldsAccess, which refuses it for eLeave and eCrew but lets it
                // through for other modules, so for those modules the stored access becomes empty.
                string sAccess = Request["access"] ?? "";
                if (Request["role"] != null && !string.IsNullOrEmpty(Request["role"].ToString(CultureInfo.InvariantCulture)))
                {
                    sAccess = Request["role"].ToString(CultureInfo.InvariantCulture);
                }
                // Each module keeps its own access slot, matched here ignoring case, and eHR and
                // eEmployee share one slot. A module missing from this list, such as SystemSetup,
                // gets no slot written, but the module title and the sign-in token below are still
                // updated.
                if (LoginSession.EApplication.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ELeaveAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eHR", StringComparison.CurrentCultureIgnoreCase) ||
                         LoginSession.EApplication.Equals("eEmployee", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.EHRAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eTraining", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ETrainingAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.EAppraisalAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eCrew", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ECrewAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eCert", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ECertAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eCasualLabor", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ECasualLaborAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.EJobAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eAttendance", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.EAttendanceAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eTimeSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.ETimeSheetAccess = sAccess;
                }
                else if (LoginSession.EApplication.Equals("eBooking", StringComparison.CurrentCultureIgnoreCase))
                {
                    LoginSession.EBookingAccess = sAccess;
                }

                // An empty access leaves LoginSession.Module as it was.
                if (!string.IsNullOrEmpty(sAccess))
                {
                    // Looks up the access code in the role list, ignoring case. The title becomes
                    // the first matching role's description, or the raw code when nothing matches,
                    // so an unknown code 'xyz' shows as 'xyz'.
                    IEnumerable<RoleItem> sRoleDesc = Resource.Roles.Where(itm => itm.RoleCode.Equals(sAccess, StringComparison.CurrentCultureIgnoreCase));
                    if (sRoleDesc.Count() > 0)
                    {
                        LoginSession.Module = sRoleDesc.First().RoleDesc;
                    }

                    LoginSession.Module = sRoleDesc.Count() > 0 ? sRoleDesc.First().RoleDesc : sAccess;

                    // This check runs for any module whose session happens to hold an eLeave
                    // token, not only for eLeave. A non-empty EntryText in that token overrides
                    // the role description set just above.
                    if (Session["ELeaveToken"] != null && eLeaveUtil.GetTokenValue("EntryText") != "")
                    {
                        LoginSession.Module = eLeaveUtil.GetTokenValue("EntryText");
                    }
                }
                // The sign-in token records the role that was actually granted, so it changes only
                // together with the module access above.
                if(Session["SignInToken"] != null)(Session["SignInToken"] as Lorrerex.Solution.Shared.Tokens.SignInToken).Role = sAccess;
            }

            // For eAttendance the title comes from the MenuView token whether or not a goto was
            // given. Because this runs after the access step, it replaces any title that step set.
            if (LoginSession.EApplication.Equals("eAttendance", StringComparison.CurrentCultureIgnoreCase))
            {
                string sViewAs = string.Empty;
                string sLbl = string.Empty;

                if (eAttendanceUtil.GetTokenValue("MenuView") != "")
                {
                    // MenuView is a comma list whose items may hold '#code:label'. For example,
                    // item 'x#sup:Team View' gives sMenuTxt '#sup:Team View', the colon at index
                    // 4, sViewAs 'sup' (characters 1 to 3) and the label 'Team View'. Only sup and
                    // hr items set the title, and the last such item in the list wins. An item
                    // with '#' but no ':' after it gives Substring a negative length, and
                    // Substring throws.
                    string[] sMenuView = eAttendanceUtil.GetTokenValue("MenuView").Split(',');
                    foreach (string string1 in sMenuView)
                    {
                        if (string1.Contains("#"))
                        {
                            string sMenuTxt = string1.Substring(string1.IndexOf("#"));
                            int sCharPos = sMenuTxt.IndexOf(":");
                            sViewAs = sMenuTxt.Substring(1, sCharPos - 1);
                            sLbl = sMenuTxt.Substring(sCharPos + 1);

                            if (sViewAs == "sup")
                                LoginSession.Module = sLbl;
                            else if (sViewAs == "hr")
                                LoginSession.Module = sLbl;
                        }
                    }
                }
            }

            // A copy of the module name for the two switch statements below. Those switches
            // compare exactly, so 'etraining' misses case eTraining there, although the Equals
            // tests elsewhere ignore case.
            string sAuthenticateBy = LoginSession.EApplication;

            // Password transactions redirect to change password
            if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1"
                && LoginSession.NeedChangePwd == "1"
                && (LoginSession.ADChangePwd == "1"
                || (LoginSession.ADChangePwd == "2" && (LoginSession.LoginPage.Contains("/login.aspx") || LoginSession.LoginPage.Contains("/signin.aspx")) ) ) )
            {
                // With AD sign-on, this branch fires only when ADChangePwd is 1, or when it is 2
                // and the user came from login.aspx or signin.aspx. NeedChangePwd values 2 to 4
                // never match it, and with AD on the next branch does not match them either, so
                // those users go on to normal routing. The stored goto is emptied before leaving.
                LoginSession.GoTo = "";
                Response.Redirect("~/ChangePwd.aspx");
            }
            else if ((ConfigurationManager.AppSettings["ADSignOn"] == null || !ConfigurationManager.AppSettings["ADSignOn"].ToString().Equals("1"))
                && (LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2" || LoginSession.NeedChangePwd == "3" || LoginSession.NeedChangePwd == "4"))
            {
                // Without AD sign-on (the setting is missing or not '1'), any NeedChangePwd from 1
                // to 4 forces the change. Response.Redirect(url) ends the response, so the goto
                // below is not handled on this request.
                LoginSession.GoTo = "";
                Response.Redirect("~/ChangePwd.aspx");
            }
            else if (!string.IsNullOrEmpty(Request["goto"]))
            {
                // The sign-in token keeps the goto code, passed through Class.Extensions.ToTrim,
                // as its location. The routing below compares the raw Request value.
                if (Session["SignInToken"] != null) (Session["SignInToken"] as Lorrerex.Solution.Shared.Tokens.SignInToken).Location = Class.Extensions.ToTrim(Request["goto"]);
                // Only a few modules are routed in this switch. The others are handled by the
                // separate if tests after it, and each test overwrites sGoTO when its module
                // matches.
                switch (sAuthenticateBy)
                {
                    case "eTraining":
                        sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eTraining", Request["goto"]);
                        break;
                    case "eLeave":
                        sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eLeave", Request["goto"]);
                        break;
                    case "eClaim":
                    case "eTravel":
                        // eClaim and eTravel use a fixed table of four codes that all lead to
                        // eClaim category or system pages. Any other code leaves sGoTO empty.
                        if (Request["goto"] == "CLM-MiscSetup")
                        {
                            sGoTO = "~/MiscSetup.aspx?category=eClaim";
                            LoginSession.Page = "Misc Setup";
                        }
                        else if (Request["goto"] == "CLM-RoleSetup")
                        {
                            sGoTO = "~/Setup/RoleSetup.aspx?system=eClaim";
                            LoginSession.Module = "Entry Officer Setup";
                            LoginSession.Page = "Role Setup";
                        }
                        else if (Request["goto"] == "CLM-QuerySetup")
                        {
                            sGoTO = "~/Setup/QuerySetup.aspx?system=eClaim";
                            LoginSession.Module = "Entry Officer Setup";
                            LoginSession.Page = "Query Setup";
                        }
                        else if (Request["goto"] == "CLM-AuditTrail")
                        {
                            sGoTO = "~/AuditLog.aspx?category=eClaim";
                            LoginSession.Page = "Audit Trail";
                        }
                        break;
                    case "eBooking":
                        sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eBooking", Request["goto"]);
                        break;
                    default:
                        break;
                }
                // lGoAdmin opens the Sys-* table below to eLeave sessions whose user is an admin
                // and whose eLeave token has a non-empty UserAdmView. Such a user can then reach
                // system pages without switching module.
                bool lGoAdmin = false;
                if (Session["ELeaveToken"] != null)
                {
                    if (LoginSession.IsUserAdmin == "1" && eLeaveUtil.GetTokenValue("UserAdmView") != "")
                        lGoAdmin = true;
                }

                // The single '|' evaluates both sides, which has no effect here beyond the Equals
                // call. Inside, only a matching Sys-* code replaces sGoTO; for an eLeave admin any
                // other code keeps the URL that the eLeave lookup produced.
                if (LoginSession.EApplication.Equals("SystemSetup", StringComparison.CurrentCultureIgnoreCase) | lGoAdmin)
                {
                    if (Request["goto"] == "Sys-MiscSetup")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=System";
                        LoginSession.Page = "Misc Setup";
                    }
                    else if (Request["goto"] == "Sys-ViewPwd")
                    {
                        sGoTO = "~/PView.aspx";
                        LoginSession.Page = "Password List";
                    }
                    else if (Request["goto"] == "Sys-CrossDbSupSetup")
                    {
                        sGoTO = "~/CrossDbSupSetup.aspx";
                        LoginSession.Page = "Cross Database Sup Setup";
                    }
                    else if (Request["goto"] == "Sys-ClearPwdLock")
                    {
                        sGoTO = "~/ClearPwdLock.aspx";
                        LoginSession.Page = "Clear Password Lock";
                    }
                    else if(Request["goto"] == "Sys-UISetup")
                    {
                        sGoTO = "~/UISetup.aspx";
                        LoginSession.Page = "UI Setup";
                    }
                    else if (Request["goto"] == "Sys-EmpGroupSetup")
                    {
                        sGoTO = "~/EmpGroupSetup.aspx?system=SYSTEM";
                        LoginSession.Page = "Emp Group Setup";
                    }
                    else if (Request["Goto"] == "Sys-ResetPwd")
                    {
                        // Opens the change-password page in reset mode with admin access, not the
                        // forced change handled above.
                        sGoTO = "~/ChangePwd.aspx?trans=Reset&access=admin";
                        LoginSession.Page = "Reset Password";
                    }
                    else if (Request["goto"] == "Sys-ActionLog")
                    {
                        sGoTO = "~/ActionLog.aspx?category=System";
                        LoginSession.Page = "Action log";
                    }
                    else if (Request["goto"] == "Sys-LanguageSetup")
                    {
                        sGoTO = "~/LanguageSetup.aspx?category=System";
                        LoginSession.Page = "Language Setup";
                    }
                    else if (Request["goto"] == "Sys-MiscUtility")
                    {
                        sGoTO = "~/MiscUtility.aspx?category=System";
                        LoginSession.Page = "Misc Utility";
                    }
                    else if (Request["goto"] == "Sys-MiscCmd")
                    {
                        sGoTO = "~/MiscCmd.aspx?category=System";
                        LoginSession.Page = "Misc Command";
                    }
                    else if (Request["goto"] == "Sys-RoleSetup")
                    {
                        sGoTO = "~/Setup/RoleSetup.aspx";
                        LoginSession.Page = "Role Setup";
                    }
                    else if (Request["goto"] == "Sys-QuerySetup")
                    {
                        sGoTO = "~/Setup/QuerySetup.aspx";
                        LoginSession.Page = "Query Setup";
                    }
                    else if (Request["goto"] == "Sys-AuditTrail")
                    {
                        sGoTO = "~/AuditLog.aspx";
                        LoginSession.Page = "Audit Trail";
                    }
                }
                // From here each module has its own if test. No two tests share a name, even
                // ignoring case, so a request takes at most one of them, and the eHR test covers
                // both eHR and eEmployee.
                if (LoginSession.EApplication.Equals("eTimeClock", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eTimeClock", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eAttendance", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eAttendance", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eTimeSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eTimeSheet", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eAppraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eAppraisal", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eCrew", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eCrew", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eCert", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eCert", Request["goto"]);
                }
                // A fixed table with three sample pages. An unlisted code leaves sGoTO empty and
                // keeps the current title.
                if (LoginSession.EApplication.Equals("eSampleProject", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "Sample-SQLParam")
                    {
                        sGoTO = "~/eSampleProject/SamplePageSetup.aspx";
                        LoginSession.Module = "eSampleProject";
                        LoginSession.Page = "SQL Parameter Style";
                    }
                    else if (Request["goto"] == "Sample-SQLStd")
                    {
                        sGoTO = "~/eSampleProject/TrainingCourseSetup.aspx";
                        LoginSession.Module = "eSampleProject";
                        LoginSession.Page = "SQL Statement Style";
                    }
                    else if (Request["goto"] == "Sample-ListBox")
                    {
                        sGoTO = "~/eSampleProject/MultiSelectListBox.aspx";
                        LoginSession.Module = "eSampleProject";
                        LoginSession.Page = "Multi Select Lis Box Sample";
                    }
                }
                if (LoginSession.EApplication.Equals("eSample", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Unlike the nearby tables this is a switch with no default. An unlisted code
                    // leaves sGoTO and the title as they were.
                    switch (Request["goto"])
                    {
                        case "Sample-EmpPopup":
                            sGoTO = "~/eSample/EmployeePopupListDemo.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "Employee Popup List Demo";
                            break;
                        case "Sample-NonReflection":
                            sGoTO = "~/eSample/NonReflectionDemo.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "Non Reflection Demo";
                            break;
                        case "Sample-Reflection":
                            sGoTO = "~/eSample/ReflectionDemo.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "Reflection Demo";
                            break;
                        case "Sample-MultiSelectBoxNTabCtl":
                            sGoTO = "~/eSample/MultiSelectListBoxAndTabControl.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "MultiSelect ListBox And TabControl";
                            break;
                        case "Sample-AutoComplete":
                            sGoTO = "~/eSample/AutoCompleteTextBox.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "AutoComplete Demo";
                            break;
                        case "Sample-ApplyAllAsp":
                            sGoTO = "~/eSample/ApplyToAllGridViewAsp.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "Apply All By Asp Code Demo";
                            break;
                        case "Sample-ApplyAllJs":
                            sGoTO = "~/eSample/ApplyToAllGridViewJs.aspx";
                            LoginSession.Module = "eSample";
                            LoginSession.Page = "Apply All By Js Code Demo";
                            break;
                    }
                }
                if (LoginSession.EApplication.Equals("eHR", StringComparison.CurrentCultureIgnoreCase) ||
                    LoginSession.EApplication.Equals("eEmployee", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The eHR lookup needs an open connection, so OpenDB and CloseDB bracket the
                    // call. eHR and eEmployee share this route.
                    OpenDB();
                    sGoTO = ModuleUtil.ProcessGoToWithQuery("Lorrerex.eSolution.eHR", DbConn, Request["goto"]);
                    CloseDB();
                }
                if (LoginSession.EApplication.Equals("ASPeHR", StringComparison.CurrentCultureIgnoreCase))
                {
                    // For the ASP HR module, each of the four listed codes becomes a menu word.
                    // That word is stored in E_SETUP0 with the employee number and period, while
                    // the URL carries only the company and the session id.
                    if (Request["goto"] == "ASPeHR-Setup" || Request["goto"] == "ASPeHR-HR" || Request["goto"] == "ASPeHR-Employee" || Request["goto"] == "ASPeHR-NewStaff")
                    {
                        OpenDB();

                        // StoreSessionId clears old SessionId rows for this employee or this
                        // session id and inserts a fresh one. When it fails, it has already shown
                        // the error and closed the connection, so returning here leaves sGoTO
                        // unused and the page renders with the message instead of redirecting.
                        if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                        {
                            CloseDB();
                            return;
                        }

                        string sASPMenu = string.Empty;
                        if (Request["goto"] == "ASPeHR-Setup") sASPMenu = "setup";
                        else if (Request["goto"] == "ASPeHR-HR") sASPMenu = "hr";
                        else if (Request["goto"] == "ASPeHR-Employee") sASPMenu = "updemp";
                        else if (Request["goto"] == "ASPeHR-NewStaff") sASPMenu = "newapp";

                        // The MEMO value joins five '&'-separated fields: a system tag, a fixed
                        // literal, the menu word, the employee number and the period. For example,
                        // goto ASPeHR-Employee for employee E01 gives 'EHR&orange&updemp&E01&'
                        // followed by the period.
                        string sSessionValue = "EHR&orange&" + sASPMenu + "&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                        // Fills the row StoreSessionId just inserted, matched by employee number
                        // and the SessionId category: VALUE gets the session id and MEMO the value
                        // above. Every value passes through SqlText, so single quotes are doubled.
                        string sqlstring1 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                        bool flag2 = DbConn.ExecuteNonQuery(sqlstring1, false);

                        if (!flag2)
                        {
                            // An update that fails shows the connection's error text, closes it
                            // and returns without a redirect.
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        // The sid passed here is the same session id just written to VALUE.
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                    }
                }
                if (LoginSession.EApplication.Equals("ASPeAppraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    // This module writes no database row. Its login URL carries the employee
                    // number, period, company and menu word in the query string.
                    if (Request["goto"] == "ASPeAppraisal-Setup" || Request["goto"] == "ASPeAppraisal-Appraise")
                    {
                        string sASPMenu = string.Empty;
                        if (Request["goto"] == "ASPeAppraisal-Setup") sASPMenu = "setup";
                        else if (Request["goto"] == "ASPeAppraisal-Appraise") sASPMenu = "appraise";
                        sGoTO = "/eappraisal/page/login2.asp?link=1&res=orange&emp_no=" + LoginSession.EmpNo + "&period=" + LoginSession.Period + "&company=" + LoginSession.Company + "&system=EAPPRAISAL&goto=" + sASPMenu;
                    }
                }
                if (LoginSession.EApplication.Equals("ASPeBooking", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "ASPeBK-Setup" || Request["goto"] == "ASPeBK-Calendar" || Request["goto"] == "ASPeBK-Summary"
                        || Request["goto"] == "ASPeBK-Apply" || Request["goto"] == "ASPeBK-Approve" || Request["goto"] == "ASPeBK-Return"
                        || Request["goto"] == "ASPeBK-Chart" || Request["goto"] == "ASPeBK-Report")
                    {
                        // The booking hand-off follows the HR steps and reuses the HR redirect
                        // page under ASPeHRVirtualPath; only the MEMO tag and the menu word
                        // differ.
                        OpenDB();

                        if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                        {
                            CloseDB();
                            return;
                        }

                        string sASPMenu = string.Empty;
                        // Menu words do not always repeat the code: ASPeBK-Summary maps to
                        // 'timetable'.
                        if (Request["goto"] == "ASPeBK-Setup") sASPMenu = "setup";
                        else if (Request["goto"] == "ASPeBK-Calendar") sASPMenu = "calendar";
                        else if (Request["goto"] == "ASPeBK-Summary") sASPMenu = "timetable";
                        else if (Request["goto"] == "ASPeBK-Apply") sASPMenu = "apply";
                        else if (Request["goto"] == "ASPeBK-Approve") sASPMenu = "approve";
                        else if (Request["goto"] == "ASPeBK-Return") sASPMenu = "return";
                        else if (Request["goto"] == "ASPeBK-Chart") sASPMenu = "chart";
                        else if (Request["goto"] == "ASPeBK-Report") sASPMenu = "report";

                        string sSessionValue = "EBOOKING&orange&" + sASPMenu + "&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                        string sqlstring2 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                        bool flag2 = DbConn.ExecuteNonQuery(sqlstring2, false);

                        if (!flag2)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                    }
                }
                if (LoginSession.EApplication.Equals("ASPeTransfer", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "ASPeTFR-Setup" || Request["goto"] == "ASPeTFR-Entry")
                    {
                        // Transfer follows the same steps as HR and booking, with two codes mapped
                        // to 'setup' and 'entry' and the tag ETRANSFER in MEMO.
                        OpenDB();

                        if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                        {
                            CloseDB();
                            return;
                        }

                        string sASPMenu = string.Empty;
                        if (Request["goto"] == "ASPeTFR-Setup") sASPMenu = "setup";
                        else if (Request["goto"] == "ASPeTFR-Entry") sASPMenu = "entry";

                        string sSessionValue = "ETRANSFER&orange&" + sASPMenu + "&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                        string sqlstring3 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                        bool flag3 = DbConn.ExecuteNonQuery(sqlstring3, false);

                        if (!flag3)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                    }
                }
                if (LoginSession.EApplication.Equals("ASPeBulletin", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The bulletin needs no session row. The setup code only adds trans=edit to
                    // the same bulletin page.
                    if (Request["goto"] == "ASPeBlt-Setup")
                    {
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/bulletin.asp?trans=edit";
                    }
                    else if (Request["goto"] == "ASPeBlt-Bulletin")
                    {
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/bulletin.asp";
                    }
                }

                if (LoginSession.EApplication.Equals("RPeAppraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "RP-2006-GoalReview" || Request["goto"] == "RP-2007-GoalReview" || Request["goto"] == "RP-2008-GoalSetup"
                        || Request["goto"] == "RP-2008-MidYearReview" || Request["goto"] == "RP-2008-GoalReview" || Request["goto"] == "RP-2009-GoalSetup"
                        || Request["goto"] == "RP-2009-MidYearReview" || Request["goto"] == "RP-2009-GoalReview" || Request["goto"] == "RP-2010-GoalSetup"
                        || Request["goto"] == "RP-2010-MidYearReview" || Request["goto"] == "RP-2010-GoalReview" || Request["goto"] == "RP-2011-GoalSetup"
                        || Request["goto"] == "RP-2011-MidYearReview" || Request["goto"] == "RP-2011-GoalReview" || Request["goto"] == "RP-2012-GoalSetup"
                        || Request["goto"] == "RP-2012-MidYearReview" || Request["goto"] == "RP-2012-GoalReview" || Request["goto"] == "RP-1001-RenewalReview")
                    {
                        // The four characters after 'RP-' are the period year, so
                        // 'RP-2010-MidYearReview' gives '2010'. GoalSetup adds 'G' and
                        // MidYearReview adds 'M' to form the appraisal period, so that code yields
                        // '2010M'. GoalReview and RenewalReview use the bare year, and
                        // 'RP-1001-RenewalReview' gives '1001'. Every listed code lands on the
                        // same GoalReview page. An RPeAppraisalToken must be in the session, since
                        // the cast of a missing entry gives null and setting its period throws.
                        string syear = Request["goto"].Substring(3, 4);
                        if (Request["goto"].Contains("GoalReview"))
                        {
                            ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = syear;
                            LoginSession.Page = syear + " Annual Review";
                            sGoTO = "~/RPeAppraisal/GoalReview.aspx";
                        }
                        else if (Request["goto"].Contains("GoalSetup"))
                        {
                            ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = syear + "G";
                            LoginSession.Page = syear + " Work Plan";
                            sGoTO = "~/RPeAppraisal/GoalReview.aspx";
                        }
                        else if (Request["goto"].Contains("MidYearReview"))
                        {
                            ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = syear + "M";
                            LoginSession.Page = syear + " Mid Year Review";
                            sGoTO = "~/RPeAppraisal/GoalReview.aspx";
                        }
                        else if (Request["goto"].Contains("RenewalReview"))
                        {
                            ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = syear;
                            LoginSession.Page = syear + " Probation Review";
                            sGoTO = "~/RPeAppraisal/GoalReview.aspx";
                        }

                        // The token's status table is rebuilt on each visit: it is cleared, then
                        // filled with one entry per row of the query.
                        OpenDB();
                        string sRPSQL, sEmpNo, sStatus = string.Empty;
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).hashtableStatus.Clear();

                        // Period '1001' takes CATEGORY from APP_RP_LETTER as the status. Any other
                        // period takes STATUS from APP_RP_MAIN rows of that period, ordered by
                        // employee number.
                        if (((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod == "1001")
                            sRPSQL = "select EMP_NO,CATEGORY from APP_RP_LETTER order by EMP_NO";
                        else
                            sRPSQL = "select EMP_NO,STATUS from APP_RP_MAIN where PERIOD = '" + ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod + "' order by EMP_NO";

                        IDataReader objSRdr = null;
                        bool blnOk = DbConn.FillReader(sRPSQL, false, ref objSRdr);
                        while (objSRdr.Read())
                        {
                            sEmpNo = objSRdr.GetValue(0).ToString().Trim();
                            sStatus = objSRdr.GetValue(1).ToString().Trim();
                            // An empty status is stored as 'Not Submitted', so every employee in
                            // the result gets a readable entry.
                            if (string.IsNullOrEmpty(sStatus)) sStatus = "Not Submitted";
                            ((RPEAppraisalToken)Session["RPeAppraisalToken"]).hashtableStatus.Add(sEmpNo, sStatus);
                        }
                        // The reader is closed before the connection it reads from.
                        objSRdr.Close();
                        CloseDB();
                    }
                    else if (Request["goto"] == "RPEAppr-MiscSetup")
                    {
                        // The misc setup code leaves the status table untouched and opens the
                        // shared setup page under the RPEAppr category.
                        sGoTO = "~/MiscSetup.aspx?category=RPEAppr";
                        LoginSession.Page = "Misc Setup";
                    }
                }

                if (LoginSession.EApplication.Equals("CGIeTraining", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "CGIeTraining-Setup" || Request["goto"] == "CGIeTraining-Mapping"
                        || Request["goto"] == "CGIeTraining-Training" || Request["goto"] == "CGIeTraining-Feedback"
                        || Request["goto"] == "CGIeTraining-Misc")
                    {
                        // Five listed codes become a menu word for the CGI training program.
                        // Employee, period and company travel in its query string, and no database
                        // row is written.
                        string sCGIMenu = string.Empty;
                        if (Request["goto"] == "CGIeTraining-Setup") sCGIMenu = "setup";
                        else if (Request["goto"] == "CGIeTraining-Mapping") sCGIMenu = "mapping";
                        else if (Request["goto"] == "CGIeTraining-Training") sCGIMenu = "training";
                        else if (Request["goto"] == "CGIeTraining-Feedback") sCGIMenu = "feedback";
                        else if (Request["goto"] == "CGIeTraining-Misc") sCGIMenu = "misc";
                        sGoTO = "/etraining/cgi-bin/etrainingCGI.exe/link?frame=1&res=orange&emp_no=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&company=" + LoginSession.Company + "&system=ETRAINING&goto=" + sCGIMenu;
                    }
                }

                if (LoginSession.EApplication.Equals("CGIeAddress", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "CGIeAddr-Address")
                    {
                        // The address, payslip and IRAS CGI modules all open this same CgiDefault
                        // page, so the URL alone does not tell them apart.
                        sGoTO = "~/CgiDefault.aspx";
                    }
                }

                if (LoginSession.EApplication.Equals("CGIePayslip", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "CGIePys-Payslip")
                    {
                        sGoTO = "~/CgiDefault.aspx";
                    }
                }

                if (LoginSession.EApplication.Equals("CGIeIRAS", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "CGIeIRAS-IRAS")
                    {
                        sGoTO = "~/CgiDefault.aspx";
                    }
                }
                if (LoginSession.EApplication.Equals("eCasualLabor", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eCasualLabor", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eDutyRoster", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eDutyRoster", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eJob", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eJob", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eRecruit", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eRecruit", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("ePaySlip", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.ePaySlip", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eIRAS", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eIRAS", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eSharing", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eSharing", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eTicket", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "Tic-ViewTicket")
                    {
                        sGoTO = "~/eTicket/FollowUp.aspx";
                        LoginSession.Page = "View Ticket";
                    }
                    else if (Request["goto"] == "Tic-MiscSetup")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eTicket";
                        LoginSession.Page = "Misc Setup";
                    }

                    // eTicket stores the goto code in the session as soon as its table has run.
                    LoginSession.GoTo = Request["goto"];
                }
                if (LoginSession.EApplication.Equals("eInvoice", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eInvoice", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eCustomer", StringComparison.CurrentCultureIgnoreCase))
                {
                    // eCustomer is resolved through the eInvoice module's lookup, so both modules
                    // map codes the same way.
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eInvoice", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eOrgChart", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "Sys-OrgChart")
                    {
                        sGoTO = "~/OrganisationChart.aspx?category=System";
                        LoginSession.Page = "Organisation Chart";
                    }
                }
                if (LoginSession.EApplication.Equals("eProject", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "Pro-ViewProject")
                    {
                        sGoTO = "~/eProject/Index_eProject.aspx";
                        LoginSession.Page = "View Project";
                    }
                    else if (Request["goto"] == "Pro-MiscSetup")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eProject";
                        LoginSession.Page = "Misc Setup";
                    }
                }
                if (LoginSession.EApplication.Equals("eFAQ", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Request["goto"] == "FAQ-ViewFAQ")
                    {
                        sGoTO = "~/eFAQ/Main_eFAQ.aspx";
                        LoginSession.Page = "View FAQ";
                    }
                    else if (Request["goto"] == "FAQ-MiscSetup")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eFAQ";
                        LoginSession.Page = "Misc Setup";
                    }
                }
                if (LoginSession.EApplication.Equals("eMeal", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eMealTracking", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eUniform", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eUniform", Request["goto"]);
                }
                // ePayroll is matched ignoring case, but eAddress only exactly, and the two are
                // chained with else.
                if (LoginSession.EApplication.Equals("ePayroll", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.ePayroll", Request["goto"]);
                }
                else if (LoginSession.EApplication == "eAddress")
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eAddress", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eToolKit", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eToolKit", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eFlow", StringComparison.CurrentCultureIgnoreCase))
                {
                    // eFlow has its own lookup, which takes only the code.
                    sGoTO = eFlowUtil.ProcessGoTo(Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eCRM", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eCRM", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("eTransfer", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.eSolution.eTransfer", Request["goto"]);
                }
                // The modules from here on give ModuleUtil a second name ending in
                // Core.SolutionProcess along with the first one. Leave below is the one that
                // passes only the first name.
                if (LoginSession.EApplication.Equals("TimeSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.TimeSheet.Web.Base", "Lorrerex.Solution.TimeSheet.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("CasualLabour", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.CasualLabour.Web.Base", "Lorrerex.Solution.CasualLabour.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("JobSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.JobSheet.Web.Base", "Lorrerex.Solution.JobSheet.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Hris", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Hris.Web.Base", "Lorrerex.Solution.Hris.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Appraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Appraisal.Web.Base", "Lorrerex.Solution.Appraisal.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Leave", StringComparison.CurrentCultureIgnoreCase))
                {
                    // With a goto, Leave resolves through the Web.Base name; its landing page in
                    // the no-goto branch uses the Web.Melretra names instead.
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Leave.Web.Base", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Allocation", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Allocation.Web.Base", "Lorrerex.Solution.Allocation.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Recruit", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Recruit.Web.Base", "Lorrerex.Solution.Recruit.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Support", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Support.Web.Base", "Lorrerex.Solution.Support.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Claim", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Claim.Web.Base", "Lorrerex.Solution.Claim.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("Booking", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.Booking.Web.Base", "Lorrerex.Solution.Booking.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                if (LoginSession.EApplication.Equals("EEA", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoTo("Lorrerex.Solution.EEA.Web.Base", "Lorrerex.Solution.EEA.Web.Base.Core.SolutionProcess", Request["goto"]);
                }
                // Every handled goto is recorded in the session after routing, including codes
                // that matched nothing and left sGoTO empty.
                LoginSession.GoTo = Request["goto"];

            }
            else if (!string.IsNullOrEmpty(sAuthenticateBy))
            {
                // Without a goto code each module gets a landing page. This switch compares
                // exactly, and an unlisted module falls through to the chain below.
                switch (sAuthenticateBy)
                {
                    case "eLeave":
                        sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eLeave");
                        break;
                    case "eBooking":
                        sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eBooking");
                        break;
                    case "eJob":
                        sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eJob");
                        break;
                    case "eCasualLabor":
                        sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eCasualLabor");
                        break;
                    case "eTraining":
                        sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eTraining");
                        break;
                    case "SystemSetup":
                        // SystemSetup lands on the misc setup page with no category parameter.
                        sGoTO = "~/MiscSetup.aspx";
                        LoginSession.Page = "Misc Setup";
                        break;
                    default:
                        break;
                }

                // This chain mixes exact '==' tests with case-ignoring Equals, so a module name in
                // other casing reaches only the Equals branches; for example 'eappraisal' finds no
                // landing page here.
                if (LoginSession.EApplication == "eTimeClock")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eTimeClock");
                }
                else if (LoginSession.EApplication.Equals("eAttendance", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eAttendance");
                }
                else if (LoginSession.EApplication.Equals("eTimeSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eTimeSheet");
                }
                else if (LoginSession.EApplication == "eAppraisal")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eAppraisal");
                }
                else if (LoginSession.EApplication == "eCrew")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eCrew");
                }
                else if (LoginSession.EApplication == "eCert")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eCert");
                }
                else if (LoginSession.EApplication == "eSampleProject")
                {
                    // The sample project lands on the course setup page, but the title it sets
                    // says SQL Parameter Style.
                    sGoTO = "~/eSampleProject/TrainingCourseSetup.aspx";
                    LoginSession.Module = "eSampleProject";
                    LoginSession.Page = "SQL Parameter Style";
                }
                else if (LoginSession.EApplication == "eHR" || LoginSession.EApplication == "eEmployee")
                {
                    OpenDB();
                    // The default eHR page also needs the connection, which is opened only around
                    // the call.
                    sGoTO = ModuleUtil.ProcessGoToByDefaultWithQuery("Lorrerex.eSolution.eHR", DbConn);
                    CloseDB();
                }
                else if (LoginSession.EApplication.Trim().ToUpper() == "ECLAIM" || LoginSession.EApplication.Equals("ETRAVEL", StringComparison.CurrentCultureIgnoreCase))
                {

                    // eClaim is matched after Trim and ToUpper, and eTravel ignoring case. Both
                    // redirect right here, which ends the response. When VersionUtil.IsNewEClaim
                    // is set, the eClaim page provider supplies the URL instead of MainEntry.
                    string sEclaimUrl = "~/eClaim/MainEntry.aspx";
                    if (Lorrerex.DataUtil.VersionUtil.IsNewEClaim)
                    {
                        Class.IPage _objEClaimPage = Class.PageProvider.Provide("Lorrerex.eSolution.eClaim.Page", "eClaim");
                        sEclaimUrl = _objEClaimPage.GetRedirectUrl();
                    }

                    Response.Redirect(sEclaimUrl);
                }
                else if (LoginSession.EApplication == "ASPeHR")
                {
                    OpenDB();

                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string sSessionValue = string.Empty;
                    // The built-in admin account, ADMIN or ADMINISTRATOR in any casing, gets the
                    // setup menu, and every other user gets the hr menu. The row and redirect
                    // follow the same steps as the goto path.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sSessionValue = "EHR&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        sSessionValue = "EHR&orange&hr&" + LoginSession.EmpNo + "&" + LoginSession.Period;

                    string sqlstring4 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                    bool flag2 = DbConn.ExecuteNonQuery(sqlstring4, false);

                    if (!flag2)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                    CloseDB();
                }
                else if (LoginSession.EApplication == "ASPeAppraisal")
                {
                    // Admin accounts open the appraisal setup, and other users open appraise.
                    string sASPMenu = "";
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sASPMenu = "setup";
                    else
                        sASPMenu = "appraise";
                    sGoTO = "/eappraisal/page/login2.asp?link=1&res=orange&emp_no=" + LoginSession.EmpNo + "&period=" + LoginSession.Period + "&company=" + LoginSession.Company + "&system=EAPPRAISAL&goto=" + sASPMenu;
                }
                else if (LoginSession.EApplication == "ASPeBooking")
                {
                    OpenDB();

                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string sSessionValue = string.Empty;
                    // Admin accounts start booking in setup, and other users start in calendar.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sSessionValue = "EBOOKING&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        sSessionValue = "EBOOKING&orange&calendar&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    string sqlstring4 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                    bool flag2 = DbConn.ExecuteNonQuery(sqlstring4, false);

                    if (!flag2)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                }
                else if (LoginSession.EApplication == "ASPeTransfer")
                {
                    OpenDB();

                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string sSessionValue = string.Empty;
                    // Admin accounts start transfer in setup, and other users start in entry.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sSessionValue = "ETRANSFER&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        sSessionValue = "ETRANSFER&orange&entry&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    string sqlstring5 = "update E_SETUP0 set VALUE = '" + SqlText(Session.SessionID) + "',MEMO = '" + SqlText(sSessionValue) + "' where PARAM = '" + SqlText(LoginSession.EmpNo) + "' and CATEGORY = 'SessionId'";
                    bool flag2 = DbConn.ExecuteNonQuery(sqlstring5, false);

                    if (!flag2)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID;
                }
                else if (LoginSession.EApplication == "ASPeBulletin")
                {
                    // Admin accounts get the bulletin in edit mode, and other users get the plain
                    // page.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/bulletin.asp?trans=edit";
                    else
                        sGoTO = "/" + LoginSession.ASPeHRVirtualPath + "/page/bulletin.asp";
                }
                else if (LoginSession.EApplication == "RPeAppraisal")
                {
                    // Picks the newest period whose flag is '1', checking 2012 down to 2009 and,
                    // within a year, the annual review, then the mid-year review, then the work
                    // plan. For example, AR2012 '0' and MYR2012 '1' give '2012M'. Session keys
                    // ignore case, so 'RPEAppraisalToken' and 'RPeAppraisalToken' reach the same
                    // object. If no flag is set, the token keeps the period it already had and the
                    // title is left unchanged.
                    if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2012 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2012";
                        // The title uses LoginSession.Year, not the year of the chosen period.
                        LoginSession.Page = LoginSession.Year + " Annual Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2012 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2012M";
                        LoginSession.Page = LoginSession.Year + " Mid Year Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2012 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2012G";
                        LoginSession.Page = LoginSession.Year + " Work Plan";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2011 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2011";
                        LoginSession.Page = LoginSession.Year + " Annual Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2011 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2011M";
                        LoginSession.Page = LoginSession.Year + " Mid Year Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2011 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2011G";
                        LoginSession.Page = LoginSession.Year + " Work Plan";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2010 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2010";
                        LoginSession.Page = LoginSession.Year + " Annual Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2010 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2010M";
                        LoginSession.Page = LoginSession.Year + " Mid Year Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2010 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2010G";
                        LoginSession.Page = LoginSession.Year + " Work Plan";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2009 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2009";
                        LoginSession.Page = LoginSession.Year + " Annual Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2009 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2009M";
                        LoginSession.Page = LoginSession.Year + " Mid Year Review";
                    }
                    else if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2009 == "1")
                    {
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod = "2009G";
                        LoginSession.Page = LoginSession.Year + " Work Plan";
                    }
                    sGoTO = "~/RPeAppraisal/GoalReview.aspx";

                    // Refreshes the status table for the chosen period, as the goto path does,
                    // with '1001' reading the letter table.
                    OpenDB();
                    string sRPSQL, sEmpNo, sStatus = string.Empty;
                    ((RPEAppraisalToken)Session["RPeAppraisalToken"]).hashtableStatus.Clear();

                    if (((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod == "1001")
                        sRPSQL = "select EMP_NO,CATEGORY from APP_RP_LETTER order by EMP_NO";
                    else
                        sRPSQL = "select EMP_NO,STATUS from APP_RP_MAIN where PERIOD = '" + ((RPEAppraisalToken)Session["RPeAppraisalToken"]).AppraisalPeriod + "' order by EMP_NO";

                    IDataReader objSRdr = null;
                    bool blnOk = DbConn.FillReader(sRPSQL, false, ref objSRdr);
                    while (objSRdr.Read())
                    {
                        sEmpNo = objSRdr.GetValue(0).ToString().Trim();
                        sStatus = objSRdr.GetValue(1).ToString().Trim();
                        if (string.IsNullOrEmpty(sStatus)) sStatus = "Not Submitted";
                        ((RPEAppraisalToken)Session["RPeAppraisalToken"]).hashtableStatus.Add(sEmpNo, sStatus);
                    }
                    objSRdr.Close();
                    CloseDB();
                }
                else if (LoginSession.EApplication == "CGIeTraining")
                {
                    string sCGIMenu = "";
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        sCGIMenu = "setup";
                    else
                        sCGIMenu = "training";
                    // Admin accounts open the CGI training setup, and other users open training.
                    sGoTO = "/etraining/cgi-bin/etrainingCGI.exe/link?frame=1&res=orange&emp_no=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&company=" + LoginSession.Company + "&system=ETRAINING&goto=" + sCGIMenu;
                }
                else if (LoginSession.EApplication == "CGIeAddress")
                {
                    sGoTO = "~/CgiDefault.aspx";
                }
                else if (LoginSession.EApplication == "CGIePayslip")
                {
                    sGoTO = "~/CgiDefault.aspx";
                }
                else if (LoginSession.EApplication == "CGIeIRAS")
                {
                    sGoTO = "~/CgiDefault.aspx";
                }
                else if (LoginSession.EApplication == "eRecruit")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eRecruit");
                }
                else if (LoginSession.EApplication == "ePaySlip")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.ePaySlip");
                }
                else if (LoginSession.EApplication == "eIRAS")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eIRAS");
                }
                else if (LoginSession.EApplication == "eSharing")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eSharing");
                }
                else if (LoginSession.EApplication == "eDutyRoster")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eDutyRoster");
                }
                else if (LoginSession.EApplication == "eTicket")
                {

                    if (Request["goto"] == "Tic-ViewTicket")
                    {
                        sGoTO = "~/eTicket/FollowUp.aspx";
                        LoginSession.Page = "View Ticket";
                    }
                    else if (Request["goto"] == "Tic-MiscSetup")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eTicket";
                        LoginSession.Page = "Misc Setup";
                    }
                }
                else if (LoginSession.EApplication == "eInvoice")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eInvoice");
                }
                else if (LoginSession.EApplication == "eCustomer")
                {
                    // Admin accounts get the eCustomer setup page with the title Administrator,
                    // and others get the customer list under the eInvoice folder with the title
                    // Employee.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eCustomer";
                        LoginSession.Module = "Administrator";
                        LoginSession.Page = "Misc Setup";
                    }
                    else
                    {
                        sGoTO = "~/eInvoice/Customer.aspx";
                        LoginSession.Module = "Employee";
                        LoginSession.Page = "View Customer";
                    }
                }
                else if (LoginSession.EApplication == "eProject")
                {
                    // Same admin split for eProject: setup for admin accounts, the project index
                    // for others.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eProject";
                        LoginSession.Module = "Administrator";
                        LoginSession.Page = "Misc Setup";
                    }
                    else
                    {
                        sGoTO = "~/eProject/Index_eProject.aspx";
                        LoginSession.Module = "Employee";
                        LoginSession.Page = "View Project";
                    }
                }
                else if (LoginSession.EApplication == "eFAQ")
                {
                    // Same admin split for eFAQ: setup for admin accounts, the FAQ main page for
                    // others.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        sGoTO = "~/MiscSetup.aspx?category=eFAQ";
                        LoginSession.Module = "Administrator";
                        LoginSession.Page = "Misc Setup";
                    }
                    else
                    {
                        sGoTO = "~/eFAQ/Main_eFAQ.aspx";
                        LoginSession.Module = "Employee";
                        LoginSession.Page = "View FAQ";
                    }
                }
                else if (LoginSession.EApplication == "eMeal")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eMealTracking");
                }
                else if (LoginSession.EApplication == "eUniform")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eUniform");
                }
                else if (LoginSession.EApplication == "ePayroll")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.ePayroll");
                }
                else if (LoginSession.EApplication == "eAddress")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eAddress");
                }
                else if (LoginSession.EApplication == "eCRM")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eCRM");
                }
                else if (LoginSession.EApplication == "eTransfer")
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.eSolution.eTransfer");
                }
                else if (LoginSession.EApplication.Equals("TimeSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.TimeSheet.Web.Base", "Lorrerex.Solution.TimeSheet.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("CasualLabour", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.CasualLabour.Web.Base", "Lorrerex.Solution.CasualLabour.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("JobSheet", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.JobSheet.Web.Base", "Lorrerex.Solution.JobSheet.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Hris", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Hris.Web.Base", "Lorrerex.Solution.Hris.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Appraisal", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Appraisal.Web.Base", "Lorrerex.Solution.Appraisal.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Allocation", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Allocation.Web.Base", "Lorrerex.Solution.Allocation.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Recruit", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Recruit.Web.Base", "Lorrerex.Solution.Recruit.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Support", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Support.Web.Base", "Lorrerex.Solution.Support.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Claim", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Claim.Web.Base", "Lorrerex.Solution.Claim.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Training", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Training.Web.Base", "Lorrerex.Solution.Training.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Booking", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Booking.Web.Base", "Lorrerex.Solution.Booking.Web.Base.Core.SolutionProcess");
                }
                // Leave and EEA are separate if tests, not links in the chain above, so they run
                // after it. No earlier test matches these names, so their result is not
                // overwritten, and Document is reached only when EEA does not match.
                if (LoginSession.EApplication.Equals("Leave", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Leave.Web.Melretra", "Lorrerex.Solution.Leave.Web.Melretra.Core.SolutionProcess");
                }
                if (LoginSession.EApplication.Equals("EEA", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.EEA.Web.Base", "Lorrerex.Solution.EEA.Web.Base.Core.SolutionProcess");
                }
                else if (LoginSession.EApplication.Equals("Document", StringComparison.CurrentCultureIgnoreCase))
                {
                    sGoTO = ModuleUtil.ProcessGoToWithDefault("Lorrerex.Solution.Document.Web.Base", "Lorrerex.Solution.Document.Web.Base.Core.SolutionProcess");
                }
            }

            // When a logged employee number is set and differs from the signed-in one, any
            // destination other than the training summary or a path containing RPEAPPRAISAL (in
            // any casing) becomes the access-denied page. For example, EmpNo E02 with LogEmpNo E01
            // keeps '~/RPeAppraisal/GoalReview.aspx' but not '~/MiscSetup.aspx'. An empty sGoTO
            // also becomes the access-denied page, so such a user is redirected even when no route
            // matched.
            if (LoginSession.LogEmpNo != "")
                if (LoginSession.EmpNo != LoginSession.LogEmpNo && (sGoTO != "~/eTraining/TrainingSummary.aspx" && !sGoTO.ToUpper().Contains("RPEAPPRAISAL"))) sGoTO = "~/AccessDenied.aspx";

            // target is read from the request on every path, including the landing-page path.
            if (!string.IsNullOrEmpty(Request["target"])) sTarget = Request["target"];

            if (!string.IsNullOrEmpty(sGoTO))
            {
                //if target is defined
                if (!string.IsNullOrEmpty(sTarget))
                {
                    string jScript = string.Empty;
                    // sGoTO is placed as it stands inside a single-quoted script string, and a
                    // '~/' path is not resolved on this path.
                    if (sTarget.Equals("PARENT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        jScript = "<script>window.parent.location = '" + sGoTO + "';</script>";
                    }
                    else if (sTarget.Equals("_BLANK", StringComparison.CurrentCultureIgnoreCase))
                    {
                        jScript = "<script>window.open('" + sGoTO + "');</script>";
                    }
                    // Any target other than PARENT or _BLANK leaves jScript empty, so an empty
                    // block is registered and the user stays on this page with no redirect.
                    this.ClientScript.RegisterClientScriptBlock(typeof(Page), "Redriect", jScript);
                }
                //if target is not defined (redirect in the same page)
                else
                {
                    // Response.Redirect resolves '~/' against the application root and ends the
                    // response.
                    Response.Redirect(sGoTO);
                }
            }
        }

        /// <summary>
        /// Whether the signed-in user holds the access a menu or mail link names, by what the sign-in found
        /// of him (the flags the left menu shows its role panels by): emp is everyone's; eLeave's sup,
        /// entry, sa and admin and eCrew's sup1, sup2, sup3, hr and admin only their holders'. The other
        /// modules' roles are kept by their own code, which is not here: their links' access stays.
        /// </summary>
        private static bool HoldsAccess(string sAccess)
        {
            // Admin here means the built-in account name in any casing. For eLeave, a profile
            // admin also counts.
            bool bAdmin = LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR";
            if (LoginSession.EApplication.Equals("eLeave", StringComparison.CurrentCultureIgnoreCase))
            {
                bAdmin = bAdmin || LoginSession.IsProfileAdmin == "1";
                switch (sAccess)
                {
                    case "emp": return true;
                    // Any one of the supervisor-type flags grants sup, and CrossDatabase must be
                    // exactly 'Yes'. Because '&&' binds tighter than '||', an admin qualifies only
                    // when the eLeave token also holds AdmAppBehalf '1'.
                    case "sup": return LoginSession.IsSup == "1" || LoginSession.IsLeaveSup == "1" || LoginSession.IsCoverDutyOfficer == "1" || LoginSession.IsHR == "1"
                        || LoginSession.IsAssignSup != "" || LoginSession.IsSwapSup == "1" || eLeaveUtil.GetTokenValue("IsCertSup") == "1"
                        || LoginSession.CrossDatabase == "Yes" || bAdmin && eLeaveUtil.GetTokenValue("AdmAppBehalf") == "1";
                    // IsEntry and IsEntryQuery count when they are non-empty, whatever their
                    // value, while the token's AllIsEntry must be exactly '1'.
                    case "entry": return LoginSession.IsEntry != "" || LoginSession.IsEntryQuery != "" || eLeaveUtil.GetTokenValue("AllIsEntry") == "1";
                    case "sa": return LoginSession.IsSA != "";
                    case "admin": return bAdmin || LoginSession.IsUserAdmin == "1";
                    // Unknown codes, including the empty string, are refused for eLeave, so the
                    // session's own access stays.
                    default: return false;
                }
            }
            if (LoginSession.EApplication.Equals("eCrew", StringComparison.CurrentCultureIgnoreCase))
            {
                // Each eCrew flag counts only when the eCrew token holds exactly '1'. An eCrew
                // admin is the built-in admin account, a level-one supervisor or an HR user;
                // IsProfileAdmin does not count here, since that widening happens only in the
                // eLeave block.
                Func<string, bool> isSet = sFlag => ModuleUtil.GetTokenValue("Lorrerex.eSolution.eCrew", "ECrewToken", sFlag) == "1";
                switch (sAccess)
                {
                    case "emp": return true;
                    case "sup1": return isSet("IsSup1");
                    case "sup2": return isSet("IsSup2");
                    case "sup3": return isSet("IsSup3");
                    case "hr": return isSet("IsHR");
                    case "admin": return bAdmin || isSet("IsSup1") || isSet("IsHR");
                    default: return false;
                }
            }
            // For every other module, every access code passes, and the code also passes for an
            // empty module name.
            return true;
        }

        /// <summary>
        /// Prepares the single SessionId row that the ASP hand-offs then fill. It expects DbConn to
        /// be open, and it closes the connection itself when it fails.
        /// </summary>
        private bool StoreSessionId(string sEmpNo, string sSessionId)
        {
            // Removes every SessionId row keyed by this employee or already holding this session
            // id. After the insert and the caller's update, this employee has one such row and the
            // session id appears in no other row.
            string sqlstring3 = "delete from E_SETUP0 where (PARAM = '" + SqlText(sEmpNo) + "' or VALUE = '" + SqlText(sSessionId) + "') and CATEGORY = 'SessionId'";
            bool flag2 = DbConn.ExecuteNonQuery(sqlstring3, false);

            if (!flag2)
            {
                // On failure the error is shown and the connection closed here, so callers only
                // return.
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // The new row carries only PARAM and CATEGORY. The caller's update fills VALUE and
            // MEMO, so the two steps must run in this order on the same open connection.
            sqlstring3 = "insert into E_SETUP0 (PARAM,CATEGORY) values ('" + SqlText(sEmpNo) + "','SessionId')";
            flag2 = DbConn.ExecuteNonQuery(sqlstring3, false);

            if (!flag2)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
        /// becomes O''Neil. Null comes back as null, and string concatenation turns it into the
        /// empty literal ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Looks up a menu text by code and falls back to the current page title.
        /// </summary>
        private string GetPageText(string sLit)
        {
            string sxMenu = LoginSession.Page;
            try
            {
                // MenuText holds '#'-separated 'code:text' pairs, and the text of the last pair
                // whose code equals sLit wins. For example, 'sup:Team#hr:HR Desk' with sLit 'hr'
                // gives 'HR Desk'. A pair with no ':' makes sx[1] throw, and the empty catch then
                // stops the scan and returns whatever was found before it. A null MenuText also
                // throws, so the page title comes back unchanged.
                string[] menu = LoginSession.MenuText.Split('#');
                for (int i = 0; i < menu.Length; i++)
                {
                    string[] sx = menu[i].ToString().Split(':');
                    if (sx[0] == sLit) sxMenu = sx[1];
                }
            }
            catch (Exception)
            {
            }

            return sxMenu;
        }
    }
}
