/*
 * Routes a signed-in user within the eCrew module. ProcessRedirectWithQuery reads the
 * approval-flow code row and the employee's role value to set the Sup1, Sup2, Sup3 and HR flags in
 * ECrewSession. ProcessRedirect optionally switches the chosen access level, then redirects to the
 * change-password page or the index page, keeping the goto key and query string in LoginSession.
 * ProcessMain reads that stored key and maps it to a page through ProcessGoTo; with no key, it
 * picks a default page and access level from the flags. ProcessLeftNew turns the same flags into
 * menu visibility items, so the flags must be set before these methods read them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eCrew
{
    /// <summary>
    /// Holds no state of its own; every method reads or writes LoginSession, ECrewSession or the
    /// current HttpContext, so results depend on what earlier calls stored there.
    /// </summary>
    public class eSolutionProcess
    {
        /// <summary>
        /// Maps a menu key to an app-relative URL and sets LoginSession.Page to the title for it. A
        /// null or unknown key returns an empty string and leaves Page unchanged. Matching is exact
        /// and case-sensitive, so "report" matches nothing.
        /// </summary>
        public string ProcessGoTo(Object oGoTo)
        {
            string sRedirect = string.Empty;
            if (oGoTo != null)
            {
                switch (oGoTo.ToString())
                {
                    #region Report
                    case "Report":
                        sRedirect = "~/eCrew/Report/Report.aspx";
                        LoginSession.Page = "Report";
                        break;
                    #endregion

                    #region Daily_Schedule
                    case "Daily_Schedule":
                        sRedirect = "~/eCrew/DailySchedule.aspx";
                        LoginSession.Page = "Daily Schedule";
                        break;
                    #endregion

                    #region Weekly_Calendar
                    case "Weekly_Calendar":
                        sRedirect = "~/eCrew/WeeklyCalendar.aspx";
                        LoginSession.Page = "Weekly Calendar";
                        break;
                    #endregion

                    #region Crew_Adjust
                    case "Crew_Adjust":
                        sRedirect = "~/eCrew/CrewAdjustment.aspx";
                        LoginSession.Page = "Crew Adjustment";
                        break;
                    #endregion

                    #region Crew_Approval
                    case "Crew_Approval":
                        sRedirect = "~/eCrew/CrewApproval.aspx";
                        LoginSession.Page = "Crew Approval";

                        // A Sup1 user opening Crew Approval gets the title View Adjusted Status
                        // instead, while the URL stays the same.
                        if (LoginSession.ECrewAccess == "sup1")
                        {
                            LoginSession.Page = "View Adjusted Status";
                        }
                        break;
                    #endregion

                    #region Shift_Setup
                    case "Shift_Setup":
                        sRedirect = "~/eCrew/Setup/ShiftPatternSetup.aspx";
                        LoginSession.Page = "Shift Pattern Setup";
                        break;
                    #endregion

                    #region Shift_Linkage
                    case "Shift_Linkage":
                        sRedirect = "~/eCrew/Setup/EmpShiftLinkageSetup.aspx";
                        LoginSession.Page = "Shift Linkage";
                        break;
                    #endregion

                    #region Crew_ApprSetup
                    case "Crew_ApprSetup":
                        sRedirect = "~/eCrew/Setup/AccessSetup.aspx";
                        LoginSession.Page = "Crew Access Setup";
                        break;
                    #endregion

                    #region Crew_CodeSetup
                    case "Crew_CodeSetup":
                        sRedirect = "~/Tool/CodeListSetup.aspx?fulliframe=yes";
                        LoginSession.Page = "Code Setup";
                        break;
                    #endregion

                    #region Misc_Setup
                    case "Misc_Setup":
                        // A shared setup page, scoped to eCrew by the category query value.
                        sRedirect = "~/MiscSetup.aspx?category=eCrew";
                        LoginSession.Page = "Misc Setup";
                        break;
                    #endregion
                }
            }

            return sRedirect;
        }

        /// <summary>
        /// Picks the landing URL. With no stored goto key (null or empty), the role-based default
        /// is used, which also sets ECrewAccess and registers roles. Otherwise the key is mapped by
        /// ProcessGoTo, which changes neither, and an unknown key yields an empty string.
        /// </summary>
        public string ProcessMain()
        {
            string sRedirect = string.Empty;

            string sGoTo = LoginSession.GoTo;

            if (string.IsNullOrEmpty(sGoTo))
            {
                sRedirect = this.ProcessGoToWithDefault();
            }
            else
            {
                sRedirect = this.ProcessGoTo(sGoTo);
            }

            return sRedirect;
        }

        /// <summary>
        /// Takes the first matching role in the fixed order Sup1, Sup2, Sup3, admin account, HR,
        /// employee, and stores it in ECrewAccess. For example, a user flagged both Sup2 and HR
        /// lands on Daily Schedule as sup2. Only the admin account lands on Shift Pattern Setup.
        /// </summary>
        public string ProcessGoToWithDefault()
        {
            string sRedirect = string.Empty;

            if (ECrewSession.IsSup1 == "1")
            {
                sRedirect = "~/eCrew/DailySchedule.aspx";
                LoginSession.ECrewAccess = "sup1";
                LoginSession.Page = "Daily Schedule";
            }
            else if (ECrewSession.IsSup2 == "1")
            {
                sRedirect = "~/eCrew/DailySchedule.aspx";
                LoginSession.ECrewAccess = "sup2";
                LoginSession.Page = "Daily Schedule";
            }
            else if (ECrewSession.IsSup3 == "1")
            {
                sRedirect = "~/eCrew/DailySchedule.aspx";
                LoginSession.ECrewAccess = "sup3";
                LoginSession.Page = "Daily Schedule";
            }
            else if ((LoginSession.EmpNo.ToUpper() == "ADMIN") || (LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"))
            {
                sRedirect = "~/eCrew/Setup/ShiftPatternSetup.aspx";
                LoginSession.ECrewAccess = "admin";
                LoginSession.Page = "Shift Pattern Setup";
            }
            else if (ECrewSession.IsHR == "1")
            {
                sRedirect = "~/eCrew/DailySchedule.aspx";
                LoginSession.ECrewAccess = "hr";
                LoginSession.Page = "Daily Schedule";
            }
            else
            {
                sRedirect = "~/eCrew/DailySchedule.aspx";
                LoginSession.ECrewAccess = "emp";
                LoginSession.Page = "Daily Schedule";
            }

            // Roles are registered on every default-path call, after the access level has been
            // set.
            SetModuleRoles();
            return sRedirect;
        }

        /// <summary>
        /// Applies an optional access query value, then redirects. The value is trimmed and kept
        /// only if HasAccess allows it, so an unknown or unearned code leaves ECrewAccess as it
        /// was.
        /// </summary>
        public string ProcessRedirect()
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["access"]))
            {
                string sAccess = HttpContext.Current.Request["access"].Trim();
                if (HasAccess(sAccess)) LoginSession.ECrewAccess = sAccess;
            }

            // Users flagged 1 or 2 for a password change go to ChangePwd. The goto key is cleared,
            // so a later ProcessMain falls back to the role default.
            if (LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2")
            {
                LoginSession.GoTo = "";
                HttpContext.Current.Response.Redirect("~/ChangePwd.aspx");
            }
            else
            {
                // The goto key and the full query string are kept in session so they survive the
                // redirect. A missing goto stores null, which ProcessMain treats like empty.
                LoginSession.GoTo = HttpContext.Current.Request["goto"];
                LoginSession.QueryString = HttpContext.Current.Request.QueryString.ToString();
                HttpContext.Current.Response.Redirect("~/" + LoginSession.IndexPage);
            }

            return string.Empty;
        }

        public string ProcessRedirectWithQuery(DbConnect DbConn)
        {
            // The sign-in's eCrew roles: Entry Sup (SUP1) or Sup 3 (SUP3) of an approval flow set up on
            // Setup/AccessSetup (CODE ESO/SOLUTION/eCrew), Sup 2 where the flow's SUP2 is the employee's role
            // code (the Sup2ByRole column); HR as eSolution's HR.
            string sRoleCol = string.IsNullOrEmpty(ECrewSession.Sup2ByRole.Trim()) ? "OCCUPATION_CODE" : ECrewSession.Sup2ByRole.Trim();
            System.Data.DataTable dt = new System.Data.DataTable();
            // Joins the eCrew flow code row with the signed-in employee's row, with the employee
            // number bound as a parameter. Each result row pairs SUP1, SUP2 and SUP3 with that
            // employee's role value, taken from the Sup2ByRole column or from OCCUPATION_CODE when
            // that setting is blank. On failure the connection's error text is returned and no
            // flag is changed.
            if (!DbConn.OpenTable("select C.SUP1, C.SUP2, C.SUP3, E." + sRoleCol + " as ROLE_VAL from CODE C, EMPLOYEE E where C.CATEGORY = 'ESO' and C.CODE = 'SOLUTION' and C.CATEGORY_CODE = 'eCrew' and E.EMP_NO = " + DbConn.ParamSyntax + "EMP_NO",
                ref dt, new System.Collections.Generic.Dictionary<string, object> { { DbConn.ParamSyntax + "EMP_NO", LoginSession.EmpNo } }))
                return DbConn.ErrMsg;
            // Flags are only set to 1 here and never cleared. Sup1 and Sup3 match the employee
            // number, and Sup2 matches the role value. A blank SUP2 never matches, even against a
            // blank role, and with no rows no flag is set.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                if (dr["SUP1"].ToString().Trim() == LoginSession.EmpNo) ECrewSession.IsSup1 = "1";
                if (dr["SUP2"].ToString().Trim() != "" && dr["SUP2"].ToString().Trim() == dr["ROLE_VAL"].ToString().Trim()) ECrewSession.IsSup2 = "1";
                if (dr["SUP3"].ToString().Trim() == LoginSession.EmpNo) ECrewSession.IsSup3 = "1";
            }
            // HR comes from the sign-in's own HR flag, not from the flow row.
            ECrewSession.IsHR = LoginSession.IsHR;
            // An empty string signals success, in contrast to the error text returned above.
            return string.Empty;
        }

        /// <summary>
        /// Checks whether the session's flags allow a requested access code. Codes are exact
        /// lowercase strings, and any other value is refused.
        /// </summary>
        private bool HasAccess(string sAccess)
        {
            bool bAdmin = (LoginSession.EmpNo.ToUpper() == "ADMIN") || (LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR");
            switch (sAccess)
            {
                case "sup1": return ECrewSession.IsSup1 == "1";
                case "sup2": return ECrewSession.IsSup2 == "1";
                case "sup3": return ECrewSession.IsSup3 == "1";
                case "hr": return ECrewSession.IsHR == "1";
                // admin is granted to the admin account and also to Sup1 and HR users.
                case "admin": return bAdmin || ECrewSession.IsSup1 == "1" || ECrewSession.IsHR == "1";
                // Every user may drop to the employee view.
                case "emp": return true;
                default: return false;
            }
        }

        /// <summary>
        /// Builds VisibleRoleMenu items for the given module. The same menu name can be added
        /// twice: the admin account first gets SupEntry false, and if it also has Sup1, SupEntry
        /// true is added after it.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string sModule)
        {
            MenuActionItemList oList = new MenuActionItemList();

            if ((LoginSession.EmpNo.ToUpper() == "ADMIN") || (LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR"))
            {
                oList.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
                oList.AddItem("VisibleRoleMenu", sModule, "SupEntry", "false", "");
            }

            // Sup1 takes precedence over HR, so a user with both flags gets SupEntry but no HR
            // item.
            if (ECrewSession.IsSup1 == "1")
            {
                oList.AddItem("VisibleRoleMenu", sModule, "SupEntry", "true", "");
                oList.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
            }
            else if (ECrewSession.IsHR == "1")
            {
                oList.AddItem("VisibleRoleMenu", sModule, "HR", "true", "");
                oList.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
            }

            oList.AddItem("VisibleRoleMenu", sModule, "Sup2View", (ECrewSession.IsSup2 == "1") ? "true" : "false", "");
            oList.AddItem("VisibleRoleMenu", sModule, "Sup3View", (ECrewSession.IsSup3 == "1") ? "true" : "false", "");

            // EmpView is true only when the user has none of the roles above. For example, with
            // all flags unset and employee number E100, EmpView is true while Sup2View and
            // Sup3View are false.
            if ((ECrewSession.IsSup1 != "1") && (ECrewSession.IsSup2 != "1") && (ECrewSession.IsSup3 != "1") && (ECrewSession.IsHR != "1") && (LoginSession.EmpNo.ToUpper() != "ADMIN") && (LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR"))
                oList.AddItem("VisibleRoleMenu", sModule, "EmpView", "true", "");
            else
                oList.AddItem("VisibleRoleMenu", sModule, "EmpView", "false", "");

            return oList;
        }

        /// <summary>
        /// Registers the four eCrew role codes and their display names under the current
        /// application; admin and hr are not registered here.
        /// </summary>
        public void SetModuleRoles()
        {
            Resource.AddRole(new RoleItem { Module = LoginSession.EApplication, RoleCode = "emp", RoleDesc = "Crew" });
            Resource.AddRole(new RoleItem { Module = LoginSession.EApplication, RoleCode = "sup1", RoleDesc = "Rig Coordinator" });
            Resource.AddRole(new RoleItem { Module = LoginSession.EApplication, RoleCode = "sup2", RoleDesc = "OIM" });
            Resource.AddRole(new RoleItem { Module = LoginSession.EApplication, RoleCode = "sup3", RoleDesc = "Rig Manager" });
        }
    }
}
