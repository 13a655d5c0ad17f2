/*
 * Maps DataTable rows onto objects by reflection, and adds loose conversion, string and collection
 * helpers. Each row-to-object method creates T through its public parameterless constructor. For
 * each table column it looks up a matching property and writes the cell converted to that
 * property's type. The match is by Column attribute name; on properties with no Column attribute
 * it is by FieldAttribute name; when matchName is asked for, it is by exact property name. Columns
 * that match no property are skipped. The Convert-based number and date helpers swallow conversion
 * errors and return zero or DateTime.MinValue, so bad cell data gives defaults rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core

{
    /// <summary> 外層掛Attribute,可以做Entity Name用, Attri 為欄位名稱 </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Column : Attribute
    {
        /// <summary>
        /// Column name that FindProperty compares with a DataTable column name.
        /// </summary>
        public string name { get; set; }
        public Column(string vAttri)
        {
            name = vAttri;
        }
    }

    public static class Extensionz
    {
        /// <summary> Entity 和 DB Schema 欄位轉換  </summary>
        /// <remarks> class 上一層寫Attribute ,Attri 為欄位名稱. </remarks>
        private static PropertyInfo FindProperty(this Type type, string propertyName)
        {
            // Properties are scanned in GetProperties order and the first match wins. A property
            // that carries a Column attribute is checked only against that attribute, so its
            // FieldAttribute is never consulted.
            foreach (var pty in type.GetProperties())
            {
                object[] arrAttri = pty.GetCustomAttributes(typeof(Column), false);
                foreach (Column ct in arrAttri)
                {
                    // Plain string equality, so case counts: a column "ID" does not match
                    // Column("Id").
                    if (ct.name == propertyName)
                    {
                        return pty;
                    }
                }

                if (arrAttri.Length < 1) //若沒有相對應Entity欄位，預防舊EClaim系統，仍然可以將欄位加入Entity執行轉換
                {
                    arrAttri = pty.GetCustomAttributes(typeof(Lorrerex.eSolution.Class.FieldAttribute), false);
                    foreach (Lorrerex.eSolution.Class.FieldAttribute ct in arrAttri)
                    {
                        if (ct.Name == propertyName)
                        {
                            return pty;
                        }
                    }
                }
            }
            // A null result tells every caller to skip this column.
            return null;
        }
        /// <summary> 換成 Entity Class 的 返回第1個找到的的建構類別 </summary>
        public static T ToClass<T>(this DataTable table)
        {
            Type type = typeof(T);
            #region 處理第1個看到的資料結構類別
            // Only a public parameterless constructor is found; without one the method returns
            // default(T), which is null for a class.
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null)
            {
                var materialized = (T)ctor.Invoke(null);
                // A null or row-less table still yields a freshly constructed, unfilled instance
                // rather than null.
                if (table == null || table.Rows.Count == 0)
                    return materialized;

                // Only the first row is read; any further rows are ignored.
                var obj = table.Rows[0];
                foreach (DataColumn dc in table.Columns)
                {
                    PropertyInfo pty = FindProperty(type, dc.ColumnName);
                    if (pty != null)
                    {
                        // The order of the checks matters. bool and bool? are caught first, so
                        // bool? never reaches SetPtyValue; other Nullable<> types go to
                        // SetPtyValue; plain int and double use the swallowing helpers. For
                        // example, a DBNull int cell becomes 0, because Convert.ToInt32 throws on
                        // DBNull and ToInt32 catches it.
                        if (pty.PropertyType.Name == "Boolean" || pty.PropertyType == typeof(bool?))   //布林值
                            pty.SetValue(materialized, ConvertUtil.ConvertObjToBool(obj[dc]), null);
                        else if (Nullable.GetUnderlyingType(pty.PropertyType) != null)
                            pty.SetPtyValue(obj[dc], materialized);
                        else if (pty.PropertyType.Name == "Int32" || pty.PropertyType.Name == "Int")        //Int32
                            pty.SetValue(materialized, ToInt32(obj[dc]), null);
                        else if (pty.PropertyType.Name == "Double")                                                 //大數值
                            pty.SetValue(materialized, ToDouble(obj[dc]), null);
                        else if (pty.PropertyType.Name == "DateTime")                                             //日期
                            pty.SetValue(materialized, ConvertUtil.ConvertObjToDateTime(obj[dc].ToString().Trim()), null);
                        else
                            pty.SetValue(materialized, obj[dc].ToString().Trim(), null);
                    }
                }
                return materialized;
            }
            #endregion
            return default(T);
        }

        public static IEnumerable<T> ToCollection<T>(this DataTable table)
        {
            #region 無資料
            // A null table gives null, while an empty table gives an empty sequence.
            if (table == null)
                return null;
            #endregion

            List<T> collection = new List<T>();

            Type type = typeof(T);
            #region 處理每一筆的row結構類別
            // The constructor is looked up once for all rows; if T has none, every row is skipped
            // and the result is empty.
            var ctor = type.GetConstructor(Type.EmptyTypes);
            foreach (DataRow row in table.Rows)
            {
                if (ctor != null)
                {
                    // A new instance per row keeps rows from sharing property values.
                    var materialized = (T)ctor.Invoke(null);

                    //因為想要搬移法的時候同一個物件會被搬移2次 修改為以table的欄位數為主
                    foreach (DataColumn dc in table.Columns)
                    {
                        // The property search is repeated for every column of every row, so the
                        // cost grows as rows × columns × properties.
                        PropertyInfo pty = FindProperty(type, dc.ColumnName);
                        if (pty != null)
                        {
                            // Unlike ToClass, booleans go through ToDbBoolean, which gives null
                            // for DBNull. Integers go through the ToInt32 extension, and doubles
                            // through ConvertUtil on the trimmed text.
                            if (pty.PropertyType.Name == "Boolean" || pty.PropertyType == typeof(bool?))   //布林值
                                pty.SetValue(materialized, row[dc].ToDbBoolean(), null);
                            else if (Nullable.GetUnderlyingType(pty.PropertyType) != null)
                                pty.SetPtyValue(row[dc], materialized);
                            else if (pty.PropertyType.Name == "Int32" || pty.PropertyType.Name == "Int")        //Int32
                                pty.SetValue(materialized, row[dc].ToInt32(), null);
                            else if (pty.PropertyType.Name == "Double")                                                 //大數值
                                pty.SetValue(materialized, ConvertUtil.ConvertObjToDouble(row[dc].ToString().Trim()), null);
                            else if (pty.PropertyType.Name == "DateTime")                                             //日期
                            {
                                // A blank date cell is not written, so the property keeps whatever
                                // value the constructor left, such as DateTime.MinValue for an
                                // uninitialised DateTime.
                                if (!string.IsNullOrEmpty(row[dc].ToString().Trim()))
                                {
                                    DateTime? dtValue = ConvertUtil.ConvertObjToDateTime(row[dc].ToString().Trim());

                                    pty.SetValue(materialized, dtValue, null);
                                }
                            }
                            else
                                pty.SetValue(materialized, row[dc].ToString().Trim(), null);
                        }
                    }

                    collection.Add(materialized);
                }
            }
            #endregion
            // The result is the filled List<T>, exposed as IEnumerable<T>.
            return collection.AsEnumerable();
        }

        /// <summary> IEnumerable(DataTable) 轉化 Entity Class </summary>
        /// <remarks> 對應不到的欄位會跳過 須Class欄位大小寫相同, matchName就是大小寫有所不同時要指定成 true, 否則會報出欄位驗證不存在
        /// 須注意Class中拿來跟table欄位對應的propertyInfo須用list在各row間集合存取 才不會因為後來的物件把前面的物件覆蓋掉</remarks>
        /// return collection 
        public static IEnumerable<T> ToCollection2013<T>(this DataTable dt, bool matchName = false)
        {
            // All values go through SetPtyValue here, so the per-type rules are those of
            // SetPtyValue, not the branches used by ToCollection.
            List<T> collection = new List<T>();

            Type type = typeof(T);

            var ctor = type.GetConstructor(Type.EmptyTypes);
            foreach (DataRow dr in dt.Rows)
            {
                T materialized = (T)ctor.Invoke(null);   //處理每一筆的row結構類別

                // TrackField must be a public field named exactly "TrackField". It is held at
                // false while this row's columns are copied and set to true once the row is
                // loaded. Types without it skip both steps.
                FieldInfo TrackField = type.GetField("TrackField");
                if (TrackField != null)  //防止出現欄位驗證「Track」不存在的窘境
                    TrackField.SetValue(materialized, false);
                foreach (DataColumn dc in dt.Columns)
                {
                    // matchName switches from attribute names to exact, case-sensitive property
                    // names.
                    PropertyInfo pty = matchName ? MatchProperty(type, dc.ColumnName) : FindProperty(type, dc.ColumnName);
                    if (pty != null)
                    {
                        pty.SetPtyValue(dr[dc], materialized);
                    }
                }

                if (TrackField != null)  //防止出現欄位驗證「Track」不存在的窘境
                    TrackField.SetValue(materialized, true);

                collection.Add(materialized);
            }
            return collection.AsEnumerable();
        }

        public static IEnumerable<T> ToClone<T>(this DataTable table)
        {
            // Produces at most one item, a freshly constructed T. It is empty when T has no public
            // parameterless constructor.
            var collection = new List<T>();

            Type type = typeof(T);
            #region 處理每一筆的row結構類別
            var ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null)
            {
                var materialized = (T)ctor.Invoke(null);
                collection.Add(materialized);
            }
            #endregion
            return collection.AsEnumerable();
        }

        /// <summary> 加入元素 </summary>
        public static IEnumerable<T> AddItem<T>(this IEnumerable<T> e, T value)
        {
            // A lazy iterator: nothing runs until the result is enumerated, and the source is
            // walked again on every enumeration, with value always last.
            foreach (T t in e) yield return t;
            yield return value;
        }

        /// <summary> 是否為NUll 或 Empty </summary>
        public static bool IsNullOrEmpty<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
            {
                return true;
            }

            // Lists and collections answer through Count without being enumerated.
            var list = source as IList<TSource>;
            if (list != null)
            {
                return list.Count == 0;
            }

            var collection = source as ICollection<TSource>;
            if (collection != null)
            {
                return collection.Count == 0;
            }

            // For other sequences, MoveNext pulls at most one element, so a lazy source runs only
            // one step. The using block disposes the enumerator.
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary> 計算元素個數 </summary>
        public static int GetCount<T>(IEnumerable<T> enumerable)
        {
            // Walks the whole sequence; a null argument makes Cast throw ArgumentNullException.
            return enumerable.Cast<object>().Count();
        }

        /// <summary> 調整陣列大小 </summary>
        public static void Resize<T>(ref T[] array, int iNewSize)
        {
            // A negative size throws before the caller's array is touched.
            if (iNewSize < 0)
                throw new ArgumentOutOfRangeException("array");

            T[] oldArray = array;

            // A null array is replaced by a new array of default values; a size of 0 gives an
            // empty array.
            if (oldArray == null)
            {
                array = new T[iNewSize];
                return;
            }
            // number of elements to copy equals the smaller of the two arrays' lengths
            if (oldArray.Length != iNewSize)
            {
                // Copies the smaller length. For example, 5 to 3 keeps the first 3 elements, and 3
                // to 5 keeps all 3 and adds two default values. When the size is equal, the same
                // instance stays in place.
                T[] newArray = new T[iNewSize];
                Array.Copy(oldArray, 0, newArray, 0,
                    (oldArray.Length > iNewSize) ? iNewSize : oldArray.Length);
                // Only the ref variable is redirected; other references to the old array still see
                // the old array.
                array = newArray;
            }
        }
        /// <summary> 是否套用此Attribute </summary>
        public static bool IsAttributeAppliedToMethodInfo<T>(this MethodInfo methodInfo) where T : Attribute
        {
            // inherit is true, so attributes on the base method that this method overrides also
            // count.
            return methodInfo.GetCustomAttributes(typeof(T), true).Any();
        }

        /// <summary> 將IEnumerable轉型為DataTable </summary>
        public static DataTable IEnumToDt<T>(this IEnumerable<T> IEnum)
        {
            // Columns are built once, from the public properties of the first item's runtime type.
            // An empty source yields a table with no columns and no rows.
            DataTable dt = new DataTable();
            foreach (var t in IEnum)
            {
                var o = t as object;
                PropertyInfo[] properties = o.GetType().GetProperties();
                DataRow dr;
                if (dt.Columns.Count == 0)
                {
                    foreach (PropertyInfo oo in properties)
                    {
                        dt.Columns.Add(oo.Name, oo.PropertyType);
                    }
                }
                dr = dt.NewRow();
                foreach (PropertyInfo oo in properties)
                {

                    object value = oo.GetValue(o, null);
                    dr[oo.Name] = value;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        private static PropertyInfo MatchProperty(this Type type, string propertyName)
        {
            // Exact, case-sensitive name match; the first property in GetProperties order wins.
            foreach (var pty in type.GetProperties())
            {
                if (pty.Name == propertyName)
                {
                    return pty;
                }
            }
            return null;
        }

        /// <summary> 置換物件值 </summary>
        private static void SetPtyValue<T>(this PropertyInfo propertyInfo, object objValue, T t)
        {
            // A Nullable<X> property is unwrapped to X, with its nullability remembered. The
            // number, date and time cases then use the ...Null converters.
            bool isNullableType = false;
            Type pType = propertyInfo.PropertyType;

            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
            {
                pType = propertyInfo.PropertyType.GetGenericArguments()[0];
                isNullableType = true;
            }

            // The switch uses the TypeCode of the underlying type, so int and int? both land in
            // Int32.
            switch (Type.GetTypeCode(pType))
            {
                // Only "Yes", "1" or "True" give true. Anything else, blank included, gives false,
                // and bool? is never set to null here.
                case TypeCode.Boolean:
                    string stringValue = objValue.ToTrim();
                    bool boolValue = stringValue.EqualsIngoreCase("Yes") ||
                                     stringValue.EqualsIngoreCase("1") ||
                                     stringValue.EqualsIngoreCase("True");
                    propertyInfo.SetValue(t, boolValue, null);
                    break;

                case TypeCode.Int16:
                    // ToInt converts through Int16, so 40000 overflows, is caught and stores 0.
                    propertyInfo.SetValue(t, isNullableType ? (object)(short?)objValue.ToIntNull() : (short)ToInt(objValue), null);
                    break;

                case TypeCode.Int32:
                    propertyInfo.SetValue(t, isNullableType ? objValue.ToIntNull() : ToInt32(objValue), null);
                    break;

                case TypeCode.Double:
                    propertyInfo.SetValue(t, isNullableType ? objValue.ToDoubleNull() : ToDouble(objValue), null);
                    break;

                case TypeCode.DateTime:
                    // A non-nullable DateTime gets DateTime.MinValue when the value cannot be
                    // converted.
                    propertyInfo.SetValue(t, isNullableType ? objValue.ToDateTimeNull() : ToDateTime(objValue), null);
                    break;

                case TypeCode.String:
                    // DBNull's ToString is empty, so a DBNull cell becomes "" rather than null.
                    propertyInfo.SetValue(t, objValue.ToString().Trim(), null);
                    break;

                case TypeCode.Object:
                    // TimeSpan is the only Object-code type handled; properties of any other such
                    // type are left untouched.
                    if (pType == typeof(TimeSpan))
                    {
                        propertyInfo.SetValue(t, isNullableType ? objValue.ToTimeNull() : ToTime(objValue), null);
                    }
                    break;

                // Other codes, such as Decimal, Int64 or Char, are not converted; the setter is
                // given null.
                default:
                    propertyInfo.SetValue(t, null, null);
                    break;
            }
        }

        /// <summary> Nullable bool 轉型成 string </summary>
        public static string ToDbString(this bool? value)
        {
            // A missing value becomes the four-letter text "null"; otherwise the result is "True"
            // or "False".
            if (!value.HasValue) return "null";
            return Convert.ToString(value);
        }

        /// <summary> Object 轉型成 Nullable bool </summary>
        public static bool? ToDbBoolean(this object value)
        {
            // Only DBNull maps to null. Otherwise Convert.ToBoolean applies: numbers are true when
            // non-zero, and strings must read "True" or "False".
            if (value == DBNull.Value) return null;
            return (Convert.ToBoolean(value));
        }

        /// <summary> Object 轉型成 bool </summary>
        public static bool ToBoolean(this object value)
        {
            // null and DBNull give false; other values follow Convert.ToBoolean and can throw for
            // unreadable text.
            if (value == null || value == DBNull.Value) return false;
            return Convert.ToBoolean(value);
        }

        /// <summary> 轉型成 DateTime </summary>
        public static DateTime ToDateTime(this object obj)
        {
            DateTime t = DateTime.MinValue;
            try
            {
                // Strings are parsed with the current culture; any failure leaves
                // DateTime.MinValue.
                t = Convert.ToDateTime(obj);
            }
            catch
            {
            }
            return t;
        }

        public static DateTime? ToDbDateTime(this object obj)
        {
            if (obj == DBNull.Value || obj == null) return null;
            DateTime t;
            return (DateTime.TryParse(obj.ToTrim(), out t)) ? t : t;
        }

        /// <summary> 轉型成 TimeSpan </summary>
        public static TimeSpan ToTime(this object obj)
        {
            // Keeps only the time of day of a parsed date/time text: "14:05" gives 14:05:00. Blank
            // or unparsable text gives TimeSpan.Zero.
            if (string.IsNullOrEmpty(obj.ToTrim()))
                return TimeSpan.Zero;

            DateTime dt;
            TimeSpan ts = TimeSpan.Zero;
            if (DateTime.TryParse(obj.ToTrim(), out dt))
            {
                ts = dt.TimeOfDay;
            }
            return ts;
        }

        /// <summary> 轉型成 int (以 Int16 轉換) </summary>
        public static int ToInt(this object obj)  //改名 ToInt16() 加入 ToInt32() 
        {
            int i = 0;
            try
            {
                // The Int16 range is -32768 to 32767; 40000 overflows and 0 is returned.
                i = Convert.ToInt16(obj);
            }
            catch
            {
            }
            return i;
        }

        /// <summary> 轉型成 Int32 </summary>
        public static int ToInt32(this object obj)  //改名 ToInt16() 加入 ToInt32() 
        {
            int i = 0;
            try
            {
                // Convert rounds fractional numbers to even, so 2.5 gives 2 and 3.5 gives 4. The
                // text "2.5" fails to parse and gives 0.
                i = Convert.ToInt32(obj);
            }
            catch
            {
            }
            return i;
        }

        /// <summary> 轉型成 Int64 </summary>
        public static long ToInt64(this object obj)
        {
            long i = 0;
            try
            {
                // Same swallow-and-zero rule as ToInt32, over the 64-bit range.
                i = Convert.ToInt64(obj);
            }
            catch
            {
            }
            return i;
        }

        /// <summary> 轉型成 double </summary>
        public static double ToDouble(this object obj)
        {
            double i = 0;
            try
            {
                // Strings are parsed with the current culture; failure gives 0.
                i = Convert.ToDouble(obj);
            }
            catch
            {
            }
            return i;
        }

        /// <summary> 轉型成 Decimal </summary>
        public static decimal ToDecimal(double dValue)
        {
            decimal decValue = default(decimal);

            try
            {
                // Rounds to two places with Math.Round's default to-even rule, so 0.125 gives
                // 0.12. NaN or infinity makes Convert throw, and the result stays 0.
                decValue = Convert.ToDecimal(Math.Round(dValue, 2));
            }
            catch { }
            return decValue;
        }

        public static string ToReplace(this object obj)
        {
            // null gives "". Blank text is returned as is, untrimmed.
            string str = string.Empty;
            if (obj != null)
            {
                str = obj.ToString();
                if (!string.IsNullOrEmpty(str.Trim()))
                {
                    // Trims, then doubles each single quote: " it's " becomes "it''s".
                    str = str.Trim().Replace("'", "''");
                }
            }
            return str;
        }

        /// <summary> 移除英文字母與數字以外的字元 </summary>
        public static string RemoveAllSpecialCharacters(this string value)
        {
            var sb = new StringBuilder();
            // Keeps only ASCII letters and digits, so accented letters and full-width digits are
            // dropped: "a-b_1é" becomes "ab1".
            foreach (char ch in value.Where(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')))
            {
                sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary> Check string is valid Email address  </summary>
        public static bool IsValidEmailAddress(this string s)
        {
            var regex = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,6}$");
            return regex.IsMatch(s);
        }

        public static string RemoveSpaces(this string s)
        {
            // Removes only the space character; tabs and line breaks stay.
            return s.Replace(" ", "");
        }

        /// <summary>是否為數字(可帶小數點)</summary>
        public static bool IsNumber(this string s, bool floatpoint)
        {
            // Spaces are removed first, so "1 000" is tested as "1000".
            string str = RemoveSpaces(s);

            if (floatpoint)
            {
                double d;
                // NumberStyles.Any with the UI culture allows signs, thousands separators,
                // currency symbols, exponents and parentheses; under en-US, "(1,234.5)" passes.
                return Double.TryParse(str, NumberStyles.Any, Thread.CurrentThread.CurrentUICulture, out d);
                
            }
            else
            {
                int i;
                // The default integer style allows a sign and surrounding white space but no
                // separators: "-5" passes and "1,000" fails.
                return Int32.TryParse(str, out i);
            }
        }

        /// <summary>是否只含數字(floatpoint 時可帶小數點或逗號)</summary>
        public static bool IsNumberOnly(this string s, bool floatpoint)
        {
            // A trimmed empty string is not a number.
            s = s.Trim();
            if (s.Length == 0)
                return false;
            foreach (char c in s)
            {
                // Char.IsDigit accepts any Unicode decimal digit, and a sign fails: "-5" gives
                // false, while "12.5" passes when floatpoint is true.
                if (!Char.IsDigit(c))
                {
                    if (floatpoint == true && (c == '.' || c == ','))
                    { }
                    else
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 从 字符 str 右边截取 length 长度的字符 [right of String 右]
        /// </summary>
        /// <param name="str">字符 str</param>
        /// <param name="length">截取 length 长度</param>
        /// <returns>string right of 右字符</returns>
        public static string Right(this string str, int length)
        {
            // null or empty input gives "" for any length.
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // Takes the last length characters: "ABCDE".Right(2) starts at 5 - 2 = 3 and gives
            // "DE".
            return str.Substring(str.Length - length, length);
        }

        /// <summary>反轉DataTable內容的順序</summary>
        /// <returns>Data reversal DataTable contents order[return reverse order DataTable]</returns>
        public static DataTable ReverseOrder(this DataTable table)
        {
            // Clone copies only the schema. ImportRow then copies the values and row state, last
            // row first.
            DataTable dtNew = table.Clone();
            for (int i = table.Rows.Count - 1; i >= 0; i--)
                dtNew.ImportRow(table.Rows[i]);
            return dtNew;
        }

        /// <summary> Specify the value is equal to a given compare value </summary>
        public static bool EqualsIgnoreCase(this string sourceValue, string compareValue)
        {
            // If either side is null the result is false, even when both are null.
            if (sourceValue == null || compareValue == null)
                return false;

            // Both sides are trimmed and compared in the current culture, so " abc " equals "ABC".
            return sourceValue.Trim().Equals(compareValue.Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary> 數字加上英文後綴 </summary>
        public static string ToOrdinalString(this int num)
        {
            // The teens are checked first because 11, 12 and 13 end in 1 to 3 yet take "th": 112
            // gives "112th".
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:

                    return num + "th";
            }

            // Otherwise the last digit decides: 21 gives "21st", 102 gives "102nd" and 23 gives
            // "23rd".
            switch (num % 10)
            {
                case 1:

                    return num + "st";

                case 2:

                    return num + "nd";

                case 3:

                    return num + "rd";

                default:

                    return num + "th";
            }
        }

        public static void Swap<T>(this List<T> list, Int32 index1, Int32 index2)
        {
            T temp = list[index1];
            list[index1] = list[index2];
            list[index2] = temp;
        }

        public static void Swap(this object[] array, Int32 index1, Int32 index2)
        {
            object temp = array[index1];
            array[index1] = array[index2];
            array[index2] = temp;
        }

        public static TimeSpan RoundUpMinute(this TimeSpan ts, int minutes)
        {
            // Rounds up to a whole multiple of minutes: 7.5 minutes with 15 gives ceiling(0.5) ×
            // 15 = 15 minutes, and exactly 30 stays 30.
            return TimeSpan.FromMinutes(minutes * Math.Ceiling(ts.TotalMinutes / minutes));
        }
    }
}
