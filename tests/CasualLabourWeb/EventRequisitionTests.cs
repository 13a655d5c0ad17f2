/*
 * Drives the casual labour requisition through EventManager against the shared database fixture. A
 * helper builds a credential token for an employee number and role, and another reads a blank
 * event header through EventHandler, then fills it with one event and one shift. The database
 * tests open the fixture in a using block, act through the manager as one or two users, and read
 * status columns straight from the tables. A further test scans the Notify classes by reflection
 * and checks that each mail template they name exists in the source tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Items;
using EventHandler = Lorrerex.Solution.CasualLabour.Handlers.EventHandler;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;

namespace Lorrerex.Tests.CasualLabourWeb
{
    /// <summary>
    /// The casual labour requisition (an event with its shifts) as the Input Event page raises and
    /// approves it (013 BaseInputEvent: Submit, then Approve from the approval list), on the shipped
    /// schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class EventRequisitionTests
    {
        /// <summary>
        /// Each database test wraps this in a using block, so the fixture is disposed when the test
        /// ends.
        /// </summary>
        static SolutionSharedDb Db() => SolutionSharedDb.Shipped();

        /// <summary>
        /// Only the employee number and role vary: LoginId and EmpNo get the same value, and
        /// company, module, period and language are fixed for every test.
        /// </summary>
        static CredentialToken User(string empNo, string role)
        {
            return new CredentialToken { Company = SolutionSharedDb.Company, LoginId = empNo, EmpNo = empNo, Role = role, Module = "CasualLabour", Period = "202405", Language = "En" };
        }

        /// <summary>A new requisition as the page's SaveSubmit builds it: the header read for the event id 0.</summary>
        static EventItem Requisition(CredentialToken user, string title)
        {
            // The header is read through a handler built with the same user who later submits, and
            // the title passed in becomes EventCode, so an empty title leaves EventCode empty.
            var ev = new EventHandler(user).GetEntity(new EventParam { Query = { Id = 0 } });
            // Pax 2 times Hour 8 gives the TotalHours of 16; the one shift below repeats those
            // figures over its 9:00 to 17:00 span, and StartDate and EndDate share one day.
            ev.CompanyCode = "DEMO"; ev.CostCentreCode = "CC1"; ev.EventCode = title; ev.StartDate = ev.EndDate = new DateTime(2024, 5, 6); ev.Pax = 2; ev.Hour = 8; ev.TotalHours = 16;
            return new EventItem
            {
                Event = ev,
                Shifts = new List<EventDetailEntity> { new EventDetailEntity { CompanyCode = "DEMO", CostCentreCode = "CC1", RateCode = "R1", RateDetailCode = "RD1", RateType = "Normal", StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(17, 0, 0), Pax = 2, Hour = 8, TotalHours = 16 } }
            };
        }

        [Fact]
        public void ARequisitionRaisedIsApprovedByTheCostCentreSupervisor()
        {
            using (var db = Db())
            {
                var item = Requisition(User("E001", "emp"), "Banquet");

                // If Ok is false the assert fails and shows the manager's Message, which names the
                // reason.
                var raised = new EventManager(User("E001", "emp")).SaveSubmit(item, true);
                Assert.True(raised.Ok, raised.Message);
                // The query has no WHERE clause, so it relies on this event being the only row in
                // CL_EVENT.
                Assert.Equal("P", db.Scalar("SELECT STATUS FROM CL_EVENT").ToString().Trim());

                // The item was built without an id, so item.Event.Id.Value only works if
                // SaveSubmit filled it in; a second user, E002 with role sup, approves.
                var approved = new EventManager(User("E002", "sup")).Approve(item.Event.Id.Value, "");
                Assert.True(approved.Ok, approved.Message);
                Assert.Equal("A", db.Scalar("SELECT STATUS FROM CL_EVENT").ToString().Trim());
                // Approval marks both the event and its CL_APPROVAL row with A.
                Assert.Equal("A", db.Scalar("SELECT STATUS FROM CL_APPROVAL").ToString().Trim());
            }
        }

        /// <summary>
        /// Admin's Mail Template Setup edits CasualLabour/Template/Mail, where each mail of 010's Notify classes
        /// (the event's and the casual labour's) takes its body from: each template named ships in 012.
        /// </summary>
        [Fact]
        public void EachMailTheFlowsSendHasItsTemplate()
        {
            // The source root is found by walking up from the working directory to the folder
            // holding host/Solution.sql, so the test has to run inside the source tree.
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            // Each type in the Notify namespace that is assignable to BaseNotify is built through
            // a constructor taking the credential and an empty CasualLabourToken; Activator throws
            // for a type without one. Types whose TemplateName is empty send no templated mail and
            // are dropped.
            var names = typeof(Lorrerex.Solution.CasualLabour.Notify.Notify).Assembly.GetTypes()
                .Where(t => t.Namespace == "Lorrerex.Solution.CasualLabour.Notify" && typeof(Lorrerex.Solution.Shared.Notify.BaseNotify).IsAssignableFrom(t))
                .Select(t => ((Lorrerex.Solution.Shared.Notify.BaseNotify)Activator.CreateInstance(t, User("E001", "emp"), new Lorrerex.Solution.CasualLabour.Tokens.CasualLabourToken())).TemplateName)
                .Where(n => n != "").ToList();
            // The count pins how many mails have templates, so adding or removing such a Notify
            // class means changing it here.
            Assert.Equal(17, names.Count);
            // The template name is the assert message, so a failure names the missing file.
            foreach (var name in names)
                Assert.True(File.Exists(Path.Combine(dir, "012_LorrerexSolutionCasualLabourWeb", "src", "Template", "Mail", name)), name);
        }

        [Fact]
        public void ARequisitionWithoutTitleIsRefused()
        {
            using (var db = Db())
            {
                // The user who builds the item also submits it; only the empty title sets this
                // case apart from the raise-and-approve test.
                var result = new EventManager(User("E001", "emp")).Submit(Requisition(User("E001", "emp"), ""), true);
                Assert.False(result.Ok);
                // The exact text is compared, so rewording the manager's message breaks this test.
                Assert.Equal("Please input Event Title.", result.Message);
            }
        }
    }
}
