using System;
using System.IO;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Tests.SolutionShared;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// The Report screen's report (047 BaseReport: a CFG_REPORT row, its report class and template)
    /// generated over the shipped schema.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetReportTests
    {
        [Fact]
        public void WorkHoursReportListsTheDaysAtOrOverTheFilter()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                db.Run("INSERT INTO CFG_REPORT (ID, MODULE, [VALUE], NAME, [ROLE], TEMPLATE, ACTIVE, [TYPE], FLOW, [NAMESPACE]) VALUES (1, 'TimeSheet', 'WorkHrs', 'Work Hours', 'emp', 'WorkHrs.xlsx', '1', 'report', 'timesheet', 'Lorrerex.Solution.TimeSheet')",
                       "INSERT INTO CFG_LAYOUT (MODULE, TABLE_NAME, [TYPE], FIELD_NAME, SORT_NO) VALUES ('TimeSheet', 'BRIRENEX_TRANS', 'timesheet', 'EMP_NO', 1)",
                       "INSERT INTO CFG_LAYOUT (MODULE, TABLE_NAME, [TYPE], FIELD_NAME, SORT_NO) VALUES ('TimeSheet', 'BRIRENEX_TRANS', 'timesheet', 'DATE', 2)",
                       "INSERT INTO CFG_LAYOUT (MODULE, TABLE_NAME, [TYPE], FIELD_NAME, SORT_NO) VALUES ('TimeSheet', 'BRIRENEX_TRANS', 'timesheet', 'WK_HRS', 3)",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (1, 'E001', '2024-05-06', 'Approved', '', '', 9)",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (2, 'E001', '2024-05-07', 'Approved', '', '', 7)");
                var dir = Path.Combine(Path.GetTempPath(), "ts-report-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                var template = new XSSFWorkbook();
                var row = template.CreateSheet("Report").CreateRow(0);
                row.CreateCell(0).SetCellValue("<#DATA.EMP_NO>");
                row.CreateCell(1).SetCellValue("<#DATA.WK_HRS>");
                using (var f = File.Create(Path.Combine(dir, "WorkHrs.xlsx"))) template.Write(f);

                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E001,E001,emp,202405,TimeSheet");
                var param = new ReportParam { ReportId = 1, StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Filter = "8", Status = "All" };
                var xls = new BaseReportManager(credential, new TimeSheetToken()).GetXls(dir, param);

                var stream = new MemoryStream();
                xls.Save(stream);
                stream.Position = 0;
                var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                Assert.Equal("E001", sheet.GetRow(0).GetCell(0).ToString());
                Assert.Equal("9", sheet.GetRow(0).GetCell(1).ToString());
                Assert.Null(sheet.GetRow(1));
                Directory.Delete(dir, true);
            }
        }
    }
}
