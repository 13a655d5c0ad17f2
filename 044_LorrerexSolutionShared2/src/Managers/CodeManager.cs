/*
 * Loads code records for a set of categories into one cached DataTable, then filters that table in
 * memory to return rows, entities or single descriptions. It also saves new or changed code rows
 * through CodeHandler. The Table property and the Categories list are shared state. LoadCategories
 * appends a category the first time it is requested and reloads the whole table for every listed
 * category, and Get(category), GetEntities and GetDescription all go through it before filtering.
 * Other methods build default layout rows, map code categories to employee column names for usage
 * checks, query employee groupings that use a code, and supply a fixed approval status list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Items;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class CodeManager : BaseHandler
	{
        #region - Fields -
        
        /// <summary>
        /// Holds the code rows for every category in Categories. It stays null until first read
        /// through Table and is reassigned by LoadCategories whenever the category list grows.
        /// </summary>
        private DataTable _table;

        #endregion

        #region - Properties -

        /// <summary>
        /// Passed to EmpManager in GetUsedCode; only the constructor taking a BaseToken sets it, so
        /// with the other constructors it stays null.
        /// </summary>
        protected BaseToken Token { get; set; }
        /// <summary>
        /// Category filter handed to CodeParam.Query.InCategory in Get(). LoadCategories creates it
        /// when null and appends to it, so a list supplied by the caller is changed in place.
        /// </summary>
        public List<string> Categories { get; set; }
        /// <summary>
        /// Maps each code category name to the employee column that stores its code. It is filled
        /// by InitCodeColumnList in every constructor and read by GetEmpCodeColumName and
        /// IsCodeInUsed.
        /// </summary>
        public List<Lorrerex.Solution.Shared.Items.CodeColumnItem> EmpCodeColumns = new List<Lorrerex.Solution.Shared.Items.CodeColumnItem>();
        /// <summary>
        /// Same shape as EmpCodeColumns and consulted first by IsCodeInUsed; an entry here for a
        /// category makes the check ask EmpProsHandler before EmpHandler.
        /// </summary>
        public List<Lorrerex.Solution.Shared.Items.CodeColumnItem> EmpProCodeColumns = new List<Lorrerex.Solution.Shared.Items.CodeColumnItem>();

        /// <summary>
        /// Loads lazily on first read; assigning null makes the next read query the database again
        /// for the current Categories.
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (_table == null)
                    _table = Get();

                return _table;
            }
            set { _table = value; }
        }

        #endregion

        #region - Constructors -

        public CodeManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
            InitCodeColumnList();
        }

        public CodeManager(CredentialToken credentialToken, BaseToken token)
            : base(credentialToken)
        {
            InitCodeColumnList();
            Token = token;
        }

        /// <summary>
        /// Categories passed here become the initial set loaded by Get(); later lookups for other
        /// categories append to this same list.
        /// </summary>
        public CodeManager(CredentialToken credentialToken, List<string> categories)
            : base(credentialToken)
        {
            InitCodeColumnList();
            Categories = categories;
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// An empty conditions dictionary means insert; anything else updates the rows matching
        /// conditions. On insert the code is trimmed and upper-cased, COM_ID is set to the company,
        /// and CODE_ID is built as company_timespan_code, so company C1 with code " ab " gives
        /// C1_&lt;timespan&gt;_AB. The values dictionary is modified in place and must contain
        /// CODE. On insert, Add throws if COM_ID or CODE_ID is already a key. The result has Status
        /// 1 whenever the handler call returns.
        /// </summary>
        public ResultItem SaveByDictionary(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var codeHandler = new CodeHandler(CredentialToken);

            if (conditions.Count <= 0)
            {
                values["CODE"] = values["CODE"].ToTrim().ToUpper();
                values.Add("COM_ID", CredentialToken.Company);

                var codeId = CredentialToken.Company + "_" + DateUtil.GetTimeSpan() + "_" + values["CODE"].ToTrim();
                values.Add("CODE_ID", codeId);

                codeHandler.Insert(values);
            }
            else
            {
                // CODE_ID is dropped so an update leaves the generated identifier unchanged.
                if (values.ContainsKey("CODE_ID"))
                    values.Remove("CODE_ID");

                values["CODE"] = values["CODE"].ToTrim().ToUpper();
                codeHandler.Update(values, conditions);
            }

            var result = new ResultItem {Status = 1};
            return result;
        }

        /// <summary>
        /// Returns the stored codesetup layout for the login module and category when it has rows.
        /// Otherwise it appends default FIELD_NAME and DISPLAY_NAME rows to the empty table the
        /// handler returned. The defaults are ID, COM_ID, CODE, CATEGORY and NAME, plus YEAR and
        /// VALUE1 to VALUE3 for WORK.
        /// </summary>
        public DataTable GetLayout(string category)
        {
            var layoutHandler = new Lorrerex.Solution.Shared.Handlers.LayoutHandler(CredentialToken);
            var layoutParam = new Lorrerex.Solution.Shared.Params.LayoutParam();
			layoutParam.Query.Module = CredentialToken.Module;
            layoutParam.Query.Type = "codesetup";
            layoutParam.Query.Category = category;
            DataTable tableLayout = layoutHandler.Get(layoutParam);

            if (tableLayout != null && tableLayout.Rows.Count > 0)
                return tableLayout;

            // Create default
            var dr = tableLayout.NewRow();
            dr["FIELD_NAME"] = "ID";
            dr["DISPLAY_NAME"] = "ID";
            tableLayout.Rows.Add(dr);

            dr = tableLayout.NewRow();
            dr["FIELD_NAME"] = "COM_ID";
            dr["DISPLAY_NAME"] = "Company Id";
            tableLayout.Rows.Add(dr);

            dr = tableLayout.NewRow();
            dr["FIELD_NAME"] = "CODE";
            dr["DISPLAY_NAME"] = "Code";
            tableLayout.Rows.Add(dr);

            dr = tableLayout.NewRow();
            dr["FIELD_NAME"] = "CATEGORY";
            dr["DISPLAY_NAME"] = "Category";
            tableLayout.Rows.Add(dr);

            dr = tableLayout.NewRow();
            dr["FIELD_NAME"] = "NAME";
            dr["DISPLAY_NAME"] = "Name";
            tableLayout.Rows.Add(dr);

            // String.Equals is case-sensitive, so only the exact category WORK gets the extra YEAR
            // and VALUE columns.
            if (category.Equals("WORK"))
            {
                dr = tableLayout.NewRow();
                dr["FIELD_NAME"] = "YEAR";
                dr["DISPLAY_NAME"] = "Year";
                tableLayout.Rows.Add(dr);

                dr = tableLayout.NewRow();
                dr["FIELD_NAME"] = "VALUE1";
                dr["DISPLAY_NAME"] = "Value 1";
                tableLayout.Rows.Add(dr);

                dr = tableLayout.NewRow();
                dr["FIELD_NAME"] = "VALUE2";
                dr["DISPLAY_NAME"] = "Value 2";
                tableLayout.Rows.Add(dr);

                dr = tableLayout.NewRow();
                dr["FIELD_NAME"] = "VALUE3";
                dr["DISPLAY_NAME"] = "Value 3";
                tableLayout.Rows.Add(dr);
            }

            return tableLayout;
        }

        /// <summary>
        /// Category names here are matched exactly by GetEmpCodeColumName and IsCodeInUsed. Each
        /// entry holds a single column, and lookups use Columns[0].
        /// </summary>
        protected void InitCodeColumnList()
        {
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Company", Columns = new List<string> { "COMPANY" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Branch", Columns = new List<string> { "BRANCH" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Division", Columns = new List<string> { "DIVISION" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Department", Columns = new List<string> { "DEPARTMENT" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Section", Columns = new List<string> { "SECTION" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Category", Columns = new List<string> { "CATEGORY" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "CostCentre", Columns = new List<string> { "COST_CENTRE" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Location", Columns = new List<string> { "LOCATION" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "JobGrade", Columns = new List<string> { "JOB_GRADE" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Classification", Columns = new List<string> { "CLASSIFICATION" } });
            EmpCodeColumns.Add(new Lorrerex.Solution.Shared.Items.CodeColumnItem { Category = "Position", Columns = new List<string> { "POSITION" } });
        }

        /// <summary>
        /// A reload happens only when the category is new; repeated calls for known categories
        /// reuse the cached table. The reload fetches all categories in the list, not only the
        /// added one, and it replaces _table even if Table was never read before.
        /// </summary>
        protected void LoadCategories(string category)
        {
            if (Categories == null)
                Categories = new List<string>();

            if (!Categories.Contains(category))
            {
                Categories.Add(category);
                _table = Get();
            }
        }

        /// <summary>
        /// Queries only the ID, CODE_ID, CODE, NAME, LONG_NAME and CATEGORY columns for the
        /// categories in Categories, ordered by category, name and long name; this is the table
        /// Table caches.
        /// </summary>
        public DataTable Get()
        {
            var client = new CodeHandler(CredentialToken);
            var param = new CodeParam();
            param.Field = CodeParam.Fields.Custom;
            param.Query.InCategory = Categories;
            param.OrderBy = CodeParam.OrderBys.Category_Name_LongName;
            param.Column.CustomField = "ID, CODE_ID,CODE, NAME, LONG_NAME, CATEGORY";

            return client.Get(param);
        }

        /// <summary>
        /// Groups employees by the given column to list the values in use for a code category. The
        /// flow type falls back to the lower-cased login module when flowType is null or empty, and
        /// TerminationDate is set to CredentialToken.LogDateTime.
        /// </summary>
        public DataTable GetUsedCode(string empColName, string codeCategory, string queryCode, string flowType = null,
                                     string company = null)
        {
            var empManager = new Lorrerex.Solution.Shared.Managers.EmpManager(CredentialToken, Token);

            var item = new Lorrerex.Solution.Shared.Items.BaseQueryItem();
            item.FlowType = string.IsNullOrEmpty(flowType) ? CredentialToken.Module.ToLower() : flowType;
            item.Emp = new Lorrerex.Solution.Shared.Items.EmpItem
            {
                CustomField = empColName,
                CustomGroupBy = empColName,
                CustomOrderBy = empColName,
				Company = company,
				TerminationDate = CredentialToken.LogDateTime
            };
            item.QueryCode = queryCode;

            return empManager.GetGrouping(item, codeCategory, empColName);
        }

        /// <summary>
        /// Applies the same filtering as Get(category, notInCodes) and returns the matching rows as
        /// CodeEntity objects.
        /// </summary>
        public IEnumerable<CodeEntity> GetEntities(string category, List<string> notInCodes = null)
        {
            var dt = Get(category, notInCodes);
            var entities = dt.ToCollection<CodeEntity>(false, true, false);
            return entities;
        }

        /// <summary>
        /// Ensures the category is loaded, then filters the cached table with a DataView row
        /// filter. ToTable copies the matches into a new table, so edits to the result do not touch
        /// Table. For example, category DEPT with notInCodes [A, B] gives the filter
        /// CATEGORY='DEPT' and CODE not in ('A','B').
        /// </summary>
        public DataTable Get(string category, List<string> notInCodes = null)
        {
            LoadCategories(category);

            var filter = "CATEGORY='" + category + "'";

            if (notInCodes != null)
                filter += " and CODE not in ('" + string.Join("','", notInCodes) + "')";

            var dv = new DataView(Table, filter, "", DataViewRowState.CurrentRows);
            return dv.ToTable();
        }

        /// <summary>
        /// Matches on CODE_ID, not CODE, within the category and returns the trimmed value of the
        /// requested field. When no row matches, the code passed in is returned unchanged.
        /// </summary>
        public string GetDescription(string category, string code, string field = "NAME")
        {
            LoadCategories(category);
            var dv = new DataView(Table, "CATEGORY='" + category + "' and CODE_ID='" + code + "'", "", DataViewRowState.CurrentRows);
            return dv.Count > 0 ? dv[0][field].ToString().Trim() : code;
        }

        /// <summary>
        /// Runs the same lookup as GetDescription but reads the ALIAS column.
        /// </summary>
        public string GetAlias(string category, string code)
        {
            return GetDescription(category, code, "ALIAS");
        }

        /// <summary>
        /// First() throws InvalidOperationException when the category has no entry in
        /// EmpCodeColumns; matching is exact and case-sensitive.
        /// </summary>
        public string GetEmpCodeColumName(string category)
        {
            var colCategory = EmpCodeColumns.Where(emp => emp.Category == category);
            return colCategory.First().Columns[0];
        }

        /// <summary>
        /// Returns true as soon as the EmpPro check reports the code in use. Otherwise the answer
        /// comes from the employee column check, and a category found in neither map yields false.
        /// </summary>
        public virtual bool IsCodeInUsed(string code, string category)
        {
            bool codeIsInUsed;
            
            //check in Emp_Pro

            var proHandler = new Lorrerex.Solution.Shared.Handlers.EmpProsHandler(CredentialToken);
            var empProCategory = EmpProCodeColumns.Where(empPro => empPro.Category == category);

            if (empProCategory.Any())
            {
                codeIsInUsed = proHandler.IsCodeInUsed(code, empProCategory.First());
                if (codeIsInUsed)
                    return true;
            }

            //check in Emp
            var empHandler = new Lorrerex.Solution.Shared.Handlers.EmpHandler(CredentialToken);

            var empCategory = EmpCodeColumns.Where(emp => emp.Category == category);
            if (empCategory.Any())
            {
                codeIsInUsed = empHandler.IsCodeInUsed(code, empCategory.First());
            }
            else
                return false;

            return codeIsInUsed;
        }

        /// <summary>
        /// Builds P, A and R in that order, with descriptions from ApprovalStatusText. The draft
        /// flag puts B in front, then withAll puts a blank entry before everything. With both flags
        /// true the order is blank, B, P, A, R.
        /// </summary>
        public IEnumerable<CodeEntity> GetStatus(bool withAll = false, bool draft = false)
        {
            var statusList = new List<CodeEntity>()
            {
                new CodeEntity() { Code = "P", Description = Lorrerex.Solution.Shared.Resource.ApprovalStatusText["P"] },
                new CodeEntity() { Code = "A", Description = Lorrerex.Solution.Shared.Resource.ApprovalStatusText["A"] },
                new CodeEntity() { Code = "R", Description = Lorrerex.Solution.Shared.Resource.ApprovalStatusText["R"] }
            };

            if (draft)
            {
                var draftStatus = new CodeEntity() { Code = "B", Description = Lorrerex.Solution.Shared.Resource.ApprovalStatusText["B"] };
                statusList.Insert(0, draftStatus);
            }

            if (withAll)
            {
                var allStatus = new CodeEntity() { Code = "", Description = "" };
                statusList.Insert(0, allStatus);
            }

            return statusList.AsEnumerable();
        }

        #endregion
    }
}
