/*
 * Builds the CFG_PARAM query from a ParamParam. GetField returns either every column or a fixed
 * token column list. GetQuery turns each set criterion into a WHERE fragment plus a named
 * parameter value, and GetOrderBy maps the chosen ordering to column text. List criteria expand to
 * one numbered parameter per element, and a "_Blank" value on some criteria selects empty or null
 * columns instead of matching a value. All fragments share one conditions dictionary, so every key
 * added must be unique in it.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
	public partial class ParamAdapter : BaseAdapter
	{
		public ParamAdapter(DbPointer dbPointer) : base(dbPointer) { }

		public override string TableName
		{
			get
			{
				return "CFG_PARAM";
			}
		}

		public override string GetField(IParam iparam)
		{
			ParamParam param = (ParamParam)iparam;

			string ret = "*";
			// Only the Token choice narrows the columns; every other Fields value falls back to
			// "*".
			if (param.Field == ParamParam.Fields.Token)
				ret = "CODE,VALUE1,VALUE2,VALUE3,CATEGORY,GROUPING,SORT_NO,ROLE,GENRE,MODULE";
			return ret;
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			ParamParam param = (ParamParam)iparam;

			// A non-empty InModules list takes precedence over the single Module value, which is
			// then ignored.
			if (param.Query.InModules != null && param.Query.InModules.Count > 0)
			{
				string inModules = "";
				for (int i = 0; i < param.Query.InModules.Count; i++)
				{
					if (inModules == "")
					{
						// For example, InModules ["HR ", "PAY"] yields "[MODULE] in
						// (MODULE_0,MODULE_1)", with ParamSyntax before each name and values "HR"
						// and "PAY". The invariant culture keeps the index digits the same under
						// any culture.
						inModules = DbConnToken.ParamSyntax + "MODULE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						inModules = inModules + "," + DbConnToken.ParamSyntax + "MODULE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					// Dictionary.Add throws if the key already exists, so a conditions dictionary
					// passed in that already holds MODULE_n keys fails here.
					conditions.Add("MODULE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InModules[i].Trim());
				}
				queries.Add("[MODULE] in (" + inModules + ") \n");
			}
			else if (!string.IsNullOrEmpty(param.Query.Module))
			{
				conditions.Add("MODULE", param.Query.Module);
				queries.Add("MODULE={0}MODULE \n");
			}
			// Expands the same way as modules, using CODE_n keys; a non-empty InCode overrides
			// Code.
			if (param.Query.InCode != null && param.Query.InCode.Count > 0)
			{
				string inCodes = "";
				for (int i = 0; i < param.Query.InCode.Count; i++)
				{
					if (inCodes == "")
					{
						inCodes = DbConnToken.ParamSyntax + "CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						inCodes = inCodes + "," + DbConnToken.ParamSyntax + "CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					conditions.Add("CODE_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture), param.Query.InCode[i].Trim());
				}
				queries.Add("[CODE] in (" + inCodes + ") \n");
			}
			else if (!string.IsNullOrEmpty(param.Query.Code))
			{
				conditions.Add("CODE", param.Query.Code);
				queries.Add("[CODE]={0}CODE \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Value1))
			{
				conditions.Add("VALUE1", param.Query.Value1);
				queries.Add("VALUE1={0}VALUE1 \n");
			}
			// "_Blank" adds no parameter and matches an empty or null VALUE2.
			if (param.Query.Value2 == "_Blank")
			{
				queries.Add("(VALUE2 = '' or  VALUE2 is null) \n");
			}
			else if (!string.IsNullOrEmpty(param.Query.Value2))
			{
				conditions.Add("VALUE2", param.Query.Value2);
				queries.Add("VALUE2={0}VALUE2 \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Value3))
			{
				conditions.Add("VALUE3", param.Query.Value3);
				queries.Add("VALUE3={0}VALUE3 \n");
			}
			// The same "_Blank" rule applies to CATEGORY.
			if (param.Query.Category == "_Blank")
			{
				queries.Add("(CATEGORY = '' or CATEGORY is null) \n");
			}
			else if (!string.IsNullOrEmpty(param.Query.Category))
			{
				conditions.Add("CATEGORY", param.Query.Category);
				queries.Add("CATEGORY={0}CATEGORY \n");
			}
			// LikeCategory can be combined with Category; both clauses are added when both are
			// set.
			if (!string.IsNullOrEmpty(param.Query.LikeCategory))
			{
				conditions.Add("LIKE_CATEGORY", param.Query.LikeCategory);
				queries.Add("CATEGORY LIKE '%' + {0}LIKE_CATEGORY + '%' \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Genre))
			{
				conditions.Add("GENRE", param.Query.Genre);
				queries.Add("GENRE={0}GENRE \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Role))
			{
				conditions.Add("ROLE", param.Query.Role);
				queries.Add("ROLE={0}ROLE \n");
			}
			// VISIBLE is filtered only when IsCheckVisible is true, so IsVisible alone has no
			// effect.
			if (param.Query.IsCheckVisible)
			{
				conditions.Add("VISIBLE", param.Query.IsVisible);
				queries.Add("VISIBLE={0}VISIBLE \n");
			}
			if (param.Query.Id != null)
			{
				conditions.Add("ID", param.Query.Id);
				queries.Add("ID={0}ID \n");
			}
		}





		public override string GetOrderBy(IParam iparam)
		{

			ParamParam param = (ParamParam)iparam;

			string ret = string.Empty;

			// An OrderBy value not listed here leaves the string empty.
			switch (param.OrderBy)
			{
				case ParamParam.OrderBys.SortNo:
					ret = "SORT_NO";
					break;
				case ParamParam.OrderBys.Code:
					ret = "CODE";
					break;
				case ParamParam.OrderBys.Role_SortNo:
					ret = " [ROLE], [SORT_NO] ";
					break;
				case ParamParam.OrderBys.Code_SortNo:
					ret = " [CODE], [SORT_NO] ";
					break;
				case ParamParam.OrderBys.VALUE1:
					ret = "VALUE1";
					break;
			}

			return ret;
		}
	}
}
