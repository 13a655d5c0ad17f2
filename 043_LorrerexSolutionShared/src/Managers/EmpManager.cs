/*
 * Builds employee queries for the signed-in credential and role, reads one employee's password and
 * photo, and seeds blank rows for a new employee across several tables. Query requests go through
 * GetParam, which turns a BaseQueryItem into a filled parameter object that EmpHandler runs. The
 * role-aware methods first rewrite the item by setting its query code, supervisor or employee
 * number, then call Get or GetMapField or hand the item to ApprovalManager. The Init methods each
 * read one row to learn a table's columns, use GetTableInfo to find which columns are
 * non-nullable, and insert a row with a default for each of those columns. All database work uses
 * the CredentialToken, DbConnToken and DbPointer inherited from BaseHandler.
 */
using System;
using System.Data;
using System.IO;
using static Lorrerex.Solution.Shared.Params.EmpParam;
using System.Linq;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using Lorrerex.Misc.FastReflectionLib;
using Lorrerex.Misc.Utils;
using System.Collections.Generic;
using Lorrerex.Misc.Encryption;
using Lorrerex.Data.Helpers;
using System.Drawing;
using System.Drawing.Imaging;

namespace Lorrerex.Solution.Shared.Managers
{
	/// <summary>
	/// Failures in InitEmployee and in the photo methods are reported through the inherited ErrMsg
	/// rather than thrown to the caller.
	/// </summary>
	public class EmpManager : Handlers.BaseHandler
	{
		public EmpManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken) : base(credentialToken)
		{
		}

		/// <summary>
		/// The BaseToken kept here supplies role definitions; with the one-argument constructor
		/// Token stays null, so the role lookups in GetByRole and GetGrouping are skipped.
		/// </summary>
		public EmpManager(Lorrerex.Solution.Shared.Tokens.CredentialToken credentialToken, BaseToken token) : base(credentialToken)
		{
			this.Token = token;
		}

		protected BaseToken Token { get; set; }

		/// <summary>
		/// T needs a public parameterless constructor and must expose Base, Filter, Query, Column,
		/// Field, GroupBy, OrderBy, Emp and Code, because these are reached through dynamic and
		/// only resolved at run time.
		/// </summary>
		public T GetParam<T>(BaseQueryItem itm) {
			Type type = typeof(T);
			var constructor = type.GetConstructor(Type.EmptyTypes);
			T param = (T) constructor.FastInvoke(null);
			dynamic p = param;

			// A query code becomes a sub-query expression; "T" is passed when a Code item is
			// present, and the employee item's EmpField is passed when one is set.
			if (!string.IsNullOrEmpty(itm.QueryCode)) {
				p.Base.SubQuery = new QueryManager(this.CredentialToken).GetExpression(itm.QueryCode
					, (itm.Code != null ? "T" : "")
					, (itm.Emp != null ? itm.Emp.EmpField : ""));
			}

			// Every parameter is stamped with the caller's own employee number and module,
			// whatever the item asks for.
			p.Base.EmpNo = this.CredentialToken.EmpNo;
			p.Base.Module = this.CredentialToken.Module;
			p.Filter.Top = itm.Top;
			p.Filter.StartAt = itm.StartAt;
			p.Field = Fields.Basic;
			// "E01,E02" splits into two entries and becomes an IN list, while "E01" becomes an
			// exact match; a trailing comma as in "E01," also yields two entries, one of them
			// empty.
			if (!string.IsNullOrEmpty(itm.Employees)) {
				if (itm.Employees.Split(',').Length > 1) {
					p.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
				}
				else {
					p.Query.EmpNo = itm.Employees;
				}
			}

			// Any custom field, group-by or order-by text on the employee item switches that part
			// of the query to Custom mode and copies the text into Column.
			p.Emp = GetEmpItem(itm);
			if (p.Emp != null) {
				if (!string.IsNullOrEmpty(p.Emp.CustomField)) {
					p.Field = Fields.Custom;
					p.Column.CustomField = p.Emp.CustomField;
				}
				
				if (!string.IsNullOrEmpty(p.Emp.CustomGroupBy)) {
					p.GroupBy = GroupBys.Custom;
					p.Column.CustomGroupBy = p.Emp.CustomGroupBy;
				}
				
				if (!string.IsNullOrEmpty(p.Emp.CustomOrderBy)) {
					p.OrderBy = OrderBys.Custom;
					p.Column.CustomOrderBy = p.Emp.CustomOrderBy;
				}

				// Company, Department, Section, Cost Centre, Category
				p.Query.Company = p.Emp.Company;
				p.Query.Department = p.Emp.Department;
				p.Query.Section = p.Emp.Section;
				p.Query.CostCentre = p.Emp.CostCentre;
				p.Query.Category = p.Emp.Category;
				
				p.Query.InCompany = p.Emp.InCompany;
				p.Query.InDepartment = p.Emp.InDepartment;
				p.Query.InSection = p.Emp.InSection;
				p.Query.InCostCentre = p.Emp.InCostCentre;
				p.Query.InCategory = p.Emp.InCategory;
				p.Query.MapFieldGrouping = p.Emp.MapFieldGrouping;
				
				// Date
				p.Query.HiredDate = p.Emp.HiredDate;
				p.Query.TerminationDate = p.Emp.TerminationDate;

				// Emp is cleared once its values have been moved, so the returned parameter
				// carries these filters only through Query and Column.
				p.Emp = null;
			}

			p.Code = itm.Code;

			return p;
		}

