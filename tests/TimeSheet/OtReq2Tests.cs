/*
 * Tests that an overtime request shows in its supervisor's inbox and that an approver change moves
 * a pending request to a new supervisor, both against the shipped database. Each test opens its
 * own database in a using block, so the rows it writes go when the block ends. The first test
 * inserts the request through the handler and then adds the matching approval row with raw SQL. It
 * then reads the inbox back through the same handler. The second test stores a request directly
 * and calls the route manager by reflection, as the Approval Change screen does.
 */
using System;
using System.Linq;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.TimeSheet
{
    /// <summary>
    /// OtRequisition2's supervisor inbox (045 OtReq2Adapter): a request waits for the approver one level past its
    /// STAGE, on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class OtReq2Tests
    {
        [Fact]
        public void TheSupervisorInboxHoldsTheRequestAtItsStage()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The handler acts as E002, the approver the inbox is read for, while the request
                // itself belongs to E001.
                var handler = new OtReq2Handler(new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "E002" });
                // The id returned here is what ties the approval row to the request. The request
                // sits at stage 0, and the approval row is at level 1.
                var id = handler.InsertReturnId(new OtReq2Entity { EmpNo = "E001", Date = new DateTime(2026, 12, 1), Status = "P", Stage = 0 }, false);
                // LINK_ID takes the new request's id, and FLOW and EMP_NO match the route built
                // next, so the inbox can find this row.
                db.Run("INSERT INTO BRIRENEX_APPROVAL (LINK_ID, FLOW, EMP_NO, [LEVEL], [STATUS]) VALUES (" + id + ", 'otreq', 'E002', 1, 'P')");
                // The route names the same approval table, approver and flow as the row inserted
                // above.
                var param = new OtReq2Param { Route = new RouteItem { TableName = "BRIRENEX_APPROVAL", EmpNo = "E002", FlowType = "otreq", IsSupInbox = true } };

                // Single fails on an empty inbox and on more than one row, so a duplicate match
                // also fails the test.
                Assert.Equal(id, handler.GetEntities(param).Single().Id);
            }
        }

        [Fact]
        public void ApprovalChangeMovesAPendingRequestToTheNewSupervisor()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The request gets a fixed id of 901 and E002 as SUP1, so the test can read back
                // the change by id.
                db.Run("INSERT INTO BRIRENEX_TRANS_REQ (ID, EMP_NO, [DATE], [STATUS], SUP1) VALUES (901, 'E001', '2026-12-01', 'P', 'E002')");
                var credential = new CredentialToken { Company = SolutionSharedDb.Company, LoginId = "ADMIN", Module = "TimeSheet", Role = "admin" };
                // Approval Change (049 BaseApprovalChange.btnChange_Click) calls the module's route manager with nine arguments.
                var manager = new TimeSheetRouteManager(credential, new TimeSheetToken { OtReq = "1" }, null);
                // E002 matches the SUP1 stored above and ADMIN is the value expected there
                // afterwards; the other six arguments are left empty, null or false.
                var args = new object[] { "E002", "ADMIN", "otreq", "", null, false, "", "", "" };

                // The method is found by name at run time, so renaming it or changing its nine
                // parameters fails only when this runs. The boxed result is compared with true.
                Assert.Equal(true, ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod(manager, "ChangeTranApprovers", args));
                // Trim allows for a padded character column.
                Assert.Equal("ADMIN", db.Scalar("SELECT SUP1 FROM BRIRENEX_TRANS_REQ WHERE ID = 901").ToString().Trim());
            }
        }
    }
}
