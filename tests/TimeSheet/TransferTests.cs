/*
 * Tests the transfer to payroll and Duty Copy on the shipped schema, with each test opening its
 * own database. TransferManager.Calculate sums each employee's approved hours for the period into
 * a table. Transfer then writes that table's mapped fields into TABLE_REF and TABLE_REF_LOG, so
 * Calculate must run first and its table is passed by ref. The first test also fills the shipped
 * Excel template from a copy of the table to check the preview layout. The duty-copy test moves a
 * range of calendar days onto a new start date for several employees.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.TimeSheet
{
    /// <summary>
    /// Transfer to payroll (047 BaseTransfer on 045 TransferManager) and Duty Copy (047 BaseDutyCopy on 045
    /// CalendarHandler.Copy), on the shipped schema and mapping (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TransferTests
    {
        /// <summary>
        /// Builds a credential with only the company and the given login set.
        /// </summary>
        static CredentialToken Credential(string login) => new CredentialToken { Company = SolutionSharedDb.Company, LoginId = login };

        [Fact]
        public void CalculateListsApprovedHoursAndTransferWritesThem()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E001 is paid by the day (8 hours), so Transfer's UpdateTableRef (UPDATE .. FROM TABLE_REF t INNER JOIN ..) turns his hours into days.
                db.Run("UPDATE EMPLOYEE SET PAY_TYPE = 'D1' WHERE EMP_NO = 'E001'", "INSERT INTO PPARA_DR (DAY_DESC, DAILY_HOUR, [YEAR]) VALUES ('D1', 8, '2026')",
                       "INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], STATUS, NM_HRS) VALUES ('E001', '2026-12-01', 'Approved', 8), ('E001', '2026-12-02', 'Approved', 4), ('E002', '2026-12-01', 'Approved', 6), ('E002', '2026-12-02', 'Pending', 8)");
                // Only Approved rows count: E001 gets 8 + 4 = 12, E002 gets 6, and E002's Pending
                // 8 is left out.
                var manager = new TransferManager(Credential("ADMIN"));
                // The organisation filters are empty strings, and all four IsPay flags are set.
                var p = new Parameter { ConnectionType = "ADS", PayPeriod = "202612", PayCycle = "E", DateFrom = new DateTime(2026, 12, 1), DateTo = new DateTime(2026, 12, 31),
                                        IsPayD = true, IsPayH = true, IsPaySe = true, IsPaySn = true, Company = "", Department = "", Category = "", Section = "", CostCentre = "", Employee = "" };

                var table = manager.Calculate(p);
                // Rows come out in employee order, each with the summed normal hours.
                Assert.Equal(new[] { "E001 12", "E002 6" }, table.AsEnumerable().Select(r => r["Emp No"] + " " + r["Normal Hours"]));

                // Preview (BaseTransfer.btnPreview_Click) fills the shipped PayrollTransfer.xls with a copy of the rows, its total row added, and the HEADER row.
                var rows = table.Copy();
                // The template reads its rows from a table named DataSource, and working on a copy
                // leaves the calculated table unchanged for Transfer.
                rows.TableName = "DataSource";
                // The total row has no employee number and holds 12 + 6 = 18.
                rows.Rows.Add(null, "Total", 18);
                var head = new DataTable("HEADER");
                head.Columns.Add("PAY_PERIOD"); head.Columns.Add("PAY_CYCLE"); head.Columns.Add("DATE_FROM", typeof(DateTime)); head.Columns.Add("DATE_TO", typeof(DateTime));
                head.Rows.Add("202612", "E", p.DateFrom, p.DateTo);
                var data = new DataSet();
                data.Tables.Add(rows); data.Tables.Add(head);
                // Walks up from the test's working directory to the first folder that holds a host
                // folder, then finds the template from there.
                var dir = Directory.GetCurrentDirectory();
                while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
                // Loads PayrollTransfer.xls from the web project's Report template folder and
                // fills it from the data set.
                var xls = new BaseReportManager(Credential("ADMIN"), new TimeSheetToken()).GetXls(Path.Combine(dir, "046_LorrerexSolutionTimeSheetWeb", "src", "Template", "Report"),
                    new BaseReportParam { ReportId = -1, ReportName = "PayrollTransfer", Template = "PayrollTransfer.xls", ReportFormat = Resource.ReportFormat.XLS, Data = data });
                // Cell (2, 2) holds the pay period from HEADER, and rows 6 to 8 hold the employee
                // number and hours in columns 1 and 2, with the total row last.
                Assert.Equal("202612 E001 12 E002 6 Total 18", string.Join(" ", new[] { xls.GetCellValue(2, 2) }.Concat(Enumerable.Range(6, 3).SelectMany(r => new[] { xls.GetCellValue(r, 1), xls.GetCellValue(r, 2) }))));

                // Transfer works from the table that Calculate returned; the preview copy is not
                // passed to it.
                manager.Transfer(p, ref table);
                // E001 is paid by the day at 8 hours, so his 12 hours become 12 / 8 = 1.5, while
                // E002's 6 are written as they are.
                Assert.Equal("E001 P_HTRX PAYDAY 1.5|E002 P_HTRX PAYDAY 6.0", db.Scalar("SELECT group_concat(EMP_NO || ' ' || TABLE_NAME || ' ' || FIELD || ' ' || [VALUE], '|') FROM (SELECT * FROM TABLE_REF ORDER BY EMP_NO)"));
                // The log holds the same values, tagged with the pay period.
                Assert.Equal("E001 1.5 202612|E002 6.0 202612", db.Scalar("SELECT group_concat(EMP_NO || ' ' || [VALUE] || ' ' || PERIOD, '|') FROM (SELECT * FROM TABLE_REF_LOG ORDER BY EMP_NO)"));
            }
        }

        [Fact]
        public void TwoMappingsIntoOnePayrollFieldAreTransferredAsTheirSum()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The overtime hours go into the same payroll field (P_HTRX PAYDAY) as the shipped normal hours mapping.
                db.Run("INSERT INTO BRIRENEX_TRANSFER (SELECTED, [NO], CATEGORY, COMPONENT, MAP_FIELD, DISPLAY_NAME, WIDTH, LINK_C, MAP_REF) VALUES ('1', 2, 'Payroll', 'EXT_HRS', 'EXT_HRS', 'Overtime Hours', 80, 'P_HTRX:PAYDAY', 'VALUE')",
                       "INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], STATUS, NM_HRS, EXT_HRS) VALUES ('E002', '2026-12-01', 'Approved', 6, 2)");
                // The added mapping sends EXT_HRS to the same P_HTRX PAYDAY field as the normal
                // hours.
                var manager = new TransferManager(Credential("ADMIN"));
                var p = new Parameter { ConnectionType = "ADS", PayPeriod = "202612", PayCycle = "E", DateFrom = new DateTime(2026, 12, 1), DateTo = new DateTime(2026, 12, 31),
                                        IsPayD = true, IsPayH = true, IsPaySe = true, IsPaySn = true, Company = "", Department = "", Category = "", Section = "", CostCentre = "", Employee = "" };

                var table = manager.Calculate(p);
                // Transfer needs the table that Calculate returned for the same parameters.
                manager.Transfer(p, ref table);

                // E002's 6 normal hours and 2 overtime hours land as one row of 8.0, not as two
                // rows.
                Assert.Equal("E002 P_HTRX PAYDAY 8.0", db.Scalar("SELECT group_concat(EMP_NO || ' ' || TABLE_NAME || ' ' || FIELD || ' ' || [VALUE], '|') FROM TABLE_REF"));
            }
        }

        [Fact]
        public void DutyCopyCopiesTheDaysOntoTheStartDate()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E001's day 24 gets WG1 and D, and every employee's day 29 gets WG1 and N, so the
                // copy must overwrite it.
                db.Run("UPDATE EMP_CLD SET GROUP_CODE = 'WG1', SHIFT = 'D' WHERE EMP_NO = 'E001' AND [DATE] = '2026-12-24'",
                       "UPDATE EMP_CLD SET GROUP_CODE = 'WG1', SHIFT = 'N' WHERE [DATE] = '2026-12-29'");

                // (TIMESTAMPADD(SQL_TSI_DAY, n, ..) and UPDATE EMP_CLD .. FROM EMP_CLD INNER JOIN EMP_CLD AS C, one statement an employee)
                new CalendarHandler(Credential("E002")).Copy("E001", new[] { "E001", "E002" }.ToList(), new DateTime(2026, 12, 24), new DateTime(2026, 12, 25), new DateTime(2026, 12, 28), false);

                // Copying days 24 and 25 onto day 28 puts day 24 on 28 and day 25, which has no
                // group or shift, on 29, clearing the N set there. E002 takes E001's days as well,
                // and the empty fields show as blanks.
                Assert.Equal("E001 2026-12-28 WG1 D|E001 2026-12-29  |E002 2026-12-28 WG1 D|E002 2026-12-29  ",
                             db.Scalar("SELECT group_concat(EMP_NO || ' ' || [DATE] || ' ' || ifnull(GROUP_CODE, '') || ' ' || ifnull(SHIFT, ''), '|') FROM (SELECT * FROM EMP_CLD WHERE [DATE] IN ('2026-12-28', '2026-12-29') ORDER BY EMP_NO, [DATE])"));
            }
        }
    }
}
