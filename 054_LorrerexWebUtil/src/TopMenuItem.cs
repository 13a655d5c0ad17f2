using System;
using System.Data;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// TopMenuItem - For managing TopMenuItem.
    /// </summary>
    public class TopMenuItem
    {
        private DataTable _dtRole = null;
        private DataTable _dtMenu = null;

        /// <summary>
        /// constructor with parameters
        /// </summary>
        /// <param name="dtParamRole">role table</param>
        /// <param name="dtParamMenu">menu table</param>
        public TopMenuItem(object dtParamRole, object dtParamMenu)
        {
            // Throws InvalidCastException if the objects are not DataTables. A null argument
            // passes through as null.
            this.dtRole = (DataTable)dtParamRole;
            this.dtMenu = (DataTable)dtParamMenu;
        }

        /// <summary>
        /// constructor with parameters
        /// </summary>
        /// <param name="dtParamRole">role table</param>
        /// <param name="dtParamMenu">menu table</param>
        public TopMenuItem(DataTable dtParamRole, DataTable dtParamMenu)
        {
            this.dtRole = dtParamRole;
            this.dtMenu = dtParamMenu;
        }

        /// <summary>
        /// dtRole
        /// </summary>
        public DataTable dtRole
        {
            get { return _dtRole; }
            set { _dtRole = value; }
        }

        /// <summary>
        /// dtMenu
        /// </summary>
        public DataTable dtMenu
        {
            get { return _dtMenu; }
            set { _dtMenu = value; }
        }

        /// <summary>
        /// Update Role Name with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sRoleName">string Role Name</param>
        public void UpdateRoleName(string sRoleType, string sRoleName)
        {
            UpdateRoleSetting(sRoleType, sRoleName, null);
        }

        /// <summary>
        /// Update Role Name with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sVisible">string is Visible</param>
        public void VisibleRoleItem(string sRoleType, string sVisible)
        {
            UpdateRoleSetting(sRoleType, null, sVisible);
        }

        /// <summary>
        /// Update Role Name with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sRoleName">string Role Name</param>
        /// <param name="sVisible">string is Visible</param>
        public void UpdateRoleSetting(string sRoleType, string sRoleName, string sVisible)
        {
            // The role table must have TYPE, TEXT and VISIBLE columns. Only the first row whose
            // trimmed TYPE matches is changed.
            foreach (DataRow drRole in _dtRole.Rows)
            {
                if (sRoleType == drRole["TYPE"].ToString().Trim())
                {
                    // A null or empty name or visibility leaves that column unchanged, which lets
                    // the wrappers update one field at a time.
                    if (!string.IsNullOrEmpty(sRoleName)) drRole["TEXT"] = sRoleName;
                    if (!string.IsNullOrEmpty(sVisible))
                    {
                        // Convert.ToBoolean accepts only "True" or "False" in any case, so a value
                        // like "Y" throws FormatException.
                        if (Convert.ToBoolean(sVisible)) drRole["VISIBLE"] = "Y";
                        else drRole["VISIBLE"] = "N";
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Update Menu Name with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sMenuTag">string Menu Name to be updated.</param>
        /// <param name="sMenuName">string New Menu Name</param>
        public void UpdateMenuName(string sRoleType, string sMenuTag, string sMenuName)
        {
            UpdateMenuSetting(sRoleType, sMenuTag, sMenuName, null);
        }

        /// <summary>
        /// Update Menu Name with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sMenuTag">string Menu Name</param>
        /// <param name="sVisible">string is Visible</param>
        public void VisibleMenuItem(string sRoleType, string sMenuTag, string sVisible)
        {
            UpdateMenuSetting(sRoleType, sMenuTag, null, sVisible);
        }

        /// <summary>
        /// Update Menu Setting with parameters
        /// </summary>
        /// <param name="sRoleType">string RoleType</param>
        /// <param name="sMenuTag">string Menu Name to be updated.</param>
        /// <param name="sMenuName">string New Menu Name</param>
        /// <param name="sVisible">string is Visible</param>
        public void UpdateMenuSetting(string sRoleType, string sMenuTag, string sMenuName, string sVisible)
        {
            string sRoleID = "";
            // Single quotes are doubled so the role type is a valid DataView filter literal. For
            // example, O'Neil becomes 'O''Neil'.
            DataView dvTemp = new DataView(_dtRole, "TYPE='" + (sRoleType ?? "").Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
            // If no role matches, sRoleID stays empty and only menu rows with an empty ROLE_ID can
            // match.
            if (dvTemp.Count > 0) sRoleID = dvTemp[0]["ROLE_ID"].ToString().Trim();

            foreach (DataRow drMenu in _dtMenu.Rows)
            {
                // Only the first menu row matching both the role ID and the TAG is updated.
                if (sRoleID == drMenu["ROLE_ID"].ToString().Trim() && sMenuTag == drMenu["TAG"].ToString().Trim())
                {
                    if (!string.IsNullOrEmpty(sMenuName)) drMenu["ITEMNAME"] = sMenuName;
                    if (!string.IsNullOrEmpty(sVisible))
                    {
                        if (Convert.ToBoolean(sVisible)) drMenu["VISIBLE"] = "Y";
                        else drMenu["VISIBLE"] = "N";
                    }
                    break;
                }
            }
        }
    }
}
