/*
 * Supplies the SQL pieces for reading the CLM_CURRENCY table: a column list, WHERE fragments with
 * their parameter values, and an ORDER BY list, each picked from the fields of a CurrencyParam.
 * Each method casts its IParam to CurrencyParam, so callers must pass that type or the cast fails.
 */
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Shared.Items;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// Currency Adapter
    /// </summary>
    public sealed class CurrencyAdapter : BaseAdapter
    {
        #region Constructors
        public CurrencyAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Overrides

        private string _tableName = "CLM_CURRENCY";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            CurrencyParam p = (CurrencyParam)iparam;
            string sql = "*";

            switch (p.Field)
            {
                case CurrencyParam.Fields.All:
                    // DESC is bracketed because it is an SQL keyword; any Field other than All
                    // keeps the default *.
                    sql = "CODE,[DESC] \n";
                    break;
            }

            return sql;
        }

        /// <summary>
        /// Adds to the caller's lists rather than returning anything; the name written after each
        /// {0} must equal the key the same step adds to conditions.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            CurrencyParam p = (CurrencyParam)iparam;

            //Code
            if (!string.IsNullOrEmpty(p.Query.Code))
            {
                conditions.Add("CODE", p.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }

            //Not Code
            if (!string.IsNullOrEmpty(p.Query.NotCode))
            {
                conditions.Add("NOT_CODE", p.Query.NotCode);
                queries.Add("CODE<>{0}NOT_CODE \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            CurrencyParam p = (CurrencyParam)iparam;
            string sql = string.Empty;

            switch (p.OrderBy)
            {
                case CurrencyParam.OrderBys.Id:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }
        #endregion
    }
}
