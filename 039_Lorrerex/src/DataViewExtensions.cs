using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex
{
    /// <summary>
    /// AsDataView for every Lorrerex namespace: Mono's System.Data.DataSetExtensions does not
    /// support it (PlatformNotSupportedException), and these are found before that one.
    /// </summary>
    public static class DataViewExtensions
    {
        public static DataView AsDataView(this DataTable table)
        {
            return new DataView(table);
        }

        /// <summary>
        /// A view over a copy of the selected rows.
        /// </summary>
        public static DataView AsDataView<T>(this EnumerableRowCollection<T> source) where T : DataRow
        {
            List<T> rows = source.ToList();
            return rows.Count == 0 ? new DataView(new DataTable()) : rows.CopyToDataTable().DefaultView;
        }
    }
}
