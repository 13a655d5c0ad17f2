/*
 * Converts DataSet rows into typed objects by reflection, and turns a string dictionary into a
 * two-column DataTable keyed on its Id column.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data;

namespace Lorrerex.Solution.Language
{
    public class DataSetHelper
    {

        /// <summary>
        /// Only the first table is read. T needs a public parameterless constructor. Every public
        /// property needs a column with the same name and a string setter, because each cell is
        /// stored as its ToString() text (a DBNull cell becomes "").
        /// </summary>
        public static List<T> ConvertDsToList<T>(DataSet ds)
        {
            List<T> list = new List<T>();

            Type type = typeof(T);
            PropertyInfo[] props = type.GetProperties();
            // define object type via reflection using the constructor
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // here we are creating dynamic instance of a type
                T tmp = (T)ctor.Invoke(null);

                foreach (PropertyInfo prop in props)
                {
                    prop.SetValue(tmp, dr[prop.Name].ToString(), null);
                }
                list.Add(tmp);
            }
            return list;
        }

        /// <summary>
        /// Keys go into "Id", which becomes the primary key; dictionary keys are already unique, so
        /// setting the key cannot fail on duplicates.
        /// </summary>
        public static DataTable DictionaryToTable(Dictionary<string, string> dictionary)
        {
            DataTable dt = new DataTable("Languange");
            DataColumn keyColumn = new DataColumn("Id", typeof(System.String));
            DataColumn valueColumn = new DataColumn("Value", typeof(System.String));
            dt.Columns.Add(keyColumn);
            dt.Columns.Add(valueColumn);
            foreach (var pair in dictionary)
                dt.Rows.Add(pair.Key, pair.Value);
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            return dt;
        }
    }
}
