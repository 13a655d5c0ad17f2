// Stand-in for FlexCel.Report (FlexCel is not served by any registry): fills a template workbook's
// <#name> tags from SetValue, <#table.column> tags from AddTable (a row holding such a tag is repeated
// once per record of that table) and <#Function(arg;arg)> tags from SetUserFunction.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using FlexCel.Core;
using NPOI.SS.UserModel;

namespace FlexCel.Report
{
    /// <summary>A function a template calls as &lt;#Name(arg;arg)&gt;.</summary>
    public abstract class TFlexCelUserFunction
    {
        public abstract object Evaluate(object[] parameters);
    }

    public class FlexCelReport : IDisposable
    {
        private static readonly Regex Tag = new Regex(@"<#([^<>]*)>"), Mark = new Regex("\u0001(\\d+)\u0002"),
            Call = new Regex(@"^(\w+)\((.*)\)$", RegexOptions.Singleline), TableTag = new Regex(@"<#(\w+)\.");
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, TFlexCelUserFunction> functions = new Dictionary<string, TFlexCelUserFunction>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Kept for the callers; values are written as given.</summary>
        public bool HtmlMode { get; set; }

        public void SetValue(string name, object value) { values[name] = value; }

        public void SetUserFunction(string name, TFlexCelUserFunction function) { functions[name] = function; }

        /// <summary>Adds a DataTable, or every table of a DataSet, under its table name.</summary>
        public void AddTable(object data)
        {
            var list = data is DataSet ds ? ds.Tables.Cast<DataTable>() : new[] { (DataTable)data };
            foreach (var t in list) tables[t.TableName] = t;
        }

        public void Run(ExcelFile workbook)
        {
            for (int s = 0; s < workbook.Book.NumberOfSheets; s++)
            {
                var sheet = workbook.Book.GetSheetAt(s);
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    var row = sheet.GetRow(r);
                    if (row == null) continue;
                    // Any text cell holding a <#Table. tag makes its whole row repeat once per
                    // record; FlexCel instead repeats the rows of a named range such as __Table__.
                    var table = row.Cells.Where(c => c.CellType == CellType.String)
                        .SelectMany(c => TableTag.Matches(c.StringCellValue).Cast<Match>())
                        .Select(m => m.Groups[1].Value).Where(tables.ContainsKey).Select(n => tables[n]).FirstOrDefault();
                    if (table == null) { Fill(row, null); continue; }
                    if (table.Rows.Count == 0)
                    {
                        sheet.RemoveRow(row);
                        if (r < sheet.LastRowNum) sheet.ShiftRows(r + 1, sheet.LastRowNum, -1);
                        r--;
                        continue;
                    }
                    for (int i = 1; i < table.Rows.Count; i++) sheet.CopyRow(r, r + i);
                    for (int i = 0; i < table.Rows.Count; i++) Fill(sheet.GetRow(r + i), table.Rows[i]);
                    r += table.Rows.Count - 1;
                }
            }
        }

        private void Fill(IRow row, DataRow record)
        {
            foreach (var c in row.Cells.Where(c => c.CellType == CellType.String && c.StringCellValue.Contains("<#")).ToList())
                ExcelFile.Put(c, Evaluate(c.StringCellValue, record));
        }

        /// <summary>Innermost tags first; a cell that is one tag keeps the value's type.</summary>
        private object Evaluate(string text, DataRow record)
        {
            var found = new List<object>();
            for (Match m; (m = Tag.Match(text)).Success;)
            {
                found.Add(Value(m.Groups[1].Value.Trim(), record, found));
                text = text.Remove(m.Index, m.Length).Insert(m.Index, "\u0001" + (found.Count - 1) + "\u0002");
            }
            var one = Mark.Match(text);
            if (one.Success && one.Length == text.Length) return found[int.Parse(one.Groups[1].Value)];
            return Mark.Replace(text, x => Convert.ToString(found[int.Parse(x.Groups[1].Value)]));
        }

        private object Value(string expr, DataRow record, List<object> found)
        {
            var call = Call.Match(expr);
            if (call.Success && functions.TryGetValue(call.Groups[1].Value, out var function))
                return function.Evaluate(call.Groups[2].Value.Split(';').Select(a => Arg(a.Trim().Trim('"'), found)).ToArray());
            var dot = expr.IndexOf('.');
            if (dot > 0 && record != null && record.Table.TableName.Equals(expr.Substring(0, dot), StringComparison.OrdinalIgnoreCase))
            {
                var v = record[expr.Substring(dot + 1)];
                return v is DBNull ? null : v;
            }
            // An undefined name gives null here and leaves the cell blank, while FlexCel stops the
            // report with an error.
            return values.TryGetValue(expr, out var value) ? value : null;
        }

        private static object Arg(string arg, List<object> found)
        {
            var m = Mark.Match(arg);
            return m.Success && m.Length == arg.Length ? found[int.Parse(m.Groups[1].Value)] : arg;
        }

        public void Dispose() { }
    }
}
