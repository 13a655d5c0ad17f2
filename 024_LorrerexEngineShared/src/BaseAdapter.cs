/*
 * Turns the text of a LINQ query expression into a SQL select statement by scanning and rewriting
 * strings, runs it through DbHelperFactory, and builds parameterized insert, update and delete
 * statements from BaseItem objects. DoOpen drives the read path: CleanQuery and MapField normalize
 * the text, then GetAlias, GetField and GetQuery each copy one clause into its own StringBuilder
 * and return only the text before that clause, so the order of these calls decides what each later
 * step can still see. The clause builders are then rewritten into SQL syntax, values from Param
 * are written inline, names are mapped to column names taken from the item types, and the pieces
 * are joined. Param, ShowFieldAlias and DbConnToken are the shared state that callers set before
 * calling DoOpen or the Do* writers.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.DbHelpers;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Shared.Class;
using BaseItem = Lorrerex.Engine.Shared.Class.BaseItem;

namespace Lorrerex.Engine.Shared
{
    /// <summary>
    /// Abstract base for table adapters; a subclass supplies TableName, which the dictionary
    /// overloads of DoInsert, DoUpdate and DoDelete use when no table is given, while DoOpen and
    /// the BaseItem overloads take the table from the item type instead.
    /// </summary>
    public abstract class BaseAdapter 
    {
        public class Params
        {
            public object P1;
            public object P2;
            public object P3;
            public object P4;
            public object P5;
            public object P6;
            public object P7;
            public object P8;
            public object P9;
            public object P10;

            public object this[int i]
            {
                get
                {
                    if (i == 1)
                        return P1;
                    else if (i == 2)
                        return P2;
                    else if (i == 3)
                        return P3;
                    else if (i == 4)
                        return P4;
                    else if (i == 5)
                        return P5;
                    else if (i == 6)
                        return P6;
                    else if (i == 7)
                        return P7;
                    else if (i == 8)
                        return P8;
                    else if (i == 9)
                        return P9;
                    else if (i == 10)
                        return P10;
                    else
                        return null;
                }
            }
        }

        #region Entropy

        /// <summary>
        /// Used by the DoInsert, DoUpdate and DoDelete overloads that take no table name.
        /// </summary>
        public abstract string TableName { get; }

        /// <summary>
        /// Column, grouping and sort choices of an adapter that offers none of its own.
        /// </summary>
        public enum Field { Default }
        public enum GroupBy { Default }
        public enum OrderBy { Default }

        public string ErrMsg { get; set; }
        /// <summary>
        /// Built in the constructor from the pointer's Company; every DbHelperFactory.Instance call
        /// uses it, and its ParamSyntax is the prefix put before parameter names in
        /// GetCombinedSqlString.
        /// </summary>
        public DbConnToken DbConnToken { get; set; }

        /// <summary>
        /// A column named DESC, matched without regard to case, is written as [DESC] in generated
        /// statements so the database reads it as a column name and not as the descending sort
        /// keyword.
        /// </summary>
        private const string DescColumnKey = "DESC";
        private const string DescEncodeColumnKey = "[DESC]";
        
        /// <summary>
        /// Shared by every DoOpen call on this instance, so values left over from an earlier query
        /// are still applied to later ones unless reset.
        /// </summary>
        public Params Param = new Params();

        /// <summary>
        /// Only the Company of the pointer is kept; the connection token built from it serves every
        /// statement this adapter runs.
        /// </summary>
        public BaseAdapter(Class.DbPointer dbPointer)
        {
            DbConnToken = new DbConnToken(dbPointer.Company);
        }

        /// <summary>
        /// Always returns true and touches no database; its value is the marker .JoinQuery( that it
        /// leaves in the expression text, which DoJoinQuery replaces with the text of a parameter.
        /// </summary>
        public bool JoinQuery(string sql)
        {
            return true;
        }

        /// <summary>
        /// When true, CaptureField adds " As name" after each selected column, taking the name from
        /// the anonymous type member it is assigned to.
        /// </summary>
        public bool ShowFieldAlias { get; set; }

        /// <summary>
        /// Fills the join aliases and keys, the group alias and the select prefix through its ref
        /// arguments, and returns raw unchanged. Join: each '&gt;' after .Join ends a lambda arrow;
        /// the member path after it becomes a key and the word before " =&gt;" becomes an alias.
        /// For "a =&gt; a.Id" and then "b =&gt; b.AId", alias1 is "a", alias2 is "b", and sb
        /// receives "a.Id = b.AId", which DoOpen uses as the ON clause.
        /// </summary>
        private string GetAlias(ref string alias1, ref string alias2, ref string groupAlias, ref string arg, string raw, StringBuilder sb)
        {
            #region 解析 Join =>

            if (raw.Contains(".Join"))
            {
                int start = raw.IndexOf(".Join", StringComparison.Ordinal);
                int s1 = 0;
                int e1 = 0;
                int length = raw.Length;
                string key1 = string.Empty;
                string key2 = string.Empty;
                // Stops at the first arrow after .Join; the two scans below start from its index
                // i, forward for the key and backward for the alias.
                for (int i = start; i < length; i++)
                {
                    if (raw[i] != '>') continue;
                    if (string.IsNullOrEmpty(alias1) || string.IsNullOrEmpty(alias2))
                    {
                        var f = false;
                        // Forward scan: starts at the first letter, digit or underscore and keeps
                        // dots, so a path such as a.Id is taken whole and ends at the first other
                        // character.
                        for (int j = i; j < length; j++)
                        {
                            if (!f)
                                if (char.IsLetterOrDigit(raw[j]) || raw[j] == '_')
                                {
                                    f = true;
                                    s1 = j;
                                }

                            if (f)
                                if (raw[j] == '.')
                                    continue;
                                else if (!char.IsLetterOrDigit(raw[j]) && raw[j] != '_')
                                {
                                    e1 = j;
                                    break;
                                }
                        }
                        // The first arrow fills key1 and the second fills key2; a third is never
                        // read because the else branch breaks once both aliases are set.
                        if (string.IsNullOrEmpty(key1))
                            key1 = raw.Substring(s1, e1 - s1);
                        else if (string.IsNullOrEmpty(key2))
                            key2 = raw.Substring(s1, e1 - s1);

                        f = false;
                        // Backward scan: finds the last letter or digit before the arrow and then
                        // walks back to the character before the word. For "(a => a.Id" it skips
                        // '=' and the space, marks the end after 'a', and stops at '(' so the
                        // alias is "a".
                        for (int j = i; j >= 0; j--)
                        {
                            if (!f)
                                if (char.IsLetterOrDigit(raw[j - 1]))
                                {
                                    f = true;
                                    e1 = j;
                                }

                            if (f)
                                if (!char.IsLetterOrDigit(raw[j - 1]))
                                {
                                    s1 = j;
                                    break;
                                }
                        }
                        if (string.IsNullOrEmpty(alias1))
                            alias1 = raw.Substring(s1, e1 - s1);
                        else if (string.IsNullOrEmpty(alias2))
                            alias2 = raw.Substring(s1, e1 - s1);
                    }
                    else
                    {
                        break;
                    }
                }
                // With no join both keys are empty and sb gets only " = ", but DoOpen reads it
                // only when alias2 is set.
                sb.Append(key1).Append(" = ").Append(key2);
            }

            #endregion

            #region 解析 Take =>

            // Take is searched backwards from the first .Select, so only a Take written before the
            // Select counts.
            if (raw.Contains(".Take"))
            {
                var start = raw.IndexOf(".Select", StringComparison.Ordinal);
                if (start > -1)
                {
                    for (var i = start - 1; i >= 0; i--)
                    {
                        if (raw[i] == '.')
                        {
                            if (raw[i + 1] == 'T' && raw[i + 2] == 'a' && raw[i + 3] == 'k' && raw[i + 4] == 'e' && raw[i + 5] == '(')
                            {
                                var s = i + 6;
                                while (raw[i] != ')') i++;
                                // Copies the text between "Take(" and the next ')': ".Take(10)"
                                // makes arg "top 10 ", which DoOpen puts right after "select".
                                arg = "top " + raw.Substring(s, i - s) + " ";
                                break;
                            }
                        }
                    }
                }
            }

            #endregion

            #region 解析 Distinct =>

            // Same backward search from .Select; each .Distinct( found appends "distinct " to arg.
            if (raw.Contains(".Distinct"))
            {
                var start = raw.IndexOf(".Select", StringComparison.Ordinal);
                if (start > -1)
                {
                    for (var i = start - 1; i >= 0; i--)
                    {
                        if (raw[i] == '.')
                        {
                            if (raw[i + 1] == 'D' &&
                                raw[i + 2] == 'i' &&
                                raw[i + 3] == 's' &&
                                raw[i + 4] == 't' &&
                                raw[i + 5] == 'i' &&
                                raw[i + 6] == 'n' &&
                                raw[i + 7] == 'c' &&
                                raw[i + 8] == 't' &&
                                raw[i + 9] == '(')
                            {
                                arg += "distinct ";
                            }
                        }
                    }
                }
            }

            #endregion

            #region 解析字段别名

            // Finds key, then the first " =>" after it, and walks back over letters and digits to
            // the lambda parameter name. For ".Where(x => (x.Age > 3))" it returns "x"; it returns
            // an empty string when key is absent.
            Func<string, string, string> alias = (s, key) =>
                                                     {
                                                         var start = s.IndexOf(key, StringComparison.Ordinal);
                                                         if (start > -1)
                                                         {
                                                             var end = s.IndexOf(" =>", start, StringComparison.Ordinal);
                                                             for (var i = end; i > 0; i--)
                                                             {
                                                                 start = i;
                                                                 if (!char.IsLetterOrDigit(s[i - 1]))
                                                                 {
                                                                     break;
                                                                 }
                                                             }

                                                             return s.Substring(start, end - start);
                                                         }
                                                         return string.Empty;
                                                     };

            // Without a join, alias1 is taken from the first of GroupBy, Select, Where and OrderBy
            // that has one, and groupAlias is the Select parameter. For "GroupBy(x =>
            // x.Cat).Select(g => ...)" alias1 is "x" and groupAlias is "g"; FilterSelect later
            // rewrites "g." forms into plain SQL.
            if (string.IsNullOrEmpty(alias1))
            {
                alias1 = alias(raw, ".GroupBy");
                groupAlias = alias(raw, ".Select");
            }

            if (string.IsNullOrEmpty(alias1))
                alias1 = alias(raw, ".Select");

            if (string.IsNullOrEmpty(alias1))
                alias1 = alias(raw, ".Where");

            if (string.IsNullOrEmpty(alias1))
                alias1 = alias(raw, ".OrderBy");

            #endregion

            return raw;
        }

        private string CleanQuery(string raw)
        {
            var sb = new StringBuilder(raw);
            #region 剔除实体的栏位转换

            // Each "Convert(" is blanked and the next ')' after it is blanked too, so
            // "Convert(x.Age)" becomes "x.Age" with padding; the outer loop repeats until no
            // "Convert(" is left.
            while (sb.ToString().Contains("Convert("))
            {
                bool f = false;
                int length = sb.Length;
                for (int i = 0; i < length; i++)
                {
                    if (!f)
                    {
                        if (sb[i] == 'C' && sb[i + 1] == 'o' && sb[i + 2] == 'n' && sb[i + 3] == 'v' && sb[i + 4] == 'e' && sb[i + 5] == 'r' && sb[i + 6] == 't' && sb[i + 7] == '(')
                        {
                            sb[i] = ' ';
                            sb[i + 1] = ' ';
                            sb[i + 2] = ' ';
                            sb[i + 3] = ' ';
                            sb[i + 4] = ' ';
                            sb[i + 5] = ' ';
                            sb[i + 6] = ' ';
                            sb[i + 7] = ' ';
                            f = true;
                            i += 8;
                        }
                    }
                    if (f)
                    {
                        if (sb[i] == ')')
                        {
                            sb[i] = ' ';
                            f = false;
                        }
                    }
                }
            }

            #endregion

            #region 剔除实体的栏位

            // A "(value(" reference ends at its second ')'; the text from its '(' up to the last
            // dot is cleared and the dot becomes '@', so a reference ending in ".P1" becomes
            // "@P1". The scan restarts from 0 after each rewrite because the buffer has changed.
            while (sb.ToString().Contains("(value("))
            {
                bool f = false;
                var s = 0;
                var n = 0;
                var length = sb.Length;
                for (int i = 0; i < length; i++)
                {
                    if (!f)
                    {
                        if (sb[i] == '(' && sb[i + 1] == 'v' && sb[i + 2] == 'a' && sb[i + 3] == 'l' && sb[i + 4] == 'u' && sb[i + 5] == 'e' && sb[i + 6] == '(')
                        {
                            f = true;
                            n = 0;
                            s = i;
                            i += 7;
                        }
                    }
                    if (f)
                    {
                        if (sb[i] == ')')
                            n++;

                        if (n == 2)
                        {
                            int j = i;
                            // A trailing ".Value" is stepped over first so the last dot found is
                            // the one before the parameter name, not the one before Value.
                            if (sb[i - 1] == 'e' && sb[i - 2] == 'u' && sb[i - 3] == 'l' && sb[i - 4] == 'a' && sb[i - 5] == 'V' && sb[i - 6] == '.')
                                j = i - 7;
                            for (; j >= 0; j--)
                            {
                                if (sb[j] == '.')
                                {
                                    sb.Clear(s, j - 1);
                                    sb[j] = '@';
                                    while (sb[j] != ' ') j++;
                                    sb.Clear(j, i);
                                    break;
                                }
                            }
                            n = 0;
                            f = false;
                            i = 0;
                        }
                    }
                }
            }

            #endregion

            #region 剔除实体的栏位

            // Each "<>h__TransparentIdentifier" name is cleared up to the next '.', leaving the
            // member path after it; a "=>" reached first ends the match without clearing, so the
            // lambda parameter is kept.
            if (sb.ToString().Contains("<>h__TransparentIdentifier"))
            {
                bool f = false;
                var s = 0;
                var length = sb.Length;
                for (int i = 0; i < length; i++)
                {
                    if (!f)
                    {
                        if (sb[i] == '<' && sb[i + 1] == '>' && sb[i + 2] == 'h' && sb[i + 3] == '_' && sb[i + 4] == '_' && sb[i + 5] == 'T' && sb[i + 6] == 'r' && sb[i + 7] == 'a' && sb[i + 8] == 'n' && sb[i + 9] == 's' && sb[i + 10] == 'p' && sb[i + 11] == 'a' && sb[i + 12] == 'r' && sb[i + 13] == 'e' && sb[i + 14] == 'n' && sb[i + 15] == 't' && sb[i + 16] == 'I' && sb[i + 17] == 'd' && sb[i + 18] == 'e' && sb[i + 19] == 'n' && sb[i + 20] == 't' && sb[i + 21] == 'i' && sb[i + 22] == 'f' && sb[i + 23] == 'i' && sb[i + 24] == 'e' && sb[i + 25] == 'r')
                        {
                            f = true;
                            s = i;
                            i += 26;
                        }
                    }
                    if (f)
                    {
                        if (sb[i] == '=' && sb[i + 1] == '>')
                        {
                            f = false;
                        }
                        else if (sb[i] == '.')
                        {
                            sb.Clear(s, i);
                            f = false;
                        }
                    }
                }
            }

            #endregion

            // Collapsing whitespace to single spaces matters: later matches such as ".MapField(
            // @P1 )", " =>" and " = " expect exactly one space.
            raw = Regex.Replace(sb.ToString(), @"\s+", " ");
            return raw;
        }

        /// <summary>
        /// 映射字段
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private string MapField(string raw)
        {
            // Replaces ".MapField( @Pn )" with ".@Pn" and then inserts Param n without quotes, so
            // a parameter holding a member name completes the path: "x.MapField( @P2 )" with P2 =
            // "Name" becomes "x.Name", which GetField can later map to a column.
            if (raw.Contains(".MapField("))
            {
                var sb = new StringBuilder(raw);
                var i = 1;
                while (sb.ToString().Contains(".MapField("))
                {
                    // n climbs from 1 while any ".MapField(" remains; each number is tested once,
                    // so the calls must use the exact "( @Pn )" spacing left by CleanQuery.
                    if (sb.ToString().Contains(string.Format(".MapField( @P{0} )", i.ToString(CultureInfo.InvariantCulture))))
                    {
                        sb.Replace(string.Format(".MapField( @P{0} )", i.ToString(CultureInfo.InvariantCulture)), ".@P" + i.ToString(CultureInfo.InvariantCulture));
                        // SetParam replaces every "@Pn" in the text with the bare value, not only
                        // the one in this call.
                        SetParam(sb, i, true);
                    }
                    i++;
                }

                raw = sb.ToString();
            }
            return raw;
        }

        /// <summary>
        /// 执行子查询
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        private string DoJoinQuery(string raw)
        {
            // Replaces the member call around JoinQuery with the raw text of a parameter: whatever
            // comes before ".JoinQuery(" from the preceding " value(" is cleared, then
            // ".JoinQuery( @Pn )" becomes " (@Pn)" and Param n is inserted without quotes, so it
            // must hold SQL text that fits inside parentheses.
            if (raw.Contains(".JoinQuery("))
            {
                var sb = new StringBuilder(raw);

                // Each pass clears one " value(" ... prefix and breaks to rescan, because the
                // buffer has changed; the loop ends when no " value(" is left.
                while (sb.ToString().Contains(" value("))
                {
                    bool f = false;
                    var ns = 0;
                    for (var i = 0; i < sb.Length; i++)
                    {
                        if (!f)
                        {
                            if (sb[i] == ' ' && sb[i + 1] == 'v' && sb[i + 2] == 'a' && sb[i + 3] == 'l' && sb[i + 4] == 'u' && sb[i + 5] == 'e' && sb[i + 6] == '(')
                            {
                                f = true;
                                ns = i;
                                i += 7;
                            }
                        }
                        if (f)
                        {
                            if (sb[i] == '.' && sb[i + 1] == 'J' && sb[i + 2] == 'o' && sb[i + 3] == 'i' && sb[i + 4] == 'n' && sb[i + 5] == 'Q' && sb[i + 6] == 'u' && sb[i + 7] == 'e' && sb[i + 8] == 'r' && sb[i + 9] == 'y' && sb[i + 10] == '(')
                            {
                                sb.Clear(ns, i - 1);
                                f = false;
                                break;
                            }
                        }
                    }
                }

                var n = 1;
                while (sb.ToString().Contains(".JoinQuery("))
                {
                    if (sb.ToString().Contains(string.Format(".JoinQuery( @P{0} )", n.ToString(CultureInfo.InvariantCulture))))
                    {
                        sb.Replace(string.Format(".JoinQuery( @P{0} )", n.ToString(CultureInfo.InvariantCulture)), string.Format(" (@P{0})", n.ToString(CultureInfo.InvariantCulture)));
                        SetParam(sb, n, true);
                    }
                    n++;
                }
                raw = sb.ToString();
            }
            return raw;
        }

        /// <summary>
        /// 赋参数
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="index"></param>
        /// <param name="bFlag"></param>
        private string SetParam(StringBuilder sb, int index, bool bFlag = false)
        {
            var quotationMark = bFlag ? "" : "'";
            Func<object, string> getValue = param =>
                                                {
                                                    // Formats one value as SQL text. Strings are quoted
                                                    // with inner quotes doubled, or inserted bare when
                                                    // bFlag is set; bool becomes 1 or 0; DateTime and
                                                    // Date keep only yyyy-MM-dd; TimeStamp keeps the
                                                    // time; DBNull gives "null"; a null value gives the
                                                    // "@null" marker that SkipBlankQuery removes. Arrays
                                                    // become lists: {"a","b"} gives "('a','b')", an
                                                    // empty string array "('')", an empty int array
                                                    // "()".
                                                    if (param is string)
                                                        return string.Format("{0}{1}{0}", quotationMark, quotationMark.Length > 0 ? ((string)param).Replace("'", "''") : param);
                                                    else if (param is int || param is double || param is decimal || param is long || param is short)
                                                        return param.ToString();
                                                    else if (param is bool)
                                                        return (bool)param ? "1" : "0";
                                                    else if (param is Guid)
                                                        return string.Format("{0}{1}{0}", quotationMark, param);
                                                    else if (param is DateTime)
                                                        return string.Format("{0}{1:yyyy-MM-dd}{0}", quotationMark, param);
                                                    else if (param is TimeSpan)
                                                        return string.Format("{0}{1:hh\\:mm\\:ss}{0}", quotationMark, param);
                                                    else if (param is TimeStamp)
                                                        return string.Format("{0}{1:yyyy-MM-dd HH:mm:ss}{0}", quotationMark, (param as TimeStamp).Value);
                                                    else if (param is Date)
                                                        return string.Format("{0}{1:yyyy-MM-dd}{0}", quotationMark, (param as Date).Value);
                                                    else if (param is Time)
                                                        return string.Format("{0}{1:hh\\:mm\\:ss}{0}", quotationMark, (param as Time).Value);
                                                    else if (param is DBNull)
                                                        return "null";
                                                    else if (param == null)
                                                        return "@null";
                                                    else if (param is string[])
                                                        return string.Format("{0}{1}{2}{1}{3}", "(", quotationMark, string.Join("','", (param as string[]).Select(v => v == null ? v : v.Replace("'", "''")).ToArray()), ")");
                                                    else if (param is int[])
                                                        return string.Format("{0}{1}{2}", "(", string.Join(",", param as int[]), ")");
                                                    else if (param is double[])
                                                        return string.Format("{0}{1}{2}", "(", string.Join(",", param as double[]), ")");
                                                    else if (param is decimal[])
                                                        return string.Format("{0}{1}{2}", "(", string.Join(",", param as decimal[]), ")");
                                                    else if (param is DateTime[])
                                                        return string.Format("{0}{1}{2}{1}{3}", "(", quotationMark, string.Join("','", (param as DateTime[]).Select(d => d.ToString("yyyy-MM-dd")).ToArray()), ")");
                                                    // Any type not listed, such as float or byte,
                                                    // formats as an empty string.
                                                    return string.Empty;
                                                };

            // A DBNull value turns comparisons into SQL null tests, so "x.Code = @P1" becomes
            // "x.Code is null". Other values replace the name directly, except when the text holds
            // IsExists, StartsWith or EndsWith, which become LIKE patterns.
            Action<string, object> replace = (paramName, param) =>
                                                 {
                                                    var val = getValue(param);

                                                    if (val == "null")
                                                    {
                                                        ReplaceParamName(sb, " = " + paramName, " is " + paramName);
                                                        ReplaceParamName(sb, " != " + paramName, " is not " + paramName);
                                                        ReplaceParamName(sb, paramName, "null");
                                                    }
                                                    else
                                                    {
                                                        // With value "ab": "IsExists( @P1 )" becomes "like
                                                        // '%ab%'", "StartsWith( @P1 )" becomes "like 'ab%'",
                                                        // and "EndsWith( @P1 )" becomes "like '%ab'". The
                                                        // quotes of the formatted value are trimmed so the %
                                                        // signs can go inside them.
                                                        if (sb.ToString().Contains("IsExists") || sb.ToString().Contains("StartsWith") || sb.ToString().Contains("EndsWith"))
                                                        {
                                                            sb.Replace("IsExists( " + paramName + " )", "like %" + paramName + "% ");
                                                            sb.Replace("StartsWith( " + paramName + " )", "like " + paramName + "% ");
                                                            sb.Replace("EndsWith( " + paramName + " )", "like %" + paramName + " ");
                                                            sb.Replace("%" + paramName + "%", "\'%" + getValue(param).Trim('\'') + "%\'");
                                                            sb.Replace(paramName + "%", getValue(param).TrimEnd('\'') + "%'");
                                                            ReplaceParamName(sb, "%" + paramName, "\'%" + getValue(param).TrimStart('\''));
                                                        }
                                                        else
                                                        {
                                                            ReplaceParamName(sb, paramName, getValue(param));
                                                        }
                                                    }
                                                 };

            // A null sb skips the replacement, so FilterQuery can ask only for the formatted
            // value; the name is only replaced when "@Pn" is present.
            if (sb != null)
                if (sb.ToString().IndexOf("@P" + index.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal) > -1)
                    replace("@P" + index.ToString(CultureInfo.InvariantCulture), Param[index]);

            // The return value is the formatted text of Param[index] whether or not anything was
            // replaced.
            return getValue(Param[index]);
        }

        /// <summary>
        /// Rewrites the whole buffer with a regular expression instead of StringBuilder.Replace.
        /// </summary>
        private static void ReplaceParamName(StringBuilder sb, string oldValue, string newValue)
        {
            // The (?!\d) lookahead keeps "@P1" from matching inside "@P10", and doubling '$' stops
            // a value such as "$1" from being read as a group reference in the replacement.
            var text = Regex.Replace(sb.ToString(), Regex.Escape(oldValue) + @"(?!\d)", newValue.Replace("$", "$$"));
            sb.Clear();
            sb.Append(text);
        }

        /// <summary>
        /// 赋参数
        /// </summary>
        /// <param name="sb"></param>
        private void SetParams(StringBuilder sb)
        {
            // Fills all ten parameters as quoted values; names already replaced by MapField or
            // DoJoinQuery are no longer present and are skipped.
            for (var i = 1; i <= 10; i++)
                SetParam(sb, i);
        }

        private void SkipBlankQuery(StringBuilder sb)
        {
            // Drops each condition whose parameter was unset (null, shown as "@null"), with its
            // And or Or connector. For "((x.A = 1) And (x.B = @null))" the "And (x.B = @null)"
            // part is cleared; for "((x.B = @null) And (x.A = 1))" the "(x.B = @null) And" part
            // goes.
            if (sb.ToString().Contains("@null"))
            {
                while (sb.ToString().Contains("@null"))
                {
                    var index = sb.ToString().IndexOf("@null", StringComparison.Ordinal);
                    var length = sb.Length;
                    int start = 0;
                    int end = 0;
                    var flag = false;
                    // Walks back to the nearest '(' and, if "And (" or "Or (" comes just before
                    // it, moves the start back to include the connector.
                    for (var i = index - 1; i >= 0; i--)
                        if (sb[i] == '(')
                        {
                            start = i;
                            if (i >= 4 && sb[i - 2] == 'd' && sb[i - 3] == 'n' && sb[i - 4] == 'A')
                            {
                                start = i - 4;
                                break;
                            }
                            else if (i >= 3 && sb[i - 2] == 'r' && sb[i - 3] == 'O')
                            {
                                start = i - 3;
                                break;
                            }
                            else
                            {
                                flag = true;
                                break;
                            }
                        }
                    // Ends at the first ')' after the marker; when no connector came before, a
                    // following " And" or " Or" is taken into the cleared range instead.
                    for (var i = index; i < length; i++)
                        if (sb[i] == ')')
                        {
                            end = i;
                            if (flag)
                            {
                                if (i + 4 <= length && sb[i + 2] == 'A' && sb[i + 3] == 'n' && sb[i + 4] == 'd')
                                    end = i + 4;
                                else if (i + 2 <= length && sb[i + 2] == 'O' && sb[i + 3] == 'r')
                                    end = i + 3;
                            }
                            break;
                        }
                    // Nothing is cleared when the '(' was not found or sits at index 0.
                    if (start > 0 && end > 0)
                        sb.Clear(start, end);
                }
                // The cleared ranges leave gaps, so whitespace is collapsed again.
                var sql = Regex.Replace(sb.ToString(), @"\s+", " ");
                sb.Clear();
                sb.Append(sql);
            }
        }

        /// <summary>
        /// 获取字段
        /// </summary>
        /// <param name="key"></param>
        /// <param name="raw"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetField(string key, string raw, StringBuilder sb)
        {
            // Takes the clause starting at the last occurrence of key. With an anonymous type
            // after it, the '=' of each member initializer marks a field; otherwise the "=>" of
            // the lambda does.
            int length = raw.Length;
            var pos = raw.LastIndexOf(key, StringComparison.Ordinal);
            if (pos > -1)
            {
                var ano = raw.IndexOf("Anonymous", pos, StringComparison.Ordinal);
                var ar = ano > 1 ? raw.ToCharArray(ano, length - ano) : raw.ToCharArray(pos, length - pos);

                if (ano > -1)
                    CaptureField(key, new[] { '=' }, ar, sb);
                else
                    CaptureField(key, new[] { '=', '>' }, ar, sb);

                // Returns only the text before key, so the next extractor cannot see this clause
                // again.
                return raw.Substring(0, pos);
            }
            return raw;
        }

        /// <summary>
        /// 捕获字段
        /// </summary>
        /// <param name="key"></param>
        /// <param name="search"></param>
        /// <param name="ar"></param>
        /// <param name="sb"></param>
        private void CaptureField(string key, char[] search, char[] ar, StringBuilder sb)
        {
            // Copies field paths into sb. After each match of search it appends letters, digits,
            // '.', '*' and '_'; a space adds a comma between fields, and any other character ends
            // the field. count tracks the depth of parentheses inside an aggregate call.
            int count = 0;
            var searchCount = search.Length;
            int length = ar.Length;

            var orderBy = false;
            var flag1 = false;
            var flag2 = false;
            var flag3 = false;
            string alias = string.Empty;
            for (int i = 0; i < length; i++)
            {
                // For OrderByDescending the word "Descending" is skipped and orderBy makes " desc"
                // follow the field, so ".OrderByDescending(x => x.Age)" gives "x.Age desc".
                if (key == ".OrderBy")
                {
                    if (ar[i] == 'D' && ar[i + 1] == 'e' && ar[i + 2] == 's' && ar[i + 3] == 'c' && ar[i + 4] == 'e' && ar[i + 5] == 'n' && ar[i + 6] == 'd' && ar[i + 7] == 'i' && ar[i + 8] == 'n' && ar[i + 9] == 'g')
                    {
                        orderBy = true;
                        i += 10;
                    }
                }

                // Tests whether search starts at position i; for "=>" both characters must match.
                bool capture = true;
                for (int j = 0; j < searchCount; j++)
                {
                    if (ar[i + j] != search[j])
                    {
                        capture = false;
                        break;
                    }
                }

                if (capture)
                {
                    i += searchCount - 1;
                    bool f = true;
                    while (f && i < length)
                    {
                        i++;
                        if (char.IsLetterOrDigit(ar[i]) || ar[i] == '.' || ar[i] == '*' || ar[i] == '_')
                        {
                            sb.Append(ar[i]);
                        }
                        else if (ar[i] == ' ')
                        {
                            // Inside an aggregate or an aliased field (flag3) spaces are kept as
                            // written; elsewhere a space starts a new field with a comma, but only
                            // once sb already holds a field.
                            if (flag3)
                                sb.Append(ar[i]);
                            else
                            {
                                if (sb.Length > 0)
                                    sb.Append(',');
                            }
                        }
                        else
                        {
                            if (!flag3)
                            {
                                // In a Select, the character that ends the name decides the mode:
                                // ShowFieldAlias sets flag1, and '(' after .Sum, .Count, .Min or
                                // .Max sets flag2 so the whole call is copied.
                                if (key == ".Select")
                                {
                                    if (ShowFieldAlias)
                                        flag1 = true;
                                    if (ar[i - 4] == '.' && ar[i - 3] == 'S' && ar[i - 2] == 'u' && ar[i - 1] == 'm' && ar[i] == '(')
                                        flag2 = true;
                                    if (ar[i - 6] == '.' && ar[i - 5] == 'C' && ar[i - 4] == 'o' && ar[i - 3] == 'u' && ar[i - 2] == 'n' && ar[i - 1] == 't' && ar[i] == '(')
                                        flag2 = true;
                                    if (ar[i - 4] == '.' && ar[i - 3] == 'M' && ar[i - 2] == 'i' && ar[i - 1] == 'n' && ar[i] == '(')
                                        flag2 = true;
                                    if (ar[i - 4] == '.' && ar[i - 3] == 'M' && ar[i - 2] == 'a' && ar[i - 1] == 'x' && ar[i] == '(')
                                        flag2 = true;

                                    if (flag1 || flag2)
                                        flag3 = true;

                                    // The alias is the word before " = ": for "Total = g.Sum(y =>
                                    // y.Amt)" the backward scan finds " = " and reads "Total".
                                    if (flag3)
                                    {
                                        bool f0 = false;
                                        int j = 0;
                                        for (var k = i; k >= 0; k--)
                                        {
                                            if (!f0)
                                                if (ar[k] == ' ' && ar[k - 1] == '=' && ar[k - 2] == ' ')
                                                {
                                                    f0 = true;
                                                    k -= 3;
                                                    j = k;
                                                }

                                            if (f0)
                                                if (ar[k - 1] == ' ' || ar[k - 1] == '(')
                                                {
                                                    alias = new string(ar).Substring(k, j - k + 1);
                                                    break;
                                                }
                                        }
                                    }
                                }
                            }

                            if (flag3)
                            {
                                // Aggregate mode copies every character until the parentheses
                                // balance, then appends the alias: the example above gives
                                // "g.Sum(y => y.Amt) As Total", which FilterSelect later shortens.
                                if (flag2)
                                {
                                    sb.Append(ar[i]);
                                    if (ar[i] == '(') 
                                        count++;
                                    if (ar[i] == ')')
                                    {
                                        count--;
                                        if (count == 0)
                                        {
                                            sb.Append(@" As " + alias);
                                            alias = string.Empty;
                                            flag2 = false;
                                            flag3 = false;
                                            f = false;
                                        }
                                    }
                                } 
                                else if (flag1)
                                {
                                    // Alias mode ends at the first character that is not part of
                                    // the name, so "Name = x.Name" gives "x.Name As Name".
                                    sb.Append(@" As " + alias);
                                    alias = string.Empty;
                                    flag1 = false;
                                    flag3 = false;
                                    f = false;
                                }
                            }
                            else
                            {
                                f = false;
                            }

                            // The " desc" is added once, at the end of the field that followed
                            // "Descending".
                            if (orderBy)
                            {
                                sb.Append(" desc");
                                orderBy = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="search"></param>
        /// <param name="raw"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private string GetQuery(char[] search, string raw, StringBuilder sb)
        {
            // Copies the body of the last .Where into sb and returns the text before it. Copying
            // starts just after the first match of search, here the '>' of "=>", and stops before
            // the last character, which drops the closing parenthesis of the Where call: ".Where(x
            // => (x.Age > 3))" gives " (x.Age > 3)".
            int length = raw.Length;
            var pos = raw.LastIndexOf(".Where", StringComparison.Ordinal);
            if (pos > -1)
            {
                // When the clause uses a transparent identifier, copying starts at the next '('
                // after the arrow instead of the next character.
                bool hasTransparentIdentifier = raw.IndexOf("TransparentIdentifier", pos, StringComparison.Ordinal) > -1;

                var flag = false;
                var ar = raw.ToCharArray(pos, length - pos);
                length = ar.Length;
                for (int i = 0; i < length - 1; i++)
                {
                    if (!flag)
                    {
                        bool capture = true;
                        int searchCount = search.Length;
                        for (int j = 0; j < searchCount; j++)
                        {
                            if (ar[i + j] != search[j])
                            {
                                capture = false;
                                break;
                            }
                        }
                        if (capture)
                        {
                            if (hasTransparentIdentifier)
                            {
                                while (ar[i] != '(')
                                    i++;
                            }
                            else
                            {
                                i++;
                            }

                            flag = true;
                        }
                    }

                    if (flag)
                        sb.Append(ar[i]);
                }

                // Later '>' characters, such as comparison operators, are copied as text because
                // the match is tried only until the first one.
                return raw.Substring(0, pos);
            }
            return raw;
        }

        /// <summary>
        /// 替换字段
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="alias1"></param>
        /// <param name="alias2"></param>
        /// <param name="dic1"></param>
        /// <param name="dic2"></param>
        private void GetField(ref StringBuilder sb, string alias1, string alias2, Dictionary<string, string> dic1, Dictionary<string, string> dic2)
        {
            // Replaces member names with column names. Every "prefix.member" path is collected
            // first; then each path whose prefix is alias1 or alias2 and whose member is a key in
            // the matching dictionary becomes "prefix.column". Example: dic1 {"Name": "CUST_NAME"}
            // turns "a.Name" into "a.CUST_NAME".
            var sr = sb.ToString();
            var length = sb.Length;
            string op1, key1, node1;
            List<Tuple<string, string, string>> nodes = new List<Tuple<string, string, string>>();
            for (int i = 0; i < length; i++)
            {
                if (sr[i] == '.')
                {
                    var pos = i;
                    // The prefix is the run of letters and digits before the dot; the member runs
                    // on over letters, digits and further dots, so "a.B.C" gives prefix "a" and
                    // member "B.C".
                    while (pos > 0)
                    {
                        pos--;
                        if (!char.IsLetterOrDigit(sr[pos]))
                        {
                            pos++;
                            break;
                        }
                    }
                    var s = pos;

                    pos = i;
                    while (pos < length - 1)
                    {
                        pos++;
                        if (!char.IsLetterOrDigit(sr[pos]) && sr[pos] != '.')
                        {
                            pos--;
                            break;
                        }
                    }
                    var e = pos;

                    op1 = sr.Substring(s, i - s);
                    key1 = sr.Substring(i + 1, e - i);
                    node1 = sr.Substring(s, i - s) + "." + sr.Substring(i + 1, e - i);
                    nodes.Add(Tuple.Create(op1, key1, node1));
                    i = e;
                }
            }

            foreach (var node in nodes)
            {
                op1 = node.Item1;
                key1 = node.Item2;
                node1 = node.Item3;
                if (op1 == alias1)
                {
                    if (dic1.ContainsKey(key1))
                    {
                        // A path followed by ',' or ' ' is tried first so that "a.Name" is not
                        // replaced inside "a.NameEn"; each replacement hits every occurrence of
                        // that form.
                        if (sb.ToString().Contains(node1 + ","))
                            sb.Replace(node1 + ",", op1 + "." + dic1[key1] + ",");
                        else if (sb.ToString().Contains(node1 + " "))
                            sb.Replace(node1 + " ", op1 + "." + dic1[key1] + " ");
                        else
                            sb.Replace(node1, op1 + "." + dic1[key1]);
                    }
                }
                else if (op1 == alias2)
                {
                    if (dic2.ContainsKey(key1))
                    {
                        if (sb.ToString().Contains(node1 + ","))
                            sb.Replace(node1 + ",", op1 + "." + dic2[key1] + ",");
                        else if (sb.ToString().Contains(node1 + " "))
                            sb.Replace(node1 + " ", op1 + "." + dic2[key1] + " ");
                        else
                            sb.Replace(node1, op1 + "." + dic2[key1]);
                    }
                }
            }
        }

        /// <summary>
        /// 过滤 Select
        /// </summary>
        /// <param name="alias1"></param>
        /// <param name="groupAlias"></param>
        /// <param name="sb"></param>
        private void FilterSelect(string alias1, string groupAlias, StringBuilder sb)
        {
            // Rewrites aggregate calls in the select list. For each of .Sum, .Count, .Min and .Max
            // the argument text inside the balanced parentheses is recorded, then the lambda in it
            // is reduced to its body under alias1, then the group alias is removed from the call.
            string[] selectKeys = {".Sum", ".Count", ".Min", ".Max"};
            var selectKeyCount = selectKeys.Length;
            var length = sb.Length;
            var start = 0;
            var brace = 0;
            List<Tuple<string, int, int, string, string>> list = new List<Tuple<string, int, int, string, string>>();
            // Each key is searched in its own pass over the whole buffer; start marks the first
            // character inside the outer '(' and the Tuple keeps key, start and end.
            for (int i = 0; i < selectKeyCount; i++)
            {
                var flag = false;
                for (int j = 0; j < length; j++)
                {
                    if (!flag)
                    {
                        bool capture = true;
                        var keyLength = selectKeys[i].Length;
                        for (int k = 0; k < keyLength; k++)
                        {
                            if (sb[j + k] != selectKeys[i][k])
                            {
                                capture = false;
                                break;
                            }
                        }
                        if (capture)
                        {
                            j += keyLength;
                            flag = true;
                        }
                    }
                    if (flag)
                    {
                        if (sb[j] == '(')
                        {
                            if (brace == 0)
                                start = j + 1;
                            brace++;
                        }
                        if (sb[j] == ')')
                        {
                            brace--;
                            if (brace == 0)
                            {
                                flag = false;
                                list.Add(Tuple.Create(selectKeys[i], start, j, string.Empty, string.Empty));
                            }
                        }
                    }
                }
            }

            // Splits the argument at " => ": for "y => y.Amt" with alias1 "x", the body "y.Amt"
            // has "y." replaced by "x.", giving "x.Amt". Arguments with no arrow, such as the
            // empty one of Count(), are left with empty texts.
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                var option = sb.ToString().Substring(item.Item2, item.Item3 - item.Item2);
                selectKeyCount = option.Length;
                for (int j = 0; j < selectKeyCount; j++)
                {
                    if (option[j] == ' ' && option[j + 1] == '=' && option[j + 2] == '>' && option[j + 3] == ' ')
                    {
                        string key = option.Substring(0, j);
                        string key1 = option.Substring(j + 4, selectKeyCount - (j + 4));
                        key1 = key1.Replace(key + ".", alias1 + ".");
                        list[i] = Tuple.Create(item.Item1, item.Item2, item.Item3, option, key1);
                        break;
                    }
                }
            }

            // Replaces each recorded argument with its rewritten body wherever it occurs;
            // unchanged arguments are skipped.
            foreach (var item in list)
            {
                if (item.Item4 != item.Item5)
                    sb.Replace(item.Item4, item.Item5);
            }

            // With groupAlias "g": "g.Key" becomes alias1, "g.Sum(x.Amt)" becomes "Sum(x.Amt)",
            // and "g.Count()" becomes "Count(*)". Count() is replaced before "Count(" so it gets
            // the star.
            sb.Replace(groupAlias + ".Key", alias1);
            sb.Replace(groupAlias + ".Sum(", "Sum(");
            sb.Replace(groupAlias + ".Count()", "Count(*)");
            sb.Replace(groupAlias + ".Count(", "Count(");
            sb.Replace(groupAlias + ".Min(", "Min(");
            sb.Replace(groupAlias + ".Max(", "Max(");
        }

        /// <summary>
        /// 过滤 Where
        /// </summary>
        /// <param name="sb"></param>
        private void FilterQuery(StringBuilder sb)
        {
            string sql;

            // Turns the Where body into SQL text. .Contains has two forms: "@P1.Contains(x.Code)"
            // becomes "x.Code in @P1", and a member call such as "x.Name.Contains( @P1 )" becomes
            // "x.Name IsExists( @P1 )", which SetParam turns into a LIKE pattern.
            while (sb.ToString().Contains(".Contains("))
            {
                var start = sb.ToString().IndexOf(".Contains(", StringComparison.Ordinal);
                var end = 0;
                var count = sb.Length;
                var index = new char[0];
                // The text between ".Contains(" and the next ')' is the member tested against the
                // list; a nested ')' inside it would cut it short.
                for (var i = start + 9; i < count; i++)
                {
                    if (sb[i] == ')')
                    {
                        end = i;
                        index = new char[i - (start + 10)];
                        sb.CopyTo(start + 10, index, 0, i - (start + 10));
                        break;
                    }
                }

                var pos = 0;
                var paramIndexChar = new char[0];
                var paramNameChar = new char[0];
                // Walks back from the dot over letters, digits and whitespace to find an '@'; any
                // other character, such as the dot in "x.Name", stops the walk and leaves
                // paramName empty.
                for (var i = start; i > 0; i--)
                {
                    if (i < start && sb[i] != '@' && !char.IsLetterOrDigit(sb[i]) && !char.IsWhiteSpace(sb[i]))
                        break;
                    if (sb[i] == '@')
                    {
                        pos = i;

                        paramIndexChar = new char[start - i];
                        sb.CopyTo(i, paramIndexChar, 0, start - i);

                        paramNameChar = new char[start - i - 2];
                        sb.CopyTo(i + 2, paramNameChar, 0, start - i - 2);
                        break;
                    }
                }

                var paramName = new string(paramNameChar).Trim();

                // paramName is the number after "@P"; Convert.ToInt16 throws for anything that is
                // not a number.
                if (!string.IsNullOrEmpty(paramName))
                {
                    //Param 需要解释
                    var paramValue = SetParam(null, Convert.ToInt16(paramName));
                    var header = new char[pos];
                    sb.CopyTo(0, header, 0, pos);
                    var tail = new char[sb.Length - end - 1];
                    sb.CopyTo(end + 1, tail, 0, sb.Length - end - 1);
                    sb.Clear();
                    // An empty list or empty string would make "in ()" invalid, so the whole test
                    // is dropped; a connector left before ')' is removed by the two Replace calls.
                    if (paramValue == "('')" || paramValue == "()" || paramValue == "''")
                    {
                        //Column in 空 Value
                        sb.Append(header).Append(tail);
                        sb.Replace("AndAlso )", " )");
                        sb.Replace("OrElse )", " )");
                    }
                    else
                    {
                        sb.Append(header).Append(index).Append(" in ").Append(paramIndexChar).Append(tail);
                    }
                }
                else
                {
                    //Param 已替换过
                    sb[start] = ' ';
                    // Overwrites the nine characters of ".Contains" in place with " IsExists",
                    // keeping the '(' so SetParam can match "IsExists( @Pn )".
                    sb[start + 1] = 'I';
                    sb[start + 2] = 's';
                    sb[start + 3] = 'E';
                    sb[start + 4] = 'x';
                    sb[start + 5] = 'i';
                    sb[start + 6] = 's';
                    sb[start + 7] = 't';
                    sb[start + 8] = 's';
                }
            }

            // The dot is blanked so the call reads "x.Name StartsWith( @P1 )", the form SetParam
            // rewrites; EndsWith below is handled the same way.
            while (sb.ToString().Contains(".StartsWith("))
            {
                var start = sb.ToString().IndexOf(".StartsWith(", StringComparison.Ordinal);
                sb[start] = ' ';
            }

            while (sb.ToString().Contains(".EndsWith("))
            {
                var start = sb.ToString().IndexOf(".EndsWith(", StringComparison.Ordinal);
                sb[start] = ' ';
            }

            // Blanks letters in place so positions do not shift: "OrElse" becomes "Or", "AndAlso"
            // becomes "And", "==" becomes "=", "!=" becomes "<>", and double quotes become single
            // quotes. The outer loop repeats until none of these is left.
            while (sb.ToString().Contains("OrElse") || sb.ToString().Contains("AndAlso") || sb.ToString().Contains("==") || sb.ToString().Contains("!=") || sb.ToString().Contains("\""))
            {
                var length = sb.Length;
                for (var i = 0; i < length; i++)
                {
                    if (sb[i] == 'O' && sb[i + 1] == 'r' && sb[i + 2] == 'E' && sb[i + 3] == 'l' && sb[i + 4] == 's' && sb[i + 5] == 'e')
                    {
                        sb[i + 2] = ' ';
                        sb[i + 3] = ' ';
                        sb[i + 4] = ' ';
                        sb[i + 5] = ' ';
                        i += 6;
                    }

                    if (sb[i] == 'A' && sb[i + 1] == 'n' && sb[i + 2] == 'd' && sb[i + 3] == 'A' && sb[i + 4] == 'l' && sb[i + 5] == 's' && sb[i + 6] == 'o')
                    {
                        sb[i + 3] = ' ';
                        sb[i + 4] = ' ';
                        sb[i + 5] = ' ';
                        sb[i + 6] = ' ';
                        i += 7;
                    }

                    if (sb[i] == '=' && sb[i + 1] == '=')
                    {
                        sb[i + 1] = ' ';
                        i += 2;
                    }

                    if (sb[i] == '!' && sb[i + 1] == '=')
                    {
                        sb[i] = '<';
                        sb[i + 1] = '>';
                        i += 2;
                    }

                    if (sb[i] == '"')
                        sb[i] = '\'';
                }
            }

            // Collapses the padding from the blanking so SetParam and SkipBlankQuery see single
            // spaces such as "And (".
            sql = Regex.Replace(sb.ToString(), @"\s+", " ");
            sb.Clear();
            sb.Append(sql);
        }

        /// <summary>
        /// 取得资料绑定的结合地图
        /// </summary>
        /// <param name="T"></param>
        /// <returns></returns>
        private Tuple<string, Dictionary<string, string>> GetStructure(Type T)
        {
            // Reads the table name and member-to-column map from a new instance of T; the type
            // needs a public parameterless constructor.
            Type type = T;
            var obj = type.GetConstructor(Type.EmptyTypes);
            if (obj != null)
            {
                // The cast throws if T is not a BaseItem.
                var item = (BaseItem)obj.Invoke(null);
                if (item != null)
                {
                    return Tuple.Create(item.Table, item.DisplayFields);
                }
            }
            // Without a parameterless constructor the table name is empty and no member names are
            // mapped.
            return Tuple.Create(string.Empty, new Dictionary<string, string>());
        }

        /// <summary>
        /// 查询单表资料
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable DoOpen<T1>(IQueryable query)
        {
            // Passes the same type twice; without a join alias2 stays empty, so the second map is
            // never used.
            return DoOpen<T1, T1>(query);
        }

        /// <summary>
        /// 查询两表资料
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        public DataTable DoOpen<T1, T2>(IQueryable query)
        {
            // The SQL is built from the string form of the expression, not by a LINQ provider, so
            // only the patterns handled by the steps below are understood.
            string sql = query.Expression.ToString();
            var alias1 = string.Empty;
            var alias2 = string.Empty;
            var groupAlias = string.Empty;
            var arg = string.Empty;
            var sbSelect1 = new StringBuilder();
            var sbGroup = new StringBuilder();
            var sbSelect2 = new StringBuilder();
            var sbOrderBy = new StringBuilder();
            var sbQuery = new StringBuilder();

            // CleanQuery must run first because MapField, DoJoinQuery and the extractors expect
            // its single-spaced "@Pn" form.
            sql = CleanQuery(sql);
            sql = MapField(sql);
            sql = DoJoinQuery(sql);
            sql = GetAlias(ref alias1, ref alias2, ref groupAlias, ref arg, sql, sbSelect1);
            // Select is cut off before GroupBy because each extractor returns only the text before
            // its clause, and Select comes last in the text.
            sql = GetField(".Select", sql, sbSelect2);
            sql = GetField(".GroupBy", sql, sbGroup);
            // Whichever of OrderBy and Where comes later in the text must be extracted first, or
            // the other extractor would take it in with its own clause.
            if (sql.LastIndexOf(".OrderBy", StringComparison.Ordinal) > sql.LastIndexOf(".Where", StringComparison.Ordinal))
            {
                sql = GetField(".OrderBy", sql, sbOrderBy);
                sql = GetQuery(new[] { '>' }, sql, sbQuery);
            }
            else
            {
                sql = GetQuery(new[] { '>' }, sql, sbQuery);
                sql = GetField(".OrderBy", sql, sbOrderBy);
            }

            // Filtering comes before SetParams, so the .Contains and operator rewrites see "@Pn"
            // names, and SkipBlankQuery runs last, when unset parameters have become "@null".
            FilterSelect(alias1, groupAlias, sbSelect2);
            FilterQuery(sbQuery);
            SetParams(sbQuery);
            SkipBlankQuery(sbQuery);

            var bs1 = GetStructure(typeof(T1));
            var tableName1 = bs1.Item1;
            var dictionary1 = bs1.Item2;
            var bs2 = GetStructure(typeof(T2));
            var tableName2 = bs2.Item1;
            var dictionary2 = bs2.Item2;

            // Members are renamed to columns only after all clause text is final, so the names
            // from MapField are mapped too.
            GetField(ref sbSelect1, alias1, alias2, dictionary1, dictionary2);
            GetField(ref sbGroup, alias1, alias2, dictionary1, dictionary2);
            GetField(ref sbSelect2, alias1, alias2, dictionary1, dictionary2);
            GetField(ref sbOrderBy, alias1, alias2, dictionary1, dictionary2);
            GetField(ref sbQuery, alias1, alias2, dictionary1, dictionary2);

            var groupString = string.Empty;
            if (sbGroup.Length > 0)
                groupString = string.Format("group by {0}", sbGroup);

            // The select list is used only when it holds a dotted path; otherwise the group-by
            // columns are selected, and with neither, "*".
            var columns = "*";
            if (sbSelect2.Length > 0 && sbSelect2.ToString().Contains('.'))
                columns = sbSelect2.ToString();
            else if (sbGroup.Length > 0)
                columns = sbGroup.ToString();

            var whereString = string.Empty;
            if (sbQuery.Length > 0)
                whereString = string.Format("where {0}", sbQuery);

            var orderByString = string.Empty;
            if (sbOrderBy.Length > 0)
                orderByString = string.Format("order by {0}", sbOrderBy);

            // Example: "select top 10 a.CUST_NAME from CUSTOMER a where (a.AGE > 3) order by
            // a.CUST_NAME desc"; with a join the from part reads "T1 a inner join T2 b on a.Id =
            // b.AId".
            var joinString = string.Format("{0} {1}" , tableName1, alias1);
            if(!string.IsNullOrEmpty(alias2))
                joinString = string.Format("{0} {1} inner join {2} {3} on {4}", tableName1, alias1, tableName2, alias2, sbSelect1);

            string strSql = string.Format("select {0} {1} from {2} {3} {4} {5}", arg, columns, joinString, whereString, groupString, orderByString);

            // Every value is already written into strSql by SetParam, so the statement carries no
            // separate parameter collection.
            var helper = DbHelperFactory.Instance(DbConnToken);
            var dataTable = helper.OpenTable(strSql, null, null);
            return dataTable;
        }

        /// <summary>
        /// 取得栏位的值
        /// </summary>
        /// <param name="sFieldName"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object GetFieldValue(string sFieldName, object obj)
        {
            // Finds the property whose FieldAttribute Name equals sFieldName and returns its
            // value; the first match in property order wins, and null means either no match or a
            // null value.
            var type = obj.GetType();
            var propertiesInfos = type.GetProperties();
            foreach (var info in propertiesInfos)
            {
                var attributes1 = info.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute field in attributes1)
                {
                    // A "FieldGroup" property holds a nested object whose own properties are
                    // searched, to any depth, through GetChildFieldValue.
                    if (field.Category == "FieldGroup")
                    {
                        var reObj = GetChildFieldValue(obj, field, info, sFieldName);
                        if (reObj != null)
                            return reObj;
                    }
                    else
                    {
                        if (field.Name == sFieldName)
                        {
                            var reObj = info.GetValue(obj, null);
                            return reObj;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 取得子栏位的值
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="field"></param>
        /// <param name="info"></param>
        /// <param name="sFieldName"></param>
        /// <returns></returns>
        private object GetChildFieldValue(object obj, FieldAttribute field, PropertyInfo info, string sFieldName)
        {
            // Searches the properties of the object held by a "FieldGroup" property; that property
            // must not be null, or GetType throws.
            var rev = info.GetValue(obj, null);
            var siType = rev.GetType();
            var sourcePi = siType.GetProperties();
            foreach (var si in sourcePi)
            {
                var attributes = si.GetCustomAttributes(typeof(FieldAttribute), false);
                foreach (FieldAttribute sf in attributes)
                {
                    if (sf.Category == "FieldGroup")
                    {
                        var reObj = GetChildFieldValue(rev, sf, si, sFieldName);
                        if (reObj != null)
                            return reObj;
                    }
                    else
                    {
                        if (sf.Name == sFieldName)
                        {
                            var reObj = si.GetValue(rev, null);
                            return reObj;
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #region DB Function

        /// <summary>
        /// DB Insert
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool DoInsert(IEnumerable<BaseItem> list)
        {
            // Select is lazy and All stops at the first false, so items after one that affected no
            // rows are not inserted; the same holds for DoUpdate and DoRemove below.
            return list.Select(DoInsert).All(bResult => bResult >= 1);
        }

        /// <summary>
        /// DB Insert
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int DoInsert(BaseItem item)
        {
            // Builds the column-to-value map from item.Fields; the key field is left out.
            var dic = new Dictionary<string, object>();
            foreach (var pair in item.Fields)
            {
                if (pair.Key != item.Key)
                {
                    var param = GetFieldValue(pair.Key, item);
                    // Properties that are null are left out of the insert, so those columns get
                    // the table default.
                    if (param != null)
                    {
                        dic.Add(pair.Key, param);
                    }
                }
            }
            
            return DoInsert(item.Table, dic);
        }

        /// <summary>
        /// DB Update
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool DoUpdate(IEnumerable<BaseItem> list)
        {
            // Returns true only when every item's update affected at least one row.
            return list.Select(DoUpdate).All(bResult => bResult >= 1);
        }

        /// <summary>
        /// DB Update
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int DoUpdate(BaseItem item)
        {
            // The key value only goes into the where clause; other fields are written only when
            // their Fields entry is true.
            object key = null;
            var dic = new Dictionary<string, object>();
            foreach (var pair in item.Fields)
            {
                if (pair.Key == item.Key)
                {
                    key = GetFieldValue(pair.Key, item);
                }
                else
                {
                    // A null value is sent as DBNull so the column is set to NULL rather than left
                    // out.
                    if (pair.Value)
                    {
                        var param = GetFieldValue(pair.Key, item);
                        if (param != null)
                            dic.Add(pair.Key, param);
                        else
                            dic.Add(pair.Key, DBNull.Value);
                    }
                }
            }
            // The key value is null when Fields has no entry for item.Key.
            return DoUpdate(item.Table, dic, new Dictionary<string, object>() { { item.Key, key } });
        }

        /// <summary>
        /// DB Remove
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool DoRemove(IEnumerable<BaseItem> list)
        {
            // Returns true only when every removal deleted at least one row.
            return list.Select(DoRemove).All(bResult => bResult >= 1);
        }

        /// <summary>
        /// DB Remove
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int DoRemove(BaseItem item)
        {
            // Deletes by the key field alone; if Fields has no entry for item.Key the where value
            // is null.
            object key = null;
            var dic = new Dictionary<string, object>();
            foreach (var pair in item.Fields)
            {
                if (pair.Key == item.Key)
                {
                    key = GetFieldValue(pair.Key, item);
                }
            }
            dic.Add(item.Key, key);
            return DoDelete(item.Table, dic);
        }

        #endregion

        #region Adapter DB Function

        /// <summary>
        /// Chooses which part of an insert, update or where clause GetCombinedSqlString builds.
        /// </summary>
        public enum Operation
        {
            InsertKeys,
            InsertValues,
            Update,
            Where
        }

        protected string GetCombinedSqlString(Operation op, Dictionary<string, object> dnParam)
        {
            var handlerColumn = string.Empty;
            if (op == Operation.InsertKeys)
            {
                handlerColumn = string.Join(",", dnParam.Select(m => m.Key.Equals(DescColumnKey, StringComparison.CurrentCultureIgnoreCase) ? DescEncodeColumnKey : m.Key).ToArray());
            }
            else if (op == Operation.InsertValues)
            {
                handlerColumn = string.Join(",", dnParam.Select(m => string.Format("{0}{1}", DbConnToken.ParamSyntax, m.Key)).ToArray());
            }
            else if (op == Operation.Update)
            {
                handlerColumn = string.Join(",", dnParam.Select(m => string.Format("{0}={1}{2}", m.Key.Equals(DescColumnKey, StringComparison.CurrentCultureIgnoreCase) ? DescEncodeColumnKey : m.Key, DbConnToken.ParamSyntax, m.Key)).ToArray());
            }
            else if (op == Operation.Where)
            {
                handlerColumn = string.Join(" and ", dnParam.Select(m => string.Format("{0}={1}{2}", m.Key.Equals(DescColumnKey, StringComparison.CurrentCultureIgnoreCase) ? DescEncodeColumnKey : m.Key, DbConnToken.ParamSyntax, m.Key)).ToArray());
            }
            return handlerColumn;
        }

        /// <summary>
        /// Adds the second map's entries into the first and returns the first, so dnParam1 is
        /// changed for the caller too.
        /// </summary>
        protected Dictionary<string, object> GetCombinedDictionary(Dictionary<string, object> dnParam1, Dictionary<string, object> dnParam2)
        {
            foreach (var item in dnParam2)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, so a column that is
                // both set and used in the where map fails before the statement runs.
                dnParam1.Add(item.Key, item.Value);
            }
            return dnParam1;
        }

        protected int DoInsert(Dictionary<string, object> dnParam, IDbTransaction dbTrans = null)
        {
            return DoInsert(TableName, dnParam, dbTrans);
        }

        /// <summary>
        /// Column list and parameter list come from the same dictionary in the same order, so each
        /// column lines up with its value.
        /// </summary>
        protected int DoInsert(string tableName, Dictionary<string, object> dnParam, IDbTransaction dbTrans = null)
        {
            string colString = GetCombinedSqlString(Operation.InsertKeys, dnParam);
            string inString = GetCombinedSqlString(Operation.InsertValues, dnParam);
            string procName = "insert into {0}({1}) values({2});";
            procName = string.Format(procName, tableName, colString, inString);
            var helper = DbHelperFactory.Instance(DbConnToken);
            // With a transaction the statement runs inside it; otherwise the helper runs it on its
            // own.
            if (dbTrans != null)
            {
                return helper.ExecuteNonQuery(dbTrans, CommandType.Text, procName, dnParam);
            }
            else
            {
                return helper.ExecuteNonQuery(CommandType.Text, procName, dnParam);
            }
        }

        protected int DoUpdate(Dictionary<string, object> dnParam, Dictionary<string, object> dnWhere, IDbTransaction dbTrans = null)
        {
            return DoUpdate(TableName, dnParam, dnWhere, dbTrans);
        }

        /// <summary>
        /// The set and where maps are merged into one parameter collection, since both parts of the
        /// statement refer to their values by key.
        /// </summary>
        protected int DoUpdate(string tableName, Dictionary<string, object> dnParam, Dictionary<string, object> dnWhere, IDbTransaction dbTrans = null)
        {
            string columnString = GetCombinedSqlString(Operation.Update, dnParam);
            string whereString = GetCombinedSqlString(Operation.Where, dnWhere);
            var Proc = "update {0} set {1} where {2}";
            Proc = string.Format(Proc, tableName, columnString, whereString);
            var helper = DbHelperFactory.Instance(DbConnToken);
            if (dbTrans != null)
            {
                return helper.ExecuteNonQuery(dbTrans, CommandType.Text, Proc, GetCombinedDictionary(dnParam, dnWhere));
            }
            else
            {
                return helper.ExecuteNonQuery(CommandType.Text, Proc, GetCombinedDictionary(dnParam, dnWhere));
            }
        }

        protected int DoDelete(Dictionary<string, object> dnWhere, IDbTransaction dbTrans = null)
        {
            return DoDelete(TableName, dnWhere, dbTrans);
        }

        /// <summary>
        /// Deletes every row matching all pairs in dnWhere; an empty map gives "where " with
        /// nothing after it.
        /// </summary>
        protected int DoDelete(string tableName, Dictionary<string, object> dnWhere, IDbTransaction dbTrans = null)
        {
            string whereString = GetCombinedSqlString(Operation.Where, dnWhere);
            var Proc = "delete from {0} where {1}";
            Proc = string.Format(Proc, tableName, whereString);
            var helper = DbHelperFactory.Instance(DbConnToken);
            if (dbTrans != null)
            {
                return helper.ExecuteNonQuery(dbTrans, CommandType.Text, Proc, dnWhere);
            }
            else
            {
                return helper.ExecuteNonQuery(Proc, dnWhere);
            }
        }

        #endregion
    }
}
