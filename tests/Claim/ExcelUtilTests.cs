using System;
using System.IO;
using Lorrerex.Solution.Claim.Core.Utils;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Lorrerex.Tests.Claim
{
    /// <summary>
    /// Claim's imports read the uploaded .xls through 015 ExcelUtil, which hands on to 043's ExcelReader (NPOI, no OLE
    /// DB): each sheet a table named after it, the first row the column names, the cells text.
    /// </summary>
    public class ExcelUtilTests
    {
        [Fact]
        public void AnXlsSheetComesAsATableOfText()
        {
            string path = Path.Combine(Path.GetTempPath(), "ENTITLE_" + Guid.NewGuid().ToString("N") + ".xls");
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("Sheet1");
            var header = sheet.CreateRow(0);
            string[] head = { "YEAR", "EMP_NO", "CLAIM_CODE", "AMOUNT" };
            for (int c = 0; c < head.Length; c++) header.CreateCell(c).SetCellValue(head[c]);
            var row = sheet.CreateRow(1);
            row.CreateCell(0).SetCellValue(2025); row.CreateCell(1).SetCellValue("E001"); row.CreateCell(2).SetCellValue("MEAL"); row.CreateCell(3).SetCellValue(150.5);
            using (var f = File.Create(path)) book.Write(f);
            try
            {
                string error = "";
                var ds = ExcelUtil.GetDataSet(".xls", path, ref error);

                Assert.Equal("", error);
                var dt = ds.Tables["Sheet1"];
                Assert.Equal(new[] { "2025", "E001", "MEAL", "150.5" }, dt.Rows[0].ItemArray);
                Assert.Equal("AMOUNT", dt.Columns[3].ColumnName);
            }
            finally { File.Delete(path); }
        }
    }
}
