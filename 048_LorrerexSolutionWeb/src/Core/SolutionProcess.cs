/*
 * Builds the list of menu visibility actions for a module from the signed-in user's flags. It
 * always adds one VisibleRoleMenu entry for the sys role with "true". It then adds one
 * VisibleMenuItem entry for each flag that is set, each ending in "true" or "false".
 */
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Core
{
	public class SolutionProcess : SolutionProcessBase
	{
		public MenuList GetMenu(string module)
		{
			MenuList lstMenuAction = new MenuList();
			lstMenuAction.AddItem("VisibleRoleMenu", module, "sys", "true");
			#region Visible System Role
			
			// A ViewPwd of "1" or "2" both add the entry, while a flag that is not set adds
			// nothing for that item.
			if (this.SignInToken.ViewPwd == "1" || this.SignInToken.ViewPwd == "2")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysViewPwd", "true");
			if (this.SignInToken.HidResetPwd == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysResetPwd", "false");
			if (this.SignInToken.HidCrossCom == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysCrossDbSupSetup", "false");
			// Any PwdLock other than an empty string, including null, adds the entry.
			if (this.SignInToken.PwdLock != "")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysClearPwdLock", "true");
			if (this.SignInToken.SelectLanguage == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysLanguageSetup", "true");
			if (this.SignInToken.SqlUtility == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysMiscUtility", "true");
			if (this.SignInToken.RoleSetup == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysRoleSetup", "true");
			if (this.SignInToken.QuerySetup == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysQuerySetup", "true");
			if (this.SignInToken.AuditTrail == "1")
				lstMenuAction.AddItem("VisibleMenuItem", module, "sys", "SysAuditTrail", "true");
			#endregion

			return lstMenuAction;
		}
	}
}
