/*
 * Builds SQL fragments for the LOG_RECORD table from a RecordParam. GetField chooses a single
 * column, a row count or distinct years. GetQuery appends one clause and one conditions entry per
 * filled filter. GetGroupBy and GetOrderBy each return ACTION, LOCATION or nothing. The table name
 * sits in a settable field, so the same logic can be pointed at another table.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class RecordAdapter : BaseAdapter
    {
        /// <summary>
        /// Backing store for TableName; it starts as LOG_RECORD and is replaced whenever the setter
        /// runs.
        /// </summary>
        private string _tableName = "LOG_RECORD";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public RecordAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// ACTION is bracketed because it is a SQL keyword. DistinctYear reads the year out of DATE
        /// and names it YEAR, giving one row per year present.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            RecordParam recordParam = (RecordParam)iparam;
            string fieldNames = "*";
            switch (recordParam.Field)
            {
                case RecordParam.Fields.Action:
                    fieldNames = "[ACTION]";
                    break;
                case RecordParam.Fields.Location:
                    fieldNames = "LOCATION";
                    break;
                case RecordParam.Fields.Count:
                    fieldNames = "count(ID)";
                    break;
                case RecordParam.Fields.DistinctYear:
                    fieldNames = "DISTINCT YEAR(DATE) AS YEAR \n";
                    break;
            }
            return fieldNames;
        }

        /// <summary>
        /// Every key added to conditions matches the name after {0} in its clause, so renaming only
        /// one side breaks the pairing. The date filters form an inclusive range: GreaterEqualDate
        /// gives DATE &gt;= start and LesserEqualDate gives DATE &lt;= end, each only when set.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            RecordParam recordParam = (RecordParam)iparam;
            if (!string.IsNullOrEmpty(recordParam.Query.UserId))
            {
                conditions.Add("USER_ID", recordParam.Query.UserId);
                queries.Add("USER_ID = {0}USER_ID  \n");
            }

            if (!string.IsNullOrEmpty(recordParam.Query.EmpNo))
            {
                conditions.Add("EMP_NO", recordParam.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO  \n");
            }

            if (!string.IsNullOrEmpty(recordParam.Query.Module))
            {
                conditions.Add("MODULE", recordParam.Query.Module);
                queries.Add("MODULE = {0}MODULE  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Action))
            {
                conditions.Add("ACTION", recordParam.Query.Action);
                queries.Add("[ACTION] = {0}ACTION  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Location))
            {
                conditions.Add("LOCATION", recordParam.Query.Location);
                queries.Add("LOCATION = {0}LOCATION  \n");
            }

            if (recordParam.Query.GreaterEqualDate != null)
            {
                conditions.Add("START_DATE", recordParam.Query.GreaterEqualDate);
                queries.Add("[DATE] >= {0}START_DATE  \n");
            }
            if (recordParam.Query.LesserEqualDate != null)
            {
                conditions.Add("END_DATE", recordParam.Query.LesserEqualDate);
                queries.Add("[DATE] <= {0}END_DATE  \n");
            }
            if (recordParam.Query.RecordId != null)
            {
                conditions.Add("RECORD_ID", recordParam.Query.RecordId);
                queries.Add("RECORD_ID = {0}RECORD_ID  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Key1))
            {
                conditions.Add("KEY1", recordParam.Query.Key1);
                // The column is upper-cased but the parameter is bound as given, so on a
                // case-sensitive collation only an upper-case key can match.
                queries.Add("UPPER(KEY1) = {0}KEY1  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Key2))
            {
                conditions.Add("KEY2", recordParam.Query.Key2);
                queries.Add("UPPER(KEY2) = {0}KEY2  \n");
            }
            if (!string.IsNullOrEmpty(recordParam.Query.Key3))
            {
                conditions.Add("KEY3", recordParam.Query.Key3);
                queries.Add("UPPER(KEY3) = {0}KEY3  \n");
            }
        }
        /// <summary>
        /// Returns an empty string when neither grouping is chosen.
        /// </summary>
        public override string GetGroupBy(IParam iparam)
        {
            RecordParam recordParam = (RecordParam)iparam;
            string groupBy = string.Empty;
            switch (recordParam.GroupBy)
            {
                case RecordParam.GroupBys.Action:
                    groupBy = "[ACTION]";
                    break;
                case RecordParam.GroupBys.Location:
                    groupBy = "LOCATION";
                    break;
            }
            return groupBy;
        }

        /// <summary>
        /// Offers the same choices as GetGroupBy; an empty string means no ordering.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            RecordParam recordParam = (RecordParam)iparam;
            string orderBy = string.Empty;
            switch (recordParam.OrderBy)
            {
                case RecordParam.OrderBys.Action:
                    orderBy = "[ACTION]";
                    break;
                case RecordParam.OrderBys.Location:
                    orderBy = "LOCATION";
                    break;
            }
            return orderBy;
        }
    }
}
