using System;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// The time sheet grid in the browser (047's grids with 046's js/TimeSheet.js), on the shipped schema.
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class TimeSheetGridTests
    {
        const string Auth = SolutionSharedDb.Company + ",E001,E001,emp,202601,TimeSheet";

        /// <summary>
        /// A day's OT requisition is opened with the shift and work group of its grid row (OtRequisitionInput keeps
        /// the requisitions of that work group and shift only).
        /// </summary>
        [Fact]
        public void ADaysRowGivesTheShiftAndWorkGroupOfItsOtRequisition()
        {
            using (SolutionSharedDb.Shipped())
            {
                var credential = new TimeSheetService().GetCredential(Auth);
                var day = new DateTime(2026, 1, 5);
                new CalendarManager(credential).Update("E001", "WG1", "P1", day, day);
                new ImportManager(credential).Import(new[] { "E001" }, day, day);

                var row = new TimeSheetManager(credential).Get(day, day, "E001", "All").Rows[0];
                var otreq = new OtReqManager(credential).GetEntity(new QueryItem
                    { Employees = "E001", StartDate = day, EndDate = day, Shift = row["SHIFT"].ToString(), WorkGroup = row["WORKGROUP"].ToString() });
                Assert.Equal("WG1 D", otreq.WorkGroup + " " + otreq.ShiftCode);
            }
        }

        class Grid : BaseGrid
        {
            public string Events => generalEventsHandlers;
        }

        /// <summary>A row click goes to the page's handler only (no leftover alert before it).</summary>
        [Fact]
        public void ARowClickCallsThePagesHandler()
        {
            var grid = new Grid { ID = "jobsheetGrid" };
            grid.ClientEvents.OnSelectRow = "JobSheetSelectRow";
            Assert.Equal(",\nonSelectRow :function(rowID, state){JobSheetSelectRow(jobsheetGrid_Grid,rowID,state);}", grid.Events);
        }
    }
}
