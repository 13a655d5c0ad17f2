using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls;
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

        class ReqGrid : OtReqGrid
        {
            public string Data => JsonDataSource;
            public string Columns => JsonColumns;
        }

        /// <summary>
        /// Without a layout the OT requisition grid's default columns S.TimeIn, S.TimeOut and R.Hours show the shift's
        /// times and the requested hours of the row.
        /// </summary>
        [Fact]
        public void TheDefaultOtRequisitionColumnsShowTheShiftTimesAndTheRequestedHours()
        {
            var grid = new ReqGrid { DataSource = new List<OtReqEntity> { new OtReqEntity { Id = 1, EmpNo = "E001", Status = "Pending", Date = new DateTime(2026, 1, 5), ReqHrs = 2,
                Shift = new ShiftItem { WorkGroup = "WG1", Shift = "D", TimeIn = new TimeSpan(8, 0, 0), TimeOut = new TimeSpan(17, 0, 0) } } } };
            var cells = Regex.Matches(grid.Columns, @"name:'(SHIFT_TIMEIN|SHIFT_TIMEOUT|OTHRS)',jsonmap:'cell\.(\w+)'").Cast<Match>()
                .Select(m => Regex.Match(grid.Data, "\"" + m.Groups[2].Value + "\":\"([^\"]*)\"").Groups[1].Value);
            Assert.Equal("08:00 17:00 2.00", string.Join(" ", cells));
        }

        class HostRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            readonly string root;
            public HostRequest(string root) : base("/Solution", root, "TimeSheet.aspx", "", new StringWriter()) { this.root = root; }
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('/'));
        }

        /// <summary>
        /// Saving the grid's colours into a colour file that names only some of them (as the constructor reads it)
        /// writes every colour.
        /// </summary>
        [Fact]
        public void ColoursAreSavedIntoAColourFileThatNamesOnlySomeOfThem()
        {
            var root = Path.Combine(Path.GetTempPath(), "TimeSheetColor" + Guid.NewGuid().ToString("N"));
            if (AppDomain.CurrentDomain.GetData(".appVPath") == null)
            {
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            }
            HttpContext.Current = new HttpContext(new HostRequest(root));
            try
            {
                var file = HttpContext.Current.Server.MapPath("~/TimeSheet/Template/XML/TimeSheetColor.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "<TimesheetColor><Off Color=\"#cccccc\" /><Late /></TimesheetColor>");
                var colors = new TimeSheetColor { Late = "#ff0000", Sun = "#00ff00" };
                colors.Save();

                var doc = new XmlDocument();
                doc.Load(file);
                Assert.Equal("#cccccc #ff0000 #00ff00", string.Join(" ", new[] { "Off", "Late", "Sun" }.Select(n => doc.DocumentElement.SelectSingleNode(n).Attributes["Color"].Value)));
            }
            finally
            {
                HttpContext.Current = null;
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        class SheetGrid : TimeSheetGrid
        {
            public string Captions => (string)typeof(TimeSheetGrid).GetProperty("LayoutJson", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(this);
            public string Columns => JsonColumns;
        }

        /// <summary>
        /// The time sheet grid gives one caption per column: a caption with an apostrophe stays one script string, and a
        /// hidden DISABLED column keeps its caption for a role without adjust rights.
        /// </summary>
        [Fact]
        public void TheTimeSheetGridGivesOneCaptionPerColumn()
        {
            var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/Solution/TimeSheet.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["TimeSheetToken"] = new TimeSheetToken();
            HttpContext.Current = ctx;
            try
            {
                var layout = new DataTable();
                foreach (var column in new[] { "FIELD_NAME", "DISPLAY_NAME", "VISIBLE", "WIDTH", "EDITABLE", "TABLE_NAME" }) layout.Columns.Add(column);
                layout.Rows.Add("DATE", "Date", "1", "80", "", "BRIRENEX_TRANS");
                layout.Rows.Add("SUP_REMARK", "Supervisor's Remark", "1", "120", "", "BRIRENEX_TRANS");
                layout.Rows.Add("DISABLED", "Disabled", "0", "40", "", "BRIRENEX_TRANS");
                var grid = new SheetGrid { Access = "emp", Layout = layout };

                Assert.Equal("'Date','Supervisor\\u0027s Remark','Disabled'", grid.Captions);
                Assert.Equal(3, Regex.Matches(grid.Columns, "name:'").Count);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
