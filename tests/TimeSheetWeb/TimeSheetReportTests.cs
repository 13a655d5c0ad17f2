using System;
using System.IO;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Tests.SolutionShared;
using NPOI.SS.UserModel;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// The Report screen's report (047 BaseReport: the shipped CFG_REPORT row, its report class and the shipped template)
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
                db.Run("INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (1, 'E001', '2024-05-06', 'Approved', '', '', 9)",
                       "INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT, WK_HRS) VALUES (2, 'E001', '2024-05-07', 'Approved', '', '', 7)");
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
                dir = Path.Combine(dir, "046_LorrerexSolutionTimeSheetWeb", "src", "Template", "Report");

                var credential = new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",E001,E001,emp,202405,TimeSheet");
                var id = Convert.ToInt32(db.Scalar("SELECT ID FROM CFG_REPORT WHERE MODULE = 'TimeSheet' AND [VALUE] = 'WorkHrs'"));
                var param = new ReportParam { ReportId = id, StartDate = new DateTime(2024, 5, 1), EndDate = new DateTime(2024, 5, 31), Filter = "8", Status = "All" };
                var xls = new BaseReportManager(credential, new TimeSheetToken()).GetXls(dir, param);

                var stream = new MemoryStream();
                xls.Save(stream);
                stream.Position = 0;
                var sheet = WorkbookFactory.Create(stream).GetSheetAt(0);
                Assert.Equal("E001", sheet.GetRow(3).GetCell(0).ToString());
                Assert.Equal("9", sheet.GetRow(3).GetCell(2).ToString());
                Assert.Null(sheet.GetRow(4));
            }
        }
    }
}
