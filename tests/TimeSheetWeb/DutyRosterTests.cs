/*
 * Tests the duty roster screens through the handlers and managers they call: period setup,
 * employee periods, calendar upload and approval, shift import, a day's punches and edit log, and
 * the chart. Each database test opens its own shipped database, and most credentials come from
 * TimeSheetService.GetCredential reading a comma-separated auth string. Template files are found
 * under the web project by walking up to the folder that holds host. The last three tests drive
 * the web controls without a page: they set private child controls through reflection, and one of
 * them sets HttpContext.Current with a session only around the call that needs it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Chart;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Tests.SolutionShared;
using Xunit;
using TimeSheetService = Lorrerex.Solution.TimeSheet.Web.Base.Service.TimeSheetService;

namespace Lorrerex.Tests.TimeSheetWeb
{
    /// <summary>
    /// The duty roster's screens (047 Period Setup, Employee Period, Duty Upload, Duty Roster, Shift Import, Timing,
    /// Edit Log, 049 Chart) through the handlers they call, on the shipped schema (host/Solution.sql).
    /// </summary>
    [Collection(SolutionSharedDb.Collection)]
    public class DutyRosterTests
    {
        /// <summary>
        /// The supervisor's auth string; the employee and ADMIN strings used further down follow
        /// the same layout.
        /// </summary>
        const string Auth = SolutionSharedDb.Company + ",E002,E002,sup,202612,TimeSheet";

        /// <summary>
        /// Returns a path under the time-sheet web project's src folder, joining the given parts in
        /// order.
        /// </summary>
        static string Part(params string[] path)
        {
            var dir = Directory.GetCurrentDirectory();
            while (!Directory.Exists(Path.Combine(dir, "host"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(new[] { dir, "046_LorrerexSolutionTimeSheetWeb", "src" }.Concat(path).ToArray());
        }

        /// <summary>Period Setup adds the roster's weeks, which Employee Period gives an employee with a weekly shift.</summary>
        [Fact]
        public void WeeksAreAddedAndGivenToAnEmployee()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var credential = new TimeSheetService().GetCredential(Auth);
                var handler = new PeriodHandler(credential);
                // Each week starts on day 7 × week of the month and ends six days later, so week 1
                // covers days 7 to 13 and week 2 covers days 14 to 20.
                foreach (var week in new[] { 1, 2 })
                    handler.Insert(new PeriodEntity { Year = "2026", Category = "DutyRoster", Period = "20260" + week, StartDate = new DateTime(2026, 12, 7 * week), EndDate = new DateTime(2026, 12, 7 * week + 6) }, null, true);
                // Reads the DutyRoster weeks for the year back, ordered by year.
                var weeks = handler.Get(new PeriodParam { Query = { Category = "DutyRoster", Year = "2026" }, OrderBy = PeriodParam.OrderBys.Year });
                // Gives E001 the second week with work group WG1 and shift W44.
                new PeriodManager(credential, new TimeSheetToken()).Insert(new List<EmpPeriodEntity> { new EmpPeriodEntity { Category = "DutyRoster", EmpNo = "E001", Year = "2026", Period = "202602", StartDate = new DateTime(2026, 12, 14), EndDate = new DateTime(2026, 12, 20), WorkGroup = "WG1", Shift = "W44" } });

                // Trim allows for padded period values.
                Assert.Equal(new[] { "202601", "202602" }, weeks.Rows.Cast<DataRow>().Select(r => r["PERIOD"].ToString().Trim()));
                // Scalar returns the first row only, so this checks the one employee-period row.
                Assert.Equal("E001|W44", db.Scalar("SELECT EMP_NO || '|' || SHIFT FROM BRIRENEX_PERIOD_EMP").ToString());
            }
        }

        /// <summary>
        /// Duty Upload writes a day's shift into the calendar, as Calendar by Day a listed day's; the supervisor's Approve marks
        /// the week's days.
        /// </summary>
        [Fact]
        public void AnUploadedWeekIsApproved()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                var handler = new CalendarHandler(new TimeSheetService().GetCredential(Auth));
                var day = new DateTime(2026, 12, 28);
                // The first dictionary holds the values to set, and the second holds the key
                // columns that pick the row: E001 on that day.
                handler.Update(new Dictionary<string, object> { { "GROUP_CODE", "WG1" }, { "SHIFT", "D" } }, new Dictionary<string, object> { { "EMP_NO", "E001" }, { "DATE", day } });
                // Approves E001's seven days, from the day through six days later.
                handler.UpdateStatus("E001", day, day.AddDays(6), "Approved");
                // E002's calendar row id for the same day, which CalendarManager.Update needs
                // because it picks the row by Id.
                var e002 = Convert.ToInt32(db.Scalar("SELECT ID FROM EMP_CLD WHERE EMP_NO = 'E002' AND [DATE] = '2026-12-28'"));
                new CalendarManager(new TimeSheetService().GetCredential(Auth)).Update(new Lorrerex.Solution.TimeSheet.Entities.CalendarEntity { Id = e002, WorkGroup = "WG1", Shift = "D" });

                Assert.Equal("D|Approved", db.Scalar("SELECT SHIFT || '|' || STATUS FROM EMP_CLD WHERE EMP_NO = 'E001' AND [DATE] = '2026-12-28'").ToString());
                // Only E001's seven days are approved; updating E002's row changes its shift
                // without approving it.
                Assert.Equal("7", db.Scalar("SELECT COUNT(*) FROM EMP_CLD WHERE STATUS = 'Approved'").ToString());
                // E002's row now holds the shift that CalendarManager wrote.
                Assert.Equal("D", db.Scalar("SELECT SHIFT FROM EMP_CLD WHERE ID = " + e002).ToString());
            }
        }

        /// <summary>
        /// Shift Import reads the shipped template's five sheets by the shipped layouts; the same workbook again updates
        /// its shifts, a blank Day matching the stored one.
        /// </summary>
        [Fact]
        public void ShiftsAreImportedFromTheTemplatesSheets()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The import runs twice on the same workbook. The second run must update the rows
                // rather than add new ones, which the counts of one check at the end.
                foreach (var run in new[] { 1, 2 })
                {
                    var book = new DataSet();
                    foreach (var sheet in new[] { "Shift", "Round", "Ratio", "Break", "Allowance" })
                    {
                        // Each sheet is read from the shipped template by its Excel name, which
                        // ends in $.
                        var dt = ExcelReader.GetSheet(Part("Template", "Import", "xls", "ShiftTemplate.xls"), sheet + "$");
                        dt.TableName = sheet;
                        book.Tables.Add(dt);
                    }
                    // Adds a night shift N for work group WG2 to the template's own rows, with a
                    // blank third field, and gives it an OT1 ratio of 1.5.
                    book.Tables["Shift"].Rows.Add("WG2", "N", "", "Night", "", "20:00:00", "05:00:00", "8", "1", "1");
                    book.Tables["Ratio"].Rows.Add("WG2", "N", "", "OT", "OT1", "1.5", "4");
                    // The xml folder ends in a separator so that each layout file name can be
                    // appended.
                    string error = "", xml = Part("Template", "Import", "xml") + Path.DirectorySeparatorChar;

                    // error is filled by ref and becomes the assertion message when the import
                    // fails.
                    Assert.True(new BrirenexImportHandler(new TimeSheetService().GetCredential(Auth)).ImportBrirenexData(book, xml + "Shift.xml", xml + "ShiftRnd.xml",
                        xml + "ShiftRatio.xml", xml + "ShiftBreak.xml", xml + "ShiftAllowance.xml", ref error), error);
                }
                // The join finds the shift and its ratio stored under the same work group and
                // shift.
                Assert.Equal("Night|1.5", db.Scalar("SELECT S.SHIFT_DESC || '|' || R.RATE FROM BRIRENEX_SHIFT S JOIN BRIRENEX_SHIFT_RATIO R ON R.WORKGROUP = S.WORKGROUP AND R.SHIFT = S.SHIFT WHERE S.WORKGROUP = 'WG2'").ToString());
                // The import also adds WG2 once to CODE as a work group code.
                Assert.Equal("1", db.Scalar("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'WGP' AND CODE = 'WG2'").ToString());
                // After two runs there is still one WG2 shift and one ratio.
                Assert.Equal("1|1", db.Scalar("SELECT COUNT(*) || '|' || (SELECT COUNT(*) FROM BRIRENEX_SHIFT_RATIO WHERE WORKGROUP = 'WG2') FROM BRIRENEX_SHIFT WHERE WORKGROUP = 'WG2'").ToString());
            }
        }

        /// <summary>
        /// A day's Timing lists its punches, its Edit Log the audit trail's updates of it: the audit header carries the
        /// day's id as RECORD_ID, which the edit log reads it by.
        /// </summary>
        [Fact]
        public void ADaysPunchesAndEditsAreListed()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // The employee's own auth string, used for saving the day and for the look-ups.
                const string emp = SolutionSharedDb.Company + ",E001,E001,emp,202612,TimeSheet";
                // The day gets a fixed ID of 7, which the save, the punch query and the edit log
                // all use. Two punches fall on that day and one on the next.
                db.Run("INSERT INTO BRIRENEX_TRANS (ID, EMP_NO, [DATE], STATUS, [TYPE], ACTUAL_SHIFT) VALUES (7, 'E001', '2026-12-14', '', '', '')",
                       "INSERT INTO BRIRENEX_JOURNAL (EMP_NO, DATE_TIME, IN_OUT) VALUES ('E001', '2026-12-14 08:02:00', 'In'), ('E001', '2026-12-14 17:05:00', 'Out'), ('E001', '2026-12-15 08:00:00', 'In')");
                var times = new DataTable("timesheet");
                times.Columns.Add("TIMEIN"); times.Columns.Add("TIMEOUT");
                times.Rows.Add("08:02", "17:05");
                var service = new TimeSheetService();
                // Saving the day through the service writes the audit record that the edit log
                // reads; the break table is empty.
                service.SaveTimeSheet(emp, 7, "", new DataSet { Tables = { times, new DataTable("timesheet_break") } });

                var credential = service.GetCredential(emp);
                var punches = new JournalParam { Emp = new EmpItem() };
                punches.Query.EmpNo = "E001";
                punches.Query.GreaterEqualDateTime = new DateTime(2026, 12, 14);
                // The range ends one second before the next midnight, so the next morning's punch
                // is left out and two rows remain.
                punches.Query.LesserEqualDateTime = new DateTime(2026, 12, 15).AddSeconds(-1);
                var log = new RecordParam();
                // The edit log is filtered to Update actions of the TimeSheet module on record 7.
                log.Query.Action = "Update"; log.Query.Module = "TimeSheet"; log.Query.RecordId = 7;

                Assert.Equal(2, new Lorrerex.Solution.TimeSheet.Handlers.Import.JournalHandler(credential).Get(punches).Rows.Count);
                // A single save gives exactly one update record.
                Assert.Single(new BaseHandler(credential, new TimeSheetToken()).Get<RecordEntity>(log).Rows.Cast<DataRow>());
            }
        }

        /// <summary>Chart draws the shipped chart, the work hours by employee, through the module's report query.</summary>
        [Fact]
        public void TheWorkHoursChartIsDrawn()
        {
            using (var db = SolutionSharedDb.Shipped())
            {
                // E001 works 8 + 9.5 = 17.5 hours and E002 works 8.
                db.Run("INSERT INTO BRIRENEX_TRANS (EMP_NO, [DATE], WK_HRS) VALUES ('E001', '2026-12-07', 8), ('E001', '2026-12-08', 9.5), ('E002', '2026-12-07', 8)");
                // Picks the shipped chart report of the module.
                var id = Convert.ToInt32(db.Scalar("SELECT ID FROM CFG_REPORT WHERE MODULE = 'TimeSheet' AND [TYPE] = 'chart'"));
                string html = "", script = "";
                // html and script are filled by ref: the script must carry E001's total of 17.5
                // and the html must contain a canvas.
                var chart = new ChartManager(new TimeSheetService().GetCredential(SolutionSharedDb.Company + ",ADMIN,ADMIN,hr,202612,TimeSheet"), new TimeSheetToken())
                    .GetChartJs(new ChartParam { ReportId = id, StartDate = new DateTime(2026, 12, 1), EndDate = new DateTime(2026, 12, 31), MapFieldGrouping = new List<MapFieldItem>() }, ref html, ref script);

                Assert.NotNull(chart);
                Assert.Contains("17.5", script);
                Assert.Contains("<canvas", html);
            }
        }

        /// <summary>Chart's filter line names the employee typed in the look-up box (mode 3, TimeSheet's emp_search 1): it had no texts, a 500.</summary>
        [Fact]
        public void TheTypedEmployeeIsNamed()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Look-up mode 3 takes a single typed employee.
            var filter = new Lorrerex.Solution.Web.Base.Controls.BaseDataFilter { EmpLookUp = "3" };
            var emp = new Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList();
            // The list's private code and name boxes are set by reflection to one employee.
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList).GetField("txtCode", flags).SetValue(emp, new System.Web.UI.WebControls.TextBox { Text = "E002" });
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList).GetField("txtValue", flags).SetValue(emp, new System.Web.UI.WebControls.TextBox { Text = "Demo Supervisor" });
            // The filter also reads its map-field list, which is set empty here.
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseDataFilter).GetField("dlMapField", flags).SetValue(filter, new System.Web.UI.WebControls.DataList());
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseDataFilter).GetField("empList", flags).SetValue(filter, emp);
            // The name text comes from the value box.
            Assert.Equal("Demo Supervisor", string.Join(",", filter.FilterItem.EmpSelectedTexts));
        }

        /// <summary>The filter of the look-up box of several employees (mode 4) holds each number the box keeps (joined with semicolons).</summary>
        [Fact]
        public void TheFilterHoldsEachTypedEmployee()
        {
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var filter = new Lorrerex.Solution.Web.Base.Controls.BaseDataFilter { EmpLookUp = "4" };
            var emp = new Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList();
            // Several codes are joined with a semicolon, while the names are joined with a comma.
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList).GetField("txtCode", flags).SetValue(emp, new System.Web.UI.WebControls.TextBox { Text = "E001;E002" });
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList).GetField("txtValue", flags).SetValue(emp, new System.Web.UI.WebControls.TextBox { Text = "Demo User,Demo Supervisor" });
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseDataFilter).GetField("dlMapField", flags).SetValue(filter, new System.Web.UI.WebControls.DataList());
            typeof(Lorrerex.Solution.Web.Base.Controls.BaseDataFilter).GetField("empList", flags).SetValue(filter, emp);
            // The semicolon-joined codes are split into one value each.
            Assert.Equal(new[] { "E001", "E002" }, filter.FilterItem.EmpSelectedValues);
        }

        /// <summary>The look-up box of several employees (mode 4) names each of them: the numbers its setter joins with semicolons were looked up as one.</summary>
        [Fact]
        public void SeveralTypedEmployeesAreNamed()
        {
            // The database is opened without a variable because only the name look-up reads it.
            using (SolutionSharedDb.Shipped())
            {
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var page = new Lorrerex.Solution.Web.Base.BasePage();
                // The page's private credential is set by reflection, and the list reads it
                // through Page.
                typeof(Lorrerex.Solution.Web.Base.BasePage).GetField("_credential", flags).SetValue(page, new Lorrerex.Solution.Shared.Tokens.CredentialToken { Company = SolutionSharedDb.Company, Module = "TimeSheet", LoginId = "E001", EmpNo = "E001", Role = "admin" });
                var emp = new Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList { Page = page };
                // Sets a private field of the employee list by name.
                void Set(string field, object control) => typeof(Lorrerex.Solution.Web.Base.Controls.BaseEmployeeList).GetField(field, flags).SetValue(emp, control);
                Set("txtCode", new System.Web.UI.WebControls.TextBox());
                Set("txtValue", new System.Web.UI.WebControls.TextBox());
                Set("hidEmpAlias", new System.Web.UI.WebControls.HiddenField());
                Set("hidMultiSelect", new System.Web.UI.WebControls.HiddenField());
                Set("dvMultiSelectValues", new System.Web.UI.HtmlControls.HtmlGenericControl("div"));
                var names = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                Set("dvMultiSelectDesc", names);
                // Builds a request context with an in-process session, and puts a SignInToken for
                // E001 in that session.
                var ctx = new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/Solution/TimeSheet/Chart.aspx", ""), new System.Web.HttpResponse(TextWriter.Null));
                System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("s", new System.Web.SessionState.SessionStateItemCollection(),
                    new System.Web.HttpStaticObjectsCollection(), 10, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
                ctx.Session["SignInToken"] = new Lorrerex.Solution.Shared.Tokens.SignInToken { LoginId = "E001" };
                emp.MultiSelect = true;
                // The context is set only around the setter and cleared in finally, so no later
                // code sees it.
                System.Web.HttpContext.Current = ctx;
                // Codes are given comma-separated, and the setter must look each one up rather
                // than look up the joined string as one.
                try { emp.EmpNo = "E001,E002"; }
                finally { System.Web.HttpContext.Current = null; }
                // Each looked-up name is written to the description div in encoded form, each
                // followed by a comma or a trailing space.
                Assert.Equal("Demo%2bUser, Demo%2bSupervisor ", names.InnerHtml);
            }
        }
    }
}
