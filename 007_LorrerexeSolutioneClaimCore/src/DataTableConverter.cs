using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Turns items into a DataTable: one column per property marked [Conversion(DataTableConversion = true)],
    /// named by its [Column] (else the property name), in declaration order; with enforceKeys the KeyField
    /// columns become the primary key.
    /// </summary>
    public class DataTableConverter<T> : IDataTableConverter<T>
    {
        private readonly bool enforceKeys;

        public DataTableConverter(bool enforceKeys)
        {
            this.enforceKeys = enforceKeys;
        }

        DataTable IDataTableConverter<T>.ToDataTable(List<T> items)
        {
            DataTable dt = new DataTable(typeof(T).Name);
            var props = new List<PropertyInfo>();
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                var conv = (ConversionAttribute)Attribute.GetCustomAttribute(p, typeof(ConversionAttribute));
                if (conv == null || !conv.DataTableConversion) continue;
                var col = (Column)Attribute.GetCustomAttribute(p, typeof(Column));
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                dt.Columns.Add(col != null ? col.name : p.Name, type).AllowDBNull = conv.AllowDbNull;
                if (enforceKeys && conv.KeyField) dt.PrimaryKey = dt.PrimaryKey.Concat(new[] { dt.Columns[dt.Columns.Count - 1] }).ToArray();
                props.Add(p);
            }
            foreach (T item in items)
                dt.Rows.Add(props.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
            return dt;
        }
    }
}
