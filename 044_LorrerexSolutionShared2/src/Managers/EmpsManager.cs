/*
 * Builds employee query parameters from a BaseQueryItem and the caller's credentials, then passes
 * them to EmpsHandler to fetch employee rows as a DataTable or as EmpsEntity collections. GetParam
 * is the shared step: it creates the parameter object and fills in paging, the sub-query,
 * employee-number filters, and any custom columns and organisational filters from the item's
 * employee item. The role-based entry points pick the scope from CredentialToken.Role. Supervisors
 * go through ApprovalManager, plain employees are limited to their own number, and other roles use
 * a role query code. GetCache builds a column list over several employee tables and rebuilds a
 * stored result for the current period and user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.FastReflectionLib;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Managers;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class EmpsManager : BaseHandler
    {
        public EmpsManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Token supplies the role lookups used by GetByRole and GetGrouping. With the first
        /// constructor it stays null, and those lookups are skipped.
        /// </summary>
        public EmpsManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken) { Token = token; }

        protected BaseToken Token { get; set; }

        /// <summary>
        /// Creates T through its parameterless constructor. Every member access after that is
        /// resolved at runtime through dynamic, so a T without the Base, Filter, Query, Emp or
        /// Column members fails at runtime, not at compile time.
        /// </summary>
        public T GetParam<T>(BaseQueryItem itm)
        {
            var prm = (T)typeof(T).GetConstructor(Type.EmptyTypes).FastInvoke(null);
            // The sub-query expression comes from QueryCode. The second argument is "T" only when
            // itm.Code is set, otherwise an empty string.
            if (!string.IsNullOrEmpty(itm.QueryCode)) ((dynamic)prm).Base.SubQuery = new QueryManager(CredentialToken).GetExpression(itm.QueryCode, (itm.Code != null ? "T" : ""));
            ((dynamic)prm).Base.EmpNo = CredentialToken.EmpNo;
            ((dynamic)prm).Base.Module = CredentialToken.Module;
            ((dynamic)prm).Filter.Top = itm.Top;
            ((dynamic)prm).Filter.StartAt = itm.StartAt;
            ((dynamic)prm).Field = EmpsParam.Fields.Basic;
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                // A comma-separated list becomes an IN filter and a single value becomes an exact
                // match. For example, "A1,B2" gives InEmpNo ["A1","B2"], while "A1" gives EmpNo
                // "A1".
                if (itm.Employees.Split(',').Length > 1)
                    ((dynamic)prm).Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                else
                    ((dynamic)prm).Query.EmpNo = itm.Employees;
            }
            ((dynamic)prm).Emp = GetEmpItem(itm);
            // The Emp item is only a carrier. Its custom strings switch Field, GroupBy and OrderBy
            // to Custom, and its organisational and date filters are copied into Query. Emp is
            // then cleared, so only Query and Column carry these values forward.
            if (((dynamic)prm).Emp != null)
            {
                if (!string.IsNullOrEmpty(((dynamic)prm).Emp.CustomField))
                {
                    ((dynamic)prm).Field = EmpsParam.Fields.Custom;
                    ((dynamic)prm).Column.CustomField = ((dynamic)prm).Emp.CustomField;
                }
                if (!string.IsNullOrEmpty(((dynamic)prm).Emp.CustomGroupBy))
                {
                    ((dynamic)prm).GroupBy = EmpsParam.GroupBys.Custom;
                    ((dynamic)prm).Column.CustomGroupBy = ((dynamic)prm).Emp.CustomGroupBy;
                }
                if (!string.IsNullOrEmpty(((dynamic)prm).Emp.CustomOrderBy))
                {
                    ((dynamic)prm).OrderBy = EmpsParam.OrderBys.Custom;
                    ((dynamic)prm).Column.CustomOrderBy = ((dynamic)prm).Emp.CustomOrderBy;
                }
                ((dynamic)prm).Query.Company = ((dynamic)prm).Emp.Company;
                ((dynamic)prm).Query.Department = ((dynamic)prm).Emp.Department;
                ((dynamic)prm).Query.Section = ((dynamic)prm).Emp.Section;
                ((dynamic)prm).Query.CostCentre = ((dynamic)prm).Emp.CostCentre;
                ((dynamic)prm).Query.Category = ((dynamic)prm).Emp.Category;
                ((dynamic)prm).Query.InCompany = ((dynamic)prm).Emp.InCompany;
                ((dynamic)prm).Query.InDepartment = ((dynamic)prm).Emp.InDepartment;
                ((dynamic)prm).Query.InSection = ((dynamic)prm).Emp.InSection;
                ((dynamic)prm).Query.InCostCentre = ((dynamic)prm).Emp.InCostCentre;
                ((dynamic)prm).Query.InCategory = ((dynamic)prm).Emp.InCategory;
                ((dynamic)prm).Query.MapFieldGrouping = ((dynamic)prm).Emp.MapFieldGrouping;
                ((dynamic)prm).Query.HiredDate = ((dynamic)prm).Emp.HiredDate;
                ((dynamic)prm).Query.TerminationDate = ((dynamic)prm).Emp.TerminationDate;
                ((dynamic)prm).Emp = null;
            }
            ((dynamic)prm).Code = itm.Code;

            return prm;
        }

        public DataTable Get(BaseQueryItem itm)
        {
            var prm = GetParam<EmpsParam>(itm);

            return new EmpsHandler(CredentialToken).Get(prm);
        }

        public DataTable GetMapField(BaseQueryItem itm, string mapKey, string mapField)
        {
            // This overwrites the caller's itm.Code, so the item is changed after the call.
            // Because Code is now non-null, GetParam passes "T" to the sub-query expression.
            itm.Code = new CodeItem() { Category = mapKey };
            var prm = GetParam<EmpsParam>(itm);
            // mapField becomes the join, select, group-by and order-by column. This replaces any
            // custom columns GetParam copied from Emp, so rows come back grouped by that one
            // field.
            prm.Column.JoinField = mapField;
            prm.Field = EmpsParam.Fields.Custom;
            prm.Column.CustomField = mapField;
            prm.GroupBy = EmpsParam.GroupBys.Custom;
            prm.Column.CustomGroupBy = mapField;
            prm.OrderBy = EmpsParam.OrderBys.Custom;
            prm.Column.CustomOrderBy = mapField;
            return new EmpsHandler(CredentialToken).Get(prm);
        }

        public DataTable GetEmployees(BaseQueryItem itm)
        {
            return Get(itm);
        }

        public IEnumerable<EmpsEntity> GetEmployeesEntities(BaseQueryItem itm)
        {
            var dt = Get(itm);

            return dt.ToCollection<EmpsEntity>(false, true, false);
        }

        /// <summary>
        /// The item is changed according to role. For "hr" and "entry", QueryCode is replaced by
        /// the token's role query code when one exists. For "sup", Supervisors is set to the
        /// caller's number and ApprovalManager handles the query. For any other role, Employees is
        /// set to the caller's own number, so only their row is returned.
        /// </summary>
        public DataTable GetByRole(BaseQueryItem itm)
        {
            switch (CredentialToken.Role)
            {
                case "hr":
                case "entry":
                    if (Token != null)
                    {
                        var ret = Token.Role.GetRole(CredentialToken.Role);
                        // When there is no Token or GetRole returns null, the item keeps whatever
                        // QueryCode it already had.
                        if (ret != null) itm.QueryCode = ret.QueryCode;
                    }
                    return Get(itm);
                case "sup":
                    itm.Supervisors = CredentialToken.EmpNo;
                    return new ApprovalManager(CredentialToken, Token).Get(itm);
                default:
                    itm.Employees = CredentialToken.EmpNo;
                    return Get(itm);
            }
        }

        public IEnumerable<EmpsEntity> GetByRoleEntities(BaseQueryItem itm)
        {
            var dt = GetByRole(itm);

            return dt.ToCollection<EmpsEntity>(false, true, false);
        }

        /// <summary>
        /// This follows the same role split as GetByRole, with two differences. Only "emp" is
        /// limited to the caller, and every other non-supervisor role falls to the default branch.
        /// That branch keeps a QueryCode the caller already set and otherwise fills one from the
        /// token using FlowType.
        /// </summary>
        public DataTable GetGrouping(BaseQueryItem itm, string mapKey, string mapField)
        {
            switch (CredentialToken.Role)
            {
                case "sup":
                    itm.Supervisors = CredentialToken.EmpNo;
                    return new ApprovalManager(CredentialToken, Token).GetMapField(itm, mapKey, mapField);
                case "emp":
                    itm.Employees = CredentialToken.EmpNo;
                    return GetMapField(itm, mapKey, mapField);
                default:
                    if (string.IsNullOrEmpty(itm.QueryCode) && (Token != null)) itm.QueryCode = Token.Role.GetRoleQueryCode(CredentialToken.Role, itm.FlowType);
                    return GetMapField(itm, mapKey, mapField);
            }
        }

        /// <summary>
        /// Passes the role, query code and prepared parameters straight to EmpsHandler, without the
        /// item-building step of GetParam.
        /// </summary>
        public DataTable GetByRole(string role, string queryCode, EmpsParam param)
        {
            var handler = new EmpsHandler(CredentialToken);

            return handler.GetByRole(role, queryCode, param);
        }

        public int GetCache()
        {
            // Keys are output column names and values are the source table names. PERIOD and
            // USER_ID have no table because they are emitted as literal values rather than read
            // from a table.
            var flds = new Dictionary<string, string>()
            {
                { "PERIOD", "" },
                { "USER_ID", "" },
                { "COM_ID", "EMPS_PERSONAL" },
                { "EMP_ID", "EMPS_PERSONAL" },
                { "EMP_NO", "EMPS_PERSONAL" },
                { "IC_NO", "EMPS_PERSONAL" },
                { "NAME", "EMPS_PERSONAL" },
                { "DOB", "EMPS_PERSONAL" },
                { "GENDER", "EMPS_PERSONAL" },
                { "NATIONALITY", "EMPS_PERSONAL" },
                { "EMAIL", "EMPS_PERSONAL" },
                { "COMPANY", "EMPS_CAREER" },
                { "BRANCH", "EMPS_CAREER" },
                { "LOCATION", "EMPS_CAREER" },
                { "DIVISION", "EMPS_CAREER" },
                { "COST_CENTRE", "EMPS_CAREER" },
                { "DEPARTMENT", "EMPS_CAREER" },
                { "SECTION", "EMPS_CAREER" },
                { "CLASSIFICATION", "EMPS_CAREER" },
                { "JOB_GRADE", "EMPS_CAREER" },
                { "CATEGORY", "EMPS_CAREER" },
                { "POSITION", "EMPS_CAREER" },
                { "HIRED_DATE", "EMPS_HIRED" },
                { "CONFIRM_ON_DATE", "EMPS_HIRED" },
                { "CONFIRM_DUE_DATE", "EMPS_HIRED" },
                { "TERMINATED_DATE", "EMPS_HIRED" },
                { "LAST_PAY_DATE", "EMPS_HIRED" },
                { "PAY_GROUP", "EMPS_PAY" },
                { "PAY_TYPE", "EMPS_PAY" },
                { "WEEK_DAYS", "EMPS_PAY" },
                { "YEAR_HRS", "EMPS_PAY" },
                { "DAY_FORMULA", "EMPS_PAY" },
                { "NPD_FORMULA", "EMPS_PAY" },
                { "MID_MONTH", "EMPS_PAY" },
                { "MID_RATIO", "EMPS_PAY" },
                { "MID_AMT", "EMPS_PAY" },
                { "PROVIDENT_NO", "EMPS_STATUTORY" },
                { "INCOME_TAX_NO", "EMPS_STATUTORY" },
                { "COMMUNITY1", "EMPS_STATUTORY" },
                { "COMMUNITY2", "EMPS_STATUTORY" },
                { "OLD_AMT", "EMPS_WAGE" },
                { "AMT", "EMPS_WAGE" },
                { "BONUS_FACTOR", "EMPS_WAGE" },
            };
            // The loop below and flds.Keys at the end enumerate the same unmodified dictionary.
            // This keeps the selected columns and the column names handed to DeleteInsert in the
            // same order.
            var qryMgr = new QueriesManager(CredentialToken, Token);
            var arrFlds = new List<string>();
            var arrTbls = new List<QueriesEntity>();
            foreach (var i in flds)
            {
                // One QueriesEntity is added per field, even when several fields share a table.
                // Combining them is left to GetSql.
                var itm = new QueriesEntity() { TableName = i.Value };
                switch (i.Key)
                {
                    case "PERIOD":
                        arrFlds.Add(string.Format("'{0}' as [{1}]", Convert.ToString((object)CredentialToken.Period).Replace("'", "''"), i.Key));
                        break;
                    case "USER_ID":
                        // Credential values are embedded as quoted literals with single quotes
                        // doubled. For example, a user id O'Neil becomes 'O''Neil' as [USER_ID].
                        arrFlds.Add(string.Format("'{0}' as [{1}]", Convert.ToString((object)CredentialToken.UserId).Replace("'", "''"), i.Key));
                        break;
                    case "LEAVE_SCHEME":
                        arrFlds.Add(string.Format("{0}[{1}]", qryMgr.GetAlias(i.Value), "CODE"));
                        itm.TableType = "Leave";
                        break;
                    default:
                        // Each table column is written as the alias GetAlias returns for its
                        // table, followed by the bracketed key. For example, the EMPS_CAREER alias
                        // is followed by [COMPANY].
                        arrFlds.Add(string.Format("{0}[{1}]", qryMgr.GetAlias(i.Value), i.Key));
                        break;
                }
                arrTbls.Add(itm);
            }

            var sql = qryMgr.GetSql(arrTbls, arrFlds);

            // DeleteInsert receives the column names, the generated SQL, the period and the user
            // id. Its integer result is returned unchanged.
            return new EmpsHandler(CredentialToken).DeleteInsert(new List<string>(flds.Keys), sql, CredentialToken.Period, CredentialToken.UserId);
        }
    }
}
