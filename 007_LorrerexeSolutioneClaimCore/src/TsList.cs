/*
 * A List<T> that converts implicitly to DataTable. Assigning a TsList to a DataTable builds a
 * DataTableConverter with the list's EnforceKeysInDataTableConversion flag and returns its
 * ToDataTable result, so set the flag on the list before that assignment.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

#region using : 同一檔案重複define解決辦法；加第二條敘述
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;
#endregion

namespace Lorrerex.eSolution.eClaim.Core
{
    public class TsList<T> : List<T>
    {
        private static bool EnforceKeys;

        public TsList()
        {
            EnforceKeys = false;
        }

        public bool EnforceKeysInDataTableConversion { get; set; }

        /// <summary>
        /// TsList translated to DataTable
        /// </summary>        
        public static implicit operator DataTable(TsList<T> list)
        {
            // The conversion reads the EnforceKeysInDataTableConversion setting of the list
            // being converted.
            return ((IDataTableConverter<T>)new DataTableConverter<T>(list.EnforceKeysInDataTableConversion)).ToDataTable(list);
        }
    }
}
