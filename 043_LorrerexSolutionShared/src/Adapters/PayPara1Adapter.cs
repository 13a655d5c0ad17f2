/*
 * Reads and updates PAYPARA1. GetQuery applies only the first of four filters that is set, and
 * GetOrderBy can sort by year descending. Update writes one MASTEREL value to the rows for a given
 * year and to the rows matched with DBNull as the YEAR condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Shared;
using System.Data.OleDb;

namespace Lorrerex.Solution.Shared.Adapters
{
	public class PayPara1Adapter : BaseAdapter
	{
        public PayPara1Adapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get
            {
                return "PAYPARA1";
            }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PayPara1Param param = (PayPara1Param)iparam;
						// The branches form a priority chain: Id wins, then Year with PrevYear,
						// then Year alone, then ProfileCode. For example, Year "Y" with
						// ProfileCode "P" filters only on YEAR.
						if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Year) && !string.IsNullOrEmpty(param.Query.PrevYear))
            {
                conditions.Add("YEAR", param.Query.Year);
                conditions.Add("PREVYEAR", param.Query.PrevYear);
                // Both year keys feed one OR clause, so rows from either year are returned.
                queries.Add("(YEAR={0}YEAR or YEAR={0}PREVYEAR) \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("YEAR={0}YEAR \n");
            }
            else if (!string.IsNullOrEmpty(param.Query.ProfileCode))
            {
                conditions.Add("PROFILECODE", param.Query.ProfileCode);
                queries.Add("PROFILECODE={0}PROFILECODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PayPara1Param param = (PayPara1Param)iparam;

            string ret = string.Empty;

            switch (param.OrderBy)
            {
                case PayPara1Param.OrderBys.YearDesc:
                    ret = "YEAR desc";
                    break;
            }

            return ret;
        }

		/// <summary>
		/// Calls the inherited Update twice with the same field set: first for YEAR equal to year,
		/// then with DBNull.Value as the YEAR condition.
		/// </summary>
		public int Update(string pass, string year)
		{
			var fields = new Dictionary<string, object> { { "MASTEREL", pass } };
			var where = new Dictionary<string, object> { { "YEAR", year } };

			int ret = Update(fields, where);

			where = new Dictionary<string, object> { { "YEAR", DBNull.Value } };
			// ret is overwritten here, so the method returns the result of the second call only.
			ret = Update(fields, where);

			return ret;
		}
    }
}
