/*
 * Supplies SQL pieces for the CFG_ROLE table, whose rows carry EMP_NO, MODULE, CATEGORY, FLOW and
 * ROLE columns, and moves roles from one employee to another. GetQuery turns each RoleParam filter
 * that is set into a fragment plus its bound values, and GetOrderBy picks the sort. The join
 * methods widen the query by appending join text to TableName, so that text stays on this instance
 * for every later call. ChangeEmpNo builds and runs its own UPDATE.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

#pragma warning disable CS1591

namespace Lorrerex.Solution.Shared.Adapters
{
    public class RoleAdapter : BaseAdapter
    {
        private string _tableName = "CFG_ROLE";

        public RoleAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries,
            ref Dictionary<string, object> conditions)
        {
            var param = (RoleParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID = {0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");
            }
            
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE = {0}MODULE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Category))
            {
                // The "_Blank" value is a marker that matches rows where CATEGORY is null or empty
                // and binds nothing; any other value is tested for equality.
                if (param.Query.Category == "_Blank")
                    queries.Add("([CATEGORY] is null or [CATEGORY]='') \n");
                else
                {
                    conditions.Add("CATEGORY", param.Query.Category);
                    queries.Add("CATEGORY = {0}CATEGORY \n");
                }
            }
            if (!string.IsNullOrEmpty(param.Query.Flow))
            {
                if (param.Query.Flow == "_Blank")
                    queries.Add("([FLOW] is null or [FLOW] = '') \n");
                else
                {
                    conditions.Add("FLOW", param.Query.Flow);
                    queries.Add("[FLOW]={0}FLOW \n");
                }
            }
            if (!string.IsNullOrEmpty(param.Query.Profile))
            {
                conditions.Add("PROFILE", param.Query.Profile);
                queries.Add("PROFILE = {0}PROFILE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Role))
            {
                conditions.Add("ROLE", param.Query.Role);
                queries.Add("ROLE = {0}ROLE \n");
            }
            // HasRole, HasCompany, HasMenu and HasCategory each require a non-empty column and
            // take no value.
            if (param.Query.HasRole)
            {
                queries.Add("not (ROLE is null or ROLE = '') \n");
            }
            // Builds one placeholder per excluded company, written with DbConnToken.ParamSyntax
            // directly while the conditions keys leave it off; e.g. "A " and "B" bind
            // COMPANY_CODE_0 = "A" and COMPANY_CODE_1 = "B" inside a not in list.
            if (param.Query.NotInCompany != null && param.Query.NotInCompany.Count > 0)
            {
                string strInBlock = "";
                for (int i = 0; i < param.Query.NotInCompany.Count; i++)
                {
                    if (strInBlock == "")
                        strInBlock = DbConnToken.ParamSyntax + "COMPANY_CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        strInBlock = strInBlock + "," + DbConnToken.ParamSyntax + "COMPANY_CODE_" +
                                     i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("COMPANY_CODE_" + i.ToString(CultureInfo.InvariantCulture),
                        param.Query.NotInCompany[i].Trim());
                }
                queries.Add("COMPANY_CODE not in (" + strInBlock + ")  \n");
            }
            if (param.Query.HasCompany)
            {
                queries.Add("not (COMPANY_CODE is null or COMPANY_CODE = '') \n");
            }
            if (param.Query.HasMenu)
                queries.Add("not (MENU_PROFILE is null or MENU_PROFILE = '') \n");
            if (param.Query.HasCategory)
            {
                queries.Add("not (CATEGORY is null or CATEGORY = '') \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (RoleParam)iparam;
            var orderBy = string.Empty;
            // An OrderBy value that matches no case leaves the ordering empty.
            switch (param.OrderBy)
            {
                case RoleParam.OrderBys.Module_EmpNo:
                    orderBy = "MODULE, EMP_NO";
                    break;
                case RoleParam.OrderBys.EmpNo:
                    orderBy = "EMP_NO";
                    break;
                case RoleParam.OrderBys.fLOW:
                    orderBy = "FLOW DESC";
                    break;
            }
            return orderBy;
        }

        /// <summary>
        /// Adds the role description from ACS_ROLE, which JoinTableWithChild aliases as C, so the
        /// column only resolves once that join is in TableName.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            return ", C.ROLE_DESCR";
        }

        public override void JoinTableWithChild(IParam iparam)
        {
            var param = (RoleParam)iparam;
            var strType = param.JoinType.ToString();
            // The join keyword comes from the JoinType enum name, e.g. Left gives "Left join". The
            // ON clause refers to the main table as T, and a second call appends the join a second
            // time.
            TableName = TableName + $" {strType} join ACS_ROLE C ON C.ROLE_ID = T.ROLE and C.MODULE=T.MODULE ";
        }

        /// <summary>
        /// Joins EMPLOYEE on the column named by EmpNoField, using inner or right for those join
        /// types and left for every other value.
        /// </summary>
        public override void JoinTableByRole(IParam iparam)
        {
            var param = (BaseParam)iparam;
            if (param.JoinType == BaseParam.JoinTypes.Inner)
                TableName = TableName + $"inner join EMPLOYEE E ON T.{EmpNoField} = E.EMP_NO";
            else if (param.JoinType == BaseParam.JoinTypes.Right)
                TableName = TableName + $"right join EMPLOYEE E ON T.{EmpNoField} = E.EMP_NO";
            else
                TableName = TableName + $"left join EMPLOYEE E ON T.{EmpNoField} = E.EMP_NO";
        }

        /// <summary>
        /// Moves the listed roles within one flow and module from fromEmpNo to toEmpNo, narrowed by
        /// category when one is given, and returns the helper's ExecuteNonQuery result.
        /// </summary>
        public int ChangeEmpNo(string fromEmpNo, string toEmpNo, string module, string flow, string category, List<string> roles)
        {
            var strSql = new System.Text.StringBuilder();
            var conditions = new Dictionary<string, object>();
            strSql.Append(" UPDATE [ROLE] SET EMP_NO = " + DbConnToken.ParamSyntax + "TO_EMP_NO \n");
            strSql.Append(" WHERE [FLOW] = " + DbConnToken.ParamSyntax + "FLOW \n");
            strSql.Append(" AND [MODULE] = " + DbConnToken.ParamSyntax + "MODULE  \n");
            strSql.Append(" AND EMP_NO = " + DbConnToken.ParamSyntax + "FROM_EMP_NO ");
            if (!string.IsNullOrEmpty(category))
            {
                strSql.Append(" AND CATEGORY = " + DbConnToken.ParamSyntax + "FLOW_CATEGORY ");
                conditions.Add("FLOW_CATEGORY", category);
            }
            string strRole = "";
            if (roles != null && roles.Count > 0)
            {
                var index = 0;
                foreach (var role in roles)
                {
                    // Blank roles are skipped and the index only advances on roles that are kept,
                    // so the names stay contiguous: "A", " ", "B" bind ROLE_0 = "A" and ROLE_1 =
                    // "B".
                    if (!string.IsNullOrEmpty(role.Trim()))
                    {
                        var roleParam = "ROLE_" + index.ToString(CultureInfo.InvariantCulture);
                        if (strRole == "")
                            strRole = DbConnToken.ParamSyntax + roleParam;
                        else
                            strRole = strRole + "," + DbConnToken.ParamSyntax + roleParam;
                        conditions.Add(roleParam, role.Trim());
                        index++;
                    }
                }
            }
            
            // With no usable role the update never runs and 0 is returned, so an empty or
            // all-blank list changes no rows.
            if (strRole == "") return 0;
            strSql.Append(" AND [ROLE] in (" + strRole + ")  \n");
            // The remaining values are bound only after the early return, and they match the
            // placeholders written at the start.
            conditions.Add("TO_EMP_NO", toEmpNo);
            conditions.Add("FROM_EMP_NO", fromEmpNo); 
            conditions.Add("FLOW", flow);
            conditions.Add("MODULE", module);
            
            Data.Helpers.IDbHelper helper = Data.Helpers.DbHelperFactory.Instance(DbConnToken);
            var result = helper.ExecuteNonQuery(System.Data.CommandType.Text, strSql.ToString(), conditions);
            return result;
        }
    }
}
