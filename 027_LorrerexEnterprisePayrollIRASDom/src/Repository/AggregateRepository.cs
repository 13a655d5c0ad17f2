/*
 * Turns SQL query results into lists of T. The caller supplies a DbConnect and a row-mapping
 * function. GetQueryParameter fills a DataTable through the connection with the given parameters
 * and checks the connection's error text. Map then converts each row with the mapping function,
 * keeping table order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.Enterprise.Payroll.IRAS.Domain.Repository
{
    public class AggregateRepository<T> : Lorrerex.Enterprise.payroll.IRAS.Domain.Repository.IAggregateRepository<T> where T : class
    {
        private readonly DbConnect _db;
        private readonly Func<DataRow, T> _mapRow;

        public AggregateRepository(DbConnect dbConnect, Func<DataRow, T> mapRow)
        {
            _db = dbConnect ?? throw new ArgumentNullException(nameof(dbConnect));
            _mapRow = mapRow ?? throw new ArgumentNullException(nameof(mapRow));
        }

        private List<T> Map(DataTable table)
        {
            var list = new List<T>();
            // A null table yields an empty list instead of failing.
            if (table == null) return list;
            foreach (DataRow r in table.Rows)
                list.Add(_mapRow(r));
            return list;
        }


        public List<T> GetQueryParameter(string sql, Dictionary<string, object> @params)
        {
            var table = new DataTable();
            _db.FillTable(sql, false, ref table,@params);
            // Failures are read from ErrMsg after the call. Any non-blank message becomes an
            // exception, and no partial list is returned.
            if (!string.IsNullOrWhiteSpace(_db.ErrMsg)) throw new Exception(_db.ErrMsg.Trim());
            return Map(table);
        }
    }
}