		/// <summary>
		/// The common path shared by GetEmployees, GetEmployeesEntities and the non-supervisor
		/// branches of GetByRole.
		/// </summary>
		public DataTable Get(BaseQueryItem itm) {
			EmpParam param = this.GetParam<EmpParam>(itm);
			DataTable dt = new EmpHandler(this.CredentialToken).Get(param);
			
			return dt;
		}

		/// <summary>
		/// Overwrites the caller's item Code with a new CodeItem whose Category is mapKey, so
		/// GetParam also passes "T" to the query expression.
		/// </summary>
		public DataTable GetMapField(BaseQueryItem itm, string mapKey, string mapField) {
			itm.Code = new CodeItem() {
				Category = mapKey,
			};
			
			EmpParam param = this.GetParam<EmpParam>(itm);
			// mapField is used as the join field and as the select, group-by and order-by columns,
			// replacing any custom settings that GetParam took from the employee item.
			param.Column.JoinField = mapField;
			param.Field = Fields.Custom;
			param.Column.CustomField = mapField;
			param.GroupBy = GroupBys.Custom;
			param.Column.CustomGroupBy = mapField;
			param.OrderBy = OrderBys.Custom;
			param.Column.CustomOrderBy = mapField;
			DataTable dt = new EmpHandler(this.CredentialToken).Get(param);
			
			return dt;
		}

		public DataTable GetEmployees(BaseQueryItem itm) {
			return this.Get(itm);
		}

		/// <summary>
		/// The same rows as Get, converted into EmpEntity objects.
		/// </summary>
		public IEnumerable<EmpEntity> GetEmployeesEntities(BaseQueryItem itm) {
			DataTable dt = this.Get(itm);
			return dt.ToCollection<EmpEntity>();
		}

		/// <summary>
		/// The role string picks the scope: "hr" and "entry" take the role's query code from Token,
		/// "sup" goes to ApprovalManager with the caller as supervisor, and any other role sees
		/// only its own employee number.
		/// </summary>
		public DataTable GetByRole(BaseQueryItem itm) {
			DataTable dt;
			switch (this.CredentialToken.Role) {
				case "hr":
					RoleItem hr = this.Token != null ? this.Token.Role.GetRole(this.CredentialToken.Role) : null;
					// If Token is null or the role is not found, the caller's own QueryCode is
					// left in place.
					if (hr != null) itm.QueryCode = hr.QueryCode;
					dt = this.Get(itm);
					break;
				case "entry":
					RoleItem entry = this.Token != null ? this.Token.Role.GetRole(this.CredentialToken.Role) : null;
					if (entry != null) itm.QueryCode = entry.QueryCode;
					dt = this.Get(itm);
					break;
				case "sup":
					itm.Supervisors = this.CredentialToken.EmpNo;
					dt = new ApprovalManager(this.CredentialToken, this.Token).Get(itm);
					break;
				default:
					itm.Employees = this.CredentialToken.EmpNo;
					dt = this.Get(itm);
					break;
			}
			
			return dt;
		}

		/// <summary>
		/// Entity form of GetByRole, so it follows the same role rules and mutates itm in the same
		/// way.
		/// </summary>
		public IEnumerable<EmpEntity> GetByRoleEntities(BaseQueryItem itm) {
			DataTable dt = this.GetByRole(itm);
			return dt.ToCollection<EmpEntity>();
		}

		/// <summary>
		/// Unlike GetByRole, "emp" is handled by name here, and every other role, "hr" included,
		/// only fills the query code when the caller left it empty.
		/// </summary>
		public DataTable GetGrouping(BaseQueryItem itm, string mapKey, string mapField) {
			DataTable dt;
			switch (this.CredentialToken.Role) {
				case "sup" :
					itm.Supervisors = this.CredentialToken.EmpNo;
					dt = new ApprovalManager(this.CredentialToken, this.Token).GetMapField(itm, mapKey, mapField);
					break;
				case "emp" :
					itm.Employees = this.CredentialToken.EmpNo;
					dt = this.GetMapField(itm, mapKey, mapField);
					break;
				default:
					if (string.IsNullOrEmpty(itm.QueryCode) && Token != null)
						itm.QueryCode = this.Token.Role.GetRoleQueryCode(this.CredentialToken.Role, itm.FlowType);
					dt = this.GetMapField(itm, mapKey, mapField);
					break;
			}
			
			return dt;
		}
		
