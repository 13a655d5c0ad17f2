/*
 * Builds the SQL pieces for reading CL_LOG rows: every column or just ID, filters on ID, employee
 * number and a time span, and a sort by ID.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public  sealed class LogAdapter : BaseAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_LOG";
        #endregion

        #region Constructor
        public LogAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Override Methods
        public override string GetField(IParam iparam)
        {
            var param = (LogParam)iparam;

            // The star is kept unless Basic is asked for.
            var sql = "*";

            switch (param.Field)
            {
                case LogParam.Fields.Basic:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // The cast throws InvalidCastException when any other param type is passed.
            var param = (LogParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // An empty employee number is treated like none and adds no filter.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
            // BETWEEN includes both ends, with Item1 as the lower bound and Item2 as the upper, so
            // a span with Item1 later than Item2 matches no rows.
            if(param.Query.BetweenTime != null)
            {
                conditions.Add("TIME1", param.Query.BetweenTime.Item1);
                conditions.Add("TIME2", param.Query.BetweenTime.Item2);
                queries.Add("DATETIME between {0}TIME1 and {0}TIME2 \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (LogParam)iparam;
            var sql = string.Empty;

            // Only Id has a sort; other values return empty text.
            switch (param.OrderBy)
            {
                case LogParam.OrderBys.Id: sql = "ID \n"; break;
            }

            return sql;
        }
       
        #endregion
    }
}
