using System;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;

namespace Lorrerex.Solution.Shared
{
    /// <summary>
    /// Reads an uploaded workbook (.xls or .xlsx) through NPOI, for the pages that read it through OLE DB: mono has no
    /// OLE DB Excel provider (Jet/ACE), and an OleDbConnection made there takes the server down when it is finalized.
    /// Each sheet is a table named as OLE DB names it (Sheet1$, or 'My Sheet$' for a name with other characters),
    /// its first row the column names, as HDR=YES gives them, and its cells text (dates as yyyy-MM-dd).
    /// </summary>
    public static class ExcelReader
    {
        public static DataSet GetDataSet(string dataSource)
        {
            var importDataSet = new DataSet();
            IWorkbook workbook;
            using (var stream = File.OpenRead(dataSource)) workbook = WorkbookFactory.Create(stream);
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                ISheet sheet = workbook.GetSheetAt(i);
                string name = sheet.SheetName + "$";
                var newDataTable = new DataTable(name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '$') ? name : "'" + name + "'");
                IRow header = sheet.GetRow(sheet.FirstRowNum);
                for (int c = 0; header != null && c < header.LastCellNum; c++)
                    newDataTable.Columns.Add(header.GetCell(c) == null ? "F" + (c + 1) : header.GetCell(c).ToString().Trim(), typeof(string));
                for (int r = sheet.FirstRowNum + 1; header != null && r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null) continue;
                    DataRow dr = newDataTable.NewRow();
                    for (int c = 0; c < newDataTable.Columns.Count; c++)
                    {
                        ICell cell = row.GetCell(c);
                        CellType type = cell == null ? CellType.Blank : (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType);
                        if (type == CellType.Numeric) dr[c] = DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue.Value.ToString("yyyy-MM-dd") : cell.NumericCellValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        else if (type == CellType.Boolean) dr[c] = cell.BooleanCellValue.ToString();
                        else if (type == CellType.String) dr[c] = cell.StringCellValue;
                    }
                    newDataTable.Rows.Add(dr);
                }
                importDataSet.Tables.Add(newDataTable);
            }
            // As an OleDbDataAdapter's Fill leaves them.
            importDataSet.AcceptChanges();
            return importDataSet;
        }

        /// <summary>
        /// The one sheet a page read with "SELECT * FROM [Sheet1$]"; a workbook without it fails, as there.
        /// </summary>
        public static DataTable GetSheet(string dataSource, string sheetName)
        {
            DataSet book = GetDataSet(dataSource);
            DataTable sheet = book.Tables[sheetName];
            if (sheet == null) throw new ArgumentException("The workbook has no sheet " + sheetName + ".");
            book.Tables.Remove(sheet);
            return sheet;
        }
    }
}