		/// <summary>
		/// Passes the role, query code and parameter straight to EmpHandler, without the item
		/// rewriting done by the other GetByRole.
		/// </summary>
		public DataTable GetByRole(string role, string queryCode, EmpParam param)
		{
			var handler = new EmpHandler(CredentialToken);
			return handler.GetByRole(role, queryCode, param);
		}
		
		/// <summary>
		/// 获取加密后密码
		/// </summary>
		public string GetEncrytedPassword(string empNo)
		{
			// The result starts as the employee's NEW_IC value, optionally encrypted, but any
			// PASSWORD row found later replaces it; an unknown employee with no password row gives
			// an empty string.
			if (string.IsNullOrEmpty(empNo)) return string.Empty;

			var icNo = string.Empty;

			var token = new CredentialToken()
			{
				Company = CredentialToken.Company
			};
			// When the cross-company lookup returns a non-blank EMPCOM, the copied token switches
			// to that company, so the employee and password reads below use it.
			var crossCompanyEmployee = GetCrossCompanyEmployee(empNo);// 获取跨公司信息
			if(crossCompanyEmployee != null && crossCompanyEmployee.Rows.Count > 0)
			{
				if(crossCompanyEmployee.Rows[0]["EMPCOM"].ToTrim() != "") token.Company = crossCompanyEmployee.Rows[0]["EMPCOM"].ToTrim();
			}
			var hd = new EmpHandler(token);
			var empdt = hd.Get(empNo);
			if (empdt.Rows.Count > 0)
				icNo = empdt.Rows[0]["NEW_IC"].ToTrim();

			if (!string.IsNullOrEmpty(icNo))
			{
				// The encryption setting is read with the original credential, not with the
				// switched company token.
				var paramManger = new ParamHandler(CredentialToken);
				var paramParam = new ParamParam
				{
					Field = ParamParam.Fields.Token,
					Query =
					{
						Module = "System", Code = "pwd_encrypt"
					}
				};
				var dt = paramManger.Get(paramParam);
				if (dt.Rows.Count > 0)
				{
					var paramValue = dt.Rows[0]["VALUE1"].ToTrim();
					// A VALUE1 of "1" selects Rijndael and "2" selects AES; any other value, or a
					// missing setting row, leaves the IC number unencrypted.
					if (paramValue == "1")
						icNo = new RijndaelEncrypt().Encrypting(icNo);
					else if (paramValue == "2")
						icNo = EncryptUtil.AesEncrypt(icNo);
				}
			}

			var passhd = new IntPassHandler(token);
			// The ID is matched without regard to case.
			var param = new IntPassParam()
			{
				Query = { Field = "ID", FieldValue = empNo, NonCaseSensitive = true }
			};
			var dt1 = passhd.Get(param);
			if (dt1.Rows.Count > 0)
			{
				// A stored password always wins over the IC-derived value computed above.
				icNo = dt1.Rows[0]["PASSWORD"].ToTrim();
				// When this configuration key is "1", stored passwords are converted to hex: an
				// AES value is decrypted and then hex-encoded, a value that looks like neither AES
				// nor Rijndael is hex-encoded as it is, and a Rijndael-looking value is returned
				// unchanged.
				if (ConfigUtil.Key("MergeLorrerexSolution") == "1")
				{
					if (IsAes(icNo))
					{
						var deHex = EncryptUtil.AesDecrypt(icNo);
						icNo = EncryptUtil.HexEncrypt(deHex);
					}
					else if(!IsRijndael(icNo))
						icNo = EncryptUtil.HexEncrypt(icNo);
				}
			}

			return icNo;
		}
		
		/// <summary>
		/// 验证Rijndael加密
		/// </summary>
		public bool IsRijndael(string text)
		{
			// Decides by shape only: more than 20 characters ending in "=", for example a
			// 24-character value ending "==", counts as Rijndael.
			return text.Length > 20 && text.EndsWith("=");
		}
		
		/// <summary>
		/// 验证Aes加密
		/// </summary>
		public bool IsAes(string text)
		{
			// Needs more than 20 characters, no trailing "=", valid Base64 and a passing Verify
			// check; because of the "=" test, no string satisfies both this and IsRijndael.
			return text.Length > 20 && !text.EndsWith("=") && EncryptUtil.IsBase64String(text) && EncryptUtil.Verify(text);
		}
		
