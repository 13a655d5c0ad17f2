/*
 * Builds the time sheet module's navigation for a signed-in user: the desktop and mobile menu
 * lists, the landing page URLs and a list of page names. Each method reads per-session settings
 * through the TimeSheetToken property, which fetches the token from the ASP.NET session on every
 * access, together with SignInToken from the base class. The menu builders first open role
 * sections, then add feature items gated by flags equal to "1" or by comma lists tested with
 * Contains. The landing methods pick a page through GetRoutePage, which finds a customer folder by
 * reflection via GetType, then build a role query and pass it through EncryptUtil.AesEncrypt. Each
 * method needs a live HttpContext and a session holding the token, because nothing here guards
 * against either being absent.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls;
using System.Web;
using Lorrerex.Web.Misc;
using System.Net;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Core
{
    /// <summary>
    /// Adds time sheet rules to SolutionProcessBase. The class declares no fields, so every call
    /// reads the current session and sign-in values, and two calls can differ if the session
    /// changes between them.
    /// </summary>
    public class SolutionProcess : SolutionProcessBase
    {
        #region properties

        /// <summary>
        /// Gives SolutionProcessBase the fixed key "TimesheetMenu" through this override, so
        /// changing the text changes the value the base class receives.
        /// </summary>
        protected override string SessionMenuKey { get { return "TimesheetMenu"; } }

        /// <summary>
        /// Reads the "TimeSheetToken" session entry on every get, with no caching, so a token
        /// replaced in session is seen at once. It returns null when the entry is missing, and a
        /// non-null entry of another type makes the cast throw InvalidCastException.
        /// </summary>
        public TimeSheetToken TimeSheetToken
        {
            get
            {
                // HttpContext.Current is null outside an ASP.NET request, and Session is null when
                // session state is disabled, so this line throws in either context.
                if (HttpContext.Current.Session["TimeSheetToken"] != null)
                    return (TimeSheetToken)HttpContext.Current.Session["TimeSheetToken"];
                else
                    return null;
            }
        }
        #endregion
        #region Left Menu

        /// <summary>
        /// Builds the desktop left menu for module. The first block opens role sections and core
        /// pages: the full hr set for admins, or one set per role the token grants. The "others"
        /// region then adds optional features, each behind its own setting. Every later read of
        /// TimeSheetToken assumes it is non-null, so a session without the token throws
        /// NullReferenceException at the first setting read.
        /// </summary>
        public MenuList GetMenu(string module)
        {
            // VisibleRoleMenu entries name a section and a visibility text. VisibleMenuItem
            // entries add a page key between the section and the visibility text.
            MenuList menu = new MenuList();
            // These suffixes select page variants. With InlineEdit "1" and Route "1", the
            // supervisor time sheet key becomes "brirenexSupTimeSheet2Approve". With both off it stays
            // "brirenexSupTimeSheet".
            string join1 = (TimeSheetToken.InlineEdit == "1" ? "2" : string.Empty);
            // join2 is added only to supervisor and hr role keys below. It never goes on the admin
            // branch or on emp, entry and viewer keys.
            string join2 = (TimeSheetToken.Route == "1" ? "Approve" : string.Empty);
            // Admins skip every role check and get both the admin and hr sections with the hr
            // pages. These keys use join1 alone. With InlineEdit and Route both "1", an admin gets
            // "brirenexHrTimeSheet2", while an hr role holder gets "brirenexHrTimeSheet2Approve".
            if (SignInToken.IsAdmin)
            {
                menu.AddItem("VisibleRoleMenu", module, "admin", "true");
                menu.AddItem("VisibleRoleMenu", module, "hr", "true");

                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrTimeSheet" + join1, "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReport", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrJournal" + join1, "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrImportTiming" + join1, "true");
                // Batch approve needs LieuAuto to be null or empty. Any non-empty value hides it,
                // even "0".
                if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrBatchApprove" + join1, "true");
                }
            }
            else
            {
                // Each role test below stands alone, so a user with several roles gets every
                // matching section. A user with none reaches the others region with no section
                // opened here.
                if (TimeSheetToken.Role.IsGivenRole("emp"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "emp", "true");
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpTimeSheet" + join1, "true");
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpReport" + join1, "true");
                }
                // Holding sup for either timesheet or otreq opens the section and its report. The
                // time sheet page needs the timesheet variant. For example, sup for otreq only
                // gives the section and "brirenexSupReport" but no time sheet key.
                if (TimeSheetToken.Role.IsGivenRole("sup", "timesheet") || TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "sup", "true");
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupTimeSheet" + join1 + join2, "true");
                    }
                }
                // This test is outside any role check. When JobEmpSetup is "1", every non-admin
                // gets the supervisor code dependency item, whether or not the sup section was
                // opened.
                if (TimeSheetToken.JobEmpSetup == "1")
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupCodeDependancy", "true");
                }
                // Entry holders for timesheet also get the entry journal, whose key never takes
                // join1.
                if (TimeSheetToken.Role.IsGivenRole("entry", "timesheet") || TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "entry", "true");
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryTimeSheet" + join1, "true");
                        menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryJournal", "true");
                    }
                }
                // Hr role holders get join1 and join2 on all four hr pages. The admin branch uses
                // join1 only.
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || TimeSheetToken.Role.IsGivenRole("hr", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "hr", "true");
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrTimeSheet" + join1 + join2, "true");
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrJournal" + join1 + join2, "true");
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrImportTiming" + join1 + join2, "true");
                        if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
                        {
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrBatchApprove" + join1 + join2, "true");
                        }
                    }
                }
                // Viewers follow the same pattern. Either variant opens the section and report,
                // and the timesheet variant adds the time sheet page with join1 only.
                if (TimeSheetToken.Role.IsGivenRole("viewer", "timesheet") || TimeSheetToken.Role.IsGivenRole("viewer", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "viewer", "true");
                    menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("viewer", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerTimeSheet" + join1, "true");
                    }
                }
                // The admin timesheet role opens only the section. The admin items come from setup
                // flags in the others region, and most of those have no role check.
                if (TimeSheetToken.Role.IsGivenRole("admin", "timesheet"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "admin", "true");
                }
            }

            #region others

            // Clock in/out items are added for emp, entry and hr with no role check. The desktop
            // menu gives sup no clock item, but the mobile menu does.
            if (TimeSheetToken.InOut == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpClockInOut", "true");
                menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryClockInOut", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrClockInOut", "true");
            }

            // DutyRoster holds role names tested with string Contains, which is a substring test.
            // For example, "emp,hr" matches "emp" and "hr" but not "sup". The hr item also lets
            // admins in without the role.
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyRoster))
            {
                if (TimeSheetToken.DutyRoster.Contains("emp") && TimeSheetToken.Role.IsGivenRole("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("viewer") && TimeSheetToken.Role.IsGivenRole("viewer", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyRoster", "true");
                }
            }

            // DutyCopy follows the DutyRoster rule but has no emp or viewer item.
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyCopy))
            {
                if (TimeSheetToken.DutyCopy.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyCopy", "true");
                }
                if (TimeSheetToken.DutyCopy.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyCopy", "true");
                }
                if (TimeSheetToken.DutyCopy.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyCopy", "true");
                }
            }

            // DutyUpload uses the same sup, entry and hr rule as DutyCopy.
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyUpload))
            {
                if (TimeSheetToken.DutyUpload.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyUpload", "true");
                }
                if (TimeSheetToken.DutyUpload.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyUpload", "true");
                }
                if (TimeSheetToken.DutyUpload.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyUpload", "true");
                }
            }

            // Report log items go to all four sections when ReportService is "1", with no role
            // check. Chart items below do the same.
            if (TimeSheetToken.ReportService == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReportLog", "true");
            }

            if (TimeSheetToken.Chart == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChart", "true");
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupChart", "true");
                menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryChart", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrChart", "true");
            }

            // OtReq "1" and "2" pick one of two item sets. Any other value, including empty, adds
            // no requisition item here. The emp item depends on the OtReqAccess list, not on the
            // emp role, and OtReqAccess is read without a null check.
            if (TimeSheetToken.OtReq == "1")
            {
                if (TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "otreq") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrOTRequisition", "true");
                }
            }
            else if (TimeSheetToken.OtReq == "2")
            {
                // Mode "2" splits requisition into view and approve pages. Only sup and hr
                // holders, or admins, get an approve item. Entry holders only get the view page.
                if (TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpViewOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupViewOTRequisition", "true");
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupApproveOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryViewOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "otreq") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrViewOTRequisition", "true");
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrApproveOTRequisition", "true");
                }
            }

            // JournalAccess is read without a null test every time this runs, so it must hold a
            // string, which may be empty. The emp item needs both "emp" in the list and the emp
            // role.
            if (TimeSheetToken.JournalAccess.Contains("emp") && TimeSheetToken.Role.IsGivenRole("emp"))
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpJournal", "true");
            }

            if (TimeSheetToken.JournalAccess.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
            {
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupJournal", "true");
            }

            // Policy "1" puts both the employee policy page and the admin policy setup key under
            // the emp section.
            if (TimeSheetToken.Policy == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpPolicy", "true");
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexAdminPolicySetup", "true");
            }

            if (TimeSheetToken.ChangePwd == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChangePwd", "true");
            }

            // Change period is a desktop-only item. Neither the mobile menu nor ProcessLeftNew
            // adds it.
            if (TimeSheetToken.ChangePeriod == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChangePeriod", "true");
            }

            // Supervisor batch approve needs three things: an empty LieuAuto, "sup" in BatchAppr,
            // and the sup timesheet role. BatchAppr is read only when LieuAuto is empty, because
            // && stops at the first false operand.
            if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto) && TimeSheetToken.BatchAppr.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
            {
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupBatchApprove", "true");
            }

            // Payroll transfer is offered to hr holders and admins. With TransferMethod empty it
            // always shows. Otherwise LoginMethod must equal it exactly, in a case-sensitive
            // compare. For example, TransferMethod "PayrollLogin" shows it only to users who
            // signed in with "PayrollLogin".
            if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
            {
                if (!string.IsNullOrEmpty(TimeSheetToken.TransferMethod))
                {
                    if (SignInToken.LoginMethod == TimeSheetToken.TransferMethod)
                    {
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrPayrollTransfer", "true");
                    }
                }
                else
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrPayrollTransfer", "true");
                }
            }

            // Every item in this block needs WeeklyShift "1". WeeklyShiftAccess is read only
            // inside it.
            if (TimeSheetToken.WeeklyShift == "1")
            {
                if (TimeSheetToken.WeeklyShiftAccess.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.WeeklyShiftAccess.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("admin", "timesheet") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPeriodSetup", "true");
                }
                // WeeklyAdjust "1" grants the hr item only. Any other non-empty value is treated
                // as a role list, so "sup,hr" grants both the sup and hr items.
                if (!string.IsNullOrEmpty(TimeSheetToken.WeeklyAdjust))
                {
                    if (TimeSheetToken.WeeklyAdjust == "1")
                    {
                        if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrWeeklyAdjust", "true");
                    }
                    else
                    {
                        if (TimeSheetToken.WeeklyAdjust.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                        {
                            menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupWeeklyAdjust", "true");
                        }
                        // && binds tighter than ||, so this reads as (list contains "hr" and hr
                        // role) or admin. Admins get the item whatever the list holds.
                        if (TimeSheetToken.WeeklyAdjust.Contains("hr") && TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        {
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrWeeklyAdjust", "true");
                        }
                    }
                }
            }

            if (TimeSheetToken.Notification == "1")
            {
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrNotification", "true");
            }

            // ShiftProfile is split on commas and matched element by element with
            // Enumerable.Contains, which is exact and case-sensitive. "ALW,RND" shows the item.
            // "ALW, RND" only matches through "ALW", and "alw" alone does not match.
            if (!string.IsNullOrEmpty(TimeSheetToken.ShiftProfile))
            {
                string[] shiftProfiles = TimeSheetToken.ShiftProfile.Split(',');
                if (shiftProfiles.Contains("ALW") || shiftProfiles.Contains("RND") || shiftProfiles.Contains("RATIO"))
                {
                    menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminShiftProfile", "true");
                }
            }

            // From here, each admin setup item follows one flag equal to "1" and has no role check
            // in this method.
            if (TimeSheetToken.LayoutSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminLayoutSetup", "true");
            }

            if (TimeSheetToken.TransferSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminTransferSetup", "true");
            }

            if (TimeSheetToken.PhEveSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPhEveSetup", "true");
            }

            if (TimeSheetToken.PhSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPhSetup", "true");
            }

            if (TimeSheetToken.CodeSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminCodeSetup", "true");
            }

            if (TimeSheetToken.MapFieldSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMappingSetup", "true");
            }

            if (TimeSheetToken.PunctualSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPunctualSetup", "true");
            }

            if (TimeSheetToken.IncentiveSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminIncentiveSetup", "true");
            }

            if (TimeSheetToken.ReportSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminReportSetup", "true");
            }

            if (TimeSheetToken.MailSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailSetup", "true");
            }

            if (TimeSheetToken.MailTemplateSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailTemplateSetup", "true");
            }

            if (TimeSheetToken.EmpSearch == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminEmpSearchSetup", "true");
            }

            if (TimeSheetToken.MenuSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMenuSetup", "true");
            }

            if (TimeSheetToken.LocationSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminLocationSetup", "true");
            }

            // AuditTrail "1" adds three log pages at once: audit, action and mail.
            if (TimeSheetToken.AuditTrail == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminAuditLog", "true");
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminActionLog", "true");
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailLog", "true");
            }

            if (TimeSheetToken.ImportShift == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminShiftImport", "true");
            }

            if (TimeSheetToken.ImportData == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminImportData", "true");
            }

            // The wizard item is gated by SignInToken.Portal, not by the time sheet token.
            if (SignInToken.Portal == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminWizard", "true");
            }

            // Each listed report is hidden by adding a "false" entry under the signed-in role's
            // section. For HidReport "emp,sup" the keys are "brirenexEmpReport" and "brirenexSupReport".
            if (!string.IsNullOrEmpty(TimeSheetToken.HidReport))
            {
                // String.Split keeps empty parts. A trailing comma in "emp," yields a second,
                // empty part, and that part is still turned into a key.
                var reps = TimeSheetToken.HidReport.Split(',');
                foreach (string rep in reps)
                {
                    // The key is built from the raw token, so a space after a comma stays inside
                    // it. " sup" does not produce "brirenexSupReport".
                    string key = "brirenex" + rep.UppercaseFirst() + "Report";
                    // SignInToken.Role is read as it stands when the menu is built.
                    // ProcessGoToWithDefault in this class assigns it, so calling that method
                    // first changes which section gets these entries.
                    menu.AddItem("VisibleMenuItem", module, SignInToken.Role, key, "false");
                }
            }

            // The second calendar item is desktop-only. ProcessLeftNew does not add it.
            if (TimeSheetToken.EmpCal2 == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminEmpCalendar2", "true");
            }

            #endregion
            return menu;
        }
        #endregion

        #region Menu Pages

        /// <summary>
        /// Returns the landing URL: a page path, "?", and the encrypted query. The page is
        /// TimeSheetToken.DefaultPage when set, otherwise the routed time sheet page. The role
        /// starts as hr for admins and emp for others. A payroll login, a cross-company role or a
        /// pending approval location can override it. With no overrides, a non-admin gets
        /// "TimeSheet/TimeSheet.aspx?" followed by the AesEncrypt output of "role=emp".
        /// </summary>
        public string LoadDefaultPage()
        {
            // GetRoutePage runs even when DefaultPage is set, so its reflection lookup happens on
            // every call.
            string defaultPage = GetRoutePage("");
            string page = !string.IsNullOrEmpty(TimeSheetToken.DefaultPage) ? TimeSheetToken.DefaultPage : defaultPage;
            string parameterstr = string.Format("role={0}", SignInToken.IsAdmin ? "hr" : "emp");
            // A PayrollLogin with no employee number lands as hr, replacing the emp default.
            if (SignInToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(SignInToken.EmpNo))
            {
                parameterstr = "role=hr";
            }
            // For cross-company users the first matching role wins, in the order sup, admin or hr,
            // entry, viewer, and it replaces the earlier choice. A user holding both sup and hr
            // lands as sup. A user with none keeps the previous value.
            if (SignInToken.IsCrossCompany)
            {
                if (TimeSheetToken.Role.IsGivenRole("sup"))
                {
                    parameterstr = "role=sup";
                }
                else if (TimeSheetToken.Role.IsGivenRole("admin") || TimeSheetToken.Role.IsGivenRole("hr"))
                {
                    parameterstr = "role=hr";
                }
                else if (TimeSheetToken.Role.IsGivenRole("entry"))
                {
                    parameterstr = "role=entry";
                }
                else if (TimeSheetToken.Role.IsGivenRole("viewer"))
                {
                    parameterstr = "role=viewer";
                }
            }
            // A Location containing "ApproveTimeSheet" replaces the whole query and uses
            // SignInToken.Role instead of the role chosen above. The page becomes the routed time
            // sheet page even if DefaultPage was set.
            if (SignInToken.Location.Contains("ApproveTimeSheet"))
            {
                if (SignInToken.Location.Contains("ApproveTimeSheet"))
                {
                    page = GetRoutePage("");
                }
                // Year and Month pass through ToInt and must form a valid date. Otherwise the
                // DateTime constructor throws ArgumentOutOfRangeException, for example for month 0
                // or 13.
                var dt = new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1);
                // preM is day 1 of the previous month, so Month "1" steps back to month 12 of the
                // prior year. The range runs from that day to whatever GetMonthLastDate returns
                // for the current month.
                var preM = dt.AddMonths(-1);
                var nowM = DateUtil.GetMonthLastDate(dt);
                // string.Format writes the DateTime values in the current culture's default
                // format, which includes the time of day.
                parameterstr = string.Format("trans={0}&role={1}&startdate={2}&enddate={3}", "Approve", SignInToken.Role, preM, nowM);
                if (SignInToken.Location.Contains("?"))
                {
                    // Everything after the first '?' in Location is appended. A location ending in
                    // "?id=5" adds "&id=5" to the query.
                    var para = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    parameterstr += string.Format("&{0}", para);
                }
                // Location is emptied, so the approval redirect is taken once. The OT test below
                // then reads the emptied value, so a location holding both markers follows only
                // the time sheet branch, as long as Location returns what was assigned.
                SignInToken.Location = "";
            }
            // The OT approval page is routed as "OtRequisition2", which gives
            // "TimeSheet/OtRequisition2.aspx" when there is no custom key.
            if (SignInToken.Location.Contains("ApproveOtRequisition"))
            {
                if (SignInToken.Location.Contains("ApproveOtRequisition"))
                {
                    page = GetRoutePage("OtRequisition2");
                }
                // Unlike the time sheet case, this query carries no date range.
                parameterstr = string.Format("trans={0}&role={1}", "Approve", SignInToken.Role);
                if (SignInToken.Location.Contains("?"))
                {
                    var para = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    parameterstr += string.Format("&{0}", para);
                }
                SignInToken.Location = "";
            }
            // Only the query part goes through AesEncrypt. The page path and the "?" stay in plain
            // text.
            parameterstr = EncryptUtil.AesEncrypt(parameterstr);
            return page + "?" + parameterstr;
        }

        /// <summary>
        /// Returns page keys mapped to display names, in a Dictionary typed as object. Seven
        /// entries are always present, and the rest depend on token settings. The tests here are
        /// looser than in the menus: otRequisition appears for any non-empty OtReq, not only "1" or
        /// "2". The keys are distinct, so Add never throws for a duplicate.
        /// </summary>
        public override object GetPages()
        {
            var pages = new Dictionary<string, string>();
            pages.Add("approvalSetup", "Approval Setup");
            if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
            {
                pages.Add("batchApprove", "Batch Approve");
            }
            if (TimeSheetToken.Chart == "1")
            {
                pages.Add("chart", "Chart");
            }
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyRoster))
            {
                pages.Add("dutyRoster", "Duty Roster");
            }
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyCopy))
            {
                pages.Add("dutyCopy", "Duty Roster Copy");
            }
            if (TimeSheetToken.WeeklyShift == "1")
            {
                pages.Add("empPeriodSetup", "Emp Period Setup");
            }
            pages.Add("importTiming", "Import Timing");
            pages.Add("empCalendar", "Individual Calendar");
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                pages.Add("otRequisition", "OT Requisition");
            }

            pages.Add("report", "Report");
            pages.Add("shiftSchedule", "Shift Schedule");
            pages.Add("journal", "Time Log");
            pages.Add("timeSheet", "Time Sheet");
            return pages;

        }

        #endregion

        #region Mobile

        /// <summary>
        /// Builds the mobile menu. The emp section always opens, the other sections follow IsRole
        /// checks, and then come duty roster, day-based OT, clock in/out and change password items.
        /// The clock items also depend on the client address test below.
        /// </summary>
        public MenuList GetMobileMenu(string module)
        {
            MenuList menu = new MenuList();
            // visible starts true. If either the client address or InOutIp is empty, the address
            // test is skipped and the clock items are allowed.
            bool visible = true;
            // Takes the address of the client that sent the current request.
            string localIp = HttpContext.Current.Request.UserHostAddress;

            // emp opens for everyone here, while GetMenu opens it only for the emp role.
            menu.AddItem("VisibleRoleMenu", module, "emp", "true");
            if (TimeSheetToken.Role.IsRole("hr"))
            {
                menu.AddItem("VisibleRoleMenu", module, "hr", "true");
            }
            if (TimeSheetToken.Role.IsRole("sup"))
            {
                menu.AddItem("VisibleRoleMenu", module, "sup", "true");
            }
            if (TimeSheetToken.Role.IsRole("entry"))
            {
                menu.AddItem("VisibleRoleMenu", module, "entry", "true");
            }
            if (TimeSheetToken.Role.IsRole("viewer"))
            {
                menu.AddItem("VisibleRoleMenu", module, "viewer", "true");
            }

            // Duty roster items follow the same substring and role rules as the desktop menus.
            if (!string.IsNullOrEmpty(TimeSheetToken.DutyRoster))
            {
                if (TimeSheetToken.DutyRoster.Contains("emp") && TimeSheetToken.Role.IsGivenRole("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("viewer") && TimeSheetToken.Role.IsGivenRole("viewer", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyRoster", "true");
                }
            }

            // Any non-empty OtReq enables the day-based OT items. The hr item is added with no
            // role or admin check, unlike the other three.
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                if (TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpOTReqDay", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupOTReqDay", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryOTReqDay", "true");
                }
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrOTReqDay", "true");
            }

            // Every client address must appear in the comma-separated InOutIp list, after
            // trimming. The first miss sets visible to false and stops the loop.
            if (!string.IsNullOrEmpty(localIp) && !string.IsNullOrEmpty(TimeSheetToken.InOutIp))
            {
                // Each part of the client address is trimmed before the lookup, but the InOutIp
                // entries are not. In a list written "x, y", the second entry keeps its leading
                // space and never matches.
                foreach (string lp in localIp.Split(','))
                {
                    visible = TimeSheetToken.InOutIp.Split(',').Contains(lp.Trim());
                    if (!visible)
                    {
                        break;
                    }
                }
            }

            // MobileInOut "1" and "2" are treated alike here. HttpRequest.IsLocal lets a request
            // from the server machine itself see the clock items even when the address test
            // failed.
            if (TimeSheetToken.MobileInOut == "1" || TimeSheetToken.MobileInOut == "2")
            {
                if (visible || HttpContext.Current.Request.IsLocal)
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpClockInOut", "true");
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupClockInOut", "true");
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryClockInOut", "true");
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrClockInOut", "true");
                }
            }

            if (TimeSheetToken.ChangePwd == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChangePwd", "true");
            }

            return menu;
        }

        /// <summary>
        /// Builds the mobile landing URL. Only the admin flag chooses the role. Cross-company
        /// roles, payroll login and Location are not consulted, and the fallback page is the mobile
        /// view under "~/TimeSheet/m/".
        /// </summary>
        public string LoadMobilePage()
        {
            string page = !string.IsNullOrEmpty(TimeSheetToken.MobileDefaultPage) ? TimeSheetToken.MobileDefaultPage : "~/TimeSheet/m/View.aspx";
            string parameterstr = "role=" + (SignInToken.IsAdmin ? "hr" : "emp");

            parameterstr = EncryptUtil.AesEncrypt(parameterstr);

            return page + "?" + parameterstr;
        }

        /// <summary>
        /// Sets SignInToken.Role as a side effect, so later menu builds that read SignInToken.Role
        /// see the new value. The returned role is plain text, not passed through AesEncrypt. A
        /// non-admin with no custom key gets "~/TimeSheet/TimeSheet.aspx?role=emp".
        /// </summary>
        public string ProcessGoToWithDefault()
        {
            // Equals is called on the returned value, so a null from GetLoginTokenValue throws
            // NullReferenceException. The compare accepts any letter case under the current
            // culture, so "admin" also selects hr.
            if (GetLoginTokenValue("EmpNo").Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase))
            {
                SignInToken.Role = "hr";
            }
            else if (SignInToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(SignInToken.EmpNo))
            {
                SignInToken.Role = "hr";
            }
            else
            {
                SignInToken.Role = "emp";
            }
            string defaultPage = GetRoutePage("");
            return string.Format("~/{0}?role={1}", defaultPage, SignInToken.Role);
        }

        /// <summary>
        /// Always returns an empty string and reads no state.
        /// </summary>
        public string ProcessRedirectWithQuery()
        {
            return string.Empty;
        }
        #endregion

        #region LeftNew

        /// <summary>
        /// Builds the same menu as GetMenu into a MenuActionItemList, with an extra empty fifth
        /// argument on role section entries. It leaves out GetMenu's clock in/out, code dependency,
        /// change period and second calendar items. A change to a shared rule therefore has to be
        /// made in both methods to keep them matching.
        /// </summary>
        public MenuActionItemList ProcessLeftNew(string module)
        {
            MenuActionItemList menu = new MenuActionItemList();
            // join1 and join2 follow the same suffix rules as in GetMenu, and join2 again goes
            // only on sup and hr role keys.
            string join1 = (TimeSheetToken.InlineEdit == "1" ? "2" : string.Empty);
            string join2 = (TimeSheetToken.Route == "1" ? "Approve" : string.Empty);

            if (SignInToken.IsAdmin)
            {
                menu.AddItem("VisibleRoleMenu", module, "admin", "true", "");
                menu.AddItem("VisibleRoleMenu", module, "hr", "true", "");

                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrTimeSheet" + join1, "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReport", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrJournal" + join1, "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrImportTiming" + join1, "true");
                if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrBatchApprove" + join1, "true");
                }
            }
            else
            {
                if (TimeSheetToken.Role.IsGivenRole("emp"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "emp", "true", "");
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpTimeSheet" + join1, "true");
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpReport" + join1, "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "timesheet") || TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "sup", "true", "");
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupTimeSheet" + join1 + join2, "true");
                    }
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "timesheet") || TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "entry", "true", "");
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryTimeSheet" + join1, "true");
                        menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryJournal", "true");
                    }
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || TimeSheetToken.Role.IsGivenRole("hr", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "hr", "true", "");
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrTimeSheet" + join1 + join2, "true");
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrJournal" + join1 + join2, "true");
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrImportTiming" + join1 + join2, "true");
                        if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
                        {
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrBatchApprove" + join1 + join2, "true");
                        }
                    }
                }
                if (TimeSheetToken.Role.IsGivenRole("viewer", "timesheet") || TimeSheetToken.Role.IsGivenRole("viewer", "otreq"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "viewer", "true", "");
                    menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerReport", "true");
                    if (TimeSheetToken.Role.IsGivenRole("viewer", "timesheet"))
                    {
                        menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerTimeSheet" + join1, "true");
                    }
                }
                // As in GetMenu, the admin timesheet role opens only the section, and admin items
                // come from the setup flags below.
                if (TimeSheetToken.Role.IsGivenRole("admin", "timesheet"))
                {
                    menu.AddItem("VisibleRoleMenu", module, "admin", "true", "");
                }
            }

            #region others

            if (!string.IsNullOrEmpty(TimeSheetToken.DutyRoster))
            {
                if (TimeSheetToken.DutyRoster.Contains("emp") && TimeSheetToken.Role.IsGivenRole("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("viewer") && TimeSheetToken.Role.IsGivenRole("viewer", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "viewer", "brirenexViewerDutyRoster", "true");
                }
                if (TimeSheetToken.DutyRoster.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyRoster", "true");
                }
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.DutyCopy))
            {
                if (TimeSheetToken.DutyCopy.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyCopy", "true");
                }
                if (TimeSheetToken.DutyCopy.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyCopy", "true");
                }
                if (TimeSheetToken.DutyCopy.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyCopy", "true");
                }
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.DutyUpload))
            {
                if (TimeSheetToken.DutyUpload.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupDutyUpload", "true");
                }
                if (TimeSheetToken.DutyUpload.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryDutyUpload", "true");
                }
                if (TimeSheetToken.DutyUpload.Contains("hr"))
                {
                    if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrDutyUpload", "true");
                }
            }

            if (TimeSheetToken.ReportService == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryReportLog", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrReportLog", "true");
            }

            if (TimeSheetToken.Chart == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChart", "true");
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupChart", "true");
                menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryChart", "true");
                menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrChart", "true");
            }

            if (TimeSheetToken.OtReq == "1")
            {
                if (TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "otreq") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrOTRequisition", "true");
                }
            }
            else if (TimeSheetToken.OtReq == "2")
            {
                if (TimeSheetToken.OtReqAccess.Contains("emp"))
                {
                    menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpViewOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("sup", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupViewOTRequisition", "true");
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupApproveOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("entry", "otreq"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryViewOTRequisition", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "otreq") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrViewOTRequisition", "true");
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrApproveOTRequisition", "true");
                }
            }

            if (TimeSheetToken.JournalAccess.Contains("emp") && TimeSheetToken.Role.IsGivenRole("emp"))
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpJournal", "true");
            }

            if (TimeSheetToken.JournalAccess.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
            {
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupJournal", "true");
            }

            if (TimeSheetToken.Policy == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpPolicy", "true");
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexAdminPolicySetup", "true");
            }

            if (TimeSheetToken.ChangePwd == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "emp", "brirenexEmpChangePwd", "true");
            }

            if (string.IsNullOrEmpty(TimeSheetToken.LieuAuto) && TimeSheetToken.BatchAppr.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
            {
                menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupBatchApprove", "true");
            }

            // Same payroll transfer rule as GetMenu: an empty TransferMethod shows the item,
            // otherwise LoginMethod must equal it.
            if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
            {
                if (!string.IsNullOrEmpty(TimeSheetToken.TransferMethod))
                {
                    if (SignInToken.LoginMethod == TimeSheetToken.TransferMethod)
                    {
                        menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrPayrollTransfer", "true");
                    }
                }
                else
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrPayrollTransfer", "true");
                }
            }

            if (TimeSheetToken.WeeklyShift == "1")
            {
                if (TimeSheetToken.WeeklyShiftAccess.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.WeeklyShiftAccess.Contains("entry") && TimeSheetToken.Role.IsGivenRole("entry", "timesheet"))
                {
                    menu.AddItem("VisibleMenuItem", module, "entry", "brirenexEntryEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrEmpPeriodSetup", "true");
                }
                if (TimeSheetToken.Role.IsGivenRole("admin", "timesheet") || SignInToken.IsAdmin)
                {
                    menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPeriodSetup", "true");
                }
                if (!string.IsNullOrEmpty(TimeSheetToken.WeeklyAdjust))
                {
                    if (TimeSheetToken.WeeklyAdjust == "1")
                    {
                        if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrWeeklyAdjust", "true");
                    }
                    else
                    {
                        if (TimeSheetToken.WeeklyAdjust.Contains("sup") && TimeSheetToken.Role.IsGivenRole("sup", "timesheet"))
                        {
                            menu.AddItem("VisibleMenuItem", module, "sup", "brirenexSupWeeklyAdjust", "true");
                        }
                        // As in GetMenu, && binds before ||, so admins get this item regardless of
                        // the list.
                        if (TimeSheetToken.WeeklyAdjust.Contains("hr") && TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                        {
                            menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrWeeklyAdjust", "true");
                        }
                    }
                }
            }

            if (TimeSheetToken.Notification == "1")
            {
                if (TimeSheetToken.Role.IsGivenRole("hr", "timesheet") || SignInToken.IsAdmin)
                    menu.AddItem("VisibleMenuItem", module, "hr", "brirenexHrNotification", "true");
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.ShiftProfile))
            {
                string[] shiftProfiles = TimeSheetToken.ShiftProfile.Split(',');
                if (shiftProfiles.Contains("ALW") || shiftProfiles.Contains("RND") || shiftProfiles.Contains("RATIO"))
                {
                    menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminShiftProfile", "true");
                }
            }

            if (TimeSheetToken.LayoutSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminLayoutSetup", "true");
            }

            if (TimeSheetToken.TransferSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminTransferSetup", "true");
            }

            if (TimeSheetToken.PhEveSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPhEveSetup", "true");
            }

            if (TimeSheetToken.PhSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPhSetup", "true");
            }

            if (TimeSheetToken.CodeSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminCodeSetup", "true");
            }

            if (TimeSheetToken.MapFieldSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMappingSetup", "true");
            }

            if (TimeSheetToken.PunctualSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminPunctualSetup", "true");
            }

            if (TimeSheetToken.IncentiveSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminIncentiveSetup", "true");
            }

            if (TimeSheetToken.ReportSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminReportSetup", "true");
            }

            if (TimeSheetToken.MailSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailSetup", "true");
            }

            if (TimeSheetToken.MailTemplateSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailTemplateSetup", "true");
            }

            if (TimeSheetToken.EmpSearch == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminEmpSearchSetup", "true");
            }

            if (TimeSheetToken.MenuSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMenuSetup", "true");
            }

            if (TimeSheetToken.LocationSetup == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminLocationSetup", "true");
            }

            if (TimeSheetToken.AuditTrail == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminAuditLog", "true");
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminActionLog", "true");
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminMailLog", "true");
            }

            if (TimeSheetToken.ImportShift == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminShiftImport", "true");
            }

            if (TimeSheetToken.ImportData == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminImportData", "true");
            }

            if (SignInToken.Portal == "1")
            {
                menu.AddItem("VisibleMenuItem", module, "admin", "brirenexAdminWizard", "true");
            }

            // Hidden report keys are built as in GetMenu, from the raw comma-separated parts and
            // the current SignInToken.Role.
            if (!string.IsNullOrEmpty(TimeSheetToken.HidReport))
            {
                var reps = TimeSheetToken.HidReport.Split(',');
                foreach (string rep in reps)
                {
                    string key = "brirenex" + rep.UppercaseFirst() + "Report";
                    menu.AddItem("VisibleMenuItem", module, SignInToken.Role, key, "false");
                }
            }

            #endregion
            return menu;
        }
        #endregion

        /// <summary>
        /// Builds a landing URL like LoadDefaultPage, with three differences. Cross-company admins
        /// land as "role=admin" rather than hr. There is no viewer case. Only the ApproveTimeSheet
        /// location is handled, so an OT approval location stays in SignInToken.Location.
        /// </summary>
        public string ProcessMain()
        {
            // The conditional operator evaluates one branch only, so here GetRoutePage runs only
            // when DefaultPage is empty.
            string page = !string.IsNullOrEmpty(TimeSheetToken.DefaultPage) ? TimeSheetToken.DefaultPage : GetRoutePage("");
            string parameterstr = string.Format("role={0}", SignInToken.IsAdmin ? "hr" : "emp");
            if (SignInToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(SignInToken.EmpNo))
            {
                parameterstr = "role=hr";
            }
            if (SignInToken.IsCrossCompany)
            {
                // The order is sup, admin, hr, entry. A user holding both admin and hr lands as
                // admin, and a viewer-only user keeps the earlier role.
                if (TimeSheetToken.Role.IsGivenRole("sup"))
                {
                    parameterstr = "role=sup";
                }
                else if (TimeSheetToken.Role.IsGivenRole("admin"))
                {
                    parameterstr = "role=admin";
                }
                else if (TimeSheetToken.Role.IsGivenRole("hr"))
                {
                    parameterstr = "role=hr";
                }
                else if (TimeSheetToken.Role.IsGivenRole("entry"))
                {
                    parameterstr = "role=entry";
                }
            }
            if (SignInToken.Location.Contains("ApproveTimeSheet"))
            {
                if (SignInToken.Location.Contains("ApproveTimeSheet"))
                {
                    page = GetRoutePage("");
                }
                // Same date range rule as LoadDefaultPage: day 1 of the previous month through the
                // value GetMonthLastDate gives for the current month.
                var dt = new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1);
                var preM = dt.AddMonths(-1);
                var nowM = DateUtil.GetMonthLastDate(dt);
                parameterstr = string.Format("trans={0}&role={1}&startdate={2}&enddate={3}", "Approve", SignInToken.Role, preM, nowM);
                if (SignInToken.Location.Contains("?"))
                {
                    var para = SignInToken.Location.Substring(SignInToken.Location.IndexOf('?') + 1);
                    parameterstr += string.Format("&{0}", para);
                }
                // Emptying Location stops the approval redirect from being taken again on a later
                // call.
                SignInToken.Location = "";
            }
            parameterstr = EncryptUtil.AesEncrypt(parameterstr);
            return page + "?" + parameterstr;
        }

        /// <summary>
        /// Builds the relative page path, defaulting the action to "TimeSheet". With CustomKey
        /// "Abc" it looks for type "Lorrerex.Solution.TimeSheet.Web.Abc.TimeSheet". If found, the
        /// path is "TimeSheet.Abc/TimeSheet.aspx", otherwise "TimeSheet/TimeSheet.aspx".
        /// </summary>
        public string GetRoutePage(string p = "")
        {
            // A null p counts as empty, the same as "". For example, p "OtRequisition2" gives
            // "TimeSheet/OtRequisition2.aspx" before the custom key check.
            string action = string.IsNullOrEmpty(p) ? "TimeSheet" : p;
            string page = "TimeSheet/" + action + ".aspx";
            // With an empty CustomKey, the name looked up is
            // "Lorrerex.Solution.TimeSheet.Web.TimeSheet". If that type exists, an instance is
            // still created, but the path stays the default.
            var type = GetType(string.Format("Lorrerex.Solution.TimeSheet.Web{0}.TimeSheet", !string.IsNullOrEmpty(TimeSheetToken.CustomKey) ? "." + TimeSheetToken.CustomKey : ""));
            if (type != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor and throws
                // MissingMethodException without one, so such a type makes routing fail. The
                // instance is discarded, but its constructor runs on every call.
                var obj = Activator.CreateInstance(type);
                if (obj != null && !string.IsNullOrEmpty(TimeSheetToken.CustomKey))
                {
                    // With CustomKey "Abc" and action "OtRequisition2", the path becomes
                    // "TimeSheet.Abc/OtRequisition2.aspx".
                    page = "TimeSheet." + TimeSheetToken.CustomKey + "/" + action + ".aspx";
                }
            }
            return page;
        }

        /// <summary>
        /// Resolves a full type name in two steps, returning the first match or null. It overloads
        /// object.GetType with a string parameter, so GetType(name) inside this class calls this
        /// method.
        /// </summary>
        public static Type GetType(string typeName)
        {
            // Without an assembly name, Type.GetType searches only the calling assembly and the
            // core library, so types in other assemblies need the loop below.
            var type = Type.GetType(typeName);
            if (type != null) return type;
            // Only assemblies already loaded in the current AppDomain are searched, in the order
            // GetAssemblies returns them. A customer assembly that is not yet loaded is not found,
            // and routing falls back to the default folder.
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
