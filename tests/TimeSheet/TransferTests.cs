using System;
using System.Data;
using System.Linq;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.TimeSheet
{
    /// <summary>
    /// Transfer to payroll (047 BaseTransfer on 045 TransferManager), on the shipped schema and mapping (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TransferTests
    {
        static CredentialToken Credential(string login) => new CredentialToken { Company = SolutionSharedDb.Company, LoginId = login };

        [Fact]
        public void CalculateListsApprovedHoursAndTransferWritesThem()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E001 is paid by the day (8 hours), so Transfer's UpdateTableRef (UPDATE .. FROM TABLE_REF t INNER JOIN ..) turns his hours into days.
                db.Run("UPDATE EMPLOYEE SET PAY_TYPE = 'D1' WHERE EMP_NO = 'E001'", "INSERT INTO PPARA_DR (DAY_DESC, DAILY_HOUR, [YEAR]) VALUES ('D1', 8, '2026')",
                       "INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], STATUS, NM_HRS) VALUES ('E001', '2026-12-01', 'Approved', 8), ('E001', '2026-12-02', 'Approved', 4), ('E002', '2026-12-01', 'Approved', 6), ('E002', '2026-12-02', 'Pending', 8)");
                var manager = new TransferManager(Credential("ADMIN"));
                var p = new Parameter { ConnectionType = "ADS", PayPeriod = "202612", PayCycle = "E", DateFrom = new DateTime(2026, 12, 1), DateTo = new DateTime(2026, 12, 31),
                                        IsPayD = true, IsPayH = true, IsPaySe = true, IsPaySn = true, Company = "", Department = "", Category = "", Section = "", CostCentre = "", Employee = "" };

                var table = manager.Calculate(p);
                Assert.Equal(new[] { "E001 12", "E002 6" }, table.AsEnumerable().Select(r => r["Emp No"] + " " + r["Normal Hours"]));

                manager.Transfer(p, ref table);
                Assert.Equal("E001 P_HTRX PAYDAY 1.5|E002 P_HTRX PAYDAY 6.0", db.Scalar("SELECT group_concat(EMP_NO || ' ' || TABLE_NAME || ' ' || FIELD || ' ' || [VALUE], '|') FROM (SELECT * FROM TABLE_REF ORDER BY EMP_NO)"));
                Assert.Equal("E001 1.5 202612|E002 6.0 202612", db.Scalar("SELECT group_concat(EMP_NO || ' ' || [VALUE] || ' ' || PERIOD, '|') FROM (SELECT * FROM TABLE_REF_LOG ORDER BY EMP_NO)"));
            }
        }
    }
}
