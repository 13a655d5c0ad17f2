/*
 * Converts DataSet rows into typed objects, and a string dictionary into a keyed DataTable.
 * DatasetToList reads only the first table, creating one object per row and filling each public
 * property from the column with the same name. DictionaryToTable stores each pair as an Id/Value
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Lorrerex.Solution.Language.Utils
{
       public class DataSetHelper
    {
        public static List<T> DatasetToList<T>(DataSet ds)
        {
            List<T> list = new List<T>();
            Type type = typeof(T);
            PropertyInfo[] prfs = type.GetProperties();
            // T needs a public parameterless constructor; otherwise c is null and the Invoke call
            // below throws.
            ConstructorInfo c = type.GetConstructor(Type.EmptyTypes);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                T t = (T)c.Invoke(null);
                // Every property needs a matching column and a string setter, or the row lookup or
                // SetValue throws.
                foreach (var prf in prfs)
                {
                    //获取DataRow当前行的对应的字段的值
                    prf.SetValue(t, row[prf.Name].ToString(), null);
                }
                list.Add(t);
            }
            return list;
        }
        public static DataTable DictionaryToTable(Dictionary<string, string> dictionary)
        {
            DataTable dtbl = new DataTable("Languange");
            DataColumn dtc1 = new DataColumn("Id", typeof(string));
            DataColumn dtc2 = new DataColumn("Value", typeof(string));

            dtbl.Columns.Add(dtc1);
            dtbl.Columns.Add(dtc2);

            foreach (KeyValuePair<string, string> ie in dictionary)
                dtbl.Rows.Add(
                    new object[] { ie.Key, ie.Value }
                    );

            // Keying on Id lets callers use Rows.Find, and dictionary keys are already unique.
            dtbl.PrimaryKey = new DataColumn[] { dtbl.Columns[0] };
            return dtbl;
        }
    }
}