		/// <summary>
		/// 获取跨公司员工
		/// </summary>
		public DataTable GetCrossCompanyEmployee(string emp, string role, bool isEmpFields, string likeEmpName, string likeEmpNo) {
			// Reads setup rows for employees whose company differs from the current one,
			// optionally narrowed by name and number patterns, ordered by employee company.
			var handler = new SetupHandler(this.CredentialToken);
			var param = new SetupParam() {
				Query = {
					NotEmpCompany = this.CredentialToken.Company,
					LikeEmpName = likeEmpName,
					LikeEmpNo = likeEmpNo
				},
				OrderBy = SetupParam.OrderBys.EmpCom
			};
			
			if(isEmpFields) param.Field = SetupParam.Fields.EmpFields;
			if (!string.IsNullOrEmpty(emp)) param.Query.EmpNo = emp;
			// A role filter left-joins CFG_ROLE on its EMP_NO against EMPID before filtering by
			// role.
			if (!string.IsNullOrEmpty(role)) {
				param.Child = new ChildItem() {
					TableName = "CFG_ROLE",
					ChildField = "EMP_NO",
					ParentField = "EMPID"
				};
				param.JoinType = SetupParam.JoinTypes.Left;
				param.Query.Role = role;
			}
			
			var dt = handler.Get(param);
		
			// Outside the "System" module, rows are limited to the caller's module when a MODULE
			// column exists; "System" sees every module.
			if (dt.Columns.Contains("MODULE") && this.CredentialToken.Module != "System") {
				DataView dv = new DataView(dt, "MODULE='" + this.CredentialToken.Module + "'", "", DataViewRowState.CurrentRows);
				DataTable dtTmp = dv.ToTable();
				
				if (dtTmp != null) dt = dtTmp;
			}
			
			return dt;
		}

		/// <summary>
		/// Convenience overload with no name or number patterns and the default field set, as used
		/// by GetEncrytedPassword.
		/// </summary>
		public DataTable GetCrossCompanyEmployee(string emp = "", string role = "") {
			return this.GetCrossCompanyEmployee(emp, role, false, "", "");
		}
		
		/// <summary>
		/// 初始化新员工；
		/// </summary>
		public int InitEmployee(string empNo, string empName, bool isCheckExist = false)
		{
			// All five inserts are attempted in this order even when an earlier one returns 0 or
			// -1.
			var r0 = InitEmpEmployee(empNo, empName, isCheckExist);
			var r1 = InitEmpEmployment(empNo, isCheckExist);
			var r2 = InitEmpMisc(empNo, isCheckExist);
			var r3 = InitEmpServ(empNo, isCheckExist);
			var r4 = InitEmpPros(empNo, isCheckExist);
			
			// Equivalent to requiring all five results to be positive; for example, EMPMISC
			// returning 0 makes the whole call return -1 and sets ErrMsg, and a skipped existing
			// row counts as success because those methods return 1.
			if (!(r0 > 0 && r1 > 0 && r2 > 0 && r3 > 0) || !(r4 > 0))
			{
				ErrMsg = "Failed to initialize employee.";
				return -1;
			}
			return 1;
		}
		
		/// <summary>
		/// 初始化EMP_PROS数据；
		/// </summary>
		/// <param name="empNo">工号</param>
		/// <param name="isCheckExist">是否需要检查已存在数据</param>
		/// <param name="sysStructure">数据库结构信息</param>
		/// <returns>
		/// 操作结果；
		/// 1=操作成功，0=操作未执行，-1=操作失败；
		/// </returns>
		public int InitEmpPros(string empNo, bool isCheckExist = false, DataTable sysStructure = null)
		{
			// These keys are used only to look up an existing row; the column is EMP_NO on SQL
			// Server and EMP_CODE on every other source.
			var keyValues = new Dictionary<string, object>();
			if (DbConnToken.DbSource == (int)DbSourceType.Mssql)
			{
				keyValues.Add("EMP_NO", empNo);
			}
			else
			{
				keyValues.Add("EMP_CODE", empNo);
			}
			
			// Uses select *, so the returned table has every column of EMP_PROS even when no row
			// matches.
			var dt = OpenTop1("EMP_PROS", keyValues);
			
			var structure = sysStructure;
			if (sysStructure == null)
			{
				structure = GetTableInfo("EMP_PROS");
			}
			
			// The inserted row always has CODE "FJOIN", plus EMP_CODE and/or EMP_NO set to the
			// employee number, depending on which of them the table has.
			var conditions = new Dictionary<string, object>();
			conditions.Add("CODE", "FJOIN");
			var emprow1 = structure.Select("NAME = 'EMP_CODE'");
			if (emprow1.Any())
			{
				conditions.Add("EMP_CODE", empNo);
			}
			var emprow2 = structure.Select("NAME = 'EMP_NO'");
			if (emprow2.Any())
			{
				conditions.Add("EMP_NO", empNo);
			}
			
			// Each column not already set that the structure marks as non-nullable gets a default;
			// columns missing from the structure, such as identity columns on SQL Server, are left
			// out of the insert.
			foreach (DataColumn dc in dt.Columns)
			{
				if (!conditions.ContainsKey(dc.ColumnName.ToUpper()))
				{
					// 当前EMP_EMPLOYEE字段不在结构维护表中，则不插入；
					var rows = structure.Select("NAME = '" + dc.ColumnName.ToUpper() + "'");
					var isNecessary = false;
					if (rows.Any())
					{
						// The check on the upper-cased text accepts either a "0" or a "FALSE"
						// rendering of the nullable flag.
						var isNullable = rows[0]["IS_NULLABLE"].ToString().Trim().ToUpper();
						if (isNullable.Equals("0") || isNullable.Equals("FALSE"))
						{
							isNecessary = true;
						}
					}
					
					if (isNecessary)
					{
						var isString = dc.DataType == typeof(string);
						if (isString)
						{
							// This is an empty string, the default for required text columns;
							// DateTime columns get the current time and every other type gets 0.
							conditions.Add(dc.ColumnName.ToUpper(), new string(' ', 0));
						}
						else if (dc.DataType == typeof(DateTime))
						{
							conditions.Add(dc.ColumnName.ToUpper(), DateTime.Now);
						}
						else
						{
							conditions.Add(dc.ColumnName.ToUpper(), 0);
						}
					}
				}
			}
			
			var adapter = new BaseAdapter(DbPointer);
			var isExecute = true;
			// Only with isCheckExist does an existing row skip the insert, returning 1; otherwise
			// the insert is attempted regardless.
			if (isCheckExist)
			{
				if (dt != null && dt.Rows.Count > 0)
				{
					isExecute = false;
				}
			}
			if (isExecute)
			{
				return adapter.Insert("EMP_PROS", conditions);
			}
			
			return 1;
		}

