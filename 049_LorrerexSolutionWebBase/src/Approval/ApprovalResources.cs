/*
 * Holds string constants for context keys, data field names and control IDs so that callers share
 * one spelling.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Web.Base.Approval
{
    public class ApprovalResources
    {
        /// <summary>
        /// SaveGroup uses these two as the ApprovalContext keys for its error and success messages.
        /// </summary>
        public const string ErrorMessage = "ErrorMsg";
        public const string SaveSuccessMsg = "SaveSuccessMsg";
        public const string HeaderControl = "sHeaderControl";

        /// <summary>
        /// Because these are const, each value is copied into the calling code at compile time, so
        /// changing one means rebuilding those callers.
        /// </summary>
        public const string ViewStateCodeTable = "viewStateQueryCodeTable";
        public const string ViewStateDeptTable = "viewStateDepartmentTable";
        public const string EmpList = "EmpList";

        public const string DdlDeptDataTextField = "DESC";
        public const string DdlDeptDataValueField = "CODE";

        public const string DdlLeaveSchemeSelectedValue = "sDdlLeaveSchemeSelectedValue";
        public const string DdlCompanySelectedValue = "sDdlCompanySelectedValue";

        /// <summary>
        /// These IDs carry the same "ddl" prefix that GetControlValue adds when it looks up
        /// drop-down lists by ID.
        /// </summary>
        public const string DdlDeptId = "ddlDept";
        public const string DdlCompanyId = "ddlCompany";
        public const string DdlLvSchemeId = "ddlLvSchm";
        public const string DdlApplyToTypeId = "ddlApplyToType";
        public const string DdlLeaveCodeId = "ddlLeaveCode";
        public const string DdlSectionId = "ddlSect";
    }
}
