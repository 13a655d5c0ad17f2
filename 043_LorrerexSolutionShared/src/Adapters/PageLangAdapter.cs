/*
 * Maps filters onto the CFG_PAGE_LANG table. GetQuery casts the parameter to PageLangParam and,
 * for each criterion that is set, adds a named value to conditions and a matching clause to
 * queries.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using System.Data.SqlClient;

namespace Lorrerex.Solution.Shared.Adapters
{
	public class PageLangAdapter : BaseAdapter
	{
		public PageLangAdapter(DbPointer dbPointer) : base(dbPointer) { }

		public override string TableName
		{
			get
			{
				return "CFG_PAGE_LANG";
			}
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			PageLangParam param = (PageLangParam)iparam;
			// LinkId is checked only against null, so any non-null value, zero included, becomes a
			// filter.
			if (param.Query.LinkId != null)
			{
				conditions.Add("LINK_ID", param.Query.LinkId);
				queries.Add("LINK_ID={0}LINK_ID");
			}
			if (!string.IsNullOrEmpty(param.Query.Language))
			{
				conditions.Add("LANGUAGE", param.Query.Language);
				queries.Add("LANGUAGE={0}LANGUAGE");
			}
			if (!string.IsNullOrEmpty(param.Query.Key))
			{
				conditions.Add("KEY", param.Query.Key);
				// KEY is a reserved word in T-SQL, so the column name is bracketed; the parameter
				// name after {0} stays bare.
				queries.Add("[KEY]={0}KEY");
			}
			if (!string.IsNullOrEmpty(param.Query.Page))
			{
				conditions.Add("PAGE", param.Query.Page);
				queries.Add("PAGE={0}PAGE");
			}

		}
	}
}
