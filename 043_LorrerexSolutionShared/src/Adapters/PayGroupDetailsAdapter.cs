/*
 * Supplies the query pieces for pay-group detail rows. The table name defaults to PGRP_TRX and can
 * be replaced through the setter. Every column is selected and no ordering is given. GetQuery adds
 * filters for year, pay group, period, and a date that must fall within a row's start and end
 * dates.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Data.SqlClient;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
	public class PayGroupDetailsAdapter : BaseAdapter
	{
		string _tableName = "PGRP_TRX";
		public PayGroupDetailsAdapter(DbPointer dbPointer) : base(dbPointer) { }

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
			PayGroupDetailsParam param = (PayGroupDetailsParam)iparam;

			string ret = "*";

			return ret;
		}

		public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
		{
			PayGroupDetailsParam param = (PayGroupDetailsParam)iparam;

			if (param.Query.Year != null)
			{
				// The parameter key is FYEAR while the column is [YEAR]; the key only has to match
				// the name written after {0}.
				conditions.Add("FYEAR", param.Query.Year);
				queries.Add("[YEAR]={0}FYEAR \n");
			}
			if (!string.IsNullOrEmpty(param.Query.PayGroup))
			{
				conditions.Add("PAY_GROUP", param.Query.PayGroup);
				queries.Add("PAY_GROUP = {0}PAY_GROUP \n");
			}
			if (!string.IsNullOrEmpty(param.Query.Period))
			{
				conditions.Add("PERIOD", param.Query.Period);
				queries.Add("PERIOD={0}PERIOD \n");
			}
			if (param.Query.BetweenDate != null)
			{
				conditions.Add("BETWEENDATE", param.Query.BetweenDate);
				// One parameter feeds both bounds, so a row matches when its
				// START_DATE-to-END_DATE range contains the date, with both ends included.
				queries.Add("START_DATE<={0}BETWEENDATE AND END_DATE>={0}BETWEENDATE \n");
			}
		}

		public override string GetOrderBy(IParam iparam)
		{

			PayGroupDetailsParam param = (PayGroupDetailsParam)iparam;

			string ret = string.Empty;

			return ret;
		}

	}
}
