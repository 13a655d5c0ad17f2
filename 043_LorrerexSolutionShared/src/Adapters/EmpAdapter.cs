/*
 * Builds SQL fragments for queries against the EMPLOYEE table, aliased E, and runs a few direct
 * reads and updates. Callers first set or extend TableName through GetTableAlias or one of the
 * JoinTable methods. They then take the clause strings from GetGroupBy, GetOrderBy and
 * JoinQueryByEmp. The JoinTable methods share TableName: most append a join to it, while
 * JoinTableByEmp and JoinTableByRole replace it with "EMPLOYEE E". Values put straight into SQL
 * text pass through EscapeSql, which doubles single quotes.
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

namespace Lorrerex.Solution.Shared.Adapters
{
	/// <summary>
	/// 人事数据提供接口
	/// </summary>
	public partial class EmpAdapter : BaseAdapter
	{
		/// <summary>
		/// 得到GroupBy子句
		/// </summary>
		/// <param name="iparam">XParam</param>
		/// <returns>GroupBy子句</returns>
		public override string GetGroupBy(IParam iparam)
		{
			var param = (EmpParam)iparam;
			// Stays empty unless GroupBy is Custom, so grouping only comes from the column's
			// CustomGroupBy text.
			string groupBy = string.Empty;
			switch (param.GroupBy)
			{
				case EmpParam.GroupBys.Custom:
					groupBy = param.Column.CustomGroupBy;
					break;
				default:
					break;
			}
			return groupBy;
		}

		/// <summary>
		/// 得到OrderBy子句
		/// </summary>
		/// <param name="iparam">XParam</param>
		/// <returns>OrderBy子句</returns>
		public override string GetOrderBy(IParam iparam)
		{
			var param = (EmpParam)iparam;
			// Any OrderBy value not matched below falls back to ordering by EMP_NO.
			string orderBy = "EMP_NO";
			switch (param.OrderBy)
			{
				case EmpParam.OrderBys.EmpNo:
					orderBy = "EMP_NO";
					break;
				case EmpParam.OrderBys.EmpName:
					orderBy = "EMP_NAME";
					break;
				case EmpParam.OrderBys.EmpAlias:
					orderBy = "EMP_ALIAS";
					break;
				case EmpParam.OrderBys.Custom:
					orderBy = param.Column.CustomOrderBy;
					break;
				default:
					break;
			}
			return orderBy;
		}

		/// <summary>
		/// 得到表名称别名
		/// </summary>
		public override void GetTableAlias()
		{
			// Appends the alias E so the "E." prefixes used by the other join and query builders
			// resolve against this table.
			this.TableName = this.TableName + " E ";
		}

		/// <summary>
		/// 关联人事主表需要的字段
		/// </summary>
		/// <param name="iparam">XParam</param>
		/// <returns>字段</returns>
		public override string JoinFieldWithEmp(IParam iparam)
		{
			return string.Empty;
		}

		/// <summary>
		/// 关联其他表
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableWithEmp(IParam iparam)
		{
			// Joins on T.EMP_NO, so the table already in TableName must carry the alias T.
			this.TableName = this.TableName + string.Format(@" left join EMPLOYEE E ON T.EMP_NO = E.EMP_NO");
		}

		/// <summary>
		/// 关联代码表
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableWithCode(IParam iparam)
		{
			var param = (BaseParam)iparam;
			// Default adds no join keyword, giving "left  join"; any other value puts its enum
			// name between "left" and "join".
			string joinType = param.JoinType == BaseParam.JoinTypes.Default ? string.Empty : param.JoinType.ToString();
			this.TableName = this.TableName + string.Format(@"left {0} join CODE C ON E.{1} = C.CODE", joinType, param.Column.JoinField);
		}

		/// <summary>
		/// 关联子表
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableWithChild(IParam iparam)
		{
			var param = (BaseParam)iparam;
			// Default becomes "inner join"; any other JoinType gives its enum name followed by "
			// join".
			string joinType = param.JoinType == BaseParam.JoinTypes.Default ? "inner join" : param.JoinType + " join";
			this.TableName = this.TableName + string.Format(joinType + @" {0} C ON E.{1} = C.{2}", param.Child.TableName, param.Child.ParentField, param.Child.ChildField);
		}

		/// <summary>
		/// 针对员工的条件必须在子类实现
		/// </summary>
		/// <param name="iparam">XParam</param>
		/// <param name="queries">queries</param>
		/// <param name="conditions">conditions</param>
		public override void JoinQueryByEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			var param = (BaseParam)iparam;
			// The key BASE_EMP_NO must match the name after {0} in the query text so the two can
			// be paired.
			conditions.Add("BASE_EMP_NO", param.Base.EmpNo);
			queries.Add("E." + this.EmpNoField + " = {0}BASE_EMP_NO \n");
		}

		/// <summary>
		/// 按照员工条件必须在子类中实现
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableByEmp(IParam iparam)
		{
			var param = (BaseParam)iparam;
			// Replaces TableName outright rather than appending, so any earlier joins are dropped.
			this.TableName = "EMPLOYEE E";
		}

		/// <summary>
		/// 按照上级条件必须在子类中实现
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableBySup(IParam iparam)
		{
			// Builds an inner join to derived table A, the distinct EMP_NO values from
			// CFG_APPROVAL, which keeps only employees listed there.
			var sb = new StringBuilder();
			var param = (BaseParam)iparam;
			sb.Append(@"inner join");
			sb.Append("(");
			sb.Append("select distinct EMP_NO from CFG_APPROVAL");
			sb.Append(@" ");
			sb.Append(@"where EMP_NO is not null");
			// When GlobalFlow is "1" no module or flow filter is added. DefaultFlow "1" filters by
			// module only, and otherwise both module and flow are used.
			if (param.Base.GlobalFlow == "1")
			{

			}
			else if (param.Base.DefaultFlow == "1")
			{
				if (!string.IsNullOrEmpty(param.Base.Module)) sb.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
			}
			else
			{
				if (!string.IsNullOrEmpty(param.Base.Module)) sb.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
				if (!string.IsNullOrEmpty(param.Base.FlowType)) sb.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
			}

			if (!string.IsNullOrEmpty(param.Base.Code))
			{
				sb.Append(" and (");
				// Escaping runs before the split, so Code "A,B" becomes CODE in ('A','B') and
				// matches each listed code.
				sb.Append("CODE in ('" + EscapeSql(param.Base.Code).Replace(",", "','") + "')");
				// With a code list, rows match either a listed code or the supervisor, because of
				// the parenthesised OR.
				if (!string.IsNullOrEmpty(param.Base.EmpNo)) sb.Append(" or SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
				sb.Append(")");
			}
			else
			{
				if (!string.IsNullOrEmpty(param.Base.EmpNo)) sb.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
			}
			switch (param.Base.StandIn)
			{
				case "1":
					sb.Append(" and STANDIN_LEVEL is not null");
					break;
				case "2":
					break;
				default:
					sb.Append(" and STANDIN_LEVEL is null");
					break;
			}
			sb.Append(") as A");
			sb.Append(" on E." + this.EmpNoField + " = A.EMP_NO");
			this.TableName = this.TableName + sb;
		}

		/// <summary>
		/// 按照上级自定义项条件必须在子类中实现
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableBySupGroup(IParam iparam)
		{
			var sb = new StringBuilder();
			var param = (BaseParam)iparam;
			sb.Append(" inner join");
			sb.Append("(");
			sb.Append("select distinct CODE from CFG_APPROVAL_GRP");
			sb.Append(@" ");
			sb.Append(@"where CODE is not null");
			if (!string.IsNullOrEmpty(param.Base.Module)) sb.Append(" and MODULE = '" + EscapeSql(param.Base.Module) + "'");
			if (!string.IsNullOrEmpty(param.Base.FlowType)) sb.Append(" and FLOW = '" + EscapeSql(param.Base.FlowType) + "'");
			if (!string.IsNullOrEmpty(param.Base.EmpNo)) sb.Append(" and SUP_NO = '" + EscapeSql(param.Base.EmpNo) + "'");
			switch (param.Base.StandIn)
			{
				case "1":
					sb.Append(" and STANDIN_LEVEL is not null");
					break;
				case "2":
					break;
				default:
					sb.Append(" and STANDIN_LEVEL is null");
					break;
			}
			sb.Append(") as A");
			// Joins the employee column named by Column.CustomQuery against A.CODE, so that
			// setting must hold a column name.
			sb.Append(" on E." + param.Column.CustomQuery + " = A.CODE");
			this.TableName = this.TableName + sb;
		}

		/// <summary>
		/// 关联角色
		/// </summary>
		/// <param name="iparam">XParam</param>
		public override void JoinTableByRole(IParam iparam)
		{
			var param = (BaseParam)iparam;
			// Like JoinTableByEmp, this resets TableName to the bare aliased EMPLOYEE table.
			this.TableName = "EMPLOYEE E";
		}

		/// <summary>
		/// 为字段名称添加表名称
		/// </summary>
		/// <param name="text">字段名称</param>
		/// <param name="alias">表名称</param>
		/// <returns>添加表名称后的字段名称</returns>
		public override string PrepareJoin(string text, string alias = "")
		{
			// An empty alias becomes E before the base call, matching the alias set by
			// GetTableAlias.
			if (string.IsNullOrEmpty(alias)) alias = "E";
			return base.PrepareJoin(text, alias);
		}

		/// <summary>
		/// 为字段名称添加表名称
		/// </summary>
		/// <param name="items">字段名称</param>
		/// <param name="alias">表名称</param>
		public override void PrepareJoin(ref List<string> items, string alias = "")
		{
			if (string.IsNullOrEmpty(alias)) alias = "E";
			base.PrepareJoin(ref items, alias);
		}


		public DataTable GetCodeInUsed(string code, CodeColumnItem item)
		{
			// The same code is checked against every column with OR. For example, columns DEPT and
			// TITLE with code A1 give "select DEPT,TITLE from EMPLOYEE where DEPT='A1' or
			// TITLE='A1'".
			string sql = @"select {0} from EMPLOYEE where {1}";
			string fields = "";
			string condition = "";
			for (int i = 0; i < item.Columns.Count; i++)
			{
				// The separators are added only after the first column, so neither part starts
				// with a comma or "or".
				if (!string.IsNullOrEmpty(fields))
				{
					fields += ",";
					condition += " or ";
				}
				fields += item.Columns[i];
				condition = condition + item.Columns[i] + "='" + EscapeSql(code) + "'";
			}
			sql = string.Format(sql, fields, condition);
			IDbHelper d = DbHelperFactory.Instance(DbConnToken);
			var dt = d.OpenTable(sql, "temp");
			return dt;
		}

		public string GetField(string empNo, string fieldName)
		{
			Dictionary<string, object> pars = new Dictionary<string, object>
			{
				{ "EMP_NO", empNo }
			};
			List<string> queries = new List<string>
			{
					"EMP_NO={0}EMP_NO \n",
			};
			// fieldName and TableName go straight into the SQL text, while empNo is passed as the
			// EMP_NO parameter.
			string sql = string.Format("select {0} from {1} {2}", fieldName, TableName, JoinQuery(queries));
			// Convert.ToString turns a null result into an empty string, so Trim never runs on
			// null.
			return Convert.ToString(Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, pars)).Trim();
		}

		public int SyncEmail(string empNo, string email)
		{
			// Only address rows with ADDRESSTYPE 1 or 6 for this employee get the new email.
			string sql = @"update ADDRESSES set EMAIL = '" + EscapeSql(email) + "' where EMP_NO ='" + EscapeSql(empNo) + "' AND ADDRESSTYPE IN ('1','6')";
			if (!string.IsNullOrEmpty(sql))
			{
				var d = DbHelperFactory.Instance(DbConnToken);
				// Returns the count from the helper's ExecuteNonQuery for this update.
				int result = d.ExecuteNonQuery(System.Data.CommandType.Text, sql);

				return result;
			}
			else
			{
				return 0;
			}
		}

		private static string EscapeSql(string value)
		{
			// Doubles each single quote, so O'Neil becomes O''Neil inside a quoted literal; null
			// is returned unchanged.
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
