using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.Misc
{
    public static class EnumerableExtensions
    {
        // One column per public property of T (nullable types as their underlying type), one row per item.
        public static DataTable ToDataTable<T>(this IEnumerable<T> items)
        {
            var dt = new DataTable(typeof(T).Name);
            var props = typeof(T).GetProperties();
            foreach (var p in props)
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            if (items == null) return dt;
            foreach (var item in items)
            {
                var row = dt.NewRow();
                foreach (var p in props)
                    row[p.Name] = p.GetValue(item, null) ?? DBNull.Value;
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}
