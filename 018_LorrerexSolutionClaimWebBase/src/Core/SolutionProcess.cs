/*
 * Builds the role-dependent menus and start-page URLs for the claim module of an ASP.NET web
 * application. A claim token kept in the user's session, together with the inherited sign-in
 * token, supplies the roles and feature switches that decide which role menus and menu items are
 * made visible. Page selection runs through one name-to-path switch that appends the current role
 * to the URL; some callers encrypt their query before returning it and others pass it in clear.
 * The redirect methods write login-token values such as GoTo, Page and ClaimAccess, and the
 * main-page method reads GoTo back later. Almost every method reads the session token, so it must
 * be stored before they run, and a current HTTP context with session state is required.
 */
using System;
using System.Web;


using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc;

using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Web.Base.Core
{
    /// <summary>
    /// Uses SignInToken, Credential and the login-token getters and setters without declaring them,
    /// and overrides GetPages from SolutionProcessBase.
    /// </summary>
    public class SolutionProcess : SolutionProcessBase
    {
        /// <summary>
        /// Backed by the session key "ClaimToken", so each user session has its own token. The
        /// getter returns null when nothing is stored, and the cast throws if another type was
        /// stored under that key. Setting null clears the entry. Every menu and redirect method
        /// below dereferences this token without a null check, so a missing token surfaces as a
        /// NullReferenceException on first use.
        /// </summary>
        public ClaimToken ClaimToken
        {
            get
            {
                if (HttpContext.Current.Session["ClaimToken"] != null)
                {
                    return (ClaimToken) HttpContext.Current.Session["ClaimToken"];
                }
                return null;
            }
            set
            {
                HttpContext.Current.Session["ClaimToken"] = value;
            }
        }

        /// <summary>
        /// Produces the desktop menu for the current user. Role menus are added first and then
        /// individual items, each gated by a feature switch on the claim token and sometimes by a
        /// role check. AddItem takes a kind, the module, a role code and two more values: for
        /// "VisibleRoleMenu" they are "true" and an empty string, and for "VisibleMenuItem" they
        /// are the item id and "true". Nothing is removed once added, so the result is the union of
        /// every branch that matches.
        /// </summary>
        public MenuList GetMenu(string module)
        {
            MenuList menuList = new MenuList();
            // An administrator sign-in gets the hr and admin role menus here and skips the
            // per-role loop entirely, so the admin's actual user roles never add role menus in
            // this method.
            if (this.SignInToken.IsAdmin)
            {
                menuList.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                menuList.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            }
            else
            {
                // Cross-company sign-ins never get the explicit emp role menu. They can still get
                // role menus from the loop below if emp appears among their user roles.
                if (!this.SignInToken.IsCrossCompany)
                {
                    if (ClaimToken.Role.IsGivenRole("emp", null))
                        menuList.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                }
                
                // Each user role becomes a visible role menu. The code "ssup" is folded into
                // "sup", so both share the supervisor menu: roles ssup and entry yield the menus
                // sup and entry.
                foreach (RoleItem role in ClaimToken.Role.UserRoles)
                {
                    string roleCode = role.RoleCode;
                    if (role.RoleCode == "ssup") roleCode = "sup";
                    menuList.AddItem("VisibleRoleMenu", module, roleCode, "true", "");
                }
            }

			// The approval-group item appears only when ApprovalGroup is neither null nor empty.
			// Any non-empty value, including whitespace, is enough.
			if (!String.IsNullOrEmpty(ClaimToken.ApprovalGroup))
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminApprovalGroupSetup", "true");
			}

            // ApprovalProfile is trimmed before comparing, so " 1 " enables the item while "01" or
            // "true" do not. The null check must come first because Trim on null would throw.
            if (ClaimToken.ApprovalProfile != null && ClaimToken.ApprovalProfile.Trim().Equals("1"))
            {
                menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminApprovalProfileSetup", "true");
            }
            

			// The GL switch alone is not enough: the hr export item also needs the hr role, and
			// the three admin GL setup items need the admin role. Each check is independent, so a
			// user with both roles gets all four items.
			if (ClaimToken.EnableClaimGl && ClaimToken.Role.IsRole("hr"))
			{
				menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrExportGl", "true");
			}

			if (ClaimToken.EnableClaimGl && ClaimToken.Role.IsRole("admin"))
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlCostCentreSetup", "true");
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlAccountSetup", "true");
                menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlTemplateSetup", "true");
			}

			// Unlike the GL items, these admin and hr items depend only on their feature switch
			// and not on a role check. They only show under a role menu if that role menu was
			// added above.
			if (ClaimToken.EnableAdjustEntitlement)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminAdjustEntitlement", "true");
			}

			if (ClaimToken.EnableRangeEntitlement)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminPlacementSetup", "true");
			}

			if (ClaimToken.EnableYearlyEntitlement)
			{
				menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrYearlyEntitlement", "true");
			}

			if (ClaimToken.EnablePerDiem)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminPerDiemSetup", "true");
			}

            if (ClaimToken.RangeGst)
            {
                menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminGstSetup", "true");
            }

			if (ClaimToken.EnableMailCc)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailCcGroupSetup", "true");
			}

			// All travel items sit behind the travel-request switch. Inside it, each role is
			// checked with IsGivenRole and a second argument of null, "travelrequest" or "claim",
			// so one role code can unlock different items depending on that argument.
			if (ClaimToken.EnableTravelRequest)
			{
				if (ClaimToken.Role.IsGivenRole("emp", null))
				{
					menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpTravelRequest", "true");
					menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpTravelExpense", "true");					
				}

				if (ClaimToken.Role.IsGivenRole("sup", "travelrequest"))
				{
					menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelRequestApprove", "true");
					menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelRequestApproveView", "true");
				}

                // Supervisor expense approval is granted by either of two IsGivenRole checks, one
                // with "claim" and one with null. This makes it wider than the request-approval
                // check above, which needs only the "travelrequest" form.
                if (ClaimToken.Role.IsGivenRole("sup", "claim") || ClaimToken.Role.IsGivenRole("sup", null))
				{
					menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelExpenseApprove", "true");
					menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelExpenseApproveView", "true");
				}

				if (ClaimToken.Role.IsGivenRole("entry", "travelrequest"))
				{
					menuList.AddItem("VisibleMenuItem", module, "entry", "clmEntryTravelRequest", "true");
					menuList.AddItem("VisibleMenuItem", module, "entry", "clmEntryTravelExpense", "true");
				}

				// An administrator sign-in gets the four hr travel items even without the hr
				// travel role. The same override applies to the requisition setup item below.
				if (this.SignInToken.IsAdmin || ClaimToken.Role.IsGivenRole("hr", "travelrequest"))
				{
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelRequestApprove", "true");
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelExpenseApprove", "true");
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelRequest", "true");
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelExpense", "true");
				}

				if (this.SignInToken.IsAdmin || ClaimToken.Role.IsGivenRole("admin", "travelrequest"))
				{
					menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminTravelRequisitionSetup", "true");
				}
			}

			if (ClaimToken.EnableAuditTrail)
			{
                menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminAuditLog", "true");
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminActionLog", "true");
			}
			
			if (ClaimToken.EnableMappingGroupSetup)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMappingGroupSetup", "true");
			}

			// These settings are strings compared exactly with "1". There is no trim, so " 1" or
			// "Y" leave the item hidden, and null simply compares false.
			if (ClaimToken.ReportSetup == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminReportSetup", "true");
			}

			if (ClaimToken.MailSetup == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailSetup", "true");
			}
		
            if (ClaimToken.MailTemplateSetup == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailTemplateSetup", "true");
			}

			if (ClaimToken.MenuSetup == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMenuSetup", "true");
			}

			if (ClaimToken.EnableImport)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminImport", "true");
			}

			if (ClaimToken.EnableQuickSetup)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminQuickSetup", "true");
			}

			if (ClaimToken.EnableMigrate)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminMigrate", "true");
			}

			if (ClaimToken.EnableNotification)
			{
				menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminNotification", "true");
			}

			// Claim import is offered separately per role. A user holding emp and hr gets both the
			// employee and hr import items, while a user holding only sup gets none.
			if (ClaimToken.EnableImportClaim)
			{
				if(ClaimToken.Role.IsRole("emp"))
                {
					menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpClaimImport", "true");
				}

				if(ClaimToken.Role.IsRole("entry"))
                {
					menuList.AddItem("VisibleMenuItem", module, "entry", "clmEntryClaimImport", "true");
				}

				if(ClaimToken.Role.IsRole("hr"))
                {
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImport", "true");
				}
			}

			if (ClaimToken.EnableImportTrans)
			{
				if(ClaimToken.Role.IsRole("hr"))
				{
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImportTrans", "true");
					menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImportTransLog", "true");
				}
			}

			if (ClaimToken.EnableChangePassword)
			{
				menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpPassword", "true");
			}

			// One switch turns on a chart item under each of the four roles emp, sup, entry and
			// hr. Each item only shows if that role's menu was also made visible above.
			if (ClaimToken.Chart == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpChart", "true");
				menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupChart", "true");
				menuList.AddItem("VisibleMenuItem", module, "entry", "clmEntryChart", "true");
				menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrChart", "true");
			}

			if (ClaimToken.ReportService == "1")
			{
				menuList.AddItem("VisibleMenuItem", module, "emp", "clmEmpReportLog", "true");
				menuList.AddItem("VisibleMenuItem", module, "sup", "clmSupReportLog", "true");
				menuList.AddItem("VisibleMenuItem", module, "entry", "clmEntryReportLog", "true");
				menuList.AddItem("VisibleMenuItem", module, "hr", "clmHrReportLog", "true");
			}
            
            // Portal is compared as the string "1" on the sign-in token, not the claim token. The
            // same flag makes LoadDefaultPage return the wizard page.
            if (this.SignInToken.Portal == "1")
            {
                menuList.AddItem("VisibleMenuItem", module, "admin", "clmAdminWizard", "true");                
            }
			
			return menuList;
		}

        /// <summary>
        /// Builds a small action menu from the user's roles alone, without any feature switches.
        /// For every role code it adds a role menu plus the claim submit and view items under that
        /// role, so roles emp and sup produce two role menus and six or seven items. The code is
        /// used exactly as stored, and "ssup" is not folded into "sup" here.
        /// </summary>
        public MenuList GetAction(string module)
        {
            MenuList menuList = new MenuList();
            foreach (RoleItem role in ClaimToken.Role.UserRoles)
            {
                String upperRoleCode = role.RoleCode;
                menuList.AddItem("VisibleRoleMenu", module, upperRoleCode, "true", "");
                menuList.AddItem("VisibleMenuItem", module, upperRoleCode, "clmEmpClaimSubmit", "true");
                menuList.AddItem("VisibleMenuItem", module, upperRoleCode, "clmEmpClaimView", "true");

				// Only the exact code "sup" gets the approve item, so "ssup" gets submit and view
				// but no approval.
				if (upperRoleCode == "sup")
				{
                    menuList.AddItem("VisibleMenuItem", module, upperRoleCode, "clmSupClaimApprove", "true");
				}
            }
            return menuList;
        }

        /// <summary>
        /// Chooses the desktop start page from the sign-in Location and Portal values. The checks
        /// run in sequence and a later match overwrites an earlier one, so Portal always wins. With
        /// Location "ClaimApprove" and Portal "1", the result is the wizard page with
        /// "module=Claim&amp;name=Claim". The returned path is relative and has no "~/" prefix,
        /// unlike the paths from GetGoTo.
        /// </summary>
        public String LoadDefaultPage()
        {
            string page = "Claim/Utility/Main.aspx";
            string query = "role=" + Credential.Role;
            // Location is matched exactly here. The three approval locations change only the page,
            // because the query stays "role=" followed by the credential role.
            if (SignInToken.Location == "ClaimApprove")
            {
                page = "Claim/Application/ClaimApprove.aspx";
                query = "role=" + Credential.Role;
            }
            if (SignInToken.Location == "ApproveTravelRequest")
            {
                page = "Claim/Application/TravelRequestApprove.aspx";
                query = "role=" + Credential.Role;
            }
            if (SignInToken.Location == "ApproveTravelExpense")
            {
                page = "Claim/Application/TravelExpenseApprove.aspx";
                query = "role=" + Credential.Role;
            }
            if (SignInToken.Portal == "1")
            {
                page = "WizardWindow.aspx";
                query = "module=Claim&name=Claim";
            }
            // The whole query string, not just its values, is replaced by its encrypted form. The
            // receiving page therefore gets a single opaque token after "?" and must decrypt it
            // before reading role or module.
            query = (new Lorrerex.Misc.Encryption.AesEncryption()).EncryptString(query);
            return page + "?" + query;
        }

        /// <summary>
        /// Builds the mobile role menus. The emp role menu is always added, even for a user with no
        /// emp role. The hr, sup and entry menus are added when IsRole reports that role, and
        /// "ssup" gets no special handling.
        /// </summary>
        public MenuList GetMobileMenu(string module)
        {
            MenuList menuList = new MenuList();
            menuList.AddItem("VisibleRoleMenu", module, "emp", "true", "");
            if (ClaimToken.Role.IsRole("hr")) menuList.AddItem("VisibleRoleMenu", module, "hr", "true", "");
            if (ClaimToken.Role.IsRole("sup")) menuList.AddItem("VisibleRoleMenu", module, "sup", "true", "");
            if (ClaimToken.Role.IsRole("entry")) menuList.AddItem("VisibleRoleMenu", module, "entry", "true", "");
            return menuList;
        }

        /// <summary>
        /// Chooses the mobile start page. By default it returns the mobile claim view with role hr
        /// for an administrator and emp otherwise. Location must not be null, because Contains is
        /// called on it directly.
        /// </summary>
        public String LoadMobilePage()
        {
            string page = "~/Claim/m/ClaimView.aspx";
            string query = "role=" + ((SignInToken.IsAdmin)? "hr" : "emp");
            // This is a substring match, so any Location containing "ClaimApprove" counts,
            // including one with extra query text. In that case the role comes from
            // SignInToken.Role instead of the admin test.
            if (SignInToken.Location.Contains("ClaimApprove"))
            {
                page = "~/Claim/m/ClaimApprove.aspx";
                query = "role=" + SignInToken.Role;
                if (SignInToken.Location.Contains("?"))
                {
                    // Everything after the first "?" in Location is appended to the query. For a
                    // role of sup and a Location of "ClaimApprove?status=P", the query becomes
                    // "role=sup&status=P".
                    string approveStatus = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    query = query + "&" + approveStatus;
                }
                // Location is cleared after use, so the approval redirect happens once. The next
                // call falls back to the claim view unless Location is set again.
                SignInToken.Location = "";
            }

            // Uses EncryptUtil.AesEncrypt, while LoadDefaultPage uses an AesEncryption instance.
            // Whichever page receives the result must decrypt it the same way.
            query = EncryptUtil.AesEncrypt(query);
            return page + "?" + query;
        }
        
        /// <summary>
        /// Maps a destination object to a page URL for the current credential role. A null
        /// destination returns an empty string rather than a URL.
        /// </summary>
        public String ProcessGoTo(object oGoTo)
        {
            String sDestinated = string.Empty;

            String role = Credential.Role;

            // Any non-null object is accepted and converted with ToString. A value that matches no
            // known name falls through GetGoTo to the main page.
            if (oGoTo != null)
            {
                String goTo = oGoTo.ToString();
                sDestinated = GetGoTo(goTo, role);
            }
            return sDestinated;
        }

        /// <summary>
        /// Sets the login page to "Claim" and picks the role from the employee number. It returns
        /// the main page with the encrypted role query.
        /// </summary>
        public String ProcessGoToWithDefault()
        {
            SetLoginTokenValue("Page", "Claim");
            // The comparison ignores case, so "admin" and "Admin" also count as the administrator.
            // Note that the credential role becomes "hr" while ClaimAccess is stored as "admin",
            // so the two values differ in this branch.
            if (GetLoginTokenValue("EmpNo").Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
            {
                Credential.Role = "hr";
                SetLoginTokenValue("ClaimAccess", "admin");
            }
            else
            {
                Credential.Role = "emp";
                SetLoginTokenValue("ClaimAccess", "emp");
            }
            return "~/Claim/Utility/Main.aspx?" + EncryptUtil.AesEncrypt("role=" + Credential.Role);
        }

        /// <summary>
        /// Translates a short destination name into an application-relative page path and appends
        /// the role unencrypted. The switch is case-sensitive and exact, so "claimview" does not
        /// match "ClaimView". Paths are rooted in different folders, such as the claim application,
        /// setup and utility folders and the site root, so moving a page means editing its case
        /// here.
        /// </summary>
        private String GetGoTo(String goTo, String role)
        {
            switch (goTo)
            {
                case "ClaimSelect":
                    return "~/Claim/Application/ClaimSelect.aspx?role=" + role;
				case "ClaimView":
					return "~/Claim/Application/ClaimView.aspx?role=" + role;
				case "ClaimImport":
					return "~/Claim/Application/ClaimImport.aspx?role=" + role;
				case "TravelRequestView":
					return "~/Claim/Application/TravelRequestView.aspx?role=" + role;
				case "TravelExpenseView":
					return "~/Claim/Application/TravelExpenseView.aspx?role=" + role;
				case "Report":
					return "~/Claim/Report.aspx?role=" + role;
				// This is the only case that passes the role as "access" instead of "role". A
				// change to the password page's parameter name must be made here too.
				case "ChangePwd":
					return "~/ChangePwd.aspx?access=" + role;
				case "Policy":
					return "~/Policy.aspx?role=" + role;
                case "Entitlement":
                    return "~/Claim/Utility/Entitlement.aspx?role=" + role;
				case "ClaimApprove":
					return "~/Claim/Application/ClaimApprove.aspx?role=" + role;
				case "ClaimViewApproved":
					return "~/Claim/Application/ClaimViewApproved.aspx?role=" + role;
				case "TravelRequestApprove":
					return "~/Claim/Application/TravelRequestApprove.aspx?role=" + role;
				case "TravelRequestViewApproved":
					return "~/Claim/Application/TravelRequestViewApproved.aspx?role=" + role;
				case "TravelExpenseApprove":
					return "~/Claim/Application/TravelExpenseApprove.aspx?role=" + role;
				case "TravelExpenseViewApproved":
					return "~/Claim/Application/TravelExpenseViewApproved.aspx?role=" + role;
				case "GlAccessSetup":
					return "~/Claim/Setup/GlAccessSetup.aspx?role=" + role;
				case "GlCostCentreSetup":
					return "~/Claim/Setup/GlCostCentreSetup.aspx?role=" + role;
				case "GlAccountSetup":
					return "~/Claim/Setup/GlAccountSetup.aspx?role=" + role;
				case "GlEmpMappingSetup":
					return "~/Claim/Setup/GlEmpMappingSetup.aspx?role=" + role;
				case "GlTemplateSetup":
					return "~/Claim/Setup/GlTemplateSetup.aspx?role=" + role;
				case "Ledger":
					return "~/Claim/Utility/Ledger.aspx?role=" + role;
				case "MailTracker":
					return "~/Claim/Utility/MailTracker.aspx?role=" + role;
				case "Approval":
					return "~/Approval.aspx?role=" + role;
				case "UserSetting":
					return "~/Claim/Setup/UserSetting.aspx?role=" + role;
				case "TemplateSetup":
					return "~/Claim/Setup/TemplateSetup.aspx?role=" + role;
				case "EntitlementSetup":
					return "~/Claim/Setup/EntitlementSetup.aspx?role=" + role;
				case "DefineTemplate":
					return "~/Claim/Setup/DefineTemplate.aspx?role=" + role;
				case "DefineSetting":
					return "~/Claim/Setup/DefineSetting.aspx?role=" + role;
				case "TravelRequestSetup":
					return "~/Claim/Setup/TravelRequestSetup.aspx?role=" + role;
				case "SubClaimSetup":
					return "~/Claim/Setup/SubClaimSetup.aspx?role=" + role;
				case "CodeSetup":
					return "~/Claim/Setup/CodeSetup.aspx?role=" + role;
				case "GroupFieldSetup":
					return "~/Claim/Setup/GroupFieldSetup.aspx?role=" + role;
                case "CurrencySetup":
                    return "~/Claim/Setup/CurrencySetup.aspx?role=" + role;
				case "PerDiemSetup":
					return "~/Claim/Setup/PerDiemSetup.aspx?role=" + role;
				case "SupervisorAccessSetup":
					return "~/Claim/Setup/SupervisorAccessSetup.aspx?role=" + role;
				case "ParamSetup":
					return "~/ParamSetup.aspx?role=" + role;
				case "PolicySetup":
					return "~/Setup/PolicySetup.aspx?role=" + role;
				case "NewsEditor":
					return "~/Claim/Setup/NewsEditor.aspx?role=" + role;
				case "MailHeaderSetup":
					return "~/Claim/Setup/MailHeaderSetup.aspx?role=" + role;
				case "MailTemplateSetup":
					return "~/Claim/Setup/MailTemplateSetup.aspx?role=" + role;
				case "MailRouteSetup":
					return "~/Claim/Setup/MailRouteSetup.aspx?role=" + role;
				case "MailCcGroupSetup":
					return "~/Claim/Setup/MailCcGroupSetup.aspx?role=" + role;
				case "LogAudit":
					return "~/LogAudit.aspx?role=" + role;
				case "LogAction":
					return "~/LogAction.aspx?role=" + role;
				case "ClaimImportTrans":
					return "~/Claim/Application/ClaimImportTrans.aspx?role=" + role;
				case "ClaimImportTransLog":
					return "~/Claim/Application/ClaimImportTransLog.aspx?role=" + role;
				case "AdjustEntitlement":
					return "~/Claim/Setup/AdjustEntitlement.aspx?role=" + role;
				case "MenuSetup":
					return "~/Setup/MenuSetup.aspx?role=" + role;
				case "QuickSetup":
					return "~/Claim/Setup/QuickSetup.aspx?role=" + role;
				case "Migrate":
					return "~/Claim/Setup/Migrate.aspx?role=" + role;
				case "YearlyEntitlementSetup":
					return "~/Claim/YearlyEntitlementSetup.aspx?role=" + role;
				case "Notification":
					return "~/Notification.aspx?role=" + role;
				case "LogMail":
					return "~/LogMail.aspx?role=" + role;
				case "Import":
					return "~/Import.aspx?role=" + role;
                case "MappingGroupSetup":
                    return "~/Setup/MappingGroupSetup.aspx?role=" + role;
                // Any unknown name, including "Main", null and the empty string, leads to the main
                // page. For example, "Main" with role emp gives
                // "~/Claim/Utility/Main.aspx?role=emp".
                default:
                    return "~/Claim/Utility/Main.aspx?role=" + role;
            }
        }

        /// <summary>
        /// Decides the user's access and landing target, stores them as login-token values, then
        /// redirects to the stored index page. ProcessMain later reads the GoTo value written here.
        /// </summary>
        public String ProcessRedirect()
        {
            // These four values are reset first so that nothing from an earlier pass survives.
            // ClaimAccess is not reset, so a branch that never sets it keeps whatever value was
            // stored before.
            SetLoginTokenValue("IndirectView", "0");
            SetLoginTokenValue("Module", "");
            SetLoginTokenValue("Page", "");
            SetLoginTokenValue("GoTo", "");

            // Either the ADMIN employee number, compared ignoring case, or the profile-admin flag
            // "1" grants hr access. That flag is written by ProcessRedirectWithQuery, so it only
            // counts here if that method ran first in the session.
            if (GetLoginTokenValue("EmpNo").Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) || 
                GetLoginTokenValue("IsProfileAdminOfeClaim") == "1")
            {
                SetLoginTokenValue("ClaimAccess", "hr");
                SetLoginTokenValue("Module", "Administrator");
                SetLoginTokenValue("GoTo", "Main");
                SetLoginTokenValue("Page", "Claim");
            }
            else
            {
                // A cross-database login is compared with the exact string "Yes". It always lands
                // as a supervisor and has its password-change flag forced to "0".
                if (GetLoginTokenValue("CrossDatabase") == "Yes")
                {
                    SetLoginTokenValue("NeedChangePwd", "0");
                    SetLoginTokenValue("ClaimAccess", "sup");
                    SetLoginTokenValue("Module", "Supervisor");
                    SetLoginTokenValue("GoTo", "Main");
                    SetLoginTokenValue("Page", "Claim");
                }
                else
                {
                    // The "goto" and "role" values are read from the request. Without a goto, the
                    // user lands on Main with page "Claim", and ClaimAccess and Module keep their
                    // earlier values.
                    if (!String.IsNullOrEmpty(HttpContext.Current.Request["goto"]))
                    {
                        // A role other than emp, sup or entry matches no case. Module then stays
                        // empty from the reset and ClaimAccess keeps its previous value.
                        switch (HttpContext.Current.Request["role"])
                        {
                            case "emp":
                                SetLoginTokenValue("ClaimAccess", "emp");
                                SetLoginTokenValue("Module", "Employee");
                                break;
                            case "sup":
                                SetLoginTokenValue("ClaimAccess", "sup");
                                SetLoginTokenValue("Module", "Supervisor");
                                break;
                            case "entry":
                                SetLoginTokenValue("ClaimAccess", "entry");
                                SetLoginTokenValue("Module", "Entry Officer");
                                break;
                        }
                        // Only these five goto values set GoTo and Page. Any other non-empty goto
                        // leaves both empty after the reset, so ProcessMain would then fall
                        // through to the main page.
                        switch (HttpContext.Current.Request["goto"])
                        {
                            case "Brirenex-TimeSheet":
                                SetLoginTokenValue("GoTo", "Brirenex-TimeSheet");
                                SetLoginTokenValue("Page", "Claim");
                                break;
                            case "Brirenex-DutyRoster":
                                SetLoginTokenValue("GoTo", "Brirenex-DutyRoster");
                                SetLoginTokenValue("Page", "Duty Roster");
                                break;
                            case "Brirenex-Report":
                                SetLoginTokenValue("GoTo", "Brirenex-Report");
                                SetLoginTokenValue("Page", "Report");
                                break;
                            // The stored GoTo value is shorter than the request value that
                            // selected this case. Code that reads GoTo must compare against the
                            // stored form.
                            case "Brirenex-OTRequisite":
                                SetLoginTokenValue("GoTo", "Brirenex-OTReq");
                                SetLoginTokenValue("Page", "OT Requisition");
                                break;
                            case "Brirenex-DutyUpload":
                                SetLoginTokenValue("GoTo", "Brirenex-DutyUpload");
                                SetLoginTokenValue("Page", "Duty Upload");
                                break;
                        }
                    }
                    else
                    {
                        SetLoginTokenValue("GoTo", "Main");
                        SetLoginTokenValue("Page", "Claim");
                    }
                }
            }
            // Response.Redirect with one argument ends the response, so control does not normally
            // reach the return below. The target is "~/" plus the IndexPage login value.
            HttpContext.Current.Response.Redirect("~/" + GetLoginTokenValue("IndexPage"));
            return string.Empty;
        }

        /// <summary>
        /// Records whether the user has the admin role as the profile-admin flag "1" or "0", then
        /// sets ClaimAccess to "emp". It needs ClaimToken in session and always returns an empty
        /// string.
        /// </summary>
        public string ProcessRedirectWithQuery()
        {
            // ProcessRedirect reads this flag to grant hr access, so the order of these two calls
            // decides the user's landing role.
            SetLoginTokenValue("IsProfileAdminOfeClaim", (ClaimToken.Role.IsGivenRole("admin", null) ? "1" : "0"));
            SetLoginTokenValue("ClaimAccess", "emp");
            return string.Empty;
        }

        /// <summary>
        /// Builds the left-hand menu as a MenuActionItemList using the same role-menu rules as
        /// GetMenu. Its item set differs in several places: there are no approval-profile or GST
        /// items, and a supervisor with the travel-request role gets all four travel request and
        /// expense items under one check.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string module)
        {
            MenuActionItemList list = new MenuActionItemList();
            if (this.SignInToken.IsAdmin)
            {
                list.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                list.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            }
            else
            {
                if (!this.SignInToken.IsCrossCompany)
                {
                    if (ClaimToken.Role.IsGivenRole("emp", null))
                        list.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                }

                foreach (RoleItem role in ClaimToken.Role.UserRoles)
                {
                    string roleCode = role.RoleCode;
                    if (role.RoleCode == "ssup") roleCode = "sup";
                    list.AddItem("VisibleRoleMenu", module, roleCode, "true", "");
                }
            }


            // As in GetMenu, any non-empty ApprovalGroup, including whitespace, shows the
            // approval-group item.
            if (!String.IsNullOrEmpty(ClaimToken.ApprovalGroup))
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminApprovalGroupSetup", "true");
            }


            if (ClaimToken.EnableClaimGl && ClaimToken.Role.IsRole("hr"))
            {
                list.AddItem("VisibleMenuItem", module, "hr", "clmHrExportGl", "true");
            }

            if (ClaimToken.EnableClaimGl && ClaimToken.Role.IsRole("admin"))
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlCostCentreSetup", "true");
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlAccountSetup", "true");
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminGlTemplateSetup", "true");
            }

            if (ClaimToken.EnableAdjustEntitlement)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminAdjustEntitlement", "true");
            }

            if (ClaimToken.EnableRangeEntitlement)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminPlacementSetup", "true");
            }

            if (ClaimToken.EnableYearlyEntitlement)
            {
                list.AddItem("VisibleMenuItem", module, "hr", "clmHrYearlyEntitlement", "true");
            }

            if (ClaimToken.EnablePerDiem)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminPerDiemSetup", "true");
            }


            if (ClaimToken.EnableMailCc)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailCcGroupSetup", "true");
            }

            if (ClaimToken.EnableTravelRequest)
            {
                if (ClaimToken.Role.IsGivenRole("emp", null))
                {
                    list.AddItem("VisibleMenuItem", module, "emp", "clmEmpTravelRequest", "true");
                    list.AddItem("VisibleMenuItem", module, "emp", "clmEmpTravelExpense", "true");
                }

                // Here only IsGivenRole with "travelrequest" unlocks the supervisor expense items.
                // In GetMenu, the "claim" and null forms also unlock them.
                if (ClaimToken.Role.IsGivenRole("sup", "travelrequest"))
                {
                    list.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelRequestApprove", "true");
                    list.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelRequestApproveView", "true");
                    list.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelExpenseApprove", "true");
                    list.AddItem("VisibleMenuItem", module, "sup", "clmSupTravelExpenseApproveView", "true");
                }

                if (ClaimToken.Role.IsGivenRole("entry", "travelrequest"))
                {
                    list.AddItem("VisibleMenuItem", module, "entry", "clmEntryTravelRequest", "true");
                    list.AddItem("VisibleMenuItem", module, "entry", "clmEntryTravelExpense", "true");
                }

                if (this.SignInToken.IsAdmin || ClaimToken.Role.IsGivenRole("hr", "travelrequest"))
                {
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelRequestApprove", "true");
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelExpenseApprove", "true");
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelRequest", "true");
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrTravelExpense", "true");
                }

                if (this.SignInToken.IsAdmin || ClaimToken.Role.IsGivenRole("admin", "travelrequest"))
                {
                    list.AddItem("VisibleMenuItem", module, "admin", "clmAdminTravelRequisitionSetup", "true");
                }
            }

            if (ClaimToken.EnableAuditTrail)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminAuditLog", "true");
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminActionLog", "true");
            }

            if (ClaimToken.EnableMappingGroupSetup)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMappingGroupSetup", "true");
            }

            if (ClaimToken.ReportSetup == "1")
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminReportSetup", "true");
            }

            if (ClaimToken.MailSetup == "1")
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailSetup", "true");
            }

            if (ClaimToken.MailTemplateSetup == "1")
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMailTemplateSetup", "true");
            }

            if (ClaimToken.MenuSetup == "1")
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMenuSetup", "true");
            }

            if (ClaimToken.EnableImport)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminImport", "true");
            }

            if (ClaimToken.EnableQuickSetup)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminQuickSetup", "true");
            }

            if (ClaimToken.EnableMigrate)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminMigrate", "true");
            }

            if (ClaimToken.EnableNotification)
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminNotification", "true");
            }

            if (ClaimToken.EnableImportClaim)
            {
                if (ClaimToken.Role.IsRole("emp"))
                {
                    list.AddItem("VisibleMenuItem", module, "emp", "clmEmpClaimImport", "true");
                }

                if (ClaimToken.Role.IsRole("entry"))
                {
                    list.AddItem("VisibleMenuItem", module, "entry", "clmEntryClaimImport", "true");
                }

                if (ClaimToken.Role.IsRole("hr"))
                {
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImport", "true");
                }
            }

            if (ClaimToken.EnableImportTrans)
            {
                if (ClaimToken.Role.IsRole("hr"))
                {
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImportTrans", "true");
                    list.AddItem("VisibleMenuItem", module, "hr", "clmHrClaimImportTransLog", "true");
                }
            }

            if (ClaimToken.EnableChangePassword)
            {
                list.AddItem("VisibleMenuItem", module, "emp", "clmEmpPassword", "true");
            }

            if (ClaimToken.Chart == "1")
            {
                list.AddItem("VisibleMenuItem", module, "emp", "clmEmpChart", "true");
                list.AddItem("VisibleMenuItem", module, "sup", "clmSupChart", "true");
                list.AddItem("VisibleMenuItem", module, "entry", "clmEntryChart", "true");
                list.AddItem("VisibleMenuItem", module, "hr", "clmHrChart", "true");
            }

            if (ClaimToken.ReportService == "1")
            {
                list.AddItem("VisibleMenuItem", module, "emp", "clmEmpReportLog", "true");
                list.AddItem("VisibleMenuItem", module, "sup", "clmSupReportLog", "true");
                list.AddItem("VisibleMenuItem", module, "entry", "clmEntryReportLog", "true");
                list.AddItem("VisibleMenuItem", module, "hr", "clmHrReportLog", "true");
            }

           // The Portal flag comes from the sign-in token, as in GetMenu.
           if (this.SignInToken.Portal == "1")
            {
                list.AddItem("VisibleMenuItem", module, "admin", "clmAdminWizard", "true");                
            }

            return list;
        }

        /// <summary>
        /// Returns the page to show on the main screen by routing a destination name through
        /// GetGoTo.
        /// </summary>
        public String ProcessMain()
        {
            // For a "Link" login, both the destination and the role come from the sign-in token,
            // with Location used as the destination name. A Location that matches no case lands on
            // the main page.
            if (SignInToken.LoginMethod == "Link")
            {
                return GetGoTo(SignInToken.Location, SignInToken.Role);
            }
            else
            {
                // For other logins, the GoTo value written by ProcessRedirect is used, with role
                // hr for an administrator and emp otherwise. A stored "Main" or an empty GoTo
                // gives the main page.
                string goTo = GetLoginTokenValue("GoTo");
                string role = SignInToken.IsAdmin ? "hr" : "emp";
                return GetGoTo(goTo, role);
            }
        }

        /// <summary>
        /// Creates a new instance on every call through the reflection singleton and returns one of
        /// its property values. The type name is the fixed namespace plus callFullName, so
        /// callFullName must start with a dot: ".Resource" becomes
        /// "Lorrerex.Solution.Claim.Core.Resource".
        /// </summary>
        private Object InvokePropertyValue(String callFullName, String propertyName, object[] obj)
        {
            object myInt = ReflectionUtilSingleton.Instance.CreateInstance("Lorrerex.Solution.Claim.Core", "Lorrerex.Solution.Claim.Core" + callFullName, obj);
            return ReflectionUtilSingleton.Instance.GetPropertyValue(myInt, propertyName);
        }

        /// <summary>
        /// Returns the Pages property of a freshly created Resource instance. Null constructor
        /// arguments are passed, and no result is cached between calls.
        /// </summary>
        public override Object GetPages()
        {
            return InvokePropertyValue(".Resource", "Pages", null);
        }
    }
}
