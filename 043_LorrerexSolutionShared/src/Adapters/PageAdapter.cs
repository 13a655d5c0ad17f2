/*
 * Maps page-filter criteria onto the CFG_PAGE table. GetQuery reads a PageParam and, for each
 * criterion that is set, appends a WHERE fragment to queries and its value to conditions under the
 * same name. The {0} placeholder before each name is left for the caller to fill.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using System;
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using System.Data.SqlClient;

namespace Lorrerex.Solution.Shared.Adapters
{
	public class PageAdapter : BaseAdapter
	{
		public PageAdapter(DbPointer dbPointer) : base(dbPointer) { }

		public override string TableName
		{
			get
			{
				return "CFG_PAGE";
			}
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			PageParam param = (PageParam)iparam;
			// Id is used only when positive, so zero or a negative value adds no ID filter.
			if (param.Query.Id > 0)
			{
				conditions.Add("ID", param.Query.Id);
				queries.Add("ID={0}ID");
			}
			if (!string.IsNullOrEmpty(param.Query.Page))
			{
				conditions.Add("PAGE", param.Query.Page);
				queries.Add("PAGE={0}PAGE");
			}
			if (!string.IsNullOrEmpty(param.Query.RunAt))
			{
				conditions.Add("RUNAT", param.Query.RunAt);
				// A RunAt of "Load", in any case, also matches rows with a null or empty RUNAT, so
				// pages with no value count as load-time pages; any other value needs an exact
				// match.
				queries.Add(param.Query.RunAt.Equals("Load", StringComparison.CurrentCultureIgnoreCase)? "(RUNAT is null or RUNAT ='' or RUNAT={0}RUNAT)" : "RUNAT={0}RUNAT");
			}

		}
	}
}