		/// <summary>
		/// 初始化EMPMISC数据；
		/// </summary>
		/// <param name="empNo">工号</param>
		/// <param name="isCheckExist">是否需要检查已存在数据</param>
		/// <param name="sysStructure">数据库结构信息</param>
		/// <returns>
		/// 操作结果；
		/// 1=操作成功，0=操作未执行，-1=操作失败；
		/// </returns>
		public int InitEmpMisc(string empNo, bool isCheckExist = false, DataTable sysStructure = null)
		{
			// The employee number is both the lookup condition and the first insert value; the
			// rest of the row is filled with defaults just as for EMP_PROS.
			var keyValues = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			var conditions = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			
			var dt = OpenTop1("EMPMISC", conditions);
			
			var structure = sysStructure;
			if (sysStructure == null)
			{
				structure = GetTableInfo("EMPMISC");
			}
			
			foreach (DataColumn dc in dt.Columns)
			{
				if (!keyValues.ContainsKey(dc.ColumnName.ToUpper()))
				{
					// 当前EMPMISC字段不在结构维护表中，则不插入
					var rows = structure.Select("NAME = '" + dc.ColumnName.ToUpper() + "'");
					var isNecessary = false;
					if (rows.Any())
					{
						var isNullable = rows[0]["IS_NULLABLE"].ToString().Trim().ToUpper();
						if (isNullable.Equals("0") || isNullable.Equals("FALSE"))
						{
							isNecessary = true;
						}
					}
					if (isNecessary)
					{
						var isString = dc.DataType == typeof(string);
						if (isString)
						{
							keyValues.Add(dc.ColumnName.ToUpper(), new string(' ', 0));
						}
						else if (dc.DataType == typeof(DateTime))
						{
							keyValues.Add(dc.ColumnName.ToUpper(), DateTime.Now);
						}
						else
						{
							keyValues.Add(dc.ColumnName.ToUpper(), 0);
						}
					}
				}
			}
			
			var adapter = new BaseAdapter(DbPointer);
			var isExecute = true;
			if (isCheckExist)
			{
				if (dt != null && dt.Rows.Count > 0)
				{
					isExecute = false;
				}
			}
			if (isExecute)
			{
				return adapter.Insert("EMPMISC", keyValues);
			}
			
			return 1;
		}
		
