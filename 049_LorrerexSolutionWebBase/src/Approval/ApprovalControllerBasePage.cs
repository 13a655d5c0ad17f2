/*
 * Base page for approval controllers that provides an admin check, a drop-down text formatter and
 * overridable save hooks for a DataView. The save hook reports its outcome through
 * ApprovalContext.Current rather than through its return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Base.Approval
{
    public class ApprovalControllerBasePage : BasePage
    {
        public bool IsAdmin()
        {
            // Two login IDs count as admin, compared ignoring case under the current culture.
            return (SignInToken.LoginId.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase)
                || SignInToken.LoginId.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase));
        }

        public string GetDdlText(string value, string txt)
        {
            // A non-empty layout gets #VALUE and #TEXT substituted. Without one, value "HR" and
            // text "Human" give "Human [ HR ]".
            return (SignInToken.DdlCodeLayout != "") ? SignInToken.DdlCodeLayout.Replace("#VALUE", value).Replace("#TEXT", txt) : txt + " [ " + value + " ]";
        }

        #region AfterGroupDataChange Events
        public virtual bool PreSaveGroup(CredentialToken credential, DataView dv)
        {
            if (dv != null && dv.Count > 0)
            {
            }
            return true;
        }

        /// <summary>
        /// dv use for change DB data
        /// </summary>
        public virtual bool SaveGroup(CredentialToken credential, DataView dv)
        {
            // A null or empty view is skipped. Either way the method returns true, and a success
            // or error message is left under the ApprovalResources keys.
            if (dv != null && dv.Count > 0)
            {
                ApprovalViewBasePage bp = new ApprovalViewBasePage();
                if (bp.SaveGroupData(credential, dv))
                    ApprovalContext.Current[ApprovalResources.SaveSuccessMsg] = "The setting has been saved.";
                else
                    ApprovalContext.Current[ApprovalResources.ErrorMessage] = bp.ErrMsg;
            }
            return true;
        }
        #endregion

        public virtual List<string> GetRoles(CredentialToken credential)
        {
            // Returns the same three roles whatever the credential; overrides can return others.
            List<string> roles = new List<string>() { "admin", "hr", "entry" };
            return roles;
        }
    }
}
