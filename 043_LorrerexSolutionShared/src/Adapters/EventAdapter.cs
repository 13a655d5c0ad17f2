/*
 * Builds the filters and ordering for reads of the LOG_EVENT table from the same ErrorParam shape
 * used for the error log, so callers must pass an ErrorParam or the casts throw. GetField always
 * returns *. GetQuery adds one fragment and value per criterion that is set, and GetOrderBy picks
 * a sort clause. User and location compare case-insensitively through UPPER, while MODULE matches
 * exactly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Data;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class EventAdapter : BaseAdapter
    {

        public EventAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName => "LOG_EVENT";

        public override string GetField(IParam iparam)
        {
            ErrorParam param = (ErrorParam)iparam;
            string result = " * ";

            return result;

        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ErrorParam param = (ErrorParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("[MODULE] = {0}MODULE  \n");
            }

            // The value is upper-cased here and the column in SQL, so mixed-case input such as Abc
            // still matches a stored ABC.
            if (!string.IsNullOrEmpty(param.Query.UserId))
            {
                conditions.Add("USER_ID", param.Query.UserId.ToUpper());
                queries.Add("UPPER([USER_ID]) = {0}USER_ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Location))
            {
                conditions.Add("LOCATION", param.Query.Location.ToUpper());
                queries.Add("UPPER([LOCATION]) = {0}LOCATION \n");
            }

            // Inclusive bounds on DATE; setting both gives a closed range, and setting one leaves
            // the other side open.
            if (param.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("STARTDATE", param.Query.GreaterEqualDate);
                queries.Add("[DATE] >= {0}STARTDATE  \n");
            }

            if (param.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("ENDDATE", param.Query.LesserEqualDate);
                queries.Add("[DATE] <= {0}ENDDATE  \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            ErrorParam param = (ErrorParam)iparam;
            string result = string.Empty;

            // Location sorts by location; DateTime sorts ascending and dATEtIME descending on DATE
            // then TIME; other values return an empty string.
            switch (param.OrderBy)
            {
                case ErrorParam.OrderBys.Location:
                    result = "LOCATION";
                    break;
                case ErrorParam.OrderBys.DateTime:
                    result = "[DATE], [TIME]";
                    break;
                case ErrorParam.OrderBys.dATEtIME:
                    result = "[DATE] desc, [TIME] desc";
                    break;
            }

            return result;
        }
    }
}
