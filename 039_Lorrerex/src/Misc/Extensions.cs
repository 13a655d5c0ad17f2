using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Misc
{
    /// <summary>
    /// Conversions of database values, and the mapping of DataTable rows to classes through their
    /// FieldAttribute (column name) and TokenAttribute (parameter code) marks. Partial, so that
    /// other parts' helpers may add their own file.
    /// </summary>
    public static partial class Extensions
    {
        #region Value conversions
        /// <summary>
        /// The trimmed text of a value; null and DBNull give "".
        /// </summary>
        public static string ToTrim(this object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString().Trim();
        }

        public static string UppercaseFirst(this string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
        }

        public static int? ToIntNull(this object value)
        {
            decimal d;
            if (value is bool) return (bool)value ? 1 : 0;
            return decimal.TryParse(value.ToTrim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? (int?)(int)d : null;
        }

        /// <summary>
        /// Blank or not a number gives 0; decimals are cut to their whole part.
        /// </summary>
        public static int ToInt(this object value)
        {
            return value.ToIntNull() ?? 0;
        }

        public static double? ToDoubleNull(this object value)
        {
            double d;
            return double.TryParse(value.ToTrim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? (double?)d : null;
        }

        public static double ToDouble(this object value)
        {
            return value.ToDoubleNull() ?? 0;
        }

        public static decimal ToDecimal(this object value)
        {
            decimal d;
            return decimal.TryParse(value.ToTrim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// true, 1, Y, YES and T (any case) are true; blank is null; anything else false.
        /// </summary>
        public static bool? ToBooleanNull(this object value)
        {
            if (value is bool) return (bool)value;
            var text = value.ToTrim().ToUpperInvariant();
            if (text.Length == 0) return null;
            return text == "1" || text == "TRUE" || text == "Y" || text == "YES" || text == "T";
        }

        public static bool ToBoolean(this object value)
        {
            return value.ToBooleanNull() ?? false;
        }

        public static DateTime? ToDateTimeNull(this object value)
        {
            if (value is DateTime) return (DateTime)value;
            DateTime d;
            return DateTime.TryParse(value.ToTrim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out d) ? (DateTime?)d : null;
        }

        /// <summary>
        /// Blank or not a date gives DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object value)
        {
            return value.ToDateTimeNull() ?? DateTime.MinValue;
        }

        /// <summary>
        /// The date part, or null when the value is not a date.
        /// </summary>
        public static DateTime? ToDate(this object value)
        {
            return value.ToDateTimeNull()?.Date;
        }

        /// <summary>
        /// The time of day of a TimeSpan, a DateTime or a text such as "08:30"; otherwise null.
        /// </summary>
        public static TimeSpan? ToTimeNull(this object value)
        {
            if (value is TimeSpan) return (TimeSpan)value;
            if (value is DateTime) return ((DateTime)value).TimeOfDay;
            TimeSpan t;
            if (TimeSpan.TryParse(value.ToTrim(), CultureInfo.InvariantCulture, out t)) return t;
            var d = value.ToDateTimeNull();
            return d?.TimeOfDay;
        }

        public static TimeSpan ToTime(this object value)
        {
            return value.ToTimeNull() ?? TimeSpan.Zero;
        }

        /// <summary>
        /// A date text in the short date form of the current culture; "" when not a date.
        /// </summary>
        public static string ToShortDateString(this string value)
        {
            var d = value.ToDateTimeNull();
            return d.HasValue ? d.Value.ToShortDateString() : string.Empty;
        }

        public static bool IsDateTime(this object value)
        {
            var d = value.ToDateTimeNull();
            return d.HasValue && d.Value != DateTime.MinValue;
        }

        public static bool IsInt(this object value)
        {
            int i;
            return int.TryParse(value.ToTrim(), out i);
        }

        public static bool IsDouble(this object value)
        {
            double d;
            return double.TryParse(value.ToTrim(), out d);
        }

        /// <summary>
        /// Converts a value to the given type (nullable types, enums, times included); DBNull and
        /// blanks give null for nullable and reference types.
        /// </summary>
        public static object ChangeType(this object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string)) return value.ToTrim();
            if (target.IsInstanceOfType(value)) return value;
            if (value == null || value == DBNull.Value || value is string && ((string)value).Trim().Length == 0)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target == typeof(int)) return value.ToInt();
            if (target == typeof(double)) return value.ToDouble();
            if (target == typeof(decimal)) return value.ToDecimal();
            if (target == typeof(bool)) return value.ToBoolean();
            if (target == typeof(DateTime)) return value.ToDateTime();
            if (target == typeof(TimeSpan)) return value.ToTime();
            if (target.IsEnum) return Enum.Parse(target, value.ToTrim(), true);
            var ctor = target.GetConstructor(new[] { value.GetType() });
            if (ctor != null) return ctor.Invoke(new[] { value });
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets a property from a database value, converted to the property's type.
        /// </summary>
        public static void SetPropertyValue(this PropertyInfo property, object value, object obj)
        {
            property.SetValue(obj, value.ChangeType(property.PropertyType), null);
        }
        #endregion

        #region Rows to classes
        /// <summary>
        /// The property a column maps to: the one whose FieldAttribute names the column.
        /// </summary>
        public static PropertyInfo FindProperty(this Type type, string column)
        {
            return type.GetProperties().FirstOrDefault(p => p.GetCustomAttributes(typeof(FieldAttribute), false)
                .Cast<FieldAttribute>().Any(f => string.Equals(f.Name, column, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Fills a new T from one row. raiseEvent keeps the entity's change tracking on while
        /// filling (so every loaded field counts as set); enableCache keeps the loaded values as
        /// the entity's old values (BaseEntity.Cache). convertField converts each value to its
        /// property's type; without it the value must already fit.
        /// </summary>
        public static T ToClass<T>(this DataRow row, bool convertField = true, bool raiseEvent = false, bool enableCache = false)
        {
            var type = typeof(T);
            var obj = (T)Activator.CreateInstance(type);
            var tracking = type.GetProperty("TrackChange");
            if (!raiseEvent && tracking != null) tracking.SetValue(obj, false, null);
            var fields = type.GetField("Fields")?.GetValue(obj) as IDictionary;
            foreach (DataColumn dc in row.Table.Columns)
            {
                var pi = type.FindProperty(dc.ColumnName);
                if (pi == null || !pi.CanWrite) continue;
                // A null text field reads as "", as with convertField (callers test a blank TYPE or STATUS against "").
                var value = row[dc] == DBNull.Value ? (pi.PropertyType == typeof(string) ? "" : null) : row[dc];
                if (convertField || (value != null && !pi.PropertyType.IsInstanceOfType(value))) value = row[dc].ChangeType(pi.PropertyType);
                pi.SetValue(obj, value, null);
                var name = ((FieldAttribute)pi.GetCustomAttributes(typeof(FieldAttribute), false)[0]).Name;
                if (enableCache && fields != null && fields.Contains(name))
                {
                    var item = fields[name];
                    item.GetType().GetProperty("Value")?.SetValue(item, value, null);
                }
            }
            if (!raiseEvent && tracking != null) tracking.SetValue(obj, true, null);
            if (enableCache) type.GetProperty("Cache")?.SetValue(obj, true, null);
            return obj;
        }

        /// <summary>
        /// The first row as a T; an empty table gives a new T, or null with returnNull.
        /// </summary>
        public static T ToClass<T>(this DataTable table, bool convertField = true, bool raiseEvent = false, bool enableCache = false, bool returnNull = false)
        {
            if (table == null || table.Rows.Count == 0)
                return returnNull ? default(T) : (T)Activator.CreateInstance(typeof(T));
            return table.Rows[0].ToClass<T>(convertField, raiseEvent, enableCache);
        }

        /// <summary>
        /// First column → second column of each row (a code → name list such as Menu\module.xml).
        /// </summary>
        public static Dictionary<string, object> ToDictionary(this DataTable table)
        {
            var dict = new Dictionary<string, object>();
            foreach (DataRow row in table.Rows) dict[row[0].ToTrim()] = row[1];
            return dict;
        }

        public static IEnumerable<T> ToCollection<T>(this DataTable table, bool convertField = true, bool raiseEvent = false, bool enableCache = false)
        {
            var list = new List<T>();
            if (table == null) return list;
            foreach (DataRow row in table.Rows)
                list.Add(row.ToClass<T>(convertField, raiseEvent, enableCache));
            return list;
        }

        /// <summary>
        /// A token from parameter rows (CODE, VALUE1 …; without CODE the first column holds the
        /// names): each TokenAttribute property takes the
        /// VALUE column at its Index from the first row of its code; a list property gets one
        /// item per row of its code, filled by FieldAttribute (its defaults stay when no row has
        /// the code). Strings left null become "".
        /// </summary>
        public static T ToToken<T>(this DataTable table)
        {
            var obj = (T)Activator.CreateInstance(typeof(T));
            table.LoadToken(obj);
            return obj;
        }

        /// <summary>
        /// Loads the parameter rows into an existing token the same way.
        /// </summary>
        public static void LoadToken(this DataTable table, object obj)
        {
            var type = obj.GetType();
            foreach (var pi in type.GetProperties())
            {
                var token = (TokenAttribute)pi.GetCustomAttributes(typeof(TokenAttribute), false).FirstOrDefault();
                var rows = token == null || table == null ? new DataRow[0] : table.Select($"{(table.Columns.Contains("CODE") ? "CODE" : table.Columns[0].ColumnName)}='{token.Name}'");
                if (rows.Length == 0)
                {
                    if (pi.PropertyType == typeof(string) && pi.CanWrite && pi.GetValue(obj, null) == null) pi.SetValue(obj, "", null);
                    continue;
                }
                if (pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(pi.PropertyType);
                    var itemType = pi.PropertyType.GetGenericArguments()[0];
                    foreach (var row in rows)
                    {
                        var item = Activator.CreateInstance(itemType);
                        foreach (DataColumn dc in table.Columns)
                            itemType.FindProperty(dc.ColumnName)?.SetValue(item, row[dc].ToTrim(), null);
                        list.Add(item);
                    }
                    pi.SetValue(obj, list, null);
                }
                else if (table.Columns.Contains("VALUE" + token.Index))
                    // a whole parameter row (ID, MODULE, CODE, … VALUE1 …, as CasualLabour's Fields.All reads it): the
                    // VALUE column named by the index
                    pi.SetPropertyValue(rows[0]["VALUE" + token.Index], obj);
                else
                    pi.SetPropertyValue(rows[0][token.Index], obj);
            }
        }

        /// <summary>
        /// The distinct combinations of the given columns.
        /// </summary>
        public static DataTable DistinctColumns(this DataTable table, List<string> columns)
        {
            return new DataView(table).ToTable(true, columns.ToArray());
        }

        /// <summary>
        /// Runs action on obj and hands obj back (for chained calls).
        /// </summary>
        public static T Do<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        /// <summary>
        /// Trims the text values of every column.
        /// </summary>
        public static DataTable TrimColumns(this DataTable table)
        {
            foreach (DataRow row in table.Rows)
                foreach (DataColumn dc in table.Columns)
                    if (row[dc] is string s) row[dc] = s.Trim();
            return table;
        }

        /// <summary>
        /// Sets obj's properties from column → value pairs (FieldAttribute names).
        /// </summary>
        public static void SetValue(this object obj, Dictionary<string, object> values)
        {
            foreach (var value in values)
                obj.GetType().FindProperty(value.Key)?.SetPropertyValue(value.Value, obj);
        }

        /// <summary>
        /// Copies source's public properties and fields into target's members of the same name,
        /// through their setters; names in skip are left.
        /// </summary>
        public static void CopyValue(this object target, object source, List<string> skip = null)
        {
            if (source == null) return;
            var type = target.GetType();
            foreach (var sp in source.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var tp = type.GetProperty(sp.Name);
                if (tp != null && tp.CanWrite && (skip == null || !skip.Contains(sp.Name)))
                    tp.SetPropertyValue(sp.GetValue(source, null), target);
            }
            foreach (var sf in source.GetType().GetFields())
            {
                var tf = type.GetField(sf.Name);
                if (tf != null && !tf.IsInitOnly && (skip == null || !skip.Contains(sf.Name)))
                    tf.SetValue(target, sf.GetValue(source).ChangeType(tf.FieldType));
            }
        }
        #endregion
    }
}
