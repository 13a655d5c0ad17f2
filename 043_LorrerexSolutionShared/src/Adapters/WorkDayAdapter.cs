/*
 * Queries the STDATE table from a WorkDayParam. It offers a basic column set, filters on id, exact
 * date, date range and state code, and a sort by date and then state. The state filter has two
 * marker values that expand to fixed SQL instead of a parameter.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class WorkDayAdapter:BaseAdapter
    {
        #region Constructor

        public WorkDayAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Common

        public override string TableName { get { return "STDATE"; } }

        #endregion

        #region Partial

        public override string GetField(IParam iparam)
        {
            WorkDayParam param = (WorkDayParam)iparam;
            var ret = "*";
            switch (param.Field)
            {
                case WorkDayParam.Fields.Basic:
                    // The Basic set returns just the state code, date and work code. Every other
                    // Field value selects all columns.
                    ret = "STATE_CODE,DATE,WORKCODE \n ";
                    break;
            }
            return ret;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            WorkDayParam param = (WorkDayParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]={0}ID \n");
            }

            if (param.Query.Date != null)
            {
                // Date, GreaterEqualDate and LesserEqualDate are nullable, so .Value passes the
                // unwrapped date. They can be combined, which gives an exact day or an inclusive
                // range.
                conditions.Add("DATE", param.Query.Date.Value);
                queries.Add("DATE={0}DATE \n");
            }

            if (param.Query.GreaterEqualDate != null)
            {
                conditions.Add("START_DATE", param.Query.GreaterEqualDate.Value);
                queries.Add("DATE>={0}START_DATE \n");
            }
            if (param.Query.LesserEqualDate != null)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate.Value);
                queries.Add("DATE<={0}END_DATE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.State))
            {
                // "_Blank" matches rows with an empty or NULL STATE_CODE, and "_BlankNone" also
                // matches 'NONE'. Neither adds an entry to conditions. Any other text is an exact
                // match on STATE_CODE.
                if (param.Query.State == "_Blank")
                    queries.Add("(STATE_CODE = '' or STATE_CODE is null) \n");
                else if (param.Query.State == "_BlankNone")
                    queries.Add("(STATE_CODE = '' or STATE_CODE is null or STATE_CODE = 'NONE') \n");
                else
                {
                    conditions.Add("STATE_CODE", param.Query.State);
                    queries.Add("STATE_CODE={0}STATE_CODE \n");
                }
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            WorkDayParam param = (WorkDayParam)iparam;
            var ret = string.Empty;
            switch (param.OrderBy)
            {
                case WorkDayParam.OrderBys.Date_StateCode:
                    ret = "[DATE], STATE_CODE";
                    break;
            }
            return ret;
        }
        #endregion
    }
}
