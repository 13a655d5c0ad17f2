/*
 * Checks that ExcelReport.CreateXls saves a DataTable as an .xlsx workbook that NPOI can read
 * back. The workbook must hold a heading row of column names, one row per record, and a SUM
 * formula row under the records for double columns only. Each test writes to a fresh temp path and
 * reopens the saved file through WorkbookFactory, so the asserts see only what reached the disk.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Excel;
using NPOI.SS.UserModel;
using Xunit;

namespace Lorrerex.Tests.Excel
{
    public class ExcelReportTests
    {
        /// <summary>
        /// Builds a two-record table that mixes string, DateTime, double, int and decimal columns.
        /// Only Ann's Amount changes between calls, so a test can tell which of two writes to the
        /// same path was kept. Ann's Note is DBNull, which must leave no cell at all.
        /// </summary>
        private static DataTable Table(double amount)
        {
            var t = new DataTable();
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Joined", typeof(DateTime));
            t.Columns.Add("Amount", typeof(double));
            t.Columns.Add("Days", typeof(int));
            t.Columns.Add("Rate", typeof(decimal));
            t.Columns.Add("Note", typeof(string));
            t.Rows.Add("Ann", new DateTime(2024, 3, 5), amount, 7, 1.25m, DBNull.Value);
            t.Rows.Add("Bob", new DateTime(2023, 12, 31), 20.5, 3, 2.5m, "x");
            return t;
        }

        [Fact]
        public void CreateXls_WritesHeadingRecordsAndTotalsThatNpoiReadsBack()
        {
            // The GUID in the name keeps runs from sharing a file.
            var path = Path.Combine(Path.GetTempPath(), "ExcelReportTests-" + Guid.NewGuid().ToString("N") + ".xlsx");
            new ExcelReport { SheetName = "First", dataTable = Table(1) }.CreateXls(path);
            // An existing file is replaced.
            new ExcelReport { SheetName = "Staff", dataTable = Table(10.25) }.CreateXls(path);

            IWorkbook book;
            using (var f = File.OpenRead(path)) book = WorkbookFactory.Create(f);
            var sheet = book.GetSheetAt(0);
            Assert.Equal("Staff", sheet.SheetName);
            Assert.Equal(new[] { "Name", "Joined", "Amount", "Days", "Rate", "Note" },
                new[] { 0, 1, 2, 3, 4, 5 }.Select(c => sheet.GetRow(0).GetCell(c).StringCellValue));
            var ann = sheet.GetRow(1);
            Assert.Equal("Ann", ann.GetCell(0).StringCellValue);
            // Reading the value back through DateCellValue shows the Joined cell was stored as a
            // date and not as text.
            Assert.Equal(new DateTime(2024, 3, 5), ann.GetCell(1).DateCellValue);
            Assert.Equal(10.25, ann.GetCell(2).NumericCellValue);
            Assert.Equal(7, ann.GetCell(3).NumericCellValue);
            Assert.Equal(1.25, ann.GetCell(4).NumericCellValue);
            Assert.Null(ann.GetCell(5));
            Assert.Equal("Bob", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal(20.5, sheet.GetRow(2).GetCell(2).NumericCellValue);
            // Only the double column gets a total, under the last record.
            var total = sheet.GetRow(3);
            // The heading is spreadsheet row 1, so the two records sit in rows 2 and 3, and the
            // total for the third column, Amount, covers C2:C3.
            Assert.Equal("SUM(C2:C3)", total.GetCell(2).CellFormula);
            Assert.Null(total.GetCell(3));
            Assert.Null(total.GetCell(4));
        }

        [Fact]
        public void CreateXls_TotalsADoubleColumnWhoseLastRecordIsEmpty()
        {
            var path = Path.Combine(Path.GetTempPath(), "ExcelReportTests-" + Guid.NewGuid().ToString("N") + ".xlsx");
            var table = Table(10.25);
            // Blanking Bob's Amount leaves the last record's cell empty, yet the formula must
            // still reach row 3 instead of stopping at the last filled cell.
            table.Rows[1]["Amount"] = DBNull.Value;
            new ExcelReport { SheetName = "Staff", dataTable = table }.CreateXls(path);

            IWorkbook book;
            using (var f = File.OpenRead(path)) book = WorkbookFactory.Create(f);
            Assert.Equal("SUM(C2:C3)", book.GetSheetAt(0).GetRow(3).GetCell(2).CellFormula);
        }
    }
}
