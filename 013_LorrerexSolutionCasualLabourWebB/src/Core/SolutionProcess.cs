/*
 * Works out where a signed-in user of the casual labour module lands and what menus and dashboard
 * entries they see, from two pieces of per-user state: the CasualLabourToken held in the HTTP
 * session and the SignInToken from the base class. The landing-page methods pick a page, build a
 * query string of role and transaction and AES-encrypt it, and they can rewrite SignInToken.Role
 * and clear SignInToken.Location as they go. The desktop, mobile and left-panel menu builders
 * share one role-driven pattern, each differing slightly in which role menus and admin setup items
 * it adds. The dashboard methods query pending approvals through EventManager and
 * CasualLabourManager and turn the counts into encrypted HTML links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Web.Base;
using System.Web;
using System.Data;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;


namespace Lorrerex.Solution.CasualLabour.Web.Base.Core
{
    public class SolutionProcess : SolutionProcessBase
    {
        #region Properties

        /// <summary>
        /// Reads the token from the session under the key "CasualLabourToken" and returns null when
        /// it is absent. Almost every method below dereferences it without a null check, so a token
        /// must already be in the session before they are called. GetScannerMenu is the only method
        /// that does not read it.
        /// </summary>
        public CasualLabourToken CasualLabourToken
        {
            get
            {
                return HttpContext.Current.Session["CasualLabourToken"] != null ?
                    (HttpContext.Current.Session["CasualLabourToken"] as CasualLabourToken) : null;
            }
        }

        #endregion

        #region Main

        public string LoadDefaultPage()
        {
            // An empty or null DefaultPage on the token falls back to the desktop casual labour
            // view.
            string defaultPage = !string.IsNullOrEmpty(CasualLabourToken.DefaultPage) ? CasualLabourToken.DefaultPage : "CasualLabour/View.aspx";

            // Overwrites the shared SignInToken.Role as a side effect, so later callers see the
            // new role. When the user holds both roles the entry check runs first, so "entry" wins
            // over "sup". With neither role the value already in SignInToken.Role is kept.
            if (CasualLabourToken.Role.IsGivenRole("entry", "casualLabour")) SignInToken.Role = "entry";
            else if (CasualLabourToken.Role.IsGivenRole("sup", "casualLabour")) SignInToken.Role = "sup";

            // Admins are always sent with role=hr, whatever SignInToken.Role holds.
            string queryString = string.Format("role={0}", SignInToken.IsAdmin ? "hr" : SignInToken.Role);

            // A pending deep link in SignInToken.Location, matched by substring, overrides the
            // default page and the query built above.
            if (SignInToken.Location.Contains("ApproveCasualLabour") || SignInToken.Location.Contains("ApproveEvent"))
            {
                // ApproveCasualLabour is tested first, so a location containing both markers goes
                // to View.aspx.
                if (SignInToken.Location.Contains("ApproveCasualLabour"))
                    defaultPage = "CasualLabour/View.aspx";
                else if (SignInToken.Location.Contains("ApproveEvent"))
                    defaultPage = "CasualLabour/ViewEvent.aspx";

                // This replaces the earlier query, so the admin-to-hr mapping does not apply here
                // and the query carries the raw SignInToken.Role.
                queryString = string.Format("trans={0}&role={1}", "Approve", SignInToken.Role);

                if (SignInToken.Location.Contains("?"))
                {
                    // Everything after the first '?' is appended. For a location
                    // "ApproveEvent.aspx?id=5" with role "sup", the query becomes
                    // "trans=Approve&role=sup&id=5". A location ending in '?' adds an empty
                    // parameter and leaves a trailing '&'.
                    string extraParameter = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    queryString += string.Format("&{0}", extraParameter);
                }

                // Clearing the location consumes the deep link, so the next call falls back to the
                // normal default page rather than redirecting to the approval page again.
                SignInToken.Location = "";
            }

            // Portal "1" is checked last and discards both the page and the query chosen above,
            // including any deep link. Location has still been cleared by that point.
            if(SignInToken.Portal == "1")
            {
                defaultPage = "WizardWindow.aspx";
                queryString = string.Format("module={0}&name={1}", @"CasualLabour", @"CasualLabour");
            }

            // The whole query string is replaced by its ciphertext, so the target page must
            // decrypt it with the matching AES scheme before it can read role or trans.
            queryString = new AesEncryption().EncryptString(queryString);

            // The result is the page, then '?', then the encrypted blob, for example
            // "CasualLabour/View.aspx?<ciphertext>", with no parameter name in front of the blob.
            return defaultPage + "?" + queryString;
        }

        /// <summary>
        /// Builds the desktop menu as a set of visibility flags. The first part depends on whether
        /// the user is an admin. The admin setup items after the if/else are added for admins and
        /// non-admins alike, driven only by token settings.
        /// </summary>
        public MenuList GetMenu(string module)
        {
            // AddItem calls with four arguments mark a whole role menu visible. Calls with five
            // arguments also name one item inside that role's menu.
            MenuList menuItem = new MenuList();   
            string roleCode;
            List<string> multiRole;
            if (SignInToken.IsAdmin)
            {
                //Admin Main Menu
                menuItem.AddItem("VisibleRoleMenu", module, "admin", "true");

                //HR Main Menu
                menuItem.AddItem("VisibleRoleMenu", module, "hr", "true");
            }
            else
            {
                // Cross-company users never get the employee menu, even when they hold the emp
                // role.
                if (!SignInToken.IsCrossCompany)
                {
                    //Employee Main Menu
                    if (CasualLabourToken.Role.IsGivenRole("emp", null)) menuItem.AddItem("VisibleRoleMenu", module, "emp", "true");
                }

                //Any Role Menu (Normal, Sup, Mgr, Dir)
                foreach (RoleItem role in CasualLabourToken.Role.UserRoles)
                {
                    // Each role code the user holds gets its own role menu made visible, whatever
                    // the code is.
                    roleCode = role.RoleCode;
                    menuItem.AddItem("VisibleRoleMenu", module, roleCode, "true");
                }

                //Any Role Menu (Sup, Mgr, Dir)
                foreach (RoleItem role in CasualLabourToken.Role.UserRoles)
                {
                    roleCode = role.RoleCode;
                    menuItem.AddItem("VisibleRoleMenu", module, roleCode, "true");
                }

                // The supervisor menu and its report item appear when the user supervises either
                // events or casual labour. The individual items below are then gated per module.
                if (CasualLabourToken.Role.IsGivenRole("sup", "event") || CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                {
                    //Supervisor(Manager/Director) Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "sup", "true");

                    //Supervisor(Manager/Director) Menu Items

                    //Report
                    menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupReport", "true");


                    // GetRoleLevel yields a comma-separated list of the user's sup levels for
                    // casual labour. It is matched against the levels configured on the token,
                    // with exact string comparison and no trimming, so " 2" does not match "2".
                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "casualLabour").Split(',').ToList();

                    if (CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                    {
                        // An empty SupApproveCasualLabour setting means no level restriction, and
                        // every casual-labour supervisor gets the approve item.
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveCasualLabour))
                        {
                            List<string> approveCasualLabour = CasualLabourToken.SupApproveCasualLabour.Split(',').ToList();

                            // The item shows when any one level overlaps. For example, user levels
                            // "1,2" against setting "2,3" share "2", so it is added. Against
                            // setting "3" nothing overlaps and it is left out.
                            if (multiRole.Any(s => approveCasualLabour.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }
                        else
                        {
                            menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }

                        //ApproveCasualLabour
                        menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewCasualLabour", "true");
                        
                    }

                    // multiRole is recomputed for the event module, because event supervision
                    // levels are matched separately from casual labour ones.
                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "event").Split(',').ToList();

                    if (CasualLabourToken.Role.IsGivenRole("sup", "event"))
                    {
                        // Unlike the approve settings, an empty SupCreateEvent adds nothing, so
                        // create-event must be configured explicitly before any supervisor sees
                        // it.
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent))
                        {
                            List<string> createEvent = CasualLabourToken.SupCreateEvent.Split(',').ToList();

                            if (multiRole.Any(s => createEvent.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupCreateEvent", "true");
                        }

                        // Same rule as for casual labour approval: an empty setting shows the item
                        // to every event supervisor, and a non-empty one needs at least one level
                        // to overlap.
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveEvent))
                        {
                            List<string> approveEvent = CasualLabourToken.SupApproveEvent.Split(',').ToList();

                            if (multiRole.Any(s => approveEvent.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }
                        else
                        {
                            menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }

                        //ApproveEvent
                        menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewEvent", "true");
                    }
                }

                
                // Entry users get their menu and report when they hold entry for either module.
                // The view items then follow each module role separately.
                if (CasualLabourToken.Role.IsGivenRole("entry", "event") || CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                {
                    //Entry Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "entry", "true");

                    //Entry Menu Items

                    //Report
                    menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryReport", "true");


                    if (CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                    {
                        //ViewCasualLabour
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewCasualLabour", "true");
                    }

                    // Entry users for events get both the view item and the create item, with no
                    // level check.
                    if (CasualLabourToken.Role.IsGivenRole("entry", "event"))
                    {
                        //ViewEvent
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewEvent", "true");
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryCreateEvent", "true");
                    }
                }
            }

            //Menu Item Admin - Mapping Setup
            //Menu Item Admin - View Audit Log
            //Menu Item Admin - Migrate

            if (CasualLabourToken.ChangePwd == "1")
            {
                // These setting flags are compared with the string "1", so any other value,
                // including null or "true", leaves the item hidden.
                menuItem.AddItem("VisibleMenuItem", module, "emp", "clEmpChangePwd", "true");
            }

            if (CasualLabourToken.AuditTrail == "1")
            {
                // The audit trail setting turns on two items at once, the audit log and the action
                // log.
                menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminAuditLog", "true");
                menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminActionLog", "true");
            }

            if (CasualLabourToken.MapFieldSetup == "1")
            {
                menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMappingSetup", "true");
            }

            // Migrate accepts two values, "1" or "2", and both show the same single menu item.
            if (CasualLabourToken.Migrate == "1" || CasualLabourToken.Migrate == "2")
            {
                menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMigrate", "true");
            }

            // The remaining admin setup items each follow their own token flag, again set only by
            // an exact "1".
            if (CasualLabourToken.ReportSetup == "1") menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminReportSetup", "true");            

            if (CasualLabourToken.MailSetup == "1") menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMailSetup", "true");

            if (CasualLabourToken.MailTemplateSetup == "1") menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMailTemplateSetup", "true");

            if (CasualLabourToken.MenuSetup == "1") menuItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMenuSetup", "true");

            return menuItem;
        }

        /// <summary>
        /// Builds the desktop dashboard, with at most one item for the supervisor view and one for
        /// the HR view. A user who is both gets two items.
        /// </summary>
        public DashboardItem[] LoadDashboard(bool isCheckMethodExist = false)
        {
            if (isCheckMethodExist)
            {
                // With the flag set, the method returns a one-element array, whose element is
                // null, without touching any manager or database. Callers can use this to check
                // that the method exists cheaply.
                return new DashboardItem[1];
            }

            List<DashboardItem> dashboardList = new List<DashboardItem>();

            if (CasualLabourToken.Role.IsGivenRole("sup", null))
            {
                EventManager eventManager = new EventManager(Credential, CasualLabourToken);
                CasualLabourManager casualLabourManager = new CasualLabourManager(Credential, CasualLabourToken);

                // The query carries an empty employee filter, so the managers are given no
                // employee criteria to narrow the pending list.
                var query = new QueryItem()
                {
                    Emp = new EmpItem()
                };
                // Only the row counts of these tables are used. Each result is the number of
                // events or casual labour records waiting for sup approval.
                DataTable dtEvent = eventManager.Get("sup", "Approve", query);
                DataTable dtCasualLabour = casualLabourManager.Get("sup", "Approve", query);
                string supQueryString = string.Format("trans={0}", "Approve");

                // LoadDashBoardItem returns null when both counts are zero, and that value is
                // added as-is, so the array can hold a null entry for a role with nothing pending.
                dashboardList.Add(LoadDashBoardItem("sup", supQueryString, dtEvent.Rows.Count, dtCasualLabour.Rows.Count));
            }

            // Admins get the HR pending counts even without an hr role on the token.
            if (SignInToken.IsAdmin || CasualLabourToken.Role.IsGivenRole("hr", null))
            {
                EventManager eventManager = new EventManager(Credential, CasualLabourToken);
                CasualLabourManager casualLabourManager = new CasualLabourManager(Credential, CasualLabourToken);

                var query = new QueryItem()
                {
                    Emp = new EmpItem()
                };
                DataTable dtEvent = eventManager.Get("hr", "Approve", query);
                DataTable dtCasualLabour = casualLabourManager.Get("hr", "Approve", query);
                string hrQueryString = string.Format("trans={0}", "Approve");

                dashboardList.Add(LoadDashBoardItem("hr", hrQueryString, dtEvent.Rows.Count, dtCasualLabour.Rows.Count));
            }

            return dashboardList.ToArray();
        }

        /// <summary>
        /// Turns the pending counts for one role into a dashboard item, with one HTML link per
        /// non-zero count. It returns null when both counts are zero.
        /// </summary>
        private DashboardItem LoadDashBoardItem(string role, string queryString, int eventCount, int casualLabourCount)
        {
            List<DashboardItemContent> dashboardItemConents = new List<DashboardItemContent>();

            // Both links share one encrypted query. For role "sup" the plaintext is
            // "role=sup&trans=Approve" before encryption.
            string qry = EncryptUtil.AesEncrypt(string.Format("role={0}&{1}", role, queryString));

            // A count of zero or less gets no link. The event link opens ViewEvent.aspx and its
            // text reads, for example, "Pending Event (3)".
            if (eventCount > 0)
            {
                dashboardItemConents.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='CasualLabour/ViewEvent.aspx?{0}' style='text-decoration: none;'><img src='Images/MenuIcon/mnuClock.gif'> {1}({2})</a>"
                    , qry, "Pending Event ", eventCount)
                });
            }

            if (casualLabourCount > 0)
            {
                dashboardItemConents.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='CasualLabour/View.aspx?{0}' style='text-decoration: none;'><img src='Images/MenuIcon/mnuClock.gif'> {1}({2})</a>"
                    , qry, "Pending CasualLabour ", casualLabourCount)
                });
            }

            // A dashboard item is only built when at least one link exists. Its role label is
            // looked up in Resource.Roles by the role code.
            if (dashboardItemConents.Count > 0)
            {
                DashboardItem dashboardItem = new DashboardItem
                {
                    Role = Resource.Roles[role],
                    DashboardItemContent = dashboardItemConents.ToArray()
                };

                return dashboardItem;
            }

            return null;
        }

        /// <summary>
        /// Runs the same queries and branching as LoadDashboard, with the same probe flag behaviour
        /// and the same possible null entries.
        /// </summary>
        public DashboardItem[] LoadDashboardMobile(bool isCheckMethodExist = false)
        {
            if (isCheckMethodExist)
            {
                return new DashboardItem[1];
            }

            List<DashboardItem> dashboardList = new List<DashboardItem>();

            if (CasualLabourToken.Role.IsGivenRole("sup", null))
            {
                EventManager eventManager = new EventManager(Credential, CasualLabourToken);
                CasualLabourManager casualLabourManager = new CasualLabourManager(Credential, CasualLabourToken);

                var query = new QueryItem()
                {
                    Emp = new EmpItem()
                };
                DataTable dtEvent = eventManager.Get("sup", "Approve", query);
                DataTable dtCasualLabour = casualLabourManager.Get("sup", "Approve", query);
                string supQueryString = string.Format("trans={0}", "Approve");

                // The items are built with LoadDashBoardItem, so mobile dashboard links point to
                // the same desktop pages as the web dashboard.
                dashboardList.Add(LoadDashBoardItem("sup", supQueryString, dtEvent.Rows.Count, dtCasualLabour.Rows.Count));
            }

            if (SignInToken.IsAdmin || CasualLabourToken.Role.IsGivenRole("hr", null))
            {
                EventManager eventManager = new EventManager(Credential, CasualLabourToken);
                CasualLabourManager casualLabourManager = new CasualLabourManager(Credential, CasualLabourToken);

                var query = new QueryItem()
                {
                    Emp = new EmpItem()
                };
                DataTable dtEvent = eventManager.Get("hr", "Approve", query);
                DataTable dtCasualLabour = casualLabourManager.Get("hr", "Approve", query);
                string hrQueryString = string.Format("trans={0}", "Approve");

                dashboardList.Add(LoadDashBoardItem("hr", hrQueryString, dtEvent.Rows.Count, dtCasualLabour.Rows.Count));
            }

            return dashboardList.ToArray();
        }

        /// <summary>
        /// Has the same body as LoadDashBoardItem: same encrypted query, same desktop page links,
        /// and null when both counts are zero.
        /// </summary>
        private DashboardItem LoadDashBoardMobileItem(string role, string queryString, int eventCount, int casualLabourCount)
        {
            List<DashboardItemContent> dashboardItemConents = new List<DashboardItemContent>();

            string qry = EncryptUtil.AesEncrypt(string.Format("role={0}&{1}", role, queryString));

            if (eventCount > 0)
            {
                dashboardItemConents.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='CasualLabour/ViewEvent.aspx?{0}' style='text-decoration: none;'><img src='Images/MenuIcon/mnuClock.gif'> {1}({2})</a>"
                    , qry, "Pending Event ", eventCount)
                });
            }

            if (casualLabourCount > 0)
            {
                dashboardItemConents.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='CasualLabour/View.aspx?{0}' style='text-decoration: none;'><img src='Images/MenuIcon/mnuClock.gif'> {1}({2})</a>"
                    , qry, "Pending CasualLabour ", casualLabourCount)
                });
            }

            if (dashboardItemConents.Count > 0)
            {
                DashboardItem dashboardItem = new DashboardItem
                {
                    Role = Resource.Roles[role],
                    DashboardItemContent = dashboardItemConents.ToArray()
                };

                return dashboardItem;
            }

            return null;
        }

        /// <summary>
        /// Returns a one-entry dictionary mapping the key "report" to the label "Report", typed as
        /// object to satisfy the base class signature.
        /// </summary>
        public override object GetPages()
        {
            Dictionary<string, string> pages = new Dictionary<string, string>()
            {
                {"report", "Report"}
            };

            return pages;
        }

        #region Mobile

        /// <summary>
        /// Mobile menu built like GetMenu. The differences are that non-admins can also get the
        /// admin and hr role menus when they hold those roles, each role code is added once, and no
        /// admin setup or change-password items are added.
        /// </summary>
        public MenuList GetMobileMenu(string module)
        {
            MenuList menuItem = new MenuList();
            string roleCode;
            List<string> multiRole;

            if (SignInToken.IsAdmin)
            {
                //Admin Main Menu
                menuItem.AddItem("VisibleRoleMenu", module, "admin", "true");

                //HR Main Menu
                menuItem.AddItem("VisibleRoleMenu", module, "hr", "true");
            }
            else
            {
                if (!SignInToken.IsCrossCompany)
                {
                    //Employee Main Menu
                    if (CasualLabourToken.Role.IsGivenRole("emp", null)) menuItem.AddItem("VisibleRoleMenu", module, "emp", "true");
                }
                // A non-admin user who holds an admin or hr role gets that role menu here, which
                // GetMenu does not do.
                if (CasualLabourToken.Role.IsGivenRole("admin", null))
                {
                    //Admin Main Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "admin", "true");
                }
                if (CasualLabourToken.Role.IsGivenRole("hr", null))
                {
                    //HR Main Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "hr", "true");
                }

                //Any Role Menu (Normal, Sup, Mgr, Dir)
                foreach (RoleItem role in CasualLabourToken.Role.UserRoles)
                {
                    roleCode = role.RoleCode;
                    menuItem.AddItem("VisibleRoleMenu", module, roleCode, "true");
                }

                // The supervisor and entry rules below match GetMenu exactly, including the
                // empty-setting rules for approve and create-event items.
                if (CasualLabourToken.Role.IsGivenRole("sup", "event") || CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                {
                    //Supervisor(Manager/Director) Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "sup", "true");

                    //Supervisor(Manager/Director) Menu Items

                    //Report
                    menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupReport", "true");

                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "casualLabour").Split(',').ToList();

                    if (CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                    {
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveCasualLabour))
                        {
                            List<string> approveCasualLabour = CasualLabourToken.SupApproveCasualLabour.Split(',').ToList();

                            if (multiRole.Any(s => approveCasualLabour.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }
                        else
                        {
                            menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }

                        //ApproveCasualLabour
                        menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewCasualLabour", "true");

                    }

                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "event").Split(',').ToList();

                    if (CasualLabourToken.Role.IsGivenRole("sup", "event"))
                    {
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent))
                        {
                            List<string> createEvent = CasualLabourToken.SupCreateEvent.Split(',').ToList();

                            if (multiRole.Any(s => createEvent.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupCreateEvent", "true");
                        }

                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveEvent))
                        {
                            List<string> approveEvent = CasualLabourToken.SupApproveEvent.Split(',').ToList();

                            if (multiRole.Any(s => approveEvent.Contains(s)))
                                menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }
                        else
                        {
                            menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }

                        //ApproveEvent
                        menuItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewEvent", "true");
                    }
                }


                if (CasualLabourToken.Role.IsGivenRole("entry", "event") || CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                {
                    //Entry Menu
                    menuItem.AddItem("VisibleRoleMenu", module, "entry", "true");

                    //Entry Menu Items

                    //Report
                    menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryReport", "true");


                    if (CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                    {
                        //ViewCasualLabour
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewCasualLabour", "true");
                    }

                    if (CasualLabourToken.Role.IsGivenRole("entry", "event"))
                    {
                        //ViewEvent
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewEvent", "true");
                        menuItem.AddItem("VisibleMenuItem", module, "entry", "clEntryCreateEvent", "true");
                    }
                }
            }

            // The menu is returned without any token-driven admin setup items, whatever the
            // setting flags say.
            return menuItem;
        }

        /// <summary>
        /// Mobile counterpart of LoadDefaultPage. It uses "~/"-rooted mobile pages, has no Portal
        /// override and does not rewrite SignInToken.Role.
        /// </summary>
        public string LoadMobilePage()
        {
            string defaultPage = !string.IsNullOrEmpty(CasualLabourToken.DefaultPage) ? CasualLabourToken.DefaultPage : "~/CasualLabour/m/View.aspx";

            // Non-admins are always sent as "sup" here, even entry users, because the entry/sup
            // role check from LoadDefaultPage is not done.
            string queryString = "role=" + (SignInToken.IsAdmin ? "hr" : "sup");

            // The deep-link handling matches LoadDefaultPage. For example, a location
            // "ApproveCasualLabour?id=7" yields "~/CasualLabour/m/View.aspx" with
            // "trans=Approve&role=<role>&id=7".
            if (SignInToken.Location.Contains("ApproveCasualLabour") || SignInToken.Location.Contains("ApproveEvent"))
            {
                if (SignInToken.Location.Contains("ApproveCasualLabour"))
                    defaultPage = "~/CasualLabour/m/View.aspx";
                else if (SignInToken.Location.Contains("ApproveEvent"))
                    defaultPage = "~/CasualLabour/m/ViewEvent.aspx";

                queryString = "trans=Approve&role=" + SignInToken.Role;

                if (SignInToken.Location.Contains("?"))
                {
                    string extraParameter = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    queryString += "&" + extraParameter;
                }

                // Clearing the location stops the deep link from firing again on a later call.
                SignInToken.Location = "";
            }

            // The query is encrypted with EncryptUtil.AesEncrypt rather than the AesEncryption
            // class used in LoadDefaultPage.
            queryString = EncryptUtil.AesEncrypt(queryString);

            return defaultPage + "?" + queryString;
        }

        #endregion

        #endregion

        #region Web
        /// <summary>
        /// Sets a starting role on SignInToken and then delegates to LoadDefaultPage, which may
        /// overwrite that role with entry or sup.
        /// </summary>
        public string ProcessGoToWithDefault()
        {
            // The login EmpNo "ADMIN" is matched case-insensitively under the current culture, so
            // "admin" and "Admin" also become hr.
            if (GetLoginTokenValue("EmpNo").Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
            {
                SignInToken.Role = "hr";
            }
            else if (SignInToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(SignInToken.EmpNo))
            {
                // A payroll login with no employee number is treated as hr. Any other login starts
                // as emp.
                SignInToken.Role = "hr";
            }
            else
            {
                SignInToken.Role = "emp";
            }

            // The role must be set before this call, because LoadDefaultPage reads
            // SignInToken.Role to build the query and may replace it.
            string response = LoadDefaultPage();
            return response;
        }

        /// <summary>
        /// Always returns an empty string and reads no state.
        /// </summary>
        public string ProcessRedirectWithQuery()
        {
            return string.Empty;
        }

        /// <summary>
        /// Left-panel menu for the web UI, returned as a MenuActionItemList. Its role logic matches
        /// GetMobileMenu, and it adds the same token-driven admin setup items as GetMenu except the
        /// change-password item.
        /// </summary>
        public Lorrerex.Web.Misc.MenuActionItemList ProcessLeftNew(string module)
        {
            Lorrerex.Web.Misc.MenuActionItemList menuActionItem = new Lorrerex.Web.Misc.MenuActionItemList();

            string roleCode;
            List<string> multiRole;

            if (SignInToken.IsAdmin)
            {
                //Admin Main Menu
                menuActionItem.AddItem("VisibleRoleMenu", module, "admin", "true");

                //HR Main Menu
                menuActionItem.AddItem("VisibleRoleMenu", module, "hr", "true");
            }
            else
            {
                if (!SignInToken.IsCrossCompany)
                {
                    //Employee Main Menu
                    if (CasualLabourToken.Role.IsGivenRole("emp", null)) menuActionItem.AddItem("VisibleRoleMenu", module, "emp", "true");
                }
                // As in the mobile menu, holding an admin or hr role reveals that role menu even
                // for non-admin sign-ins.
                if (CasualLabourToken.Role.IsGivenRole("admin", null))
                {
                    //Admin Main Menu
                    menuActionItem.AddItem("VisibleRoleMenu", module, "admin", "true");
                }
                if (CasualLabourToken.Role.IsGivenRole("hr", null))
                {
                    //HR Main Menu
                    menuActionItem.AddItem("VisibleRoleMenu", module, "hr", "true");
                }

                //Any Role Menu (Normal, Sup, Mgr, Dir)
                foreach (RoleItem role in CasualLabourToken.Role.UserRoles)
                {
                    roleCode = role.RoleCode;
                    menuActionItem.AddItem("VisibleRoleMenu", module, roleCode, "true");
                }

                if (CasualLabourToken.Role.IsGivenRole("sup", "event") || CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                {
                    //Supervisor(Manager/Director) Menu
                    menuActionItem.AddItem("VisibleRoleMenu", module, "sup", "true");

                    //Supervisor(Manager/Director) Menu Items

                    //Report
                    menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupReport", "true");

                    // Level matching works as in GetMenu: comma-split level lists, exact string
                    // overlap, and an empty approve setting meaning every supervisor qualifies.
                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "casualLabour").Split(',').ToList();


                    if (CasualLabourToken.Role.IsGivenRole("sup", "casualLabour"))
                    {
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveCasualLabour))
                        {
                            List<string> approveCasualLabour = CasualLabourToken.SupApproveCasualLabour.Split(',').ToList();

                            if (multiRole.Any(s => approveCasualLabour.Contains(s)))
                                menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }
                        else
                        {
                            menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveCasualLabour", "true");
                        }

                        //ApproveCasualLabour
                        menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewCasualLabour", "true");   
                    }

                    multiRole = CasualLabourToken.Role.GetRoleLevel("sup", "event").Split(',').ToList();

                    if (CasualLabourToken.Role.IsGivenRole("sup", "event"))
                    {
                        if (!string.IsNullOrEmpty(CasualLabourToken.SupCreateEvent))
                        {
                            List<string> createEvent = CasualLabourToken.SupCreateEvent.Split(',').ToList();

                            if (multiRole.Any(s => createEvent.Contains(s)))
                                menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupCreateEvent", "true");
                        }

                        if (!string.IsNullOrEmpty(CasualLabourToken.SupApproveEvent))
                        {
                            List<string> approveEvent = CasualLabourToken.SupApproveEvent.Split(',').ToList();

                            if (multiRole.Any(s => approveEvent.Contains(s)))
                                menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }
                        else
                        {
                            menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupApproveEvent", "true");
                        }

                        //ApproveEvent
                        menuActionItem.AddItem("VisibleMenuItem", module, "sup", "clSupViewEvent", "true");
                    }
                }


                if (CasualLabourToken.Role.IsGivenRole("entry", "event") || CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                {
                    //Entry Menu
                    menuActionItem.AddItem("VisibleRoleMenu", module, "entry", "true");

                    //Entry Menu Items

                    //Report
                    menuActionItem.AddItem("VisibleMenuItem", module, "entry", "clEntryReport", "true");


                    if (CasualLabourToken.Role.IsGivenRole("entry", "casualLabour"))
                    {
                        //ViewCasualLabour
                        menuActionItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewCasualLabour", "true");
                    }

                    if (CasualLabourToken.Role.IsGivenRole("entry", "event"))
                    {
                        //ViewEvent
                        menuActionItem.AddItem("VisibleMenuItem", module, "entry", "clEntryViewEvent", "true");
                        menuActionItem.AddItem("VisibleMenuItem", module, "entry", "clEntryCreateEvent", "true");
                    }
                }
            }

            //Menu Item Admin - Mapping Setup
            //Menu Item Admin - View Audit Log
            //Menu Item Admin - Migrate

            if (CasualLabourToken.MapFieldSetup == "1")
            {
                // These items sit outside the admin/non-admin branches, so any user whose token
                // has the flag set to "1" gets them added.
                menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMappingSetup", "true");
            }

            if (CasualLabourToken.AuditTrail == "1")
            {
                menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminAuditLog", "true");
                menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminActionLog", "true");
            }

            if (CasualLabourToken.Migrate == "1" || CasualLabourToken.Migrate == "2")
            {
                menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMigrate", "true");
            }

            if (CasualLabourToken.ReportSetup == "1") menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminReportSetup", "true");

            if (CasualLabourToken.MailSetup == "1") menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMailSetup", "true");

            if (CasualLabourToken.MailTemplateSetup == "1") menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMailTemplateSetup", "true");

            if (CasualLabourToken.MenuSetup == "1") menuActionItem.AddItem("VisibleMenuItem", module, "admin", "clAdminMenuSetup", "true");

            // Unlike GetMenu, no clEmpChangePwd item is added, whatever the ChangePwd flag holds.
            return menuActionItem;
        }

        /// <summary>
        /// Calls LoadDefaultPage with the current SignInToken.Role, without the role reset done by
        /// ProcessGoToWithDefault. The same side effects apply: role rewrite, deep-link consumption
        /// and Location clearing.
        /// </summary>
        public string ProcessMain()
        {
            return LoadDefaultPage();
        }
        #endregion

        #region Scanner

        /// <summary>
        /// Scanner menu keyed only on SignInToken.Role, so it does not need the casual labour
        /// session token.
        /// </summary>
        public MenuList GetScannerMenu(string module)
        {
            MenuList menuItem = new MenuList();

            // Only the exact codes "admin" and "guard" show a role menu. Any other role, including
            // null, falls through with no case matched.
            switch (SignInToken.Role)
            {
                case "admin":
                    menuItem.AddItem("VisibleRoleMenu", module, "admin", "true");
                    break;

                case "guard":
                    menuItem.AddItem("VisibleRoleMenu", module, "guard", "true");
                    break;
            }

            // For roles other than admin or guard, the returned list is empty rather than null.
            return menuItem;
        }
        #endregion
    }
}
