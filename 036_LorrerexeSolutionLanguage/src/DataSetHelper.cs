/*
 * Maps each row of a DataSet's first table onto a new instance of T and fills every public
 * property from the column of the same name, as a string.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Reflection;

namespace Lorrerex.eSolution.Language
{
    class DataSetHelper
    {
        public static List<T> ConvertDsToList<T>(DataSet ds)
        {
            List<T> changedList = new List<T>();
            Type type = typeof(T);
            PropertyInfo[] properties = type.GetProperties();
            ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                T instance = (T)constructor.Invoke(null);
                foreach (PropertyInfo pi in properties)
                {
                    // Each property must accept a string and have a column with its name. A DBNull
                    // cell becomes an empty string through ToString.
                    pi.SetValue(instance, dr[pi.Name].ToString(), null);
                }
                changedList.Add(instance);
            }
            return changedList;
        }

    }
}
