/*
 * Reads an uploaded Excel workbook into a DataSet with one string-typed DataTable per sheet. A
 * private helper builds OLE DB connection strings for Jet (.xls) and ACE (.xlsx). GetDataSet
 * reports failure by returning null and setting errorMsg instead of throwing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using NPOI.SS.UserModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class ImportHelper
    {
        /// <summary>
        /// For ".xlsx" in any case, this uses the ACE 12.0 provider with "Excel 12.0 Xml;HDR=YES".
        /// Any other extension gets Jet 4.0 with "Excel 8.0".
        /// </summary>
        private static string GetConnectionString(string extension, string dataSource)
        {
            string sVersion = "Excel 8.0";
            string sProvider = "Microsoft.Jet.OLEDB.4.0";
            if (extension.Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                sVersion = "Excel 12.0 Xml;HDR=YES";
                sProvider = "Microsoft.ACE.OLEDB.12.0";
            }

            return string.Format("Provider={0};Data Source={1};Extended Properties=\"{2}\";", sProvider, dataSource,
                sVersion);
        }

        public static DataSet GetDataSet(string extension,string dataSource, ref string errorMsg)
        {
            var importDataSet = new DataSet();
            try
            {
                // Mono has no OLE DB Excel provider (Jet/ACE, GetConnectionString): the workbook is read through NPOI,
                // each sheet a table named after it and its first row the column names, as HDR=YES gives them; the
                // cells come as text (dates as yyyy-MM-dd), which is how the import reads them.
                IWorkbook workbook;
                // WorkbookFactory.Create picks the format from the stream content and not from the
                // extension argument.
                using (var stream = File.OpenRead(dataSource)) workbook = WorkbookFactory.Create(stream);
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    ISheet sheet = workbook.GetSheetAt(i);
                    var newDataTable = new DataTable(sheet.SheetName.Replace("$", "").Replace("'", ""));
                    IRow header = sheet.GetRow(sheet.FirstRowNum);
                    for (int c = 0; header != null && c < header.LastCellNum; c++)
                        newDataTable.Columns.Add(header.GetCell(c) == null ? "F" + (c + 1) : header.GetCell(c).ToString().Trim(), typeof(string));
                    // A sheet with no header row yields a table with no columns and no rows.
                    for (int r = sheet.FirstRowNum + 1; header != null && r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        if (row == null) continue;
                        DataRow dr = newDataTable.NewRow();
                        for (int c = 0; c < newDataTable.Columns.Count; c++)
                        {
                            ICell cell = row.GetCell(c);
                            // Formula cells are read by their cached result type, so the last
                            // saved value is used and no recalculation happens.
                            CellType type = cell == null ? CellType.Blank : (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType);
                            // Blank and error cells are not assigned and stay DBNull. Cells to the
                            // right of the last header column are ignored.
                            if (type == CellType.Numeric) dr[c] = DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue.Value.ToString("yyyy-MM-dd") : cell.NumericCellValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            else if (type == CellType.Boolean) dr[c] = cell.BooleanCellValue.ToString();
                            else if (type == CellType.String) dr[c] = cell.StringCellValue;
                        }
                        newDataTable.Rows.Add(dr);
                    }
                    importDataSet.Tables.Add(newDataTable);
                }
            }
            catch (Exception err)
            {
                // Any failure, including an unreadable file, returns null rather than a partial
                // DataSet, so callers must check for null before using the result.
                errorMsg = err.Message;
                return null;
            }
            return importDataSet;
        }
}
}
