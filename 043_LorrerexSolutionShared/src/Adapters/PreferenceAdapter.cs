/*
 * Filters CFG_PREFERENCE rows by any mix of employee number, module, page and role. Each value
 * that is set adds an equality clause and a named parameter. All columns are selected and no
 * ordering is ever supplied.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using System.Data.SqlClient;
using System.Linq;

namespace Lorrerex.Solution.Shared.Adapters
{
	public class PreferenceAdapter : BaseAdapter
	{
		public PreferenceAdapter(DbPointer dbPointer) : base(dbPointer) { }

		public override string TableName
		{
			get
			{
				return "CFG_PREFERENCE";
			}
		}

		public override string GetField(IParam iparam)
		{
			PreferenceParam param = (PreferenceParam)iparam;

			string ret = "*";

			return ret;
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			PreferenceParam param = (PreferenceParam)iparam;
			// Empty or null values are skipped, so a PreferenceParam with no criteria adds nothing
			// here.
			if (!string.IsNullOrEmpty(param.Query.EmpNo))
			{
				conditions.Add("EMP_NO", param.Query.EmpNo);
				queries.Add("EMP_NO={0}EMP_NO \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Module))
			{
				conditions.Add("MODULE", param.Query.Module);
				queries.Add("MODULE={0}MODULE \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Page))
			{
				conditions.Add("PAGE", param.Query.Page);
				queries.Add("PAGE={0}PAGE \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Role))
			{
				conditions.Add("ROLE", param.Query.Role);
				queries.Add("ROLE={0}ROLE \n");
			}
		}

		public override string GetOrderBy(IParam iparam)
		{

			PreferenceParam param = (PreferenceParam)iparam;

			string ret = string.Empty;

			// The switch has no cases, so every OrderBy value yields an empty string.
			switch (param.OrderBy)
			{
			}

			return ret;
		}
	}
}
