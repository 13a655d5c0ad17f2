/*
 * Reads PPARA_DR with every column and no ordering, filtered by an optional year and an optional
 * pay type. GetQuery adds an equality clause and a named parameter for each value that is set, so
 * both filters apply together when both are given.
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
    public class PparaDrAdapter : BaseAdapter
    {
        public PparaDrAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get
            {
                return "PPARA_DR";
            }
        }

        public override string GetField(IParam iparam)
        {

            PparaDrParam param = (PparaDrParam)iparam;

            string ret = " * ";

            return ret;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {

            PparaDrParam param = (PparaDrParam)iparam;


            // With neither value set, no clause is added and no parameter is stored.
            if (!string.IsNullOrEmpty(param.Query.Year))
            {
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("[YEAR] = {0}YEAR  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.PayType))
            {
                // PayType is matched against the DAY_DESC column, under a parameter key of the
                // same name.
                conditions.Add("DAY_DESC", param.Query.PayType);
                queries.Add("[DAY_DESC] = {0}DAY_DESC  \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {

            PparaDrParam param = (PparaDrParam)iparam;

            string ret = string.Empty;

            return ret;
        }

    }
}
