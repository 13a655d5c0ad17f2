/*
 * Supplies query pieces for CFG_POLICY, whose table name can be replaced through the setter.
 * GetField picks all columns, a basic list, or a view list that adds the module and five file
 * columns. GetQuery filters on id, code, module, map code and language, where "_Blank" on the last
 * two selects null or empty values. GetOrderBy can order by ID.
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
	public class PolicyAdapter : BaseAdapter
	{
		string _tableName = "CFG_POLICY";
		public PolicyAdapter(DbPointer dbPointer) : base(dbPointer) { }

		public override string TableName
		{
			get
			{
				return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}

		public override string GetField(IParam iparam)
		{
			PolicyParam param = (PolicyParam)iparam;

			string ret = "*";
			// Fields values other than Basic and View keep "*".
			switch (param.Field)
			{
				case PolicyParam.Fields.Basic:
					ret = "ID, CODE, DESCRIPTION, POLICY \n";
					break;
				case PolicyParam.Fields.View:
					ret = "ID, MODULE, CODE, DESCRIPTION, POLICY, FILE1, FILE2, FILE3, FILE4, FILE5 \n";
					break;
			}
			return ret;
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			PolicyParam param = (PolicyParam)iparam;

			if (param.Query.Id != null)
			{
				conditions.Add("ID", param.Query.Id);
				queries.Add("ID={0}ID \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Code))
			{
				conditions.Add("CODE", param.Query.Code);
				queries.Add("CODE={0}CODE \n");
			}

			if (!string.IsNullOrEmpty(param.Query.Module))
			{
				conditions.Add("MODULE", param.Query.Module);
				queries.Add("MODULE={0}MODULE \n");
			}
			if (!string.IsNullOrEmpty(param.Query.MapCode))
			{
				// The sentinel adds a clause without any parameter; any other non-empty value is
				// matched exactly.
				if (param.Query.MapCode == "_Blank")
					queries.Add("(MAP_CODE IS NULL OR MAP_CODE='') \n");
				else
				{
					conditions.Add("MAP_CODE", param.Query.MapCode);
					queries.Add("MAP_CODE={0}MAP_CODE \n");
				}
			}
			if (!string.IsNullOrEmpty(param.Query.Language))
			{
				if (param.Query.Language == "_Blank")
					queries.Add("(LANGUAGE IS NULL OR LANGUAGE='') \n");
				else
				{
					conditions.Add("LANGUAGE", param.Query.Language);
					queries.Add("LANGUAGE={0}LANGUAGE \n");
				}
			}
		}

		public override string GetOrderBy(IParam iparam)
		{

			PolicyParam param = (PolicyParam)iparam;

			string ret = string.Empty;

			// Without the Id choice, the order text is empty.
			switch (param.OrderBy)
			{
				case PolicyParam.OrderBys.Id:
					ret = "ID \n";
					break;
			}

			return ret;
		}
	}
}
