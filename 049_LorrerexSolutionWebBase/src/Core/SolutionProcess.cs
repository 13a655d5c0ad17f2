/*
 * Builds the admin menu visibility list and the dashboard for the signed-in user from flags on
 * SignInToken and a few config keys. GetMenu adds entries in a fixed order, and portal users get
 * only the first few. LoadDashboard builds a single "hr" dashboard item from the stored dashboard
 * text, or returns a one-slot array when asked only to check or when there is no text.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base.Core
{
    public class SolutionProcess : SolutionProcessBase
    {
        public MenuList GetMenu(string module)
        {
            MenuList menus = new MenuList();
            // The role-level entry uses a different argument layout from the item entries below,
            // with the visibility flag in the fourth position.
            menus.AddItem("VisibleRoleMenu", module, "admin", "true", "");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysLocationLog", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysChangePeriod", "true");
            // The reset-password item is still listed when hidden, with "false" instead of "true".
            menus.AddItem("VisibleMenuItem", module, "admin", "sysResetPwd", SignInToken.HidResetPwd == "1" ? "false" : "true");
            if (SignInToken.ViewPwd == "1" || SignInToken.ViewPwd == "2")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysViewPwd", "true");
            // For portal sign-ins the menu stops here, with only location log, change period,
            // reset password and, for ViewPwd "1" or "2", view password.
            if (SignInToken.Portal == "1")
                return menus;

            menus.AddItem("VisibleMenuItem", module, "admin", "sysAdminParamSetup", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysCrossDbSupSetup", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysUISetup", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysSmtpSetup", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysVersion", "true");
            // Any non-empty PwdLock value shows the clear-lock item, not just "1".
            if (SignInToken.PwdLock != "")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysClearPwdLock", "true");
            if (SignInToken.MailSetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysMailSetup", "true");
            if (SignInToken.MailTemplateSetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysMailTemplateSetup", "true");
            // Adds a second sysCrossDbSupSetup entry with "false" after the "true" one added
            // above.
            if (SignInToken.HidCrossCom == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysCrossDbSupSetup", "false");
            if (SignInToken.SqlUtility == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysMiscUtility", "true");
            if (SignInToken.RoleSetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysRoleSetup", "true");
            if (SignInToken.QuerySetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysQuerySetup", "true");
            if (SignInToken.MenuSetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysMenuSetup", "true");
            // One flag shows two items, the audit trail and the action log.
            if (SignInToken.AuditTrail == "1")
            {
                menus.AddItem("VisibleMenuItem", module, "admin", "sysAuditTrail", "true");
                menus.AddItem("VisibleMenuItem", module, "admin", "sysActionLog", "true");
            }
            if (SignInToken.Publish == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysPublishSetup", "true");
            if (SignInToken.PasswordPolicy == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysPasswordPolicy", "true");
            menus.AddItem("VisibleMenuItem", module, "admin", "sysUnlockPwd", "true");

            // These two items depend on config keys rather than on the sign-in token. OnlineUser
            // accepts "1" or "2".
            if (ConfigUtil.Key("OnlineUser") == "1" || ConfigUtil.Key("OnlineUser") == "2")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysOnlineUser", "true");
            if (ConfigUtil.Key("OnlineUserPayrollLogin") == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysOnlineUserPayrollLogin", "true");

            if (SignInToken.SmsSetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysSmsSetup", "true");

            if (SignInToken.GlobalFlow == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysAdminApprovalSetup", "true");
            if (SignInToken.GKey == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysAdminGKey", "true");
            if (SignInToken.HrMessage == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysHrMessage", "true");
            if (SignInToken.Policy == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysPolicySetup", "true");
            if (SignInToken.SwitchCompanySetup == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysSwitchCompanySetup", "true");
            if (SignInToken.UserAdmin == "1")
                menus.AddItem("VisibleMenuItem", module, "admin", "sysAdminUserAdmin", "true");
            // Any non-empty ApprovalModuleAdmin value shows the approval module item.
            if (!string.IsNullOrEmpty(SignInToken.ApprovalModuleAdmin))
                menus.AddItem("VisibleMenuItem", module, "admin", "sysAdminApprovalModule", "true");

            return menus;
        }

        /// <summary>
        /// Load Dashboard
        /// </summary>
        /// <param name="isCheckMethodExist">True : Check method is exist. False : Process the control methods</param>
        /// <returns></returns>
        public DashboardItem[] LoadDashboard(bool isCheckMethodExist = false)
        {
            // When only checking, or when there is no dashboard text, the result has length 1 and
            // its single slot is null. For example, LoadDashboard(true) gives one null element.
            if (isCheckMethodExist || string.IsNullOrEmpty(SignInToken.SysDashboardText))
            {
                return new DashboardItem[1];
            }

            List<DashboardItem> dashboardItems = new List<DashboardItem>();
            CredentialToken credentialToken = new CredentialToken
            {
                Company = SignInToken.Company,
                Period = SignInToken.Period,
                LoginId = SignInToken.LoginId,
                EmpNo = SignInToken.EmpNo,
                EmpName = SignInToken.EmpName
            };

            // Only the "hr" role is loaded, so a built dashboard always has exactly one item.
            dashboardItems.Add(LoadDashBoardItem("hr", SignInToken.SysDashboardText));
            return dashboardItems.ToArray();
        }

        /// <summary>
        /// Wraps the text in one content entry and labels it with the role looked up in
        /// Resource.Roles, so "hr" must be a key there.
        /// </summary>
        private DashboardItem LoadDashBoardItem(string role, string dashboardText)
        {
            List<DashboardItemContent> dashboards = new List<DashboardItemContent>
            {
                new DashboardItemContent
                {
                    Content = dashboardText
                }
            };

            if (dashboards.Count > 0)
            {
                DashboardItem dashboardItem = new DashboardItem
                {
                    Role = Resource.Roles[role],
                    DashboardItemContent = dashboards.ToArray()
                };

                return dashboardItem;
            }
            return null;
        }
    }
}
