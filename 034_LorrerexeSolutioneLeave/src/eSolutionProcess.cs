/*
 * Decides where a logged-in eLeave user lands and which menus they see, working only through the
 * static LoginSession and ELeaveSession objects rather than parameters. ProcessRedirectWithQuery
 * runs the database lookups that set the role flags: supervisor, leave supervisor, cover duty
 * officer, HR, entry officer, user admin, authoriser, swap approver and certificate approver.
 * ProcessRedirect then combines those flags with the request's goto, access, trans, lvid and
 * autoclose values to set ELeaveAccess, Module, Page and GoTo, and redirects. ProcessLeftNew turns
 * the same flags into menu directives. ProcessMain, ProcessGoTo and ProcessGoToWithDefault
 * translate a GoTo code or the login state into a page URL, so the flags must be filled before
 * those methods read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using System.Configuration;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Has no fields of its own. Every method reads and writes the shared session objects, so the
    /// order in which callers invoke the methods is what carries data between them, not instance
    /// state.
    /// </summary>
    public class eSolutionProcess
    {
        /// <summary>
        /// Maps a menu code such as "Lv-ApplyLeave" to an app-relative page URL. It also sets
        /// LoginSession.Page to the title shown for that page. A null argument or an unlisted code
        /// returns an empty string and leaves Page untouched, so callers must test for empty before
        /// redirecting.
        /// </summary>
        public string ProcessGoTo(object oGoTo)
        {
            string ls_Page = string.Empty;
            
            if (oGoTo != null)
            {
                // ToString lets any object, such as a value read back from session or view state,
                // be passed in. The comparisons below are exact and case-sensitive, so
                // "lv-applyleave" matches nothing and yields an empty result.
                string os_goto = oGoTo.ToString();

                if (os_goto == "Lv-ApplyLeave")
                {
                    ls_Page = "~/eLeave/LeaveAdd.aspx";
                    LoginSession.Page = "Apply Leave";
                }
                else if (os_goto == "Lv-ViewLeave")
                {
                    // An ELeaveSession flag equal to "1" selects LeaveView2.aspx. Any other value,
                    // including empty, keeps LeaveView.aspx. The Check/Approve and Authorise
                    // branches below use the same flag with their own trans value.
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Page = "~/eLeave/LeaveView2.aspx";
                    else
                        ls_Page = "~/eLeave/LeaveView.aspx";

                    LoginSession.Page = "View Leave";
                }
                else if (os_goto == "Lv-ChangePwd")
                {
                    ls_Page = "~/ChangePwd.aspx";
                    LoginSession.Page = "Change Password";
                }
                else if (os_goto == "Lv-ResetPwd")
                {
                    // Reset uses the same ChangePwd page as an ordinary password change. Only the
                    // trans=Reset query value distinguishes the two on arrival.
                    ls_Page = "~/ChangePwd.aspx?trans=Reset";
                    LoginSession.Page = "Reset Password";
                }
                else if (os_goto == "Lv-CheckLeave")
                {
                    // Approval opens the same view page as Lv-ViewLeave, with trans=Approve added.
                    // The page-version flag still chooses between the two view pages.
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Page = "~/eLeave/LeaveView2.aspx?trans=Approve";
                    else
                        ls_Page = "~/eLeave/LeaveView.aspx?trans=Approve";

                    LoginSession.Page = "Check/Approve leave";
                }
                else if (os_goto == "Lv-Calendar")
                {
                    // NewCalendar equal to "1" picks LeaveCalendar2.aspx. Anything else keeps the
                    // original calendar page.
                    if (ELeaveSession.NewCalendar == "1")
                        ls_Page = "~/eLeave/LeaveCalendar2.aspx";
                    else
                        ls_Page = "~/eLeave/LeaveCalendar.aspx";

                    LoginSession.Page = "Calendar";
                }
                else if (os_goto == "Lv-Policy")
                {
                    ls_Page = "~/eLeave/LeavePolicy.aspx";
                    LoginSession.Page = "Leave Policy";
                }
                else if (os_goto == "Lv-EmpCcSetup")
                {
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Page = "~/eLeave/EmpCcSetup2.aspx";
                    else
                        ls_Page = "~/eLeave/EmpCcSetup2.aspx";

                    LoginSession.Page = "CC Group Setup";
                }
                else if (os_goto == "Lv-SupCcSetup")
                {
                    // Supervisor CC setup opens EmpCcSetup2.aspx with role=sup. That query value
                    // is the only difference from the Lv-EmpCcSetup target.
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Page = "~/eLeave/EmpCcSetup2.aspx?role=sup";
                    else
                        ls_Page = "~/eLeave/EmpCcSetup2.aspx?role=sup";

                    LoginSession.Page = "CC Supervisor Setup";
                }
                else if (os_goto == "Lv-StandInSupSetup")
                {
                    ls_Page = "~/eLeave/StandInSupSetup.aspx";
                    LoginSession.Page = "Stand In Supervisor Setup";
                }
                else if (os_goto == "Lv-ApplyOnBehalf")
                {
                    // Apply On Behalf lands on the same LeaveAdd page as Apply Leave, and only the
                    // Page title differs. Anything else that tells the two apart has to come from
                    // other session values, such as the "entry" ELeaveAccess that ProcessRedirect
                    // sets for this code.
                    ls_Page = "~/eLeave/LeaveAdd.aspx";
                    LoginSession.Page = "Apply Leave On Behalf";
                }
                else if (os_goto == "Lv-CodeSetup")
                {
                    ls_Page = "~/eLeave/LeaveCodeSetup.aspx";
                    LoginSession.Page = "Leave Code Setup";
                }
                else if (os_goto == "Lv-PolicySetup")
                {
                    ls_Page = "~/eLeave/LeavePolicySetup2.aspx";
                    LoginSession.Page = "Leave Policy Setup";
                }
                else if (os_goto == "Lv-AccessSetup")
                {
                    // The default is the eLeave-category AccessSetup page. When
                    // LoginSession.ApprovalSetup is "1", the target is replaced by
                    // ApprovalSetup.aspx, which carries no category parameter.
                    ls_Page = "~/AccessSetup.aspx?category=eLeave";
                    if (LoginSession.ApprovalSetup == "1")
                        ls_Page = "~/ApprovalSetup.aspx";

                    LoginSession.Page = "Leave Access Setup";
                }
                else if (os_goto == "Lv-MiscSetup")
                {
                    ls_Page = "~/MiscSetup.aspx?category=eLeave";
                    LoginSession.Page = "Misc Setup";
                }
                else if (os_goto == "Lv-AdmSetup")
                {
                    ls_Page = "~/AdminSetupByCompany.aspx?system=eLeave";
                    LoginSession.Page = "Leave Admin Setup";
                }
                else if (os_goto == "Lv-LogSetup")
                {
                    ls_Page = "~/eLeave/LeaveLogSetting.aspx";
                    LoginSession.Page = "Leave Log Setup";
                }
                else if (os_goto == "Lv-ActionLog")
                {
                    ls_Page = "~/ActionLog.aspx?category=eLeave";
                    LoginSession.Page = "Mail log";
                }
                else if (os_goto == "Lv-Report")
                {
                    // Starts with the original report page and switches to LeaveReport2.aspx only
                    // when NewReport is "1". This assign-then-override pattern gives the same
                    // result as the if/else used elsewhere.
                    ls_Page = "~/eLeave/LeaveReport.aspx";
                    if (ELeaveSession.NewReport == "1")
                        ls_Page = "~/eLeave/LeaveReport2.aspx";

                    LoginSession.Page = "Leave Report";
                }
                else if (os_goto == "Lv-Reminder")
                {
                    ls_Page = "~/eLeave/LeaveReminder.aspx";
                    LoginSession.Page = "Leave Reminder";
                }
                else if (os_goto == "Lv-UISetup")
                {
                    ls_Page = "~/UISetup.aspx";
                    LoginSession.Page = "UI Setup";
                }
                else if (os_goto == "Lv-AuthoriseLeave")
                {
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Page = "~/eLeave/LeaveView2.aspx?trans=Authorise";
                    else
                        ls_Page = "~/eLeave/LeaveView.aspx?trans=Authorise";

                    LoginSession.Page = "Authorise leave";
                }
                else if (os_goto == "Lv-Feedback")
                {
                    ls_Page = "~/Feedback.aspx";
                    LoginSession.Page = "Feedback";
                }
                else if (os_goto == "Lv-Swap")
                {
                    ls_Page = "~/eLeave/LeaveSwapCal.aspx";
                    LoginSession.Page = "Swap work day";
                }
                else if (os_goto == "Lv-ViewSwap")
                {
                    ls_Page = "~/eLeave/LeaveViewSwapCal.aspx";
                    LoginSession.Page = "View swap history";
                }
                else if (os_goto == "Lv-CertSubmit")
                {
                    ls_Page = "~/eLeave/CertificationAdd.aspx";
                    LoginSession.Page = "Certificate Submission";
                }
                else if (os_goto == "Lv-CertView")
                {
                    ls_Page = "~/eLeave/CertificationView.aspx";
                    LoginSession.Page = "Certificate Submission View";
                }
                else if (os_goto == "Lv-CheckSwap")
                {
                    ls_Page = "~/eLeave/LeaveViewSwapCal.aspx?trans=Approve";
                    LoginSession.Page = "Check/Approve swap";
                }
                else if (os_goto == "Lv-CheckCert")
                {
                    ls_Page = "~/eLeave/CertificationView.aspx?trans=Approve";
                    LoginSession.Page = "Check/Approve Certification";
                }
                else if (os_goto == "Lv-SuppDocument")
                {
                    ls_Page = "~/eLeave/LeaveSuppDocument.aspx";
                    LoginSession.Page = "Supporting Document";
                }
                else if (os_goto == "Lv-SupDoc")
                {
                    ls_Page = "~/eLeave/LeaveSupDoc.aspx";
                    LoginSession.Page = "Supporting Document";
                }
                else if (os_goto == "Lv-CarryForward")
                {
                    ls_Page = "~/eLeave/LeaveCarryForward.aspx";
                    LoginSession.Page = "Leave Carry Forward";
                }
                else if (os_goto == "Lv-Initialize")
                {
                    ls_Page = "~/eLeave/LeaveInitializeNewYear.aspx";
                    LoginSession.Page = "Initialize New Year";
                }
                else if (os_goto == "Lv-MailTempSetup")
                {
                    ls_Page = "~/eLeave/LeaveMailSetup.aspx";
                    LoginSession.Page = "Leave Mail Template Setup";
                }
                else if (os_goto == "Lv-PublicHoliday")
                {
                    ls_Page = "~/eLeave/LeavePublicHoliday.aspx";
                    LoginSession.Page = "Public Holiday";
                }
                else if (os_goto == "Lv-SchemeSetup")
                {
                    ls_Page = "~/eLeave/LeaveScheme.aspx";
                    // The title is built from the configurable EntpGrp2Desc. For example, a
                    // description of "Division" gives "Division Setup", while an empty description
                    // gives " Setup" with a leading space.
                    LoginSession.Page = ELeaveSession.EntpGrp2Desc + " Setup";
                }
                else if (os_goto == "Lv-LeaveRecalculation")
                {
                    ls_Page = "~/eLeave/LeaveRecalculation.aspx";
                    LoginSession.Page = "Leave Recalculation";
                }
                else if (os_goto == "Lv-QuerySetup")
                {
                    ls_Page = "~/eLeave/LeaveQuery.aspx";
                    LoginSession.Page = "Leave Cut Off Setup";
                }
                else if (os_goto == "Lv-EntpCodeSetup")
                {
                    ls_Page = "~/eLeave/LeaveEntpCodeSetup.aspx";
                    LoginSession.Page = "Leave Code Setup";
                }
                else if (os_goto == "Lv-Administration")
                {
                    ls_Page = "~/eLeave/LeaveAdministration.aspx";
                    LoginSession.Page = "Leave Administration";
                }
                else if (os_goto == "Lv-Allocation")
                {
                    ls_Page = "~/eLeave/LeaveAllocation.aspx";
                    LoginSession.Page = "Leave Allocation";
                }
                else if (os_goto == "Lv-CompanySetup")
                {
                    ls_Page = "~/eLeave/LeaveCompanySetup.aspx";
                    // Same construction as the scheme title above, but based on EntpGrp1Desc.
                    LoginSession.Page = ELeaveSession.EntpGrp1Desc + " Setup";
                }
                else if (os_goto == "Lv-Promote")
                {
                    ls_Page = "~/eLeave/LeavePromote.aspx";
                    LoginSession.Page = "Leave Promotion";
                }
                else if (os_goto == "Lv-ProrateSetup")
                {
                    ls_Page = "~/eLeave/LeaveProrateAllocation.aspx";
                    LoginSession.Page = "Leave Prorate Setup";
                }
                else if (os_goto == "Lv-ProrateDetail")
                {
                    ls_Page = "~/eLeave/LeaveProrateAllocate.aspx";
                    LoginSession.Page = "Leave Prorate Detail";
                }
                else if (os_goto == "Lv-GrpAppSetup")
                {
                    ls_Page = "~/eLeave/LeaveGroupApprovalSetup.aspx";
                    LoginSession.Page = "Leave Group Approval Setup";
                }
                else if (os_goto == "Lv-GrpSup")
                {
                    ls_Page = "~/eLeave/LeaveGroupSupervisorSetup.aspx";
                    LoginSession.Page = "Leave Group Supervisor";
                }
                else if (os_goto == "Lv-Entitlement")
                {
                    ls_Page = "~/eLeave/LeaveEntitlementRecord.aspx";
                    LoginSession.Page = "Leave Entitlement Record";
                }
                else if (os_goto == "Lv-WorkingDay")
                {
                    ls_Page = "~/eLeave/LeaveStateCal.aspx";
                    LoginSession.Page = "Working Day Setting";
                }
                else if (os_goto == "Lv-Adjustment")
                {
                    ls_Page = "~/eLeave/LeaveAdjustment.aspx";
                    LoginSession.Page = "Leave Adjustment";
                }
                else if (os_goto == "Lv-LeaveProcess")
                {
                    ls_Page = "~/eLeave/LeaveProcess.aspx";
                    LoginSession.Page = "Leave Process";
                }
                else if (os_goto == "Lv-BFCutOff")
                {
                    ls_Page = "~/eLeave/LeaveBFCutOff.aspx";
                    LoginSession.Page = "BF Cut-Off";
                }
                else if (os_goto == "Lv-EmpDetails")
                {
                    ls_Page = "~/eLeave/LeaveEmpDetails.aspx";
                    LoginSession.Page = "Employee Details";
                }
                else if (os_goto == "Lv-AuditTrail")
                {
                    ls_Page = "~/AuditLog.aspx";
                    LoginSession.Page = "Audit Trail";
                }
                else if (os_goto == "Lv-RemarkSettings")
                {
                    ls_Page = "~/eLeave/LeaveRemarkSettings.aspx";
                    LoginSession.Page = "Remark Settings";
                }
                else if (os_goto == "Lv-Migrate")
                {
                    ls_Page = "~/eLeave/Migrate.aspx";
                    LoginSession.Page = "Migrate";
                }
                else if (os_goto == "Sys-QuerySetup")
                {
                    // The Sys- codes open system-level pages outside the eLeave folder.
                    // Sys-ResetPwd reuses the ChangePwd reset page and adds access=admin to the
                    // query string.
                    ls_Page = "~/Setup/QuerySetup.aspx";
                    LoginSession.Page = "Query Setup";
                }
                else if (os_goto == "Sys-ViewPwd")
                {
                    ls_Page = "~/PView.aspx";
                    LoginSession.Page = "Password List";
                }
                else if (os_goto == "Sys-ResetPwd")
                {
                    ls_Page = "~/ChangePwd.aspx?trans=Reset&access=admin";
                    LoginSession.Page = "Reset Password";
                }
            }

            // Remains empty when oGoTo was null or matched no branch.
            return ls_Page;
        }
        

        /// <summary>
        /// Chooses a landing page without a GoTo code, checking in this priority: forced password
        /// change, then administrators, then everyone else. The first two branches clear
        /// LoginSession.GoTo, while the default branch leaves it as it was.
        /// </summary>
        public string ProcessGoToWithDefault()
		{
			string ls_Page = string.Empty;

			//Need change pwd
			if ((ConfigurationManager.AppSettings["ADSignOn"] == null || ConfigurationManager.AppSettings["ADSignOn"].ToString() != "1") && 
				(LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2" || LoginSession.NeedChangePwd == "3"))
			{
				// Reached only when the ADSignOn app setting is absent or not "1" and
				// NeedChangePwd is "1", "2" or "3". With AD sign-on set to "1", the password state
				// is ignored here. This page is under ~/eLeave, unlike the ~/ChangePwd.aspx target
				// used for the Lv-ChangePwd code.
				LoginSession.GoTo = "";
              
                ls_Page = "~/eLeave/ChangePwd.aspx";
			}
			//adminstrator
			else if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")
			{
				// Reached for an EmpNo of ADMIN or ADMINISTRATOR in any letter case, after
				// upper-casing, or when IsProfileAdmin is "1". The plain leave code setup page is
				// the starting choice.
				LoginSession.GoTo = "";

                ls_Page = "~/eLeave/LeaveCodeSetup.aspx";
               
					if (ELeaveSession.Tp8Setup != "")
					{
						// Tp8Setup is a positional switch string. "*" or a '1' at index 4 moves
						// the admin landing page to LeaveEntpCodeSetup. ProcessLeftNew uses the
						// same index to show lvAdminEntpCodeSetup and hide lvAdminCodeSetup. For
						// example, "00001" gives LeaveEntpCodeSetup and "00000" keeps
						// LeaveCodeSetup.
						if (ELeaveSession.Tp8Setup == "*" || ELeaveSession.Tp8Setup.Substring(4, 1) == "1")	                
                            ls_Page = "~/eLeave/LeaveEntpCodeSetup.aspx";
					}
			}
		
			//default
			else
			{
                // A CrossDatabase value of exactly "Yes" sends the user to the approval view.
                // Every other non-admin user without a pending password change starts on Apply
                // Leave.
                if (LoginSession.CrossDatabase == "Yes")
                    ls_Page = "~/eLeave/LeaveView.aspx?trans=Approve";
                else
                    ls_Page = "~/eLeave/LeaveAdd.aspx";

            }

            return ls_Page;
		}

        /// <summary>
        /// Resolves role and target after login. It clears IndirectView, Module, Page and GoTo,
        /// then takes the first matching case in this order: administrator, cross-database,
        /// supinbox=1, supervisor with DefSupInbox, an explicit goto with access checks, and
        /// finally the default employee route. A failed role check returns an "Access Denied!"
        /// message. Otherwise it redirects to LoginSession.IndexPage, and because
        /// Response.Redirect(url) ends the response, it does not return normally. It reads the
        /// flags that ProcessRedirectWithQuery sets.
        /// </summary>
        public string ProcessRedirect()
        {
            // ELeaveAccess is not cleared with these four values. Any branch below that does not
            // assign it leaves the value from an earlier request in place.
            LoginSession.IndirectView = "0";
            LoginSession.Module = "";
            LoginSession.Page = "";
            LoginSession.GoTo = "";

            // adminstrator
            if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) || LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase) || LoginSession.IsProfileAdmin == "1")
            {
                // This check uses CurrentCultureIgnoreCase where the other methods upper-case
                // EmpNo. Both accept "admin" and "Administrator". An admin gets GoTo
                // "LeaveCodeSetup" here, whereas ProcessLeftNew uses "Lv-CodeSetup".
                LoginSession.ELeaveAccess = "admin";
                LoginSession.Module = "Administrator";
                LoginSession.Page = "Leave Code Setup";
                LoginSession.GoTo = "LeaveCodeSetup";
            }
            // cross db
            else
					if (LoginSession.CrossDatabase == "Yes")  
			{
                // Cross-database sessions force NeedChangePwd to "0", so no password-change route
                // fires for them, and force IsSup to "1" regardless of what the database lookups
                // found.
                LoginSession.NeedChangePwd = "0";

                LoginSession.IsSup = "1";
				LoginSession.ELeaveAccess = "sup";
				LoginSession.Module = "Supervisor";
                LoginSession.Page = "Check/Approve leave";
                LoginSession.GoTo = "SupInbox";
			}
            else if (HttpContext.Current.Request["supinbox"] == "1")
            {
                // A supinbox=1 request value routes straight to the supervisor inbox settings.
                LoginSession.ELeaveAccess = "sup";
                LoginSession.Module = "Supervisor";
                LoginSession.Page = "Check/Approve leave";
                LoginSession.GoTo = "SupInbox";
            }
            else if (LoginSession.IsSup == "1" && ELeaveSession.DefSupInbox == "1")
            {
                // With DefSupInbox set to "1", users whose IsSup is "1" start in the inbox instead
                // of Apply Leave. Leave supervisors and cover duty officers are not matched by
                // this test.
                LoginSession.ELeaveAccess = "sup";
                LoginSession.Module = "Supervisor";
                LoginSession.Page = "Check/Approve leave";
                LoginSession.GoTo = "SupInbox";
            }
            else if (!string.IsNullOrEmpty(HttpContext.Current.Request["goto"]))
            {
                // The first check requires the access value claimed in the request to match a role
                // the session holds. access=sup needs IsSup, IsLeaveSup or IsCoverDutyOfficer to
                // be non-empty; entry needs IsEntry; hr needs IsSA. A missing or different access
                // value skips this check. The denial text becomes the method's result, and no
                // redirect happens.
                if (HttpContext.Current.Request["access"] == "sup")
                {
                    if (LoginSession.IsSup == "" && LoginSession.IsLeaveSup == "" && LoginSession.IsCoverDutyOfficer == "")
                    {
                        return "Access Denied! You are not the supervisor.";
                    }
                }
                else if (HttpContext.Current.Request["access"] == "entry")
                {
                    if (LoginSession.IsEntry == "")
                    {
                        return "Access Denied! You are not the entry officer.";
                    }
                }
                else if (HttpContext.Current.Request["access"] == "hr")
                {
                    if (LoginSession.IsSA == "")
                    {
                        return "Access Denied! You are not the super account user.";
                    }
                }

                string sGoTo = HttpContext.Current.Request["goto"];

                // The second check guards the target itself when access is not "sup". Approval
                // targets accept a wider set of roles, adding HR, assigned supervisor, swap
                // approver and certificate approver. Apply On Behalf, when access is neither entry
                // nor hr, accepts IsEntry, IsEntryQuery or AllIsEntry. With access=sup, only the
                // narrower first check has run.
                if ((sGoTo == "SupInbox" || sGoTo == "Lv-CheckLeave" || sGoTo == "Lv-CheckSwap" || sGoTo == "Lv-CheckCert") && HttpContext.Current.Request["access"] != "sup")
                {
                    if (LoginSession.IsSup == "" && LoginSession.IsLeaveSup == "" && LoginSession.IsCoverDutyOfficer == "" && LoginSession.IsHR != "1" && LoginSession.IsAssignSup == "" && LoginSession.IsSwapSup != "1" && ELeaveSession.IsCertSup != "1")
                    {
                        return "Access Denied! You are not the supervisor.";
                    }
                }
                else if (sGoTo == "Lv-ApplyOnBehalf" && HttpContext.Current.Request["access"] != "entry" && HttpContext.Current.Request["access"] != "hr")
                {
                    if (LoginSession.IsEntry == "" && LoginSession.IsEntryQuery == "" && ELeaveSession.AllIsEntry != "1")
                    {
                        return "Access Denied! You are not the entry officer.";
                    }
                }

                // SupInbox is tested with its own if statement, and a separate else-if chain
                // starts at Lv-CheckLeave. A goto value that matches nothing leaves Module, Page
                // and GoTo cleared and ELeaveAccess unchanged.
                if (HttpContext.Current.Request["goto"] == "SupInbox")
                {
                    LoginSession.ELeaveAccess = "sup";
                    LoginSession.Module = "Supervisor";
                    LoginSession.Page = "Check/Approve leave";
                    LoginSession.GoTo = "SupInbox";
                }

                if (HttpContext.Current.Request["goto"] == "Lv-CheckLeave")
                {
                    LoginSession.ELeaveAccess = "sup";
                    LoginSession.Module = "Supervisor";
                    LoginSession.Page = "Check/Approve leave";
                    LoginSession.GoTo = "Lv-CheckLeave";
                }

                else if (HttpContext.Current.Request["goto"] == "Lv-ApplyLeave")
                {
                    LoginSession.ELeaveAccess = "emp";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Apply Leave";
                    LoginSession.GoTo = "Lv-ApplyLeave";
                }
                else if (HttpContext.Current.Request["goto"] == "Lv-ViewLeave")
                {
                    // For the view, calendar and report targets, the module follows the access
                    // value. With a missing or unknown access value, Module stays empty and
                    // ELeaveAccess keeps its earlier value, but Page and GoTo are still set.
                    if (HttpContext.Current.Request["access"] == "emp")
                    {
                        LoginSession.ELeaveAccess = "emp";
                        LoginSession.Module = "Employee";
                    }
                    else if (HttpContext.Current.Request["access"] == "sup")
                    {
                        LoginSession.ELeaveAccess = "sup";
                        LoginSession.Module = "Supervisor";
                    }
                    else if (HttpContext.Current.Request["access"] == "entry")
                    {
                        LoginSession.ELeaveAccess = "entry";
                        LoginSession.Module = "Entry Officer";
                    }

                    LoginSession.Page = "View Leave";
                    LoginSession.GoTo = "Lv-ViewLeave";
                }

                else if (HttpContext.Current.Request["goto"] == "Lv-Calendar")
                {
                    if (HttpContext.Current.Request["access"] == "emp")
                    {
                        LoginSession.ELeaveAccess = "emp";
                        LoginSession.Module = "Employee";
                    }
                    else if (HttpContext.Current.Request["access"] == "sup")
                    {
                        LoginSession.ELeaveAccess = "sup";
                        LoginSession.Module = "Supervisor";
                    }
                    else if (HttpContext.Current.Request["access"] == "entry")
                    {
                        LoginSession.ELeaveAccess = "entry";
                        LoginSession.Module = "Entry Officer";
                    }

                    LoginSession.Page = "Calendar";
                    LoginSession.GoTo = "Lv-Calendar";
                }

                else if (HttpContext.Current.Request["goto"] == "Lv-Policy")
                {
                    LoginSession.ELeaveAccess = "emp";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Leave Policy";
                    LoginSession.GoTo = "Lv-Policy";
                }

                else if (HttpContext.Current.Request["goto"] == "Lv-Report")
                {
                    if (HttpContext.Current.Request["access"] == "emp")
                    {
                        LoginSession.ELeaveAccess = "emp";
                        LoginSession.Module = "Employee";
                    }
                    else if (HttpContext.Current.Request["access"] == "sup")
                    {
                        LoginSession.ELeaveAccess = "sup";
                        LoginSession.Module = "Supervisor";
                    }
                    else if (HttpContext.Current.Request["access"] == "entry")
                    {
                        LoginSession.ELeaveAccess = "entry";
                        LoginSession.Module = "Entry Officer";
                    }

                    LoginSession.Page = "Leave Report";
                    LoginSession.GoTo = "Lv-Report";
                }

                else if (HttpContext.Current.Request["goto"] == "Lv-ApplyOnBehalf")
                {
                    LoginSession.ELeaveAccess = "entry";
                    LoginSession.Module = "Entry Officer";
                    LoginSession.Page = "Apply Leave On Behalf";
                    LoginSession.GoTo = "Lv-ApplyOnBehalf";
                }
                else if (HttpContext.Current.Request["goto"] == "Lv-CheckSwap")
                {
                    LoginSession.ELeaveAccess = "sup";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Check/Approve swap";
                    LoginSession.GoTo = "Lv-CheckSwap";
                }
                else if (HttpContext.Current.Request["goto"] == "Lv-CheckCert")
                {
                    LoginSession.ELeaveAccess = "sup";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Check/Approve Cert";
                    LoginSession.GoTo = "Lv-CheckCert";
                }
            }
            else
            {
                //default
                LoginSession.ELeaveAccess = "emp";
                // On the default employee route, NeedChangePwd "1" or "2" leads to the password
                // page. The value "3" does not trigger it here, although ProcessGoToWithDefault
                // treats "3" as needing a change.
                LoginSession.Module = "Employee";

                if (LoginSession.NeedChangePwd == "1" || LoginSession.NeedChangePwd == "2")
                {
                    LoginSession.Page = "Change Password";
                    LoginSession.GoTo = "ChangePwd";
                }
                else
                {
                    LoginSession.Page = "Apply Leave";
                    LoginSession.GoTo = "Lv-ApplyLeave";
                }
            }

            // E-mail approval links: when the MailAppr token is non-empty and trans=Approve, the
            // request's lvid is stored under MailApprId. The reject pair works the same way, using
            // MailRjct, trans=Reject and MailRjctId. Both run after the role has been chosen and
            // before the redirects.
            if (eLeaveUtil.GetTokenValue("MailAppr") != "" && HttpContext.Current.Request["trans"] == "Approve")
            {
                if (HttpContext.Current.Request["lvid"] != "") eLeaveUtil.SetTokenValue("MailApprId", HttpContext.Current.Request["lvid"]);
            }

            if (eLeaveUtil.GetTokenValue("MailRjct") != "" && HttpContext.Current.Request["trans"] == "Reject")
            {
                if (HttpContext.Current.Request["lvid"] != "") eLeaveUtil.SetTokenValue("MailRjctId", HttpContext.Current.Request["lvid"]);
            }

            // An autoclose request value goes straight to the approve view with autoclose passed
            // through. Because Redirect(url) ends the response, the IndexPage redirect below runs
            // only when autoclose is absent or empty.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["autoclose"]))
                HttpContext.Current.Response.Redirect("~/eLeave/LeaveView.aspx?trans=Approve&autoclose=" + HttpContext.Current.Request["autoclose"]);

            HttpContext.Current.Response.Redirect("~/" + LoginSession.IndexPage);

            // An empty result means no denial message was produced.
            return string.Empty;
        }

        /// <summary>
        /// Fills the role flags for LoginSession.EmpNo from the database and returns an empty
        /// string on success. Every lookup fills a DataTable through DbConn, and any failure
        /// returns DbConn.ErrMsg at once, keeping the flags set so far. Order matters: the IsSup
        /// result decides whether the leave-supervisor, cover-duty and group-approval lookups run.
        /// It must run before ProcessRedirect and ProcessLeftNew.
        /// </summary>
        public string ProcessRedirectWithQuery(DbConnect DbConn)
        {
            // reset login session
            LoginSession.IsSA = "";
            // Only these six flags are cleared. IsLeaveSup, IsHR, IsAssignSup, IsSwapSup,
            // IsEntryQuery and the ELeaveSession values are only set or appended below, so they
            // keep any value they already held.
            LoginSession.IsSup = "";
            LoginSession.IsEntry = "";
            LoginSession.IsUserAdmin = "";
            LoginSession.IsCoverDutyOfficer = "";
            LoginSession.IsAuthoriser = "";

            string sql = "";
            string stret = "";
            string qry = "";
            string stradm = "";

            // A null EmpNo becomes empty, and single quotes are doubled so the number can sit
            // inside the quoted SQL literals below. For example, A'B becomes A''B.
            string sEmpNo = (LoginSession.EmpNo ?? "").Replace("'", "''");

            // CheckIsSup

            sql = "select EMP_NO,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5 from EMPLOYEE where ";
            sql += "SUPERVISOR_CODE = '" + sEmpNo + "' or STIN ='" + sEmpNo + "' or ";
            sql += "SUPERVISOR_CODE2 = '" + sEmpNo + "' or STIN2 ='" + sEmpNo + "' or ";
            sql += "SUPERVISOR_CODE3 = '" + sEmpNo + "' or STIN3 ='" + sEmpNo + "' or ";
            sql += "SUPERVISOR_CODE4 = '" + sEmpNo + "' or STIN4 ='" + sEmpNo + "' or ";
            sql += "SUPERVISOR_CODE5 = '" + sEmpNo + "' or STIN5 ='" + sEmpNo + "'";

            DataTable dt = new DataTable();

            // When the fill fails, the method stops here and returns the connection's error text.
            // Every later lookup in this method follows the same pattern.
            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            if (dt.Rows.Count > 0)
            {
                LoginSession.IsSup = "1";
            }

            dt.Dispose();

            // CheckIsLeaveSup

            if (LoginSession.IsSup == "")
            {
                // The leave-supervisor lookup runs only when the user is not already a supervisor.
                // It matches CODE rows in category LVS against SUP1 to SUP5 and S_SUP1 to S_SUP5,
                // and any row sets IsLeaveSup.
                sql = "select SUP1,SUP2,SUP3,S_SUP1,S_SUP2,S_SUP3,BK_SUP1,BK_SUP2 from CODE where CATEGORY = 'LVS' ";
                sql = sql + "and (SUP1 = '" + sEmpNo + "' ";
                sql = sql + "or SUP2 = '" + sEmpNo + "' ";
                sql = sql + "or SUP3 = '" + sEmpNo + "' ";
                sql = sql + "or SUP4 = '" + sEmpNo + "' ";
                sql = sql + "or SUP5 = '" + sEmpNo + "' ";
                sql = sql + "or S_SUP1 = '" + sEmpNo + "' ";
                sql = sql + "or S_SUP2 = '" + sEmpNo + "' ";
                sql = sql + "or S_SUP3 = '" + sEmpNo + "' ";
                sql = sql + "or S_SUP4 = '" + sEmpNo + "' ";
                sql = sql + "or S_SUP5 = '" + sEmpNo + "')";

                dt = new DataTable();

                if (!DbConn.FillTable(sql, false, ref dt))
                    return DbConn.ErrMsg;

                if (dt.Rows.Count > 0)
                {
                    LoginSession.IsLeaveSup = "1";
                }

                dt.Dispose();
            }

            // CheckIfCDONN

            bool bCDOOn = false;

            // Reads two global switches from the LEA leave codes. bCDOOn becomes true if at least
            // one LEA code has CDOON = 1. The next query sets bCustomFlow if at least one has
            // CUSTOM_FLOW_TYPE 'Y'.
            sql = "select CDOON from CODE where CATEGORY = 'LEA' and CDOON = 1";

            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            if (dt.Rows.Count > 0)
                bCDOOn = true;

            dt.Dispose();

            // CheckIfCustomFlow

            bool bCustomFlow = false;

            sql = "select CUSTOM_FLOW_TYPE from CODE where CATEGORY = 'LEA' and CUSTOM_FLOW_TYPE = 'Y'";

            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            if (dt.Rows.Count > 0)
                bCustomFlow = true;

            dt.Dispose();

            // CheckIsCoverDutyOfficer

            bool bIscoverDutyOfficer = false;

            // This block runs for users who are neither supervisor nor leave supervisor, or for
            // everyone when custom flow is on. With CDOfficer "1" or bCDOOn, it builds a
            // cover-duty list. Otherwise, when SelfDefSup, custom flow or ViewApprLv is on, it
            // builds a supervisor list from all five levels. Both paths end by storing
            // comma-separated EMPCODEs in ViewApprLvQuery.
            if ((LoginSession.IsSup == "" && LoginSession.IsLeaveSup == "") || bCustomFlow)
            {
                if (ELeaveSession.CDOfficer == "1" || bCDOOn)
                {
                    //Get start date of the selected year and month
                    sql = "SELECT TOP 1 START_DATE FROM LEAVESET WHERE START_DATE<='" + LoginSession.Year + "-" + LoginSession.Month + "-01' AND END_DATE>='" + LoginSession.Year + "-" + LoginSession.Month + "-01' ";

                    // Finds the leave year start: the LEAVESET row whose range covers the first
                    // day of the session's year and month. For Year Y and Month M, the test value
                    // is 'Y-M-01', with the month inserted as stored. If no row is found or its
                    // value is not a date, the start falls back to 'Y-01-01'.
                    DataTable dtt = new DataTable();

                    if (!DbConn.OpenTable(sql, ref dtt))
                        return DbConn.ErrMsg;

                    string strTemp = LoginSession.Year + "-01-01";

                    if (dtt.Rows.Count > 0)
                        if (dtt.Rows[0]["START_DATE"].IsDateTime())
                            strTemp = Convert.ToDateTime(dtt.Rows[0]["START_DATE"].ToStringTrim()).ToString("yyyy-MM-dd");

                    dtt.Dispose();

                    // Level-one matches, on SUPERVISOR_CODE or STIN in leave records from that
                    // start date, mark the user as cover duty officer. Each EMPCODE is appended,
                    // so rows A and B give "A,B".
                    sql = "select distinct EMPCODE from EMPLEAVE where START_DATE >= '" + strTemp + "' and (SUPERVISOR_CODE = '" + sEmpNo + "' or STIN ='" + sEmpNo + "')  order by EMPCODE";

                    dt = new DataTable();

                    if (!DbConn.FillTable(sql, false, ref dt))
                        return DbConn.ErrMsg;

                    string sEmpCode = string.Empty;

                    foreach (DataRow dr in dt.Rows)
                    {
                        LoginSession.IsCoverDutyOfficer = "1";

                        if (string.IsNullOrEmpty(sEmpCode))
                            sEmpCode = dr["EMPCODE"].ToString().Trim();
                        else
                            sEmpCode = sEmpCode + "," + dr["EMPCODE"].ToString().Trim();
                    }

                    dt.Dispose();

                    // Matches at levels 2 to 5 make the user a supervisor instead. Each such row
                    // clears IsCoverDutyOfficer, sets IsSup, and appends to the same list, so an
                    // EMPCODE found by both queries appears twice.
                    if (ELeaveSession.SelfDefSup == "1" || bCustomFlow)
                    {
                        sql = "select distinct EMPCODE from EMPLEAVE where START_DATE >= '" + strTemp + "' and (SUPERVISOR_CODE2 = '" + sEmpNo + "' or STIN2 ='" + sEmpNo + "' or SUPERVISOR_CODE3 = '" + sEmpNo + "' or STIN3 ='" + sEmpNo + "' or SUPERVISOR_CODE4 = '" + sEmpNo + "' or STIN4 ='" + sEmpNo + "' or SUPERVISOR_CODE5 = '" + sEmpNo + "' or STIN5 ='" + sEmpNo + "') order by EMPCODE";

                        dt = new DataTable();

                        if (!DbConn.FillTable(sql, false, ref dt))
                            return DbConn.ErrMsg;

                        foreach (DataRow dr in dt.Rows)
                        {
                            LoginSession.IsCoverDutyOfficer = "";
                            LoginSession.IsSup = "1";

                            if (string.IsNullOrEmpty(sEmpCode))
                                sEmpCode = dr["EMPCODE"].ToString().Trim();
                            else
                                sEmpCode = sEmpCode + "," + dr["EMPCODE"].ToString().Trim();
                        }

                        dt.Dispose();
                    }

                    // Stored even when empty, which replaces any earlier value.
                    ELeaveSession.ViewApprLvQuery = sEmpCode;
                }
                else if (ELeaveSession.SelfDefSup == "1" || bCustomFlow || ELeaveSession.ViewApprLv == "1")
                {
                    //Get start date of the selected year and month
                    sql = "SELECT TOP 1 START_DATE FROM LEAVESET WHERE START_DATE<='" + LoginSession.Year + "-" + LoginSession.Month + "-01' AND END_DATE>='" + LoginSession.Year + "-" + LoginSession.Month + "-01' ";

                    // Uses the same leave-year start calculation as the cover-duty branch,
                    // including the January-first fallback.
                    dt = new DataTable();

                    if (!DbConn.OpenTable(sql, ref dt))
                        return DbConn.ErrMsg;

                    string strTemp = LoginSession.Year + "-01-01";

                    if (dt.Rows.Count > 0)
                        if (dt.Rows[0]["START_DATE"].IsDateTime())
                            strTemp = Convert.ToDateTime(dt.Rows[0]["START_DATE"].ToStringTrim()).ToString("yyyy-MM-dd");

                    sql = "select distinct EMPCODE from EMPLEAVE where START_DATE >= '" + strTemp + "' and (SUPERVISOR_CODE = '" + sEmpNo + "' or STIN ='" + sEmpNo + "' or SUPERVISOR_CODE2 = '" + sEmpNo + "' or STIN2 ='" + sEmpNo + "' or SUPERVISOR_CODE3 = '" + sEmpNo + "' or STIN3 ='" + sEmpNo + "' or SUPERVISOR_CODE4 = '" + sEmpNo + "' or STIN4 ='" + sEmpNo + "' or SUPERVISOR_CODE5 = '" + sEmpNo + "' or STIN5 ='" + sEmpNo + "') order by EMPCODE";

                    dt = new DataTable();

                    if (!DbConn.FillTable(sql, false, ref dt))
                        return DbConn.ErrMsg;

                    string sEmpCode = string.Empty;

                    foreach (DataRow dr in dt.Rows)
                    {
                        LoginSession.IsSup = "1";

                        if (string.IsNullOrEmpty(sEmpCode))
                            sEmpCode = dr["EMPCODE"].ToString().Trim();
                        else
                            sEmpCode = sEmpCode + "," + dr["EMPCODE"].ToString().Trim();
                    }

                    dt.Dispose();

                    ELeaveSession.ViewApprLvQuery = sEmpCode;
                }
            }

            // Group approval applies to users who are still not supervisors when LvGrpApp is on.
            // It finds CODE rows in category LvGrpAppKey that name the user as SUP1 to SUP3, and
            // any row sets IsSup.
            if (LoginSession.IsSup == "" && ELeaveSession.LvGrpApp == "1")
            {
                sql = "select CODE from CODE where CATEGORY = '" + ELeaveSession.LvGrpAppKey + "' ";
                sql = sql + "and (SUP1 = '" + sEmpNo + "' ";
                sql = sql + "or SUP2 = '" + sEmpNo + "' ";
                sql = sql + "or SUP3 = '" + sEmpNo + "')";

                dt = new DataTable();

                if (!DbConn.FillTable(sql, false, ref dt))
                    return DbConn.ErrMsg;

                string sStr = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    LoginSession.IsSup = "1";
                    if (!string.IsNullOrEmpty(sStr))
                        sStr = sStr + "," + dr["CODE"].ToString().Trim();
                    else sStr += dr["CODE"].ToString().Trim();
                }

                dt.Dispose();

                if (!string.IsNullOrEmpty(sStr))
                {
                    // Builds a fragment that begins with "or", for appending to a WHERE clause.
                    // For example, codes G1 and G2 give " or FIELD in ('G1','G2')", where FIELD is
                    // LvGrpAppField. When nothing matched, LvGrpAppQuery is left unchanged.
                    ELeaveSession.LvGrpAppQuery = " or " + ELeaveSession.LvGrpAppField + " in ('" + sStr.Replace(",", "','") + "')";
                }
            }

            // The group-supervisor lookup runs only when LvGrpSup is on. EmpSupGrp is reset and
            // then filled with the distinct GSD codes whose SUP1 is this user, and any code sets
            // IsSup. The HR test below and the menu read EmpSupGrp.
            if (ELeaveSession.LvGrpSup == "1")
            {
                LoginSession.EmpSupGrp = "";
                sql = "Select distinct( [CODE] ) FROM CODE WHERE SUP1='" + sEmpNo + "' AND CATEGORY='GSD'";

                dt = new DataTable();

                if (!DbConn.OpenTable(sql, ref dt))
                    return DbConn.ErrMsg;

                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (LoginSession.EmpSupGrp == "")
                            LoginSession.EmpSupGrp = dr["CODE"].ToString().Trim();
                        else
                            LoginSession.EmpSupGrp = LoginSession.EmpSupGrp + "," + dr["CODE"].ToString().Trim();
                    }
                }
                dt.Dispose();
                if (LoginSession.EmpSupGrp != "")
                {

                    LoginSession.IsSup = "1";

                }

            }

            // HR test: IsHR becomes "1" when any distinct HR_EMP_NO of the LEA codes, trimmed,
            // equals EmpNo exactly. It is also set when LvGrpSup is on and EmpSupGrp contains that
            // HR number as a comma-separated entry. Nothing here sets IsHR back to empty.
            sql = "SELECT DISTINCT HR_EMP_NO FROM CODE WHERE CATEGORY = 'LEA'";

            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            foreach (DataRow dr in dt.Rows)
            {
                if (LoginSession.EmpNo == dr[0].ToString().Trim() || (ELeaveSession.LvGrpSup == "1" && LoginSession.EmpSupGrp.Contains(dr[0].ToString().Trim(), ',')))
                    LoginSession.IsHR = "1";
            }

            dt.Dispose();

            // The configured HREmpNo or HREmpNoStin also grants HR, either by matching EmpNo
            // directly or, with LvGrpSup on, by appearing in the EmpSupGrp list.
            if (LoginSession.EmpNo == ELeaveSession.HREmpNo || LoginSession.EmpNo == ELeaveSession.HREmpNoStin || (ELeaveSession.LvGrpSup == "1" && LoginSession.EmpSupGrp.Contains(ELeaveSession.HREmpNo, ',')) || (ELeaveSession.LvGrpSup == "1" && LoginSession.EmpSupGrp.Contains(ELeaveSession.HREmpNoStin, ',')))
                LoginSession.IsHR = "1";

            // CheckIsSA

            sql = "select ENTRY_GROUP,CAT,SUBCODE,ELEAVE_ACCESS,ENTRY_QUERY from SETUP where EMPID = '" + sEmpNo + "'";

            // Reads only the first SETUP row for this EMPID. CAT "hr" or "True" sets IsSA, and
            // ELEAVE_ACCESS "Admin" sets IsUserAdmin. ENTRY_GROUP, SUBCODE and ENTRY_QUERY are
            // kept in locals.
            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            if (dt.Rows.Count > 0)
            {
                stret = dt.Rows[0]["ENTRY_GROUP"].ToTrim();

                if (dt.Rows[0]["CAT"].ToTrim() == "hr" || dt.Rows[0]["CAT"].ToTrim() == "True")
                    LoginSession.IsSA = "1";

                stradm = dt.Rows[0]["SUBCODE"].ToTrim();

                if (dt.Rows[0]["ELEAVE_ACCESS"].ToTrim() == "Admin")
                    LoginSession.IsUserAdmin = "1";

                qry = dt.Rows[0]["ENTRY_QUERY"].ToTrim();
            }

            dt.Dispose();

            // IsEntryQuery is set only when there is no entry group but there is a query. In every
            // other case IsEntry takes the entry group, which may be empty. A user with both
            // values therefore gets IsEntry only.
            if (stret == "" && qry != "")
                LoginSession.IsEntryQuery = qry;
            else
                LoginSession.IsEntry = stret;

            //-----------------Fixing Bug------------------
            sql = "update SETUP set SUBCODE = EMPID where SUBCODE <> EMPID and EMPID = '" + sEmpNo + "'";

            // Rewrites this user's own SETUP rows so that SUBCODE equals EMPID, on every run.
            // stradm was read before this update. A failed update returns the error and stops the
            // remaining lookups.
            if (!DbConn.ExecuteNonQuery(sql, false))
                return DbConn.ErrMsg;
            //---------------------------------------------

            sql = "select EMPID from SETUP where SUBCODE = '" + sEmpNo + "' and EMPID <> '" + sEmpNo + "'";

            // Finds other employees' SETUP rows whose SUBCODE names this user and joins their
            // EMPIDs into IsAssignSup, for example "E2,E3". The values are appended to any
            // existing content, because IsAssignSup is not cleared at the start.
            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            foreach (DataRow dr in dt.Rows)
            {

                if (LoginSession.IsAssignSup == "")
                    LoginSession.IsAssignSup = dr["EMPID"].ToString().Trim();
                else

                    LoginSession.IsAssignSup = LoginSession.IsAssignSup + "," + dr["EMPID"].ToString().Trim();
            }
            dt.Dispose();

            // The LIKE filter fetches eLeave params that start with the employee number, and only
            // the exact names checked below have an effect. For EmpNo E1, "E10@dm" is fetched but
            // ignored, while "E1@dm" sets IsUserAdmin and UserAdmRight. "E1@ntry" overrides
            // IsEntry and sets LvGrpAppQuery2, and "E1-rpt_chk_lv" sets the three report-check
            // values.
            sql = "select PARAM,VALUE,MEMO,SUB_CATEGORY,MODULE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM like '" + sEmpNo + "%'";

            dt = new DataTable();

            if (!DbConn.FillTable(sql, false, ref dt))
                return DbConn.ErrMsg;

            foreach (DataRow dr in dt.Rows)
            {
                if (dr["PARAM"].ToTrim() == LoginSession.EmpNo + "@dm")
                {
                    LoginSession.IsUserAdmin = "1";

                    ELeaveSession.UserAdmRight = dr["MODULE"].ToTrim();
                }
                else if (dr["PARAM"].ToTrim() == LoginSession.EmpNo + "@ntry")
                {
                    LoginSession.IsEntry = dr["SUB_CATEGORY"].ToTrim();

                    ELeaveSession.LvGrpAppQuery2 = dr["MEMO"].ToTrim();
                }
                else if (dr["PARAM"].ToTrim() == LoginSession.EmpNo + "-rpt_chk_lv")
                {
                    ELeaveSession.RptChkLv = dr["VALUE"].ToTrim();
                    ELeaveSession.RptChkLvQry = dr["MEMO"].ToTrim();
                    ELeaveSession.RptChkLvRole = dr["SUB_CATEGORY"].ToTrim();
                }
            }

            dt.Dispose();

            // CheckAuthoriseLeave

            if (ELeaveSession.AuthoriseLv == "1")
            {
                // Sets IsAuthoriser when the user is named as AUTHORISER on any leave record whose
                // YEAR is at or after the session year. The comparison uses a quoted literal.
                sql = "select EMPCODE from EMPLEAVE where YEAR >= '" + LoginSession.Year + "' ";
                sql = sql + "and AUTHORISER = '" + sEmpNo + "'";

                dt = new DataTable();

                if (!DbConn.FillTable(sql, false, ref dt))
                    return DbConn.ErrMsg;

                if (dt.Rows.Count > 0)
                {
                    LoginSession.IsAuthoriser = "1";
                }

                dt.Dispose();
            }

            // CheckIsSwapSup
            if (ELeaveSession.SwapEmpCal == "1")
            {
                // Swap approver: matches LV_SWAP_CLD rows where the level-n supervisor is this
                // user and STATUS equals n−1. That means SUPERVISOR_CODE with '0',
                // SUPERVISOR_CODE2 with '1', and so on up to SUPERVISOR_CODE5 with '4'.
                sql = "select * from LV_SWAP_CLD where  (SUPERVISOR_CODE  = '" + sEmpNo + "' AND STATUS = '0') OR  (SUPERVISOR_CODE2 = '" + sEmpNo + "' AND STATUS = '1') OR  (SUPERVISOR_CODE3 = '" + sEmpNo + "' AND STATUS = '2') OR  (SUPERVISOR_CODE4 = '" + sEmpNo + "' AND STATUS = '3') OR  (SUPERVISOR_CODE5 = '" + sEmpNo + "' AND STATUS = '4') ";
                dt = new DataTable();

                if (!DbConn.FillTable(sql, false, ref dt))
                    return DbConn.ErrMsg;

                if (dt.Rows.Count > 0)
                {
                    LoginSession.IsSwapSup = "1";
                }
                dt.Dispose();
            }

            // CheckCertAppove
            if (ELeaveSession.CertAppr == "1")
            {
                dt = new DataTable();

                // Selects LEA codes that have CERTAPPR set and no scheme or company. The loop
                // keeps those whose trimmed HR_EMP_NO equals EmpNo and joins them in DESC order,
                // for example "A,B".
                sql = "SELECT [CODE],[DESC],HR_EMP_NO FROM CODE WHERE CATEGORY='LEA' AND (CERTAPPR is not null AND CERTAPPR <> '')  AND (LEAVE_SCHEME IS NULL OR LEAVE_SCHEME='') AND (COMPANY_CODE IS NULL OR COMPANY_CODE='') ";

                sql = sql + " ORDER BY [DESC]";

                if (!DbConn.FillTable(sql, false, ref dt))
                    return DbConn.ErrMsg;

                string strLvCode = "";
                foreach (DataRow drs in dt.Rows)
                {
                    if (drs["HR_EMP_NO"].ToString().Trim() == LoginSession.EmpNo)
                    {
                        if (strLvCode == "")
                            strLvCode = drs["CODE"].ToString().Trim();
                        else
                            strLvCode = strLvCode + "," + drs["CODE"].ToString().Trim();
                    }
                }
                dt.Dispose();

                if (strLvCode != "")
                {
                    dt = new DataTable();
                    EmpCertification ec = new EmpCertification();
                    // Converts "A,B" to "A','B" for inLeaveCode, with Status "0". If the
                    // EmpCertification query returns any row, IsCertSup becomes "1". The
                    // connection is passed by ref, and a failure returns its ErrMsg.
                    EmpCertificationItem item = new EmpCertificationItem { inLeaveCode = strLvCode.Replace(",", "','"), Status = "0" };
                    if (!ec.Open(ref DbConn, item, ref dt))
                        return DbConn.ErrMsg;

                    if (dt.Rows.Count > 0)
                        ELeaveSession.IsCertSup = "1";

                    dt.Dispose();
                }
            }

            // An empty string means every lookup succeeded.
            return string.Empty;
        }

        /// <summary>
        /// Builds the list of menu directives for sModule. Each AddItem carries an action, the
        /// module, a role menu key and up to two values. The actions are VisibleRoleMenu,
        /// VisibleMenuItem, SetRoleMenuName and SetMenuItemName; the role keys are emp, sup, entry,
        /// sa, admin, admin2 and sys. It first resets and picks ELeaveAccess, Module, Page and
        /// GoTo, then adds directives in a fixed order. A later step can address an item an earlier
        /// step already set, as with lvAdminCodeSetup.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string sModule)
        {
            LoginSession.IndirectView = "0";
            LoginSession.Module = "";
            LoginSession.Page = "";
            LoginSession.GoTo = "";

            // adminstrator
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")
            {
                LoginSession.ELeaveAccess = "admin";
                LoginSession.Module = "Administrator";
                LoginSession.Page = "Leave Code Setup";
                LoginSession.GoTo = "Lv-CodeSetup";
            }
            
            // cross db
            else
            if (LoginSession.CrossDatabase == "Yes")
            {
                // Same cross-database forcing as in ProcessRedirect. Here GoTo becomes
                // "Lv-CheckLeave" rather than "SupInbox".
                LoginSession.NeedChangePwd = "0";

                LoginSession.IsSup = "1";
                LoginSession.ELeaveAccess = "sup";
                LoginSession.Module = "Supervisor";
                
                LoginSession.Page = "Check/Approve leave";
                LoginSession.GoTo = "Lv-CheckLeave";
            }

            else
            {
                // Listed menu codes leave the session values as they are. Anything else falls back
                // on the current ELeaveAccess: "sup" lands on Check/Approve, and every other value
                // becomes employee Apply Leave.
                if (LoginSession.GoTo == "Lv-ApplyLeave")
                { }

                else if (LoginSession.GoTo == "Lv-ViewLeave")
                { }

                else if (LoginSession.GoTo == "Lv-ChangePwd")
                { }

                else if (LoginSession.GoTo == "Lv-ResetPwd")
                { }
                
                else if (LoginSession.GoTo == "Lv-CheckLeave")
                { }

                else if (LoginSession.GoTo == "Lv-Calendar")
                { }

                else if (LoginSession.GoTo == "Lv-Policy")
                { }

                else if (LoginSession.GoTo == "Lv-EmpCcSetup")
                { }

                else if (LoginSession.GoTo == "Lv-StandInSupSetup")
                { }

                else if (LoginSession.GoTo == "Lv-ApplyOnBehalf")
                { }

                else if (LoginSession.GoTo == "Lv-ViewOnBehalf")
                { }

                else if (LoginSession.GoTo == "Lv-CodeSetup")
                { }

                else if (LoginSession.GoTo == "Lv-PolicySetup")
                { }

                else if (LoginSession.GoTo == "Lv-AccessSetup")
                { }

                else if (LoginSession.GoTo == "Lv-MiscSetup")
                { }

                else if (LoginSession.GoTo == "Lv-ActionLog")
                { }

                else if (LoginSession.GoTo == "Lv-Report")
                { }

                else if (LoginSession.GoTo == "Lv-Reminder")
                { }

                else if (LoginSession.GoTo == "Lv-UISetup")
                { }

                else if (LoginSession.ELeaveAccess == "sup")
                {
                    LoginSession.ELeaveAccess = "sup";
                    LoginSession.Module = "Supervisor";
                    LoginSession.Page = "Check/Approve leave";
                    LoginSession.GoTo = "Lv-CheckLeave";
                }
                else
                {
                    LoginSession.ELeaveAccess = "emp";
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Apply Leave";
                    LoginSession.GoTo = "Lv-ApplyLeave";
                }
            
            }

            // The employee role menu is added for every session except cross-database ones.
            MenuActionItemList menulist = new MenuActionItemList();
            if (LoginSession.CrossDatabase == "Yes")
            { }
            else
            menulist.AddItem("VisibleRoleMenu", sModule, "emp", "true", "");
            
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")
            {
                // Administrators get the admin role menu at this step only when UserAdmSetup is
                // "1". The admin-access block further down adds it whenever ELeaveAccess is
                // "admin".
                if (ELeaveSession.UserAdmSetup == "1")
                    menulist.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
            }

            if (LoginSession.IsSup == "1")
                menulist.AddItem("VisibleRoleMenu", sModule, "sup", "true", "");
            else if (LoginSession.IsCoverDutyOfficer == "1" || LoginSession.IsLeaveSup == "1" || LoginSession.IsHR == "1" || LoginSession.IsAssignSup != "" || LoginSession.IsSwapSup == "1")
            {
                menulist.AddItem("VisibleRoleMenu", sModule, "sup", "true", "true");

                if (LoginSession.IsHR == "1")
                {
                    menulist.AddItem("SetRoleMenuName", sModule, "sup", "HR Approval", "");
                }
                else
                    if (LoginSession.IsCoverDutyOfficer == "1")
                {
                    // A cover duty officer whose IsPayrollSup is "T" keeps the default title and
                    // item names. Otherwise the menu is titled with CDOfficerText and the check
                    // item is renamed "Leave Acknowledgement".
                    if (LoginSession.IsPayrollSup == "T")
                    { }
                    else
                    {
                        menulist.AddItem("SetRoleMenuName", sModule, "sup", ELeaveSession.CDOfficerText,"");
                        menulist.AddItem("SetMenuItemName", sModule, "sup", "lvSupCheckLeave", "Leave Acknowledgement");
                    }
                }
                else if (LoginSession.IsLeaveSup == "1")
                {
                    menulist.AddItem("SetRoleMenuName", sModule, "sup", "Leave Supervisor", "");
                }
                else if (LoginSession.IsAssignSup != "")
                {
                    menulist.AddItem("SetRoleMenuName", sModule, "sup", "Assign Supervisor", "");
                }
                else if (LoginSession.IsSwapSup == "1")
                {
                    // For swap approvers, the check-leave item is hidden; the swap check item is
                    // added near the end of the method.
                    menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCheckLeave", "false");
                    menulist.AddItem("SetRoleMenuName", sModule, "sup", "Swap Approver","");
                }

                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupViewLeave", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCalendar", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupResetPwd", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupStandInSupSetup", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupReport", "false");
            }

            if (ELeaveSession.SelfDefSup == "1" || ELeaveSession.HidStandInSup == "1" )
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupStandInSupSetup", "false");

            // The entry role menu appears for an entry group, an entry query or AllIsEntry. It can
            // have its apply-on-behalf item hidden, a custom title, and the certificate items.
            if (LoginSession.IsEntry != "" || LoginSession.IsEntryQuery != "" || ELeaveSession.AllIsEntry == "1")
            {
                menulist.AddItem("VisibleRoleMenu", sModule, "entry", "true", "");

                if (ELeaveSession.HidEntryApp == "1")
                    menulist.AddItem("VisibleMenuItem", sModule, "entry", "lvEntryApplyOnBehalf", "false");

                if( ELeaveSession.EntryText != "")
                    menulist.AddItem("SetRoleMenuName", sModule, "entry", ELeaveSession.EntryText,"");

                if (ELeaveSession.CertAppr == "1")
                {
                    menulist.AddItem("VisibleMenuItem", sModule, "entry", "lvEntryCertSubmit", "true");
                    menulist.AddItem("VisibleMenuItem", sModule, "entry", "lvEntryCertView", "true");
                }
            }

            if (LoginSession.IsSA != "")
            {
                menulist.AddItem("VisibleRoleMenu", sModule, "sa", "true", "");

                // Shows the SA check-leave item when SaAppBehalf contains the user's employee
                // number.
                if (ELeaveSession.SaAppBehalf != "" && ELeaveSession.SaAppBehalf.Contains(LoginSession.EmpNo))
                    menulist.AddItem("VisibleMenuItem", sModule, "sa", "lvSaCheckLeave", "true");

                if (ELeaveSession.CertAppr == "1")
                {
                    menulist.AddItem("VisibleMenuItem", sModule, "sa", "lvSaCertSubmit", "true");
                    menulist.AddItem("VisibleMenuItem", sModule, "sa", "lvSaCertView", "true");
                }

                if (ELeaveSession.SaResetPwd == "1")
                {
                    menulist.AddItem("VisibleMenuItem", sModule, "sa", "lvSaResetPwd", "true");
                }
            }

            if (LoginSession.IsAuthoriser == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpAuthoriseLeave", "true");

            // Admin access: with AdmAppBehalf and AdminMenu, the employee menu is replaced by
            // admin2, with its report item following ShowRptHr. With AdmAppBehalf alone, the
            // employee menu is trimmed and a sup menu is shown with most items hidden. Without
            // AdmAppBehalf, the employee menu is hidden. The entry menu is always hidden and the
            // admin menu shown.
            if (LoginSession.ELeaveAccess == "admin")
            {
                if (ELeaveSession.AdmAppBehalf == "1")
                {
                    
                    if (ELeaveSession.AdminMenu == "1")
                    {
                        menulist.AddItem("VisibleRoleMenu", sModule, "emp", "false", "");
                        menulist.AddItem("VisibleRoleMenu", sModule, "admin2", "true","");
                        menulist.AddItem("VisibleMenuItem", sModule, "admin2", "lvAdminReport", (ELeaveSession.ShowRptHr ==  "1" ? "true" : "false"));
                    }
                    else
                    {
                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpPolicy", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpChangePwd", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpCcSetup", "false");
                        if (ELeaveSession.ShowRptHr == "1")
                            menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpReport", "true");
                        else
                            menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpReport", "false");

                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpSwap", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpViewSwap", "false");

                        menulist.AddItem("VisibleRoleMenu", sModule, "sup", "true", "");
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupViewLeave", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCalendar", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupResetPwd", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupStandInSupSetup", "false");
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupReport", "false");
                    }
                }
                else
                {
                    menulist.AddItem("VisibleRoleMenu", sModule, "emp", "false", "");
                }

                menulist.AddItem("VisibleRoleMenu", sModule, "entry", "false", "");
                menulist.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");
            }
            else
            {
                // For non-admin access, the swap and certificate items are turned on when their
                // features are enabled.
                if (ELeaveSession.SwapEmpCal == "1")
                {
                    menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpSwap", "true");
                    menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpViewSwap", "true");
                }
                if (ELeaveSession.CertAppr == "1")
                {
                    menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvCertSubmit", "true");
                    menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvCertView", "true");
                }
            }

            // Renames the company and scheme setup items using the configured descriptions, for
            // example "Division setup".
            if (ELeaveSession.EntpGrp1Desc != "")
                menulist.AddItem("SetMenuItemName", sModule, "admin", "lvAdminCompanySetup", ELeaveSession.EntpGrp1Desc + " setup");

            if (ELeaveSession.EntpGrp2Desc != "")
                menulist.AddItem("SetMenuItemName", sModule, "admin", "lvAdminSchemeSetup", ELeaveSession.EntpGrp2Desc + " setup");

            //Access setup

            if (LoginSession.IsUserAdmin == "1" && ELeaveSession.UserAdmView != "")
            {
                // UserAdmView is positional: a '0' at index 0 hides MiscSetup, 2 ResetPwd, 3
                // CrossDbSupSetup, 5 UISetup and 7 ActionLog. Other indexes and other characters
                // change nothing. For example, "0111" hides only MiscSetup, and a short string
                // leaves the later items alone.
                menulist.AddItem("VisibleRoleMenu", sModule, "sys", "true", "");
                string sStr = ELeaveSession.UserAdmView;

                for (int i = 0; i < sStr.Length; i++)
                {
                    if (sStr[i].ToString() == "0")
                    {
                        if (i == 0)
                            menulist.AddItem("VisibleMenuItem", sModule, "sys", "lvSysMiscSetup", "false");
                        else if (i == 2)
                            menulist.AddItem("VisibleMenuItem", sModule, "sys", "lvSysResetPwd", "false");
                        else if (i == 3)
                            menulist.AddItem("VisibleMenuItem", sModule, "sys", "lvSysCrossDbSupSetup", "false");
                        else if (i == 5)
                            menulist.AddItem("VisibleMenuItem", sModule, "sys", "lvSysUISetup", "false");
                        else if (i == 7)
                            menulist.AddItem("VisibleMenuItem", sModule, "sys", "lvSysActionLog", "false");
                    }
                }
            }

            if (LoginSession.IsUserAdmin == "1" && ELeaveSession.UserAdmRight != "")
            {
                // UserAdmRight uses positions 0 to 5 for CodeSetup, PolicySetup, both access setup
                // items, MiscSetup, ActionLog and EmpCcSetup, and a '0' hides that item. For
                // example, "101111" hides PolicySetup only. The value comes from the "@dm"
                // parameter read in ProcessRedirectWithQuery.
                string sStr2 = ELeaveSession.UserAdmRight;

                for (int i = 0; i < sStr2.Length; i++)
                {
                    if (sStr2[i].ToString() == "0")
                    {
                        if (i == 0)
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminCodeSetup", "false");

                        else if (i == 1)
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminPolicySetup", "false");

                        else if (i == 2)
                        {
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminAccessSetup", "false");
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminNewAccessSetup", "false");
                        }

                        else if (i == 3)
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminMiscSetup", "false");

                        else if (i == 4)
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminActionLog", "false");

                        else if (i == 5)
                            menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminEmpCcSetup", "false");

                    }
                }
            }
            
            // Each of these hide switches adds a "false" directive after the role logic above, for
            // the same item that role logic may have shown.
            if (ELeaveSession.HidEmpCc  == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpCcSetup", "false");
            
            if (ELeaveSession.HidReport == "1")
            {
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpReport", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupReport", "false");
                menulist.AddItem("VisibleMenuItem", sModule, "entry", "lvEntryReport", "false");
            }
            
            if (ELeaveSession.HidEntryRpt  == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "entry", "lvEntryReport", "false");
            
            if (ELeaveSession.HidEmpCal  == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpCalendar", "false");

            if (ELeaveSession.HidResetPwd  == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupResetPwd", "false");

            if (ELeaveSession.ShowSupCc == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminSupCcSetup", "true");

            if (ELeaveSession.HidChangePwd  == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpChangePwd", "false");
            
            // User admins always get the admin menu, and also the admin2 menu when both AdminMenu
            // and AdmAppBehalf are "1".
            if (LoginSession.IsUserAdmin == "1")
            {
                menulist.AddItem("VisibleRoleMenu", sModule, "admin", "true", "");

                if (ELeaveSession.AdminMenu == "1" && ELeaveSession.AdmAppBehalf == "1")
                {
                    menulist.AddItem("VisibleRoleMenu", sModule, "admin2", "true", "");
                    menulist.AddItem("VisibleMenuItem", sModule, "admin2", "lvAdminReport", (ELeaveSession.ShowRptHr == "1" ? "true" : "false"));
                }
            }


            if (ELeaveSession.LvRmd == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminReminder", "true");

            if (ELeaveSession.HidSupViewLv == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupViewLeave", "false");

            if (ELeaveSession.HidSupCal == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCalendar", "false");

            if (ELeaveSession.HidSupReport == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupReport", "false");

            if (LoginSession.IsSwapSup == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCheckSwap", "true");
            
            if (ELeaveSession.IsCertSup == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupCheckCert", "true");
        
            // SuppDoc "1" and "2" each switch on a different supporting-document item. Any other
            // value shows neither.
            if (ELeaveSession.SuppDoc == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminGapSuppDocument", "true");

            if (ELeaveSession.SuppDoc == "2")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminSuppDocument", "true");

            if (ELeaveSession.LvCarryFw == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminCarryForward", "true");

            if (ELeaveSession.LvGrpApp == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminGrpAppSetup", "true");

            if (ELeaveSession.LvGrpSup == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminGroupSup", "true");

            if (ELeaveSession.LeaveLog == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminLogSetup", "true");

            if (ELeaveSession.MailTemplate == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminMenuTempSetup", "true");

            if (ELeaveSession.AuditTrail == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAuditTrail", "true");

            if (ELeaveSession.RemarkOption == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvRemarkSettings", "true");
            
            if (ELeaveSession.QuerySetup == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvQuerySetup", "true");

            if (ELeaveSession.Migrate == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvMigrate", "true");

            if (ELeaveSession.Tp8Setup != "")
			{
				// For Tp8Setup, "*" shows all seventeen items: the loop runs once with i = 0, and
				// every test passes through sStr == "*". Otherwise, a '1' at index i shows the
				// i-th item, and index 4 also hides lvAdminCodeSetup. For example, "10001" shows
				// CompanySetup and EntpCodeSetup and hides CodeSetup. Characters past index 16
				// have no effect.
				string sStr = ELeaveSession.Tp8Setup;

				for (int i = 0; i < sStr.Length; i++)
				{
					if (sStr[i].ToString() == "1" || ELeaveSession.Tp8Setup == "*" )
					{
						if (i == 0 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminCompanySetup", "true");
						                             
						}
						if (i == 1 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminPublicHoliday", "true");
						}
						if (i == 2 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminSchemeSetup", "true");
						}
						if (i == 3 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminQuerySetup", "true");
						}
						if (i == 4 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminEntpCodeSetup", "true");
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminCodeSetup", "false");
						}
						if (i == 5 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminAdministration", "true");
						}
						if (i == 6 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminAllocation", "true");
						}
						if (i == 7 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminWorkingDay", "true");
						}
						if (i == 8 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminAdjustment", "true");
						}
						if (i == 9 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminLeaveRecalculation", "true");
						}
						if (i == 10 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminProcess", "true");
						}
						if (i == 11 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminBFCutOff", "true");
						}
						if (i == 12 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminEntitlement", "true");
						}
						if (i == 13 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminPromote", "true");
						}
						if (i == 14 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminProrateSetup", "true");
						}
						if (i == 15 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminProrateDetail", "true");
						}
						if (i == 16 || sStr == "*" )
						{
							menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminInitializeNewYear", "true");
						}
					}					
				}                
			}

		    if (ELeaveSession.FeedbackForm == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpFeedback", "true");
            
            if (ELeaveSession.LblLvPolicy != "")
                menulist.AddItem("SetMenuItemName", sModule, "emp", "lvEmpPolicy", ELeaveSession.LblLvPolicy);

            // EmpData "1" shows the employee-details item in both the emp and sup menus. "2"
            // restricts them: an empty EmpDataView shows only the sup item. A SECTION_CODE or
            // CATEGORY_CODE view shows the sup item when the user's section or category is in
            // EmpDataViewValue, and the emp item needs EmpNo to be in that list.
            if (ELeaveSession.EmpData == "1")
            {
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpEmpDetails", "true");
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupEmpDetails", "true");
            }
            else if (ELeaveSession.EmpData == "2")
            {
                if (ELeaveSession.EmpDataView != "")
                {
                    if (ELeaveSession.EmpDataView.ToUpper() == "SECTION_CODE") 
                {
                    if (ELeaveSession.EmpDataViewValue.Contains(LoginSession.EmpSection, ','))
                        menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupEmpDetails", "true");
                    }
                    else if (ELeaveSession.EmpDataView.ToUpper() == "CATEGORY_CODE") 
                    {
                        if (ELeaveSession.EmpDataViewValue.Contains(LoginSession.EmpCategory, ','))
                            menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupEmpDetails", "true");
                    }
                    if (ELeaveSession.EmpDataViewValue.Contains(LoginSession.EmpNo, ','))
                    {
                        menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpEmpDetails", "true");
                    }
                }
                else
                {
                   menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupEmpDetails", "true");
                }
            }

            // The supervisor adjustment item needs both IsSup "1" and the user's employee number
            // in SupAdjust.
            if (LoginSession.IsSup == "1" && ELeaveSession.SupAdjust.Contains(LoginSession.EmpNo, ','))
                menulist.AddItem("VisibleMenuItem", sModule, "sup", "lvSupAdjustment", "true");

            if (ELeaveSession.PolicyPreview == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "admin", "lvAdminPolicyPreview", "true");
            
            // Shows the employee reset-password item only to employees listed in EmpResetPwd.
            if (ELeaveSession.EmpResetPwd != "" && ELeaveSession.EmpResetPwd.Contains(LoginSession.EmpNo, ','))
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpResetPwd", "true");

            if (LoginSession.Publish == "1")
                menulist.AddItem("VisibleMenuItem", sModule, "emp", "lvEmpPublish", "true");

            // The caller receives all directives in the order they were added.
            return menulist;
        }

        /// <summary>
        /// Returns the URL for the current GoTo code and sets no Page title. Admins always go to
        /// code setup, or to EntpCodeSetup under the same Tp8Setup index-4 rule as
        /// ProcessGoToWithDefault. Other users are routed by GoTo, and an unknown or empty code
        /// gives LeaveAdd. It handles SupInbox and Lv-ViewOnBehalf, which ProcessGoTo does not.
        /// Some targets differ from ProcessGoTo, for example Lv-PolicySetup opens
        /// LeavePolicySetup.aspx here instead of LeavePolicySetup2.aspx.
        /// </summary>
        public string ProcessMain()
		{
			string ls_Url = string.Empty;

			//adminstrator
			if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")
			{
                ls_Url = "~/eLeave/LeaveCodeSetup.aspx";

                if (ELeaveSession.Tp8Setup != "")
				{
					if (ELeaveSession.Tp8Setup == "*" || ELeaveSession.Tp8Setup.Substring(4, 1) == "1")
                                                
					ls_Url = "~/eLeave/LeaveEntpCodeSetup.aspx";
				}
			}
			else
			{
                // default goto
                if (LoginSession.GoTo == "SupInbox")
                {
                    // SupInbox, set by ProcessRedirect, opens the approve view, chosen by the same
                    // page-version flag as Lv-CheckLeave.
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Url = "~/eLeave/LeaveView2.aspx?trans=Approve";
                    else
                        ls_Url = "~/eLeave/LeaveView.aspx?trans=Approve";
                }

                else if (LoginSession.GoTo == "Lv-ApplyLeave")
                    ls_Url = "~/eLeave/LeaveAdd.aspx";

                else if (LoginSession.GoTo == "Lv-ViewLeave")
                {
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Url = "~/eLeave/LeaveView2.aspx";
                    else
                        ls_Url = "~/eLeave/LeaveView.aspx";
                }
                else if (LoginSession.GoTo == "Lv-ChangePwd")
                    ls_Url = "~/ChangePwd.aspx";
               
                else if (LoginSession.GoTo == "Lv-ResetPwd")
                    ls_Url = "~/ChangePwd.aspx?trans=Reset";
               
                else if (LoginSession.GoTo == "Lv-CheckLeave")
                {
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Url = "~/eLeave/LeaveView2.aspx?trans=Approve";
                    else
                        ls_Url = "~/eLeave/LeaveView.aspx?trans=Approve";
                }
               
                else if (LoginSession.GoTo == "Lv-Calendar")
                {
                    if (ELeaveSession.NewCalendar == "1")
                        ls_Url = "~/eLeave/LeaveCalendar2.aspx";
                    else
                        ls_Url = "~/eLeave/LeaveCalendar.aspx";
                }
                else if (LoginSession.GoTo == "Lv-Policy")
                    ls_Url = "~/eLeave/LeavePolicy.aspx";
               
                else if (LoginSession.GoTo == "Lv-EmpCcSetup")
                {
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Url = "~/eLeave/EmpCcSetup2.aspx";
                    else
                        ls_Url = "~/eLeave/EmpCcSetup2.aspx";
                }
                else if (LoginSession.GoTo == "Lv-StandInSupSetup")
                    ls_Url = "~/eLeave/StandInSupSetup.aspx";
                
                else if (LoginSession.GoTo == "Lv-ApplyOnBehalf")
                    ls_Url = "~/eLeave/LeaveAdd.aspx";
                
                else if (LoginSession.GoTo == "Lv-ViewOnBehalf")
                {
                    // View On Behalf opens the same view page as Lv-ViewLeave, without a trans
                    // value.
                    if (ELeaveSession.WilliamTest == "1")
                        ls_Url = "~/eLeave/LeaveView2.aspx";
                    else
                        ls_Url = "~/eLeave/LeaveView.aspx";
                }
                else if (LoginSession.GoTo == "Lv-CodeSetup")
                    ls_Url = "~/eLeave/LeaveCodeSetup.aspx";
               
                else if (LoginSession.GoTo == "Lv-PolicySetup")
                    ls_Url = "~/eLeave/LeavePolicySetup.aspx";
                
                else if (LoginSession.GoTo == "Lv-AccessSetup")
                    ls_Url = "~/AccessSetup.aspx?category=eLeave";
               
                else if (LoginSession.GoTo == "Lv-MiscSetup")
                    ls_Url = "~/MiscSetup.aspx?category=eLeave";
               
                else if (LoginSession.GoTo == "Lv-AdmSetup")
                    ls_Url = "~/AdminSetupByCompany.aspx?system=eLeave";

                else if (LoginSession.GoTo == "Lv-ActionLog")
                    ls_Url = "~/ActionLog.aspx?category=eLeave";
                
                else if (LoginSession.GoTo == "Lv-Report")
                {
                    ls_Url = "~/eLeave/LeaveReport.aspx";

                    if (ELeaveSession.NewReport == "1")
                        ls_Url = "~/eLeave/LeaveReport2.aspx";
                }
                else if (LoginSession.GoTo == "Lv-Reminder")
                    ls_Url = "~/eLeave/LeaveReminder.aspx";
               
                else if (LoginSession.GoTo == "Lv-UISetup")
                    ls_Url = "~/UISetup.aspx";
                
                else if (LoginSession.GoTo == "Lv-Swap")
                    ls_Url = "~/eLeave/LeaveSwapCal.aspx";
               
                else if (LoginSession.GoTo == "Lv-ViewSwap")
                    ls_Url = "~/eLeave/LeaveViewSwapCal.aspx";

                else if (LoginSession.GoTo == "Lv-CheckSwap")
                    ls_Url = "~/eLeave/LeaveViewSwapCal.aspx?trans=Approve";
                
                else if (LoginSession.GoTo == "Lv-CertSubmit")
                    ls_Url = "~/eLeave/CertificationAdd.aspx";
                
                else if (LoginSession.GoTo == "Lv-CertView")
                    ls_Url = "~/eLeave/CertificationView.aspx";
               
                else if (LoginSession.GoTo == "Lv-CheckCert")
                    ls_Url = "~/eLeave/CertificationView.aspx?trans=Approve";
                
                else if (LoginSession.GoTo == "Lv-Migrate")
                    ls_Url = "~/eLeave/Migrate.aspx";
                
                else
                    ls_Url = "~/eLeave/LeaveAdd.aspx";    
			}

			// Never empty for a non-admin user, because the final else supplies LeaveAdd.
			return ls_Url;
		}
        
        
}

}
