/*
 * Shared pieces for approval setup pages: string keys, a per-request value store over
 * HttpContext.Items, base pages that read grid cell values, check admin rights and build SQL text,
 * and ITemplateControlItem, which describes one grid column. Those column descriptors drive the
 * rest: FieldType and ColName decide which control GetControlValue reads, and TableName and
 * ColName become the column and table lists of GetSelectStatement. ApprovalSetupContext keeps
 * values for a single request only, because HttpContext.Items starts empty for every request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Constant strings used as state keys, message keys and control IDs; changing a value changes
    /// the key itself, so anything stored under the old key is no longer found.
    /// </summary>
    public class ApprovalResources
    {
        public const string ErrorMessage = "ErrorMsg";
        public const string SaveSuccessMsg = "SaveSuccessMsg";

        public const string sHeaderControl = "sHeaderControl";
        public const string sViewStateCodeTable = "viewStateQueryCodeTable";
        public const string sViewStateDeptTable = "viewStateDepartmentTable";

        public const string sEmpList = "EmpList";

        /// <summary>
        /// Column names a department list binds to: DESC for the shown text and CODE for the value.
        /// </summary>
        public const string ddlDept_DataTextField = "DESC";
        public const string ddlDept_DataValueField = "CODE";

        public const string sDdlLeaveSchemeSelectedValue = "sDdlLeaveSchemeSelectedValue";
        public const string sDdlCompanySelectedValue = "sDdlCompanySelectedValue";

        public const string ddlDeptId = "ddlDept";
        public const string ddlCompanyId = "ddlCompany";
        public const string ddlLvSchemeId = "ddlLvSchm";
        public const string ddlApplyToTypeId = "ddlApplyToType";
        public const string ddlLeaveCodeId = "ddlLeaveCode";
        public const string ddlSectionId = "ddlSect";
    }

    /// <summary>
    /// Per-request store: Current creates one instance per request and parks it in
    /// HttpContext.Items under "ApprovalSetupContext", so every caller in the same request gets the
    /// same object and the next request gets a new one.
    /// </summary>
    public class ApprovalSetupContext
    {
        public ApprovalSetupContext()
        {
        }

        /// <summary>
        /// Captured at construction; if the instance is built outside a request it is null, and the
        /// indexer then returns null and ignores writes.
        /// </summary>
        private readonly HttpContext _context = HttpContext.Current;

        /// <summary>
        /// Must be read while a request is running, as it uses HttpContext.Current without a null
        /// check.
        /// </summary>
        public static ApprovalSetupContext Current
        {
            get
            {
                if (HttpContext.Current.Items["ApprovalSetupContext"] == null)
                {
                    var context = new ApprovalSetupContext();
                    HttpContext.Current.Items.Add("ApprovalSetupContext", context);
                    return context;
                }
                else
                {
                    return (ApprovalSetupContext)HttpContext.Current.Items["ApprovalSetupContext"];
                }

            }
        }
        /// <summary>
        /// Reads and writes go straight into the request's Items, so keys share that dictionary
        /// with everything else in it, including the "ApprovalSetupContext" entry; a missing key
        /// reads as null.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (_context == null)
                {
                    return null;
                }
                if (_context.Items[key] != null)
                {
                    return _context.Items[key];
                }
                return null;
            }
            set
            {
                if (_context != null)
                {
                    // Items.Add throws on an existing key, so the old entry is removed first to
                    // let a set overwrite it.
                    _context.Items.Remove(key);
                    _context.Items.Add(key, value);
                }
            }
        }
    }
    public class ApprovalSetupBasePage : BasePage
    {
        /// <summary>
        /// Returns the trimmed text of one templated control in a grid cell, or "" when either
        /// argument is null. The control ID is the type prefix plus ColName: FieldType "textbox"
        /// (parsed ignoring case) with ColName "EMPNO" finds "txtEMPNO" in cell index; a check box
        /// gives "True" or "False". FieldType must name an ITemplateControlType member or
        /// Enum.Parse throws, and the control must exist in that cell.
        /// </summary>
        public string GetControlValue(ITemplateControlItem itmProp, GridViewRow gvRow, int index)
        {
            if (itmProp != null && gvRow != null)
            {
                // Stays DBNull.Value for a type with no case below; its ToString() is an empty
                // string, so such fields return "".
                object strToken = System.DBNull.Value;

                var sControlName = string.Empty;
                switch ((ITemplateControlType)Enum.Parse(typeof(ITemplateControlType), itmProp.FieldType, true))
                {
                    case ITemplateControlType.TextBox:
                        sControlName = Resource.WebControlIdPrefix.TextBoxPrefix + itmProp.ColName;
                        strToken = ((TextBox)gvRow.Cells[index].FindControl(sControlName)).Text;
                        break;
                    case ITemplateControlType.DropDownList:
                        {
                            sControlName = Resource.WebControlIdPrefix.DropDownListPrefix + itmProp.ColName;
                            var ddlControl = (DropDownList)gvRow.Cells[index].FindControl(sControlName);
                            strToken = ddlControl.SelectedValue.Trim();
                        }
                        break;
                    case ITemplateControlType.CheckBox:
                        sControlName = Resource.WebControlIdPrefix.CheckBoxPrefix + itmProp.ColName;
                        strToken = ((CheckBox)gvRow.Cells[index].FindControl(sControlName)).Checked;
                        break;
                    case ITemplateControlType.Label:
                        sControlName = Resource.WebControlIdPrefix.LabelPrefix + itmProp.ColName;
                        strToken = ((Label)gvRow.Cells[index].FindControl(sControlName)).Text;
                        break;
                }

                return strToken.ToString().Trim();
            }

            return string.Empty;
        }
    }

    public class ApprovalSetupControllerBasePage : BasePage
    {
        /// <summary>
        /// True for login ADMIN or ADMINISTRATOR in any letter case (current culture), or when
        /// either admin flag is the string "1"; any other flag value, such as "Y", counts as not
        /// admin.
        /// </summary>
        public bool IsAdmin()
        {
            if (LoginSession.EmpNo.Equals("ADMIN", System.StringComparison.CurrentCultureIgnoreCase)
                || LoginSession.EmpNo.Equals("ADMINISTRATOR", System.StringComparison.CurrentCultureIgnoreCase)
                || LoginSession.IsProfileAdmin == "1"
                || LoginSession.IsUserAdmin == "1")
                return true;
            return false;
        }
    }

    public class ApprovalSetupViewBasePage : BasePage
    {
        /// <summary>
        /// A struct, so assigning or passing it copies all seven codes; changing a copy leaves the
        /// original unchanged.
        /// </summary>
        public struct HeaderControlValue
        {
            public string DeptCode { get; set; }
            public string CompanyCode { get; set; }
            public string LeaveCode { get; set; }
            public string ApplyToTypeCode { get; set; }
            public string SectionCode { get; set; }
            public string LeaveSchemeCode { get; set; }
            public string OrderBy { get; set; }
        }

        #region SqlSection
        /// <summary>
        /// Builds "TableName.ColName" for each item with a ColName; an item without TableName gives
        /// ".ColName". Returns null, not an empty list, for a null or empty array.
        /// </summary>
        public List<string> GetColumnName(ITemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                var lsColName =
                    itmProperties.Where(vProp => !string.IsNullOrEmpty(vProp.ColName))
                                 .Select(vProp => vProp.TableName + "." + vProp.ColName);
                return lsColName.ToList();
            }
            return null;
        }

        /// <summary>
        /// Distinct non-empty table names under default case-sensitive equality, so "EMP" and "emp"
        /// both appear; null for a null or empty array.
        /// </summary>
        public List<string> GetTableName(ITemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                var lsTableName =
                    itmProperties.Where(vUniqueTable => !string.IsNullOrEmpty(vUniqueTable.TableName)).
                        Select(vUniqueTable => vUniqueTable.TableName).Distinct();
                return lsTableName.ToList();
            }
            return null;
        }

        /// <summary>
        /// Needs a non-empty array, because both helpers return null otherwise and ToArray on null
        /// throws. Items {EMP, NAME} and {DEPT, DESC} give "SELECT EMP.NAME,DEPT.DESC FROM
        /// EMP,DEPT", with no join or WHERE condition.
        /// </summary>
        public string GetSelectStatement(ITemplateControlItem[] itmProperties)
        {
            string sColumnName = string.Join(",", GetColumnName(itmProperties).ToArray());
            string sTableName = string.Join(",", GetTableName(itmProperties).ToArray());
            string sqlSelect = "SELECT " + sColumnName + " ";
            sqlSelect += "FROM " + sTableName;

            return sqlSelect;
        }
        #endregion

        /// <summary>
        /// Builds a fresh ID/NAME table of seven one-letter codes, A for All through N for None, on
        /// each call and returns a DataView over it.
        /// </summary>
        public DataView GetCalendarView()
        {
            DataTable dtLeaveOwner = new DataTable();
            DataColumn dtColumnKey = new DataColumn("ID", typeof(string));
            DataColumn dtColumnValue = new DataColumn("NAME", typeof(string));
            dtLeaveOwner.Columns.Add(dtColumnKey);
            dtLeaveOwner.Columns.Add(dtColumnValue);

            var dicLeaveOwner = new Dictionary<string, string>();
            dicLeaveOwner.Add("A", "All");
            dicLeaveOwner.Add("C", "Cost Center");
            dicLeaveOwner.Add("D", "Department");
            dicLeaveOwner.Add("V", "Division");
            dicLeaveOwner.Add("S", "Section");
            dicLeaveOwner.Add("F", "Self");
            dicLeaveOwner.Add("N", "None");
            foreach (var kvp in dicLeaveOwner)
            {
                DataRow drLeaveOwner = dtLeaveOwner.NewRow();
                drLeaveOwner["ID"] = kvp.Key;
                drLeaveOwner["NAME"] = kvp.Value;
                dtLeaveOwner.Rows.Add(drLeaveOwner);
            }


            return new DataView(dtLeaveOwner);
        }
    }

    /// <summary>
    /// Describes one template column; each property carries a Column attribute with its own name.
    /// FieldType picks the control type, while ColName and TableName form control IDs and SQL names
    /// in the methods above.
    /// </summary>
    public class ITemplateControlItem
    {
        [Column("ColNum")]
        public int ColNum { get; set; }

        [Column("HeaderText")]
        public string HeaderText { get; set; }

        [Column("ColName")]
        public string ColName { get; set; }

        [Column("Visible")]
        public bool Visible { get; set; }

        [Column("Editable")]
        public bool Editable { get; set; }

        [Column("DefaultValue")]
        public string DefaultValue { get; set; }

        [Column("FieldType")]
        public string FieldType { get; set; }

        [Column("Required")]
        public bool Required { get; set; }

        [Column("CodeCategory")]
        public string CodeCategory { get; set; }

        [Column("Width")]
        public int Width { get; set; }

        [Column("Length")]
        public int Length { get; set; }

        [Column("Alignment")]
        public string Alignment { get; set; }

        [Column("Expression")]
        public string Expression { get; set; }

        [Column("TableName")]
        public string TableName { get; set; }

        [Column("TableID")]
        public string TableID { get; set; }

        private IEnumerable<ITemplateControlItem> _TemplateControlItem;
    }

    /// <summary>
    /// Only stores the name given to its constructor; allowed on classes and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class ITemplateAttribute : Attribute
    {
        public string name { get; set; }

        public ITemplateAttribute(string vAttri)
        {
            this.name = vAttri;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class IAccessAttribute : Attribute
    {
        public string name { get; set; }

        public IAccessAttribute(string vAttri)
        {
            this.name = vAttri;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ExpressionHandlerAttribute : Attribute
    {
        public string name { get; set; }

        public ExpressionHandlerAttribute(string vAttri)
        {
            this.name = vAttri;
        }
    }
}
