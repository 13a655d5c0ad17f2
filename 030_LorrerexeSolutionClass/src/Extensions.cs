using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.Class
{
    public static class Extensions
    {
        /// <summary>The value as text, empty for null or DBNull.</summary>
        public static string MyNull(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }


        /// <summary>
        /// Resolves the expression into column names through QueryContext.GetColumns and hands them
        /// to the builder's own OrderBy; returning the same builder keeps calls chainable.
        /// </summary>
        public static SQLBuilder<TModel> OrderBy<TModel>(this SQLBuilder<TModel> builder, Expression<Func<TModel, object>> expression)
        {
            var columns = QueryContext.GetColumns<TModel>(expression);
            builder.OrderBy(columns);
            return builder;
        }

        /// <summary>
        /// orderType, for example OrderType.Desc (" DESC"), is passed along with the columns
        /// resolved from the expression.
        /// </summary>
        public static SQLBuilder<TModel> OrderBy<TModel>(this SQLBuilder<TModel> builder, Expression<Func<TModel, object>> expression, string orderType)
        {
            var columns = QueryContext.GetColumns<TModel>(expression);
            builder.OrderBy(columns, orderType);
            return builder;
        }

        public static SQLBuilder<TModel> OrderBy<TModel>(this SQLBuilder<TModel> builder, params string[] orders)
        {
            builder.OrderBy(orders);
            return builder;
        }

        /// <summary>
        /// orderType comes first because a params array must be the last parameter.
        /// </summary>
        public static SQLBuilder<TModel> OrderBy<TModel>(this SQLBuilder<TModel> builder, string orderType, params string[] orders)
        {
            builder.OrderBy(orders, orderType);
            return builder;
        }

        public static SQLBuilder<TModel> GroupBy<TModel>(this SQLBuilder<TModel> builder, Expression<Func<TModel, object>> expression)
        {
            var columns = QueryContext.GetColumns<TModel>(expression);
            builder.GroupBy(columns);
            return builder;
        }

        public static SQLBuilder<TModel> GroupBy<TModel>(this SQLBuilder<TModel> builder, params string[] groups)
        {
            builder.GroupBy(groups);
            return builder;
        }

        /// <summary>
        /// The expression is turned into condition items by QueryContext.GetConditons before they
        /// reach the builder.
        /// </summary>
        public static SQLBuilder<TModel> Where<TModel>(this SQLBuilder<TModel> builder, Expression<Func<TModel, object>> expression)
        {
            var queryItems = QueryContext.GetConditons<TModel>(expression);
            builder.Where(queryItems);
            return builder;
        }

        public static SQLBuilder<TModel> Where<TModel>(this SQLBuilder<TModel> builder, string queryItem, params object[] queryValues)
        {
            return builder.Where(queryItem, queryValues);
        }

        public static SQLBuilder<TModel> Where<TModel>(this SQLBuilder<TModel> builder, params QI[] queryItems)
        {
            return builder.Where(queryItems);
        }

        public static SQLBuilder<TModel> Distinct<TModel>(this SQLBuilder<TModel> builder)
        {
            return builder.Distinct();
        }


        /// <summary>
        /// Loads the builder's SQL into DbConn.dbDataSet under a name taken from a Random seeded
        /// with the current tick count, then reads the table back by that name. Unlike Go, the SQL
        /// is not passed through string.Format, so it is sent exactly as built. Nothing here
        /// removes the table from the data set afterwards.
        /// </summary>
        public static DataTable ToTable<TModel>(this SQLBuilder<TModel> builder, ref DbConnect DbConn)
        {
            string sTable = (new Random((int)DateTime.Now.Ticks).Next()).ToString();
            DbConn.OpenTable(builder.Sql, sTable);
            return DbConn.dbDataSet.Tables[sTable];
        }

        public static bool Go<TModel>(this SQLBuilder<TModel> builder, ref DbConnect DbConn)
        {
            // string.Format puts DbConn.ParamSyntax into every {0} in the SQL: with ParamSyntax
            // "@", "A={0}a" becomes "A=@a". Any literal brace in the SQL must therefore be
            // doubled, or Format throws FormatException.
            string sSql = string.Format(builder.Sql, DbConn.ParamSyntax);
            return DbConn.ExecuteNonQuery(sSql, false, builder.sqlParameters);
        }

        /// <summary>
        /// Returns the first property, in GetProperties order, that has a FieldAttribute or Column
        /// whose name equals the column name exactly (case-sensitive). On each property the
        /// FieldAttribute is checked before the Column. A property with neither attribute is never
        /// matched by its own name. Null means the column has no target and is skipped by the
        /// callers.
        /// </summary>
        private static PropertyInfo FindProperty(this Type type, string propertyName)
        {
            foreach (PropertyInfo p in type.GetProperties())
            {
                object[] objs = p.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute item in objs)
                {
                    if (item.Name == propertyName)
                    {
                        return p;
                    }
                }

                objs = p.GetCustomAttributes(typeof(Column), false);
                foreach (Column item in objs)
                {
                    if (item.name == propertyName)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads only the first Column attribute of each property, not FieldAttribute. It returns
        /// that property's value from item, which must be an instance of type. Null comes back both
        /// when no property matches and when the matched value is null.
        /// </summary>
        public static object GetItemValue<TModel>(this Type type, string propertyName, TModel item)
        {
           foreach (PropertyInfo p in type.GetProperties())
            {
                object[] objs = p.GetCustomAttributes(typeof(Column), false);
                if (objs.Length > 0)
                {
                    if (((Column)objs[0]).name == propertyName)
                    {
                        return p.GetValue(item, null);
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// T needs a public parameterless constructor. Without one, ctor is null and the first
        /// Invoke fails.
        /// </summary>
        public static System.Collections.Generic.List<T> ToList<T>(this DataTable table)
        {
            System.Collections.Generic.List<T> lst = new System.Collections.Generic.List<T>();
            Type type = typeof(T);
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            foreach (DataRow row in table.Rows)
            {
                // A fresh instance is created for each row, so rows never share state.
                T t = (T)ctor.Invoke(null);
                foreach (DataColumn col in table.Columns)
                {
                    // Columns with no matching property are ignored, and properties with no
                    // matching column keep their default.
                    PropertyInfo p = type.FindProperty(col.ColumnName);
                    if (p != null)
                    {
                        #region 转换类型
                        // For nullable properties only DateTime, Int32, Double and Boolean are set;
                        // DBNull and other types leave the default value in place.
                        if (p.PropertyType.Name == "Nullable`1")
                        {
                            switch (row[col] == DBNull.Value ? "" : Nullable.GetUnderlyingType(p.PropertyType).Name)
                            {
                                case "DateTime":
                                    p.SetValue(t, row[col].ToDateTime(), null);
                                    break;
                                case "Int32":
                                    // ToInt trims and parses, so " 42 " gives 42, while "4.5" or
                                    // DBNull gives 0.
                                    p.SetValue(t, row[col].ToInt(), null);
                                    break;
                                case "Double":
                                    p.SetValue(t, row[col].ToDouble(), null);
                                    break;
                                case "Boolean":
                                    p.SetValue(t, row[col].ToBoolean(), null);
                                    break;
                            }
                        }
                        else if (p.PropertyType.Name == "Boolean")
                        {
                            p.SetValue(t, row[col].ToBoolean(), null);
                        }
                        else if (p.PropertyType.Name == "Int32")
                        {
                            p.SetValue(t, row[col].ToInt(), null);
                        }
                        else if (p.PropertyType.Name == "Double")
                        {
                            p.SetValue(t, row[col].ToDouble(), null);
                        }
                        else if (p.PropertyType.Name == "DateTime")
                        {
                            p.SetValue(t, row[col].ToDateTime(), null);
                        }
                        else if (p.PropertyType == typeof(string)) p.SetValue(t, row[col].ToTrimString(), null);
                        else if (row[col] != DBNull.Value) p.SetValue(t, p.PropertyType.IsEnum ? Enum.ToObject(p.PropertyType, row[col]) : Convert.ChangeType(row[col], p.PropertyType), null);
                        #endregion
                    } 
                }
                lst.Add(t);
            }
            return lst;
        }

        /// <summary>
        /// Only the first row is read. A null or empty table still returns a new T with default
        /// values, because the instance is created before the check.
        /// </summary>
        public static T ToClass<T>(this DataTable table)
        {
            Type type = typeof(T);
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            T t = (T)ctor.Invoke(null);
            if (table == null || table.Rows.Count == 0) return t;
            DataRow row = table.Rows[0];
            foreach (DataColumn col in table.Columns)
            {
                PropertyInfo p = type.FindProperty(col.ColumnName);
                if (p != null)
                {
                    #region 转换类型
                    if (p.PropertyType.Name == "Nullable`1")
                    {
                        switch (row[col] == DBNull.Value ? "" : Nullable.GetUnderlyingType(p.PropertyType).Name)
                        {
                            case "DateTime":
                                p.SetValue(t, row[col].ToDateTime(), null);
                                break;
                            case "Int32":
                                p.SetValue(t, row[col].ToInt(), null);
                                break;
                            case "Double":
                                p.SetValue(t, row[col].ToDouble(), null);
                                break;
                            case "Boolean":
                                p.SetValue(t, row[col].ToBoolean(), null);
                                break;
                        }
                    }
                    else if (p.PropertyType.Name == "Boolean")
                    {
                        p.SetValue(t, row[col].ToBoolean(), null);
                    }
                    else if (p.PropertyType.Name == "Int32")
                    {
                        p.SetValue(t, row[col].ToInt(), null);
                    }
                    else if (p.PropertyType.Name == "Double")
                    {
                        p.SetValue(t, row[col].ToDouble(), null);
                    }
                    else if (p.PropertyType.Name == "Decimal")
                    {
                        // Decimal is handled here, though ToList sends it to Convert.ChangeType.
                        p.SetValue(t, row[col].ToDecimal(), null);
                    }
                    else if (p.PropertyType.Name == "DateTime")
                    {
                        p.SetValue(t, row[col].ToDateTime(), null);
                    }
                    else p.SetValue(t, row[col].ToString().Trim(), null);
                    #endregion
                }
            }
            return t;
        }

        /// <summary>
        /// Same column-to-property mapping as ToList, but nullable types other than bool? go
        /// through SetPtyValue, and Double and DateTime are read from trimmed text.
        /// </summary>
        public static IEnumerable<T> ToCollection<T>(this DataTable table)
        {
            System.Collections.Generic.List<T> lst = new System.Collections.Generic.List<T>();
            Type type = typeof(T);
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            foreach (DataRow row in table.Rows)
            {
                T t = (T)ctor.Invoke(null);
                foreach (DataColumn col in table.Columns)
                {
                    PropertyInfo p = type.FindProperty(col.ColumnName);
                    if (p != null)
                    {
                        // Nullable bool is filled through ToBoolean; other nullable properties go
                        // through SetPtyValue.
                        if (p.PropertyType.Name == "Boolean" || p.PropertyType == typeof(bool?))
                        {
                            p.SetValue(t, row[col].ToBoolean(), null);
                        }
                        else if (p.PropertyType.Name == "Nullable`1")
                        {
                            p.SetPtyValue(row[col], t);
                        }
                        else if (p.PropertyType.Name == "Int32")
                        {
                            p.SetValue(t, row[col].ToInt(), null);
                        }
                        else if (p.PropertyType.Name == "Double")
                        {
                            p.SetValue(t, row[col].ToString().Trim().ConvertObjToDouble(), null);
                        }
                        else if (p.PropertyType.Name == "DateTime")
                        {
                            p.SetValue(t, row[col].ToString().Trim().ConvertObjToDateTime(), null);
                        }
                        else p.SetValue(t, row[col].ToString().Trim(), null);
                    }
                }
                lst.Add(t);
            }
            // All rows are converted before returning; AsEnumerable only changes the static type
            // of the list.
            return lst.AsEnumerable();
        }

        /// <summary>
        /// IList扩张方法
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public static DataTable ToTable<T>(this IList<T> lst)
        {
            // Column names and types come from the first item's runtime properties. Each later
            // item writes by property name, so every item must expose the same property names. An
            // empty list gives a table with no columns and no rows.
            DataTable ret = new DataTable();
            foreach (T item in lst)
            {
                object model = item;
                Type t = model.GetType();
                PropertyInfo[] pis = t.GetProperties();
                if (ret.Columns.Count == 0)
                {
                    foreach (PropertyInfo pi in pis)
                    {
                        // DataColumn cannot hold Nullable<T>, so int? becomes an int column and
                        // nulls are stored as DBNull below.
                        ret.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                    }
                }
                DataRow dr = ret.NewRow();
                foreach (PropertyInfo pi in pis)
                {
                    object value = pi.GetValue(model, null);
                    dr[pi.Name] = value ?? DBNull.Value;
                }
                ret.Rows.Add(dr);
            }
            return ret;
        }

        /// <summary>Whether the value reads as a date (null and DBNull do not).</summary>
        public static bool IsDateTime(this object obj)
        {
            DateTime dt;
            // The text is trimmed and parsed with the current culture; null and DBNull give false
            // without parsing.
            return obj != null && obj != DBNull.Value && DateTime.TryParse(obj.ToString().Trim(), out dt);
        }

        /// <summary>
        /// 将对象转为DateTime
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime ToDateTime(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return DateTime.MinValue;
            else
            {
                DateTime dt;
                // A failed TryParse leaves dt at DateTime.MinValue, so unparsable text and null
                // both give MinValue.
                if (DateTime.TryParse(obj.ToString().Trim(), out dt)) return dt;
                else return dt;
            }
        }

        public static DateTime? ToNullableDateTime(this object obj)
        {
            // Only null and DBNull give null; unparsable text gives DateTime.MinValue, not null.
            if (obj == DBNull.Value || obj == null) return null;
            else
            {
                DateTime dt;
                if (DateTime.TryParse(obj.ToString().Trim(), out dt)) return dt;
                else return dt;
            }
        }

        public static string ToTrimString(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return string.Empty;
            else
            {
                return obj.ToString().Trim();
            }
        }

        /// <summary>
        /// 将对象转为bool
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool? ToBoolean(this object obj)
        {
            // Convert.ToBoolean accepts numbers (0 is false, any other value true) and the text
            // "True" or "False". Other text such as "Yes" or "1" throws FormatException, unlike
            // SetPtyValue below.
            if (obj == DBNull.Value || obj == null) return null;
            else return Convert.ToBoolean(obj);
        }

        /// <summary>
        /// 将对象转为int
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int ToInt(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            else
            {
                int i = 0;
                // int.TryParse rejects decimal text, so "3.0" gives 0, as does any overflow past
                // Int32.MaxValue.
                if (int.TryParse(obj.ToString().Trim(), out i)) return i;
                else return 0;
            }
        }

        /// <summary>
        /// 将对象转换为double
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double ToDouble(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return 0;
            else
            {
                double d;
                // Parsed with the current culture after trimming; failure gives 0, so 0 cannot be
                // told apart from bad input.
                if (double.TryParse(obj.ToString().Trim(), out d)) return d;
                else return 0;
            }
        }

        /// <summary>
        /// 将对象转换为Decimal
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static decimal ToDecimal(this object obj)
        {
            decimal v = default(decimal);
            // There is no DBNull check, but DBNull.ToString() is empty, so the parse fails and 0
            // is returned.
            if (obj != null)
            {
                decimal.TryParse(obj.ToString(), out v);
            }
            return v;
        }

        /// <summary>
        /// 将DataTable转为某一Properties的Class
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static T ToToken<T>(this DataTable dt)
        {
            Type type = typeof(T);
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            T t = (T)ctor.Invoke(null);
            // The first column is the key compared below, so the table needs at least one column
            // or Columns[0] throws.
            string sColumnName = dt.Columns[0].ColumnName;
            foreach (PropertyInfo p in type.GetProperties())
            {
                object[] objs = p.GetCustomAttributes(typeof(FieldAttribute), false);
                if (!objs.Any())
                {
                    continue;
                }

                // The filter quotes the attribute name as a string literal: with first column CODE
                // and Name HUMAN it becomes CODE = 'HUMAN'.
                DataRow[] drs = dt.Select(sColumnName + " = '" + ((FieldAttribute)objs[0]).Name + "'");
                if (!drs.Any())
                {
                    continue;
                }

                int nIndex = ((FieldAttribute)objs[0]).Index;
            }
            return t;
        }

        /// <summary>
        /// 为属性赋值
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <param name="objValue"></param>
        /// <param name="t"></param>
        private static void SetPtyValue<T>(this PropertyInfo propertyInfo, object objValue, T t)
        {
            // isNull records whether the property is Nullable<T>. Conversion then switches on the
            // underlying type, so an int? property is handled in the Int32 case.
            bool isNull = false;
            Type type = propertyInfo.PropertyType;
            if (propertyInfo.PropertyType.IsGenericType
                && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = propertyInfo.PropertyType.GetGenericArguments()[0];
                isNull = true;
            }
            switch (Type.GetTypeCode(type))
            {
                //Boolean 类型需要检查几种常见的值
                case TypeCode.Boolean:

                    var booVal = ToTrim(objValue);

                    // Comparison is trimmed and case-insensitive: " yes ", "1" and "TRUE" give
                    // true; anything else, including DBNull and empty text, gives false rather
                    // than null.
                    bool bValue = booVal.EqualsIngoreCase("Yes") || booVal.EqualsIngoreCase("1") || booVal.EqualsIngoreCase("True");
                    propertyInfo.SetValue(t, bValue, null);
                    break;
                case TypeCode.Int16:
                case TypeCode.Int32:
                    // From ToCollection, isNull is set on every call, because only Nullable`1
                    // properties reach this method.
                    propertyInfo.SetValue(t, isNull ? objValue.ToIntNull() : objValue.ToInt(), null);
                    break;
                case TypeCode.Double:
                    propertyInfo.SetValue(t, isNull ? objValue.ToDoubleNull() : objValue.ToDouble(), null);
                    break;
                case TypeCode.DateTime:
                    propertyInfo.SetValue(t, isNull ? objValue.ToDateTimeNull() : objValue.ToDateTime(), null);
                    break;
                case TypeCode.String:
                    propertyInfo.SetValue(t, objValue.ToString().Trim(), null);
                    break;
                //处理 如果属性是TimeSpan类型
                case TypeCode.Object:
                    // Only TimeSpan is handled among Object types; any other such property is left
                    // unchanged.
                    if (type == typeof(TimeSpan))
                        propertyInfo.SetValue(t, isNull ? objValue.ToTimeNull() : objValue.ToTime(), null);
                    break;
                default:
                    // Types with no case above, such as decimal?, are set to null whatever the
                    // input.
                    propertyInfo.SetValue(t, null, null);
                    break;
            }
        }

        /// <summary>
        /// 转换为Nullable DateTime
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static DateTime? ToDateTimeNull(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return null;
            DateTime datetime;
            // Both branches return datetime, so unparsable text gives DateTime.MinValue; only null
            // and DBNull give null.
            return DateTime.TryParse(obj.ToTrim(), out datetime) ? datetime : datetime;
        }

        /// <summary>
        /// 转换为Nullable Double
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static double? ToDoubleNull(this object obj)
        {
            // DBNull gives null here, because DBNull.ToString() is empty; unparsable text gives 0,
            // not null.
            if (string.IsNullOrEmpty(obj.ToString())) return null;
            double datetime;
            return double.TryParse(obj.ToTrim(), out datetime) ? datetime : 0;
        }


        /// <summary>
        /// 将对象转为int 如果为空 则返回 0
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int? ToIntNull(this object obj)
        {
            // This never returns null: null, DBNull and unparsable text such as "x" all give 0,
            // while " 12 " gives 12.
            if (obj == DBNull.Value || obj == null) return 0;
            int i;
            return int.TryParse(obj.ToTrim(), out i) ? i : 0;
        }

        /// <summary>
        /// 转换为时间
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static TimeSpan ToTime(this object obj)
        {
            // Text is parsed as a date and only its time of day is kept: "08:30" gives 08:30:00, a
            // date alone gives TimeSpan.Zero, and "25:00" fails to parse and also gives Zero.
            if (string.IsNullOrEmpty(obj.ToTrim())) return TimeSpan.Zero;
            DateTime dt;
            TimeSpan ts = TimeSpan.Zero;
            if (DateTime.TryParse(obj.ToTrim(), out dt))
            {
                ts = dt.TimeOfDay;
            }
            return ts;
        }

        /// <summary>
        /// 转换为空时间
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static TimeSpan? ToTimeNull(this object obj)
        {
            // Only blank input gives null; unparsable text still gives TimeSpan.Zero.
            if (string.IsNullOrEmpty(obj.ToTrim())) return null;
            DateTime dt;
            TimeSpan ts = TimeSpan.Zero;
            if (DateTime.TryParse(obj.ToTrim(), out dt))
            {
                ts = dt.TimeOfDay;
            }
            return ts;
        }

        /// <summary>
        /// 去掉 字符串前后的空格为一个值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToTrim(this object value)
        {
            // DBNull passes the null check and yields "" through its ToString.
            return value != null ? value.ToString().Trim() : string.Empty;
        }

        /// <summary>
        /// 不区分大小写相等比较
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="compareValue"></param>
        /// <returns></returns>
        public static bool EqualsIngoreCase(this string sourceValue, string compareValue)
        {
            // A null on either side, even on both, gives false. Both sides are trimmed and
            // compared with invariant-culture ignore-case, so " yes " equals "Yes".
            if (sourceValue == null || compareValue == null) return false;
            return sourceValue.Trim().Equals(compareValue.Trim(), StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