		/// <summary>
		/// 初始化EMPLOYEE数据；
		/// </summary>
		/// <param name="empNo">工号</param>
		/// <param name="empName">姓名</param>
		/// <param name="isCheckExist">是否需要检查已存在数据</param>
		/// <param name="sysStructure">数据库结构信息</param>
		/// <returns>
		/// 操作结果；
		/// 1=操作成功，0=操作未执行，-1=操作失败；
		/// </returns>
		public int InitEmpEmployee(string empNo, string empName, bool isCheckExist = false, DataTable sysStructure = null)
		{
			// EMP_NAME is preset so the default-filling loop skips it and the supplied name is
			// inserted.
			var keyValues = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo },
				{ "EMP_NAME", empName }
			};
			var conditions = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			
			var dt = OpenTop1("EMPLOYEE", conditions);
			
			var structure = sysStructure;
			if (sysStructure == null)
			{
				structure = GetTableInfo("EMPLOYEE");
			}
			
			foreach (DataColumn dc in dt.Columns)
			{
				if (!keyValues.ContainsKey(dc.ColumnName.ToUpper()))
				{
					// 当前EMP_EMPLOYEE字段不在结构维护表中，则不插入；
					var rows = structure.Select("NAME = '" + dc.ColumnName.ToUpper() + "'");
					var isNecessary = false;
					if (rows.Any())
					{
						var isNullable = rows[0]["IS_NULLABLE"].ToString().Trim().ToUpper();
						if (isNullable.Equals("0") || isNullable.Equals("FALSE"))
						{
							isNecessary = true;
						}
					}
					if (isNecessary)
					{
						var isString = dc.DataType == typeof(string);
						if (isString)
						{
							keyValues.Add(dc.ColumnName.ToUpper(), new string(' ', 0));
						}
						else if (dc.DataType == typeof(DateTime))
						{
							keyValues.Add(dc.ColumnName.ToUpper(), DateTime.Now);
						}
						else
						{
							keyValues.Add(dc.ColumnName.ToUpper(), 0);
						}
					}
				}
			}
			
			var adapter = new BaseAdapter(DbPointer);
			var isExecute = true;
			if (isCheckExist)
			{
				if (dt != null && dt.Rows.Count > 0)
				{
					isExecute = false;
				}
			}
			if (isExecute)
			{
				return adapter.Insert("EMPLOYEE", keyValues);
			}
			return 1;
		}
		
		/// <summary>
		/// 初始化EMPSERV数据；
		/// </summary>
		/// <param name="empNo">工号</param>
		/// <param name="isCheckExist">是否需要检查已存在数据</param>
		/// <param name="sysStructure">数据库结构信息</param>
		/// <returns>
		/// 操作结果；
		/// 1=操作成功，0=操作未执行，-1=操作失败；
		/// </returns>
		public int InitEmpServ(string empNo, bool isCheckExist = false, DataTable sysStructure = null)
		{
			var keyValues = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			var conditions = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			
			// The structure is resolved after the row read here, which has no effect on the
			// result.
			var structure = sysStructure;
			var dt = OpenTop1("EMPSERV", conditions);
			if (sysStructure == null)
			{
				structure = GetTableInfo("EMPSERV");
			}
			
			foreach (DataColumn dc in dt.Columns)
			{
				if (!keyValues.ContainsKey(dc.ColumnName.ToUpper()))
				{
					// 当前EMPMISC字段不在结构维护表中，则不插入
					var rows = structure.Select("NAME = '" + dc.ColumnName.ToUpper() + "'");
					var isNecessary = false;
					if (rows.Any())
					{
						var isNullable = rows[0]["IS_NULLABLE"].ToString().Trim().ToUpper();
						if (isNullable.Equals("0") || isNullable.Equals("FALSE"))
						{
							isNecessary = true;
						}
					}
					if (isNecessary)
					{
						var isString = dc.DataType == typeof(string);
						if (isString)
						{
							keyValues.Add(dc.ColumnName.ToUpper(), new string(' ', 0));
						}
						else if (dc.DataType == typeof(DateTime))
						{
							keyValues.Add(dc.ColumnName.ToUpper(), DateTime.Now);
						}
						else
						{
							keyValues.Add(dc.ColumnName.ToUpper(), 0);
						}
					}
				}
			}
			
			var adapter = new BaseAdapter(DbPointer);
			var isExecute = true;
			if (isCheckExist)
			{
				if (dt != null && dt.Rows.Count > 0)
				{
					isExecute = false;
				}
			}
			if (isExecute)
			{
				return adapter.Insert("EMPSERV", keyValues);
			}
			
			return 1;
		}
		
		/// <summary>
		/// 初始化EMPLOYMT数据；
		/// </summary>
		/// <param name="empNo">工号</param>
		/// <param name="isCheckExist">是否需要检查已存在数据</param>
		/// <param name="sysStructure">数据库结构信息</param>
		/// <returns>
		/// 操作结果；
		/// 1=操作成功，0=操作未执行，-1=操作失败；
		/// </returns>
		public int InitEmpEmployment(string empNo, bool isCheckExist = false, DataTable sysStructure = null)
		{
			// Same pattern as InitEmpMisc, applied to EMPLOYMT.
			var keyValues = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			var conditions = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			
			var dt = OpenTop1("EMPLOYMT", conditions);
			
			var structure = sysStructure;
			if (sysStructure == null)
			{
				structure = GetTableInfo("EMPLOYMT");
			}
			
			foreach (DataColumn dc in dt.Columns)
			{
				if (!keyValues.ContainsKey(dc.ColumnName.ToUpper()))
				{
					// 当前EMPMISC字段不在结构维护表中，则不插入
					var rows = structure.Select("NAME = '" + dc.ColumnName.ToUpper() + "'");
					var isNecessary = false;
					if (rows.Any())
					{
						var isNullable = rows[0]["IS_NULLABLE"].ToString().Trim().ToUpper();
						if (isNullable.Equals("0") || isNullable.Equals("FALSE"))
						{
							isNecessary = true;
						}
					}
					if (isNecessary)
					{
						var isString = dc.DataType == typeof(string);
						if (isString)
						{
							keyValues.Add(dc.ColumnName.ToUpper(), new string(' ', 0));
						}
						else if (dc.DataType == typeof(DateTime))
						{
							keyValues.Add(dc.ColumnName.ToUpper(), DateTime.Now);
						}
						else
						{
							keyValues.Add(dc.ColumnName.ToUpper(), 0);
						}
					}
				}
			}
			
			var adapter = new BaseAdapter(DbPointer);
			var isExecute = true;
			if (isCheckExist)
			{
				if (dt != null && dt.Rows.Count > 0)
				{
					isExecute = false;
				}
			}
			if (isExecute)
			{
				return adapter.Insert("EMPLOYMT", keyValues);
			}

			return 1;
		}
		
		/// <summary>
		/// 查询数据表中的一行数据；
		/// </summary>
		/// <param name="tableName">数据表名称</param>
		/// <param name="conditions">条件字段及对应的值；</param>
		/// <returns>符合条件的数据表信息；</returns>
		public DataTable OpenTop1(string tableName, Dictionary<string, object> conditions = null)
		{
			// 拼出SQL语句；
			var strSql = string.Format("select top 1 * from {0} where 1 = 1 ", tableName);
			// Each condition key is used twice, as the bracketed column name and as the parameter
			// name after ParamSyntax; for example, {EMP_NO: "E01"} adds AND [EMP_NO] = ParamSyntax
			// + EMP_NO, and the dictionary supplies the value.
			if(conditions != null)
			{
				foreach (var item in conditions)
				{
					// With no conditions the query just returns the first row of the table, or
					// only the column layout if the table is empty.
					strSql = strSql + " AND [" + item.Key.Trim() + "] = " + DbConnToken.ParamSyntax + item.Key.Trim();
				}
			}
			var iDbHelper = Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken);
			var dt = iDbHelper.OpenTable(strSql, dnParam: conditions);
			
			return dt;
		}
		
		/// <summary>
		/// 获取数据表结构；
		/// </summary>
		/// <param name="tableName">表名</param>
		public DataTable GetTableInfo(string tableName){
			// Returns NAME and IS_NULLABLE for each column; SQL Server skips identity columns, and
			// Advantage skips one field type.
			var strSql = "";
			switch (DbConnToken.DbSource)
			{
				case (int)DbSourceType.Advantage : 
					strSql = "SELECT FIELD_CAN_BE_NULL AS IS_NULLABLE, NAME FROM SYSTEM.COLUMNS WHERE PARENT = " + DbConnToken.ParamSyntax + "TABLE_NAME AND FIELD_TYPE <> 15 ";
					break;
				case (int)DbSourceType.Mssql:
					strSql = "SELECT IS_NULLABLE, NAME FROM SYS.COLUMNS WHERE OBJECT_ID = OBJECT_ID(" + DbConnToken.ParamSyntax + "TABLE_NAME) AND IS_IDENTITY <> 1";
					break;
			}

			// Any database source other than these two gives null instead of a table.
			if (string.IsNullOrEmpty(strSql))
			{
				return null;
			}
			var conditions = new Dictionary<string, object>();
			conditions.Add("TABLE_NAME", tableName);
			var iDbHelper = Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken);
			var dt = iDbHelper.OpenTable(strSql, dnParam: conditions);

			return dt;
		}
		
		/// <summary>
		/// 通过表名称查询数据库表；
		/// <para>不传表名则查询全部；</para>
		/// <para>传表名进行模糊查询先匹配最精确的；</para>
		/// </summary>
		/// <param name="tableName">表名称</param>
		/// <returns>数据库表信息；</returns>
		public DataTable GetDbTables(string tableName)
		{
			// An empty name lists every table; otherwise the upper-cased name is matched both as a
			// substring and as an exact name, so "emp" matches EMPLOYEE, EMPMISC and EMP_PROS.
			var strSql = "";
			switch (DbConnToken.DbSource)
			{
				case (int)DbSourceType.Advantage : 
					strSql = "SELECT NAME FROM SYSTEM.TABLES WHERE 1 = 1 ";
					break;
				case (int)DbSourceType.Mssql:
					strSql = "SELECT NAME FROM SYS.TABLES WHERE 1 = 1";
					break;
			}

			if (string.IsNullOrEmpty(strSql))
			{
				return null;
			}
			
			var conditions = new Dictionary<string, object>();
			if (!string.IsNullOrEmpty(tableName))
			{
				strSql = strSql 
				         + " AND ( UPPER(NAME) LIKE '%' + " + DbConnToken.ParamSyntax + "LIKE_NAME + '%' "
				         + "OR UPPER(NAME) = " + DbConnToken.ParamSyntax + "EQUAL_NAME ) ";
				conditions.Add("LIKE_NAME", tableName.ToUpper());
				conditions.Add("EQUAL_NAME", tableName.ToUpper());
			}
			
			var iDbHelper = Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken);
			var dt = iDbHelper.OpenTable(strSql, dnParam: conditions);

			return dt;
		}
		
		/// <summary>
		/// 获取完整的数据表结构；
		/// </summary>
		/// <param name="tableName">表名</param>
		public DataTable GetFullTableInfo(string tableName)
		{
			// Like GetTableInfo, but returns every catalog column and does not exclude identity
			// columns or field types.
			var strSql = "";
			switch (DbConnToken.DbSource)
			{
				case (int)DbSourceType.Advantage :
					strSql = "SELECT * FROM SYSTEM.COLUMNS WHERE PARENT = " + DbConnToken.ParamSyntax + "TABLE_NAME ";
					break;
				case (int)DbSourceType.Mssql:
					strSql = "SELECT * FROM SYS.COLUMNS WHERE OBJECT_ID = OBJECT_ID(" + DbConnToken.ParamSyntax + "TABLE_NAME) ";
					break;
			}

			if (string.IsNullOrEmpty(strSql))
			{
				return null;
			}
			var conditions = new Dictionary<string, object>();
			conditions.Add("TABLE_NAME", tableName);
			var iDbHelper = DbHelperFactory.Instance(DbConnToken);
			var dt = iDbHelper.OpenTable(strSql, dnParam: conditions);
			
			return dt;
		}
		
		/// <summary>
		/// 获取保存照片至服务器本地库
		/// </summary>
		/// <param name="empNo"></param>
		public void CreateEmpPhoto(string empNo) {
			// An empty employee number, a missing employee or a null photo writes nothing.
			if (string.IsNullOrEmpty(empNo)) return;
			
			// The photo column is PHOTO_ID on ADS databases and PHOTOGRAPH on all others.
			string photo = "PHOTO_ID";
			if (this.CredentialToken.DbType == "ADS")
				photo = "PHOTO_ID";
			else
				photo = "PHOTOGRAPH";

			var empManager = new EmpHandler(this.CredentialToken);
			var fields = "EMP_NO,EMP_NAME," + photo;
			var dt = empManager.Get(new EmpParam() {
				Field = Fields.Custom,
				Query = {
					EmpNo = empNo
				},
				Column = {
					CustomField = fields
				}
			});
			if (dt.Rows.Count > 0) {
				byte[] data = null;
				// The file goes under the application base folder in
				// Images\Employee\<company>\<empNo>.jpg.
				var path = AppDomain.CurrentDomain.BaseDirectory + @"\Images\Employee\" + this.CredentialToken.Company + @"\";
				string filePathName = path + empNo + ".jpg";
				var obj = dt.Rows[0][photo];
				if (obj != System.DBNull.Value) {
					data = (byte[])obj;
					 DirectoryInfo info = new DirectoryInfo(path);
					 
					// Folder-creation, decoding and save errors are caught and put into ErrMsg, so
					// the caller sees no exception.
					try {
						if (!Directory.Exists(path)) Directory.CreateDirectory(path);
						if (data != null) {
							MemoryStream ms = new MemoryStream();
							ms.Write(data, 0, data.Length);
							// The bytes are decoded with image-data validation on; Save with only
							// a file name keeps the decoded image's own format despite the .jpg
							// extension.
							Image bmpPt = System.Drawing.Image.FromStream(ms, false, true);
							bmpPt.Save(filePathName);
						}
					} catch (Exception ex) {
						this.ErrMsg = ex.Message;
					}
				}
			}
		}

		/// <summary>
		/// 获取照片路径(保存)
		/// </summary>
		public string GetEmpPhotoPath(string empNo) {
			// Any existing server copy is deleted first, so every call rewrites the photo from the
			// database.
			string path = PathUtil.GetEmpPhotoServer(this.CredentialToken.Company, empNo);
			if (File.Exists(path)) File.Delete(path);

			if (!File.Exists(path)) this.CreateEmpPhoto(empNo);
			
			// The web path is returned even when no photo could be written.
			return PathUtil.GetEmpPhotoWeb(this.CredentialToken.Company, empNo);
		}
		
		/// <summary>
		/// 获取base64照片
		/// </summary>
		public string GetImage(string empNo) {
			// Returns "" for an empty number, a missing employee, a null photo or a decode
			// failure; in the last case ErrMsg is also set.
			if (string.IsNullOrEmpty(empNo)) return "";

			string photo = "PHOTO_ID";
			if (this.CredentialToken.DbType == "ADS")
				photo = "PHOTO_ID";
			else
				photo = "PHOTOGRAPH";
			
			var empManager = new EmpHandler(this.CredentialToken);
			var fields = "EMP_NO,EMP_NAME," + photo;
			var dt = empManager.Get(new EmpParam() {
				Field = Fields.Custom,
				Query = {
					EmpNo = empNo
				},
				Column = {
					CustomField = fields
				}
			});
			if (dt.Rows.Count > 0) {
				var obj = dt.Rows[0][photo];
				if (obj != System.DBNull.Value) {
					byte[] data = (byte[])obj;
					try {
						if (data != null) {
							MemoryStream ms = new MemoryStream();
							ms.Write(data, 0, data.Length);
							// The stored bytes are decoded and then re-encoded as JPEG before the
							// Base64 conversion, whatever format they were stored in.
							Image bmpPt = Image.FromStream(ms, false, true);

							ImageUtil img = new ImageUtil();
							string base64 = img.ImageToBase64(bmpPt, ImageFormat.Jpeg);

							return base64;
						}
					} catch (Exception ex) {
						this.ErrMsg = ex.Message;
					}
				}
			}
			
			return "";
		}
	}
}
