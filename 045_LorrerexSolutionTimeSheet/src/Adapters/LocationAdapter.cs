/*
 * Turns a LocationParam into WHERE fragments for the fixed location table. Each non-empty
 * criterion adds a named value to conditions and a bracketed clause to queries.
 * DbConnToken.ParamSyntax is written directly before each parameter name rather than through a {0}
 * marker.
 */
using System.Collections.Generic;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class LocationAdapter : BaseAdapter
    {
        public LocationAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return "BRIRENEX_LOCATION"; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var prm = (LocationParam)iparam;
            if (!string.IsNullOrEmpty(prm.Query.WifiId))
            {
                conditions.Add("SSID", prm.Query.WifiId);
                queries.Add("[SSID]=" + DbConnToken.ParamSyntax + "SSID ");
            }

            if (!string.IsNullOrEmpty(prm.Query.Category))
            {
                // Category is a substring match, so "lab" is bound as "%lab%". SSID and JOB_NO
                // must match exactly.
                conditions.Add("CATEGORY", "%" + prm.Query.Category + "%");
                queries.Add("[CATEGORY] LIKE " + DbConnToken.ParamSyntax + "CATEGORY ");
            }

            if (!string.IsNullOrEmpty(prm.Query.JobNo))
            {
                conditions.Add("JOB_NO", prm.Query.JobNo);
                queries.Add("[JOB_NO]=" + DbConnToken.ParamSyntax + "JOB_NO ");
            }
        }
    }
}
