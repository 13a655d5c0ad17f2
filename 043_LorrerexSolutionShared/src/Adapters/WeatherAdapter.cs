/*
 * Queries LOG_WEATHER from a WeatherParam, filtering on id, API name and exact date whenever each
 * is set.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class WeatherAdapter:BaseAdapter
    {
        #region Constructor

        public WeatherAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Common

        public override string TableName { get { return "LOG_WEATHER"; } }

        #endregion

        #region Partial
        
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            WeatherParam param = (WeatherParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Api))
            {
                conditions.Add("API", param.Query.Api);
                queries.Add("API={0}API \n");
            }

            // This is an exact equality on DATE, not a range.
            if (param.Query.Date != null)
            {
                conditions.Add("DATE", param.Query.Date);
                queries.Add("DATE={0}DATE \n");
            }
        }

        /// <summary>
        /// The switch has no cases, so the sort order is the empty string for every OrderBy value.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            WeatherParam param = (WeatherParam)iparam;
            var ret = string.Empty;
            
            switch (param.OrderBy)
            {
            }
            return ret;
        }
        #endregion
    }
}
