using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// The System screens' reads on the shipped schema: the report log (LogReport) lists the reports its user
    /// queued in the module, the unlock page (UnlockPassword) lists the locked user ids with their names.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class SystemLogTests
    {
        static readonly CredentialToken Credential = new CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", LoginId = "E001", EmpNo = "E001", Role = "admin" };

        [Fact]
        public void AQueuedReportIsListedOnlyForItsUserAndModule()
        {
            using (SolutionSharedDb.Shipped())
            {
                var result = new BaseWebReportProvider { Credential = Credential }.Submit(new BaseReportParam { ReportName = "OtSummary" });
                Assert.Equal((int)ResultItem.Statuses.Ok, result.Status);

                DataTable Log(string userId, string module) => new ReportLogHandler(Credential).Get(new ReportLogParam { Field = ReportLogParam.Fields.Join, Query = { UserId = userId, Module = module } });
                var rows = Log("E001", "TimeSheet");
                Assert.Equal(1, rows.Rows.Count);
                Assert.Equal("OtSummary", rows.Rows[0]["NAME"].ToString().Trim());
                Assert.Equal("P", rows.Rows[0]["STATUS"].ToString().Trim());
                Assert.Contains("<ReportName>OtSummary</ReportName>", rows.Rows[0]["VALUE"].ToString());
                Assert.Equal(0, Log("E002", "TimeSheet").Rows.Count);
                Assert.Equal(0, Log("E001", "Claim").Rows.Count);
            }
        }

        [Fact]
        public void OnlyLockedUserIdsAreListedForUnlocking()
        {
            using (SolutionSharedDb.Shipped())
            {
                new IntPassHandler(Credential).Lock(new IntPassEntity { EmpNo = "E002", LockDateTime = System.DateTime.Now });

                var dt = new IntPassHandler(Credential).Get(new IntPassParam
                {
                    Field = IntPassParam.Fields.IntPassEmpName,
                    Query = { IsLocked = true },
                    OrderBy = IntPassParam.OrderBys.IntPassEmpNameAsc,
                    JoinType = IntPassParam.JoinTypes.Inner,
                    Emp = new EmpItem { TerminationDate = System.DateTime.Now }
                });

                Assert.Equal(1, dt.Rows.Count);
                Assert.Equal("E002", dt.Rows[0]["ID"].ToString().Trim());
                Assert.Equal("Demo Supervisor", dt.Rows[0]["EMP_NAME"].ToString().Trim());
            }
        }
    }
}
