/*
 * Builds the SQL pieces for reading CL_JOURNAL rows: filters on ID, on a DATE_TIME range and on a
 * null-or-failed status, plus a sort by ID or DATE_TIME. The ID filter uses the {0} placeholder,
 * but the date filters write DbConnToken.ParamSyntax straight into the fragment before the
 * parameter name.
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
    public sealed class JournalAdapter : BaseAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_JOURNAL";
        #endregion

        #region Constructor
        public JournalAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Override Methods
        public override string GetField(IParam iparam)
        {
            var param = (JournalParam)iparam;

            // Only Basic narrows to the ID column; otherwise every column is read.
            var sql = "*";

            switch (param.Field)
            {
                case JournalParam.Fields.Basic:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (JournalParam)iparam;
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Both bounds are inclusive and bind separate keys, so either can be set alone, or
            // both together for a closed range.
            if (param.Query.GreaterEqualDateTime.HasValue)
            {
                conditions.Add("FROM_DATE_TIME", param.Query.GreaterEqualDateTime);
                // These fragments, and the status one below, end without a newline, unlike the ID
                // fragment.
                queries.Add("[DATE_TIME] >=" + DbConnToken.ParamSyntax + "FROM_DATE_TIME ");
            }
            if (param.Query.LesserEqualDateTime.HasValue)
            {
                conditions.Add("TO_DATE_TIME", param.Query.LesserEqualDateTime);
                queries.Add("[DATE_TIME] <=" + DbConnToken.ParamSyntax + "TO_DATE_TIME ");
            }
            // Selects rows whose status is null, empty or exactly Fail, and binds no value.
            if (param.Query.IsNullOrFailStatus)
            {
                queries.Add("([STATUS] is null or [STATUS]='' or [STATUS]='Fail')");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (JournalParam)iparam;
            var sql = string.Empty;

            // Any OrderBys value without a case gives empty text.
            switch (param.OrderBy)
            {
                case JournalParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
                case JournalParam.OrderBys.DateTime:
                    sql = "DATE_TIME";
                    break;
            }

            return sql;
        }
        #endregion

    }
}
