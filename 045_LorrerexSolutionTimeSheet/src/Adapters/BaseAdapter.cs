/*
 * Extends the shared base adapter with helpers that the time sheet adapters use to build filters
 * and parameter sets. Each Add*Query method appends clause text to queries and the matching values
 * to conditions, writing {0} before each parameter name. GetDictionary merges set values with
 * where values into one parameter set for a single statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class BaseAdapter : Shared.Adapters.BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get; set; }

        /// <summary>
        /// Udt1 is the set list of an update whose where values come second in GetDictionary.
        /// </summary>
        public new enum Operation { InsertKeys, InsertValues, Update, Where, Udt1 }

        /// <summary>
        /// Udt1 maps to the shared Update operation. Every other member is cast by its underlying
        /// number, so it maps to the shared member at the same position.
        /// </summary>
        protected string GetSqlString(Operation op, Dictionary<string, object> values)
        {
            return GetSqlString(op == Operation.Udt1 ? Lorrerex.Shared.Adapters.BaseAdapter.Operation.Update : (Lorrerex.Shared.Adapters.BaseAdapter.Operation)op, values);
        }

        /// <summary>
        /// Column values of a new row of the entity.
        /// </summary>
        protected Dictionary<string, object> GetInsert(BaseEntity ent)
        {
            return GetValues(ent, false);
        }

        /// <summary>
        /// The changed column values and the key of the entity's row.
        /// </summary>
        protected Tuple<Dictionary<string, object>, Dictionary<string, object>> GetUpdate(BaseEntity ent)
        {
            return Tuple.Create(GetValues(ent, true), GetKey(ent));
        }

        /// <summary>
        /// Filters column by value: "_Blank" matches an empty column, no value adds no filter.
        /// </summary>
        protected void AddQuery(List<string> queries, Dictionary<string, object> conditions, string column, object value)
        {
            // A non-string value such as 0 always adds a filter; only null and the empty string
            // are skipped. For example, column SHIFT with value D gives [SHIFT]={0}SHIFT and adds
            // SHIFT = D to conditions.
            if ((value as string) == "_Blank") queries.Add("(" + column + " = '' or " + column + " is null) \n");
            else if (value != null && (value as string) != string.Empty)
            {
                conditions.Add(column, value);
                queries.Add("[" + column + "]={0}" + column + " \n");
            }
        }

        /// <summary>
        /// Filters column to the values of the list, each its own parameter; an empty list adds no
        /// filter.
        /// </summary>
        protected void AddInQuery<T>(List<string> queries, Dictionary<string, object> conditions, string column, List<T> values)
        {
            // Two values for column CODE give CODE in ({0}IN_CODE_0, {0}IN_CODE_1), with IN_CODE_0
            // and IN_CODE_1 added to conditions. Calling it twice for the same column throws on
            // the repeated names.
            if (values == null || values.Count == 0) return;
            var names = new List<string>();
            for (int i = 0; i < values.Count; i++)
            {
                names.Add("{0}IN_" + column + "_" + i);
                conditions.Add("IN_" + column + "_" + i, values[i]);
            }
            queries.Add(column + " in (" + string.Join(", ", names) + ") \n");
        }

        /// <summary>
        /// Filters column from (inclusive) and to (inclusive); a null bound is left open.
        /// </summary>
        protected void AddRangeQuery(List<string> queries, Dictionary<string, object> conditions, string column, object from, object to)
        {
            // Column DATE gets the names FROM_DATE and TO_DATE, so they never clash with the plain
            // DATE name that AddQuery uses.
            if (from != null) { conditions.Add("FROM_" + column, from); queries.Add(column + " >= {0}FROM_" + column + " \n"); }
            if (to != null) { conditions.Add("TO_" + column, to); queries.Add(column + " <= {0}TO_" + column + " \n"); }
        }

        /// <summary>
        /// One parameter set from the set values and the where values; a name in both keeps the
        /// set value.
        /// </summary>
        protected Dictionary<string, object> GetDictionary(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            // Builds a new dictionary, so neither input is changed. The values are copied first,
            // and a where value is added only when its name is not already taken.
            var result = new Dictionary<string, object>(values);
            foreach (var kv in conditions.Where(kv => !result.ContainsKey(kv.Key))) result.Add(kv.Key, kv.Value);
            return result;
        }
    }
}
