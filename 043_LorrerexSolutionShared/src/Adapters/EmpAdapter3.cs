/*
 * Builds SQL text for employee queries over EMPLOYEE aliased E: sort and group expressions, joins
 * to code, child, approval and approval-group tables, and filter conditions, mostly by editing the
 * inherited TableName. Some join methods append to TableName while JoinTableByEmp and
 * JoinTableByRole overwrite it, so call order matters: an overwriting call discards anything
 * appended before it. The approval joins splice values into quoted literals after EscapeSqlValue
 * doubles single quotes, whereas JoinQueryByEmp and GetField send values as named parameters.
 * GetCodeInUsed, GetField and SyncEmail run statements through the helper for DbConnToken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using System.Reflection;

namespace Lorrerex.Solution.Shared.Adapters
{
    public partial class EmpAdapter3 : BaseAdapter
    {
        #region GroupBy

        /// <summary>
        /// Gets the group by.
        /// </summary>
        /// <returns>The group by.</returns>
        public override string GetGroupBy(IParam iparam)
        {
            // The direct cast throws InvalidCastException when the caller passes any other IParam
            // type.
            EmpParam param = (EmpParam)iparam;

            var result = string.Empty;
            // Only the Custom value produces text; every other GroupBys value returns the empty
            // string set above.
            switch (param.GroupBy)
            {
                case EmpParam.GroupBys.Custom:
                    result = param.Column.CustomGroupBy;
                    break;
            }
            return result;
        }
        #endregion
        #region OrderBy

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <returns>The order by.</returns>
        public override string GetOrderBy(IParam iparam)
        {
            EmpParam param = (EmpParam)iparam;

            // EMP_NO is the fallback for any OrderBys value not listed in the switch.
            var result = "EMP_NO";
            switch (param.OrderBy)
            {
                case EmpParam.OrderBys.EmpNo:
                    result = "EMP_NO";
                    break;
                case EmpParam.OrderBys.EmpName:
                    result = "EMP_NAME";
                    break;
                case EmpParam.OrderBys.EmpAlias:
                    result = "EMP_ALIAS";
                    break;
                case EmpParam.OrderBys.Custom:
                    // CustomOrderBy is returned as given, unchecked and unescaped, so it may be
                    // null or any SQL expression.
                    result = param.Column.CustomOrderBy;
                    break;
            }
            return result;
        }
        #endregion

        #region Join

        /// <summary>
        /// Gets the table alias.
        /// </summary>
        public override void GetTableAlias()
        {
            // Each call appends another alias, so it must run once per build; the trailing space
            // lets a following join fragment start without its own leading space.
            this.TableName = this.TableName + " E ";
        }

        #region 关联 WithEmp

        /// <summary>
        /// Joins the field with emp.
        /// </summary>
        /// <returns>The field with emp.</returns>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            return string.Empty;
        }

        /// <summary>
        /// Joins the table with employee.
        /// </summary>
        public override void JoinTableWithEmp(IParam iparam)
        {
            // Assumes the current TableName is aliased T, since the condition reads T.EMP_NO.
            this.TableName = this.TableName + string.Format(" left join EMPLOYEE E ON T.EMP_NO = E.EMP_NO");
        }

        #endregion
        #region 关联 WithCode

        /// <summary>
        /// Joins the table with code.
        /// </summary>
        public override void JoinTableWithCode(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;
            // Default maps to empty text, giving "left  join"; any other value puts the enum name
            // between "left" and "join".
            var joinType = param.JoinType == BaseParam.JoinTypes.Default ? string.Empty : param.JoinType.ToString();
            // This fragment has no leading space, so TableName must already end in whitespace;
            // JoinField is inserted as a raw column name after E.
            this.TableName = this.TableName + string.Format("left {0} join CODE C ON E.{1} = C.CODE", joinType, param.Column.JoinField);
        }

        #endregion
        #region 关联 WithChild

        /// <summary>
        /// Joins the table with child.
        /// </summary>
        public override void JoinTableWithChild(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;
            // Unlike the code join, the default here is an inner join, and other values use the
            // enum name followed by "join".
            var joinType = param.JoinType == BaseParam.JoinTypes.Default ? "inner join" : param.JoinType.ToString() + " join";
            this.TableName = this.TableName + string.Format(joinType + " {0} C ON E.{1} = C.{2}", param.Child.TableName, param.Child.ParentField, param.Child.ChildField);
        }

        #endregion
        #region 关联 ByEmp

        /// <summary>
        /// Joins the query by emp.
        /// </summary>
        public override void JoinQueryByEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            BaseParam param = (BaseParam)iparam;
            // Dictionary.Add throws ArgumentException if BASE_EMP_NO is already present, so this
            // can run only once per conditions dictionary.
            conditions.Add("BASE_EMP_NO", param.Base.EmpNo);
            // The value travels in conditions under BASE_EMP_NO; the query text keeps the same {0}
            // prefix form that GetField passes to JoinQuery.
            queries.Add("E." + EmpNoField + " = {0}BASE_EMP_NO \n");
        }
        /// <summary>
        /// Joins the table by emp.
        /// </summary>
        public override void JoinTableByEmp(IParam iparam)
        {
            BaseParam param = (BaseParam)iparam;
            // Overwrites TableName instead of appending, so earlier joins are lost.
            this.TableName = string.Format("EMPLOYEE E");
        }
        #endregion
        #region 关联 BySup

        /// <summary>
        /// Joins the table by sup.
        /// </summary>
        public override void JoinTableBySup(IParam iparam)
        {
            // Builds derived table A of distinct EMP_NO values from CFG_APPROVAL and inner joins
            // it to E, keeping only employees that match the approval filters below.
            var stringBuilder = new StringBuilder();

            BaseParam param = (BaseParam)iparam;
            stringBuilder.Append("inner join");
            stringBuilder.Append("(");
            stringBuilder.Append("select distinct EMP_NO from CFG_APPROVAL");
            stringBuilder.Append(" ");
            stringBuilder.Append("where EMP_NO is not null");
            // GlobalFlow "1" adds no module or flow filter, DefaultFlow "1" filters by module
            // only, and otherwise both module and flow apply; each filter is added only when its
            // value is non-empty.
            if (param.Base.GlobalFlow == "1")
            {

            }
            else if (param.Base.DefaultFlow == "1")
            {
                //搜索以Module为准
                if (!string.IsNullOrEmpty(param.Base.Module))
                    stringBuilder.Append(" and MODULE = '" + EscapeSqlValue(param.Base.Module) + "'");
            }
            else
            {
                if (!string.IsNullOrEmpty(param.Base.Module))
                    stringBuilder.Append(" and MODULE = '" + EscapeSqlValue(param.Base.Module) + "'");
                if (!string.IsNullOrEmpty(param.Base.FlowType))
                    stringBuilder.Append(" and FLOW = '" + EscapeSqlValue(param.Base.FlowType) + "'");
            }
            // With Code set, EmpNo widens the match through OR inside the parentheses; without
            // Code, EmpNo narrows it through AND.
            if (!string.IsNullOrEmpty(param.Base.Code))
            {
                stringBuilder.Append(" and (");
                // Code may be comma-separated: after escaping, "A,B" becomes CODE in ('A','B').
                stringBuilder.Append("CODE in ('" + EscapeSqlValue(param.Base.Code).Replace(",", "','") + "')");
                if (!string.IsNullOrEmpty(param.Base.EmpNo))
                    stringBuilder.Append(" or SUP_NO = '" + EscapeSqlValue(param.Base.EmpNo) + "'");
                stringBuilder.Append(")");
            }
            else
            {
                if (!string.IsNullOrEmpty(param.Base.EmpNo))
                    stringBuilder.Append(" and SUP_NO = '" + EscapeSqlValue(param.Base.EmpNo) + "'");
            }
            switch (param.Base.StandIn)
            {
                case "1":
                    stringBuilder.Append(" and STANDIN_LEVEL is not null");
                    break;
                case "2":
                    break;
                default:
                    stringBuilder.Append(" and STANDIN_LEVEL is null");
                    break;
            }
            stringBuilder.Append(") as A");
            // The join has no leading space before "inner join", so TableName must already end in
            // whitespace, as GetTableAlias leaves it.
            stringBuilder.Append(" on E." + EmpNoField + " = A.EMP_NO");
            this.TableName = this.TableName + stringBuilder?.ToString();
        }
        #endregion
        #region 关联 BySupGrp

        /// <summary>
        /// Joins the table by sup grp
        /// </summary>
        public override void JoinTableBySupGroup(IParam iparam)
        {
            // Same shape as JoinTableBySup but over CFG_APPROVAL_GRP keyed on CODE; module and
            // flow apply whenever present, with no GlobalFlow or DefaultFlow cases and no Code
            // list.
            StringBuilder stringBuilder = new StringBuilder();
            BaseParam param = (BaseParam)iparam;
            stringBuilder.Append(" inner join");
            stringBuilder.Append("(");
            stringBuilder.Append("select distinct CODE from CFG_APPROVAL_GRP");
            stringBuilder.Append(" ");
            stringBuilder.Append("where CODE is not null");
            if (!string.IsNullOrEmpty(param.Base.Module))
                stringBuilder.Append(" and MODULE = '" + EscapeSqlValue(param.Base.Module) + "'");
            if (!string.IsNullOrEmpty(param.Base.FlowType))
                stringBuilder.Append(" and FLOW = '" + EscapeSqlValue(param.Base.FlowType) + "'");
            if (!string.IsNullOrEmpty(param.Base.EmpNo))
                stringBuilder.Append(" and SUP_NO = '" + EscapeSqlValue(param.Base.EmpNo) + "'");
            switch (param.Base.StandIn)
            {
                case "1":
                    stringBuilder.Append(" and STANDIN_LEVEL is not null");
                    break;
                case "2":
                    break;
                default:
                    stringBuilder.Append(" and STANDIN_LEVEL is null");
                    break;
            }
            stringBuilder.Append(") as A");
            // CustomQuery names the employee column matched to A.CODE and is inserted unescaped.
            stringBuilder.Append(" on E." + param.Column.CustomQuery + " = A.CODE");
            this.TableName = this.TableName + stringBuilder?.ToString();
        }
        #endregion

        #region 关联 ByRole

        /// <summary>
        /// Joins the table by role.
        /// </summary>
        public override void JoinTableByRole(IParam iparam)
        {
            var param = (BaseParam)iparam;
            // Like JoinTableByEmp, this overwrites TableName rather than appending to it.
            this.TableName = string.Format("EMPLOYEE E");
        }
        #endregion


        #region PrepareJoin

        /// <summary>
        /// Prepares the join.
        /// </summary>
        /// <returns>The join.</returns>
        /// <param name="text">Text.</param>
        public override string PrepareJoin(string text, string alias = "")
        {
            // An empty or null alias falls back to E so the base class builds its text against the
            // employee alias.
            if (string.IsNullOrEmpty(alias))
                alias = "E";
            return base.PrepareJoin(text, alias);
        }
        /// <summary>
        /// Prepares the join.
        /// </summary>
        /// <param name="items">Items.</param>
        /// <param name="alias">Alias.</param>
        public override void PrepareJoin(ref List<string> items, string alias = "")
        {
            // Same fallback to E as the string overload, applied before the list is handed to the
            // base class.
            if (string.IsNullOrEmpty(alias))
                alias = "E";
            base.PrepareJoin(ref items, alias);
        }

        #endregion

        #endregion


        #region Check If Code In Used

        /// <summary>
        /// 检查代码是否已经使用
        /// </summary>
        /// <returns>Data Table.</returns>
        /// <param name="code">Code.</param>
        /// <param name="item">Item.</param>
        public DataTable GetCodeInUsed(string code, CodeColumnItem item)
        {
            // Each listed column is both selected and tested against the code with OR; columns
            // DEPT and TITLE with code X give select DEPT,TITLE from EMPLOYEE where DEPT='X' or
            // TITLE='X'.
            string sql = @"select {0} from EMPLOYEE where {1}";
            string columns = "";
            string condition = "";
            for (int i = 0; i < item.Columns.Count; i++)
            {
                // Separators are added only once columns holds text, so the first column gets no
                // leading comma or "or"; with no columns, both placeholders stay empty.
                if (!string.IsNullOrEmpty(columns))
                {
                    columns = columns + ",";
                    condition = condition + " or ";
                }
                columns = columns + item.Columns[i];
                condition = condition + item.Columns[i] + "='" + EscapeSqlValue(code) + "'";
            }
            sql = string.Format(sql, columns, condition);
            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            // Returns every matching row; callers judge use by the row count or contents.
            DataTable dataTable = dbHelper.OpenTable(sql, "temp", null);
            return dataTable;
        }

        #endregion


        #region 获取员工指定字段名

        /// <summary>
        /// Gets the field of the employee.
        /// </summary>
        /// <returns>The field.</returns>
        /// <param name='empNo'>
        /// Emp no.
        /// </param>
        /// <param name='fieldName'>
        /// Field name.
        /// </param>
        public string GetField(string empNo, string fieldName)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"EMP_NO", empNo},
            };
            List<string> queries = new List<string>()
            {
              "EMP_NO={0}EMP_NO \n",
            };
            // fieldName goes into the select list raw, and the current TableName, with any alias
            // or joins already applied, supplies the FROM text.
            string sqlString = string.Format("select {0} from {1} {2}", fieldName, TableName, JoinQuery(queries));
            // No row or a null value yields the empty string; otherwise the value's text is
            // trimmed.
            string field = DbHelperFactory.Instance(this.DbConnToken).ExecuteScalar(sqlString, parameters)?.ToString().Trim() ?? string.Empty;
            return field;
        }
        #endregion


        #region 同步Email

        /// <summary>
        /// Updates the email addresses of the specified employee.
        /// </summary>
        /// <returns>The number of updated rows.</returns>
        /// <param name="empNo">Emp no.</param>
        /// <param name="email">Email.</param>
        public int SyncEmail(string empNo, string email)
        {
            // Only address rows of types '1' and '6' for this employee are updated, and the
            // affected row count is returned.
            string sqlString = "update ADDRESSES set EMAIL = '" + EscapeSqlValue(email) + "' where EMP_NO ='" + EscapeSqlValue(empNo) + "' AND ADDRESSTYPE IN ('1','6')";
            if (!string.IsNullOrEmpty(sqlString))
            {
                IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
                int result = dbHelper.ExecuteNonQuery(System.Data.CommandType.Text, sqlString);
                return result;
            }
            return 0;
        }
        #endregion

        private static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps the value inside its quoted literal, so O'Neil becomes
            // O''Neil; null stays null and concatenates as empty text.
            return value?.Replace("'", "''");
        }

    }
}
