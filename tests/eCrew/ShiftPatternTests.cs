/*
 * Drives the eCrew shift pattern setup screen through its button handlers over a fresh copy of the
 * shipped schema, then reads back what was saved using the crew adapters. A nested page subclass
 * enters a 2024 DAY pattern (a one-week cycle with Monday to Friday marked O). It then runs
 * Generate Pattern, Generate Calendar and Save in that order, the order a user clicks them. The
 * tests check the daily rows and how they are laid onto E001's calendar, the refusal of a missing
 * start date and of zero weeks, and a shift move saved from the Crew Adjustment grid. xUnit makes
 * a new instance per test, so each test has its own database file and request.
 */
using System;
using System.Data;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eCrew.Adapter;
using Lorrerex.eSolution.eCrew.Class;
using Lorrerex.eSolution.eCrew.Setup;
using Xunit;

namespace Lorrerex.Tests.eCrew
{
    /// <summary>
    /// eCrew's shift pattern: set up on its screen (a one-week cycle, Monday to Friday on board) and laid
    /// onto a crew member's calendar the way the shift linkage screen does, over the shipped schema.
    /// </summary>
    public class ShiftPatternTests : IDisposable
    {
        /// <summary>
        /// Signed in as ADMIN. Built once per test instance, so every test starts from an untouched
        /// schema in its own temporary file.
        /// </summary>
        readonly ESolutionDb db = new ESolutionDb("ADMIN");

        /// <summary>
        /// Clears HttpContext.Current and deletes the temporary database file once the test ends.
        /// </summary>
        public void Dispose() => db.Dispose();

        /// <summary>The pattern screen with a shift, a year and the cycle entered (edit view).</summary>
        class PatternSetup : ShiftPatternSetup
        {
            /// <summary>
            /// Fills the edit view's inputs; view index 1 is the edit view. Each of the shift and
            /// day-of-week lists gets one item, which is therefore its selection (DAY and Monday),
            /// and the cycle is one week long. A null start leaves the start date empty, which Save
            /// is expected to refuse.
            /// </summary>
            public PatternSetup Enter(DateTime? start, DateTime end)
            {
                mvView.ActiveViewIndex = 1;
                txtYearEditView.Text = "2024";
                ddlShiftEditView.Items.Add("DAY");
                ddlDayOfWeek.Items.Add("Monday");
                txtNoOfWeek.Text = "1";
                wdcStartDate.Value = start;
                wdcEndDate.Value = end;
                return this;
            }

            /// <summary>
            /// Runs the screen's three steps in click order. Generate Pattern builds the week grid;
            /// the first five cells of its single row are marked O. Generate Calendar then spreads
            /// that week over the start-to-end range, and Save writes it. Returns the page's
            /// ErrMsg, which the tests read as success when it is empty.
            /// </summary>
            public string Save()
            {
                // The handlers are called directly with a null sender and null arguments, because
                // no event is raised here.
                btnGeneratePat_Click(null, null);
                // Cells 0 to 4 are taken as Monday to Friday. The two cells left untouched are the
                // days off, which the calendar test later reads back as F.
                for (int day = 0; day < 5; day++) ugPattern.Rows[0].Cells[day].Value = "O";
                btnGenerateCal_Click(null, null);
                btnSave_Click(null, null);
                return ErrMsg;
            }
        }

        [Fact]
        public void SavedPatternIsLaidOntoTheCrewMembersCalendar()
        {
            // 4 to 17 March 2024 is two whole weeks starting on a Monday, so the one-week cycle
            // repeats twice and 14 daily rows are expected.
            var setup = db.Page<PatternSetup>().Enter(new DateTime(2024, 3, 4), new DateTime(2024, 3, 17));
            Assert.Equal("", setup.Save());

            // The generated days are read through the daily pattern adapter, which fills a table
            // named dtCrewGrpDay in the connection's DataSet, ordered by date.
            DbConnect conn = db.Open();
            var days = new CrewShiftPatternDailyAdapter();
            var prm = new CrewShiftPatternDailyAdapter.Parameter { OrderBy = CrewShiftPatternDailyAdapter.OrderBy.Date };
            prm.Query.ShiftCode = "DAY"; prm.Query.Year = "2024"; prm.Query.FromDate = "2024-03-04"; prm.Query.ToDate = "2024-03-17";
            Assert.True(days.Open(ref conn, "dtCrewGrpDay", prm), days.ErrMsg);
            DataTable pattern = conn.dbDataSet.Tables["dtCrewGrpDay"];
            Assert.Equal(14, pattern.Rows.Count);

            // Does what the shift linkage screen does. It links E001 to RIG1, shift DAY and crew
            // group A over the same range, reads the pattern's stored day of week, and inserts one
            // calendar row per pattern day, using the day's work code as both plan and actual
            // status.
            var link = new CrewShiftLinkageAdapter();
            Assert.True(link.Insert(ref conn, new CrewShiftLinkageItem { EmpNo = "E001", RigCode = "RIG1", ShiftCode = "DAY", CrewGroup = "A", StartDate = "2024-03-04", EndDate = "2024-03-17" }), link.ErrMsg);
            string dayOfWeek = "";
            // dayOfWeek is filled by ref from the 2024 DAY pattern header, which was saved with
            // Monday entered.
            Assert.True(new CrewShiftPatternAdapter().GetDayOfWeekByYearAndShift(ref conn, ref dayOfWeek, "2024", "DAY"));
            var calendar = new CrewEmpCalendarAdapter();
            foreach (DataRow day in pattern.Rows)
                Assert.True(calendar.InsertEmpCalendar(ref conn, new CrewEmpCalendarItem
                {
                    EmpNo = "E001", RigCode = "RIG1", ShiftCode = "DAY", CrewGroup = "A", Date = day["DATE"].ToString(), Year = day["YEAR"].ToString(),
                    PlanStatus = day["WORK_CODE"].ToString(), ActualStatus = day["WORK_CODE"].ToString(), IsOriginalInfo = 1, DayOfWeek = dayOfWeek,
                    StartDate = day["START_DATE"].ToString(), EndDate = day["END_DATE"].ToString(),
                    WeekStartDate = day["WEEK_START_DATE"].ToString(), WeekEndDate = day["WEEK_END_DATE"].ToString()
                }), calendar.ErrMsg);

            // Reading the calendar back ordered by date lets row i be compared with 4 March plus i
            // days.
            var query = new CrewEmpCalendarAdapter.Parameter { OrderBy = CrewEmpCalendarAdapter.OrderBy.Date };
            query.Query.EmpNo = "E001"; query.Query.FromDate = "2024-03-04"; query.Query.ToDate = "2024-03-17";
            Assert.True(calendar.Open(ref conn, "dtEmpCld", query), calendar.ErrMsg);
            DataTable cld = conn.dbDataSet.Tables["dtEmpCld"];
            // The connection is closed before the checks. The filled DataTable stays readable
            // because it lives in the DataSet.
            conn.CloseConnection();
            Assert.Equal(14, cld.Rows.Count);
            for (int i = 0; i < 14; i++)
            {
                // Worked check: i = 5 is Saturday 9 March, and 5 % 7 = 5 is not below 5, so F is
                // expected. i = 7 is Monday 11 March, and 7 % 7 = 0, so O again. Every row stores
                // the pattern's day of week rather than its own weekday, so each one reads Monday.
                Assert.Equal(new DateTime(2024, 3, 4).AddDays(i), Convert.ToDateTime(cld.Rows[i]["DATE"]));
                Assert.Equal(i % 7 < 5 ? "O" : "F", cld.Rows[i]["PLAN_STATUS"].ToString());
                Assert.Equal("Monday", cld.Rows[i]["DAY_OF_WEEK"].ToString());
            }
        }

        [Fact]
        public void PatternWithoutStartDateIsRefused()
        {
            // With no start date, the Save chain must return the start date message and no
            // CREW_GRP_HDR row for 2024 may exist afterwards.
            var setup = db.Page<PatternSetup>().Enter(null, new DateTime(2024, 3, 17));
            Assert.Equal("Not allow to input blank value on Start Date.", setup.Save());
            DbConnect conn = db.Open();
            // Starts at -1 so that a scalar read that never sets the value cannot pass as a count
            // of 0.
            int rows = -1;
            Assert.True(conn.ExecuteScalar("select count(*) from CREW_GRP_HDR where [YEAR] = '2024'", false, ref rows), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal(0, rows);
        }

        [Fact]
        public void PatternOfExactlyOneCycleIsSaved()
        {
            // 4 to 10 March 2024 spans exactly one seven-day cycle, with no days left over, so
            // seven CREW_GRP_DAY rows are expected.
            var setup = db.Page<PatternSetup>().Enter(new DateTime(2024, 3, 4), new DateTime(2024, 3, 10));
            Assert.Equal("", setup.Save());

            DbConnect conn = db.Open();
            int rows = -1;
            Assert.True(conn.ExecuteScalar("select count(*) from CREW_GRP_DAY where SHIFT_CODE = 'DAY' and [YEAR] = '2024'", false, ref rows), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal(7, rows);
        }

        /// <summary>The pattern screen's Generate Calendar with a cycle of no weeks entered.</summary>
        class NoWeeks : PatternSetup
        {
            /// <summary>
            /// Overwrites the week count of 1 that Enter set with 0, then runs only Generate
            /// Calendar, so the number-of-weeks check is reached on its own.
            /// </summary>
            public string GenerateCalendar()
            {
                txtNoOfWeek.Text = "0";
                btnGenerateCal_Click(null, null);
                return ErrMsg;
            }
        }

        [Fact]
        public void CycleOfNoWeeksIsRefused()
        {
            // Enter goes on its own line because it returns PatternSetup, and that type has no
            // GenerateCalendar.
            var setup = db.Page<NoWeeks>();
            setup.Enter(new DateTime(2024, 3, 4), new DateTime(2024, 3, 10));
            Assert.Equal("Invalid value on No Of Week.", setup.GenerateCalendar());
        }

        /// <summary>Crew Adjustment with one row of the crew calendar on the grid (all of the row's fields in its first cell).</summary>
        class Adjustment : Lorrerex.eSolution.eCrew.CrewAdjustment
        {
            /// <summary>
            /// Item template that puts all of the adjustment row's controls into a single cell,
            /// filled from Values by control ID.
            /// </summary>
            class Row : System.Web.UI.ITemplate
            {
                public System.Collections.Generic.Dictionary<string, string> Values;
                public void InstantiateIn(System.Web.UI.Control row)
                {
                    // Labels, text boxes and hidden fields get the IDs a lookup by ID on the row
                    // would use. An ID missing from Values gives an empty text or value.
                    foreach (string id in new[] { "lblCrewNo", "lblCrewName", "lblDate" })
                        row.Controls.Add(new System.Web.UI.WebControls.Label { ID = id, Text = Values.ContainsKey(id) ? Values[id] : "" });
                    foreach (string id in ("txtPlanStatus txtActualStatusSubCode txtActualStatusSubDesc txtOriActualStatusSubCode txtTrfActualStatusDesc txtDetailStatusSubCode txtDetailStatusSubDesc "
                        + "txtOriDetailStatusSubCode txtTrfDetailStatusDesc txtIsOTUTSubDesc txtTrfIsOTUT txtReplacedCrewNo txtRemark txtTrfRemark txtRigDesc txtShiftDesc txtCrewGroupDesc").Split(' '))
                        row.Controls.Add(new System.Web.UI.WebControls.TextBox { ID = id, Text = Values.ContainsKey(id) ? Values[id] : "" });
                    foreach (string id in ("hidTrfOriActualStatusCode hidTrfActualStatusCode hidTrfDetailStatusCode hidIsOTUTSubCode hidOriIsOTUTSubCode hidTrfIsOTUT hidReplacedForCrewNo hidOriRefEmpNo "
                        + "hidOriRigCode hidRigCode hidTransferredRigCode hidOriTrfRigCode hidOriShiftCode hidShiftCode hidOriCrewGroupCode hidCrewGroupCode hidIsOriginalInfo hidYear hidStartDate hidEndDate "
                        + "hidIsRef hidSup1 hidSup2 hidSup3 hidIsApproved hidTranSup1 hidTranSup2 hidTranSup3 hidWeekStartDate hidWeekEndDate hidDayOfWeek").Split(' '))
                        row.Controls.Add(new System.Web.UI.WebControls.HiddenField { ID = id, Value = Values.ContainsKey(id) ? Values[id] : "" });
                    // The replacement crew picker, built with its inner text box already in place.
                    row.Controls.Add(Crew("elReplaceCrew"));
                }
            }

            /// <summary>
            /// Builds a crew list user control in code. Made outside markup it has no child
            /// controls, so a plain TextBox is set into its private txtCode field through
            /// reflection.
            /// </summary>
            static Lorrerex.eSolution.eCrew.UserControl.CrewList Crew(string id)
            {
                var crew = new Lorrerex.eSolution.eCrew.UserControl.CrewList { ID = id };
                typeof(Lorrerex.eSolution.eCrew.UserControl.CrewList).GetField("txtCode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(crew, new System.Web.UI.WebControls.TextBox());
                return crew;
            }

            /// <summary>The row's Save in External Adjustment mode.</summary>
            public void Save(System.Collections.Generic.Dictionary<string, string> values)
            {
                // The page's elCrew is replaced by reflection with a crew list that has its inner
                // text box.
                typeof(Lorrerex.eSolution.eCrew.CrewAdjustment).GetField("elCrew", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(this, Crew("elCrew"));
                // The original start and end are both the single day being moved, so the
                // adjustment covers just that date.
                hidOriStartDate.Value = values["lblDate"];
                hidOriEndDate.Value = values["lblDate"];
                // Both transfer options are added so that SelectedValue can choose 0, the External
                // Adjustment item.
                rbtnlTransferOptions.Items.Add(new System.Web.UI.WebControls.ListItem("Internal Adjustment", "1"));
                rbtnlTransferOptions.Items.Add(new System.Web.UI.WebControls.ListItem("External Adjustment", "0"));
                rbtnlTransferOptions.SelectedValue = "0";
                // Columns are set by hand to seventeen template fields: the first holds every
                // control of the row, and the other sixteen are empty.
                gvCrewAdj.AutoGenerateColumns = false;
                gvCrewAdj.Columns.Add(new System.Web.UI.WebControls.TemplateField { ItemTemplate = new Row { Values = values } });
                for (int i = 1; i < 17; i++) gvCrewAdj.Columns.Add(new System.Web.UI.WebControls.TemplateField());
                // A one-item data source makes DataBind create exactly one grid row, row 0.
                gvCrewAdj.DataSource = new[] { values["lblCrewNo"] };
                gvCrewAdj.DataBind();
                // Calls the row command handler directly with the Save command, as a click on the
                // row would, because no postback raises it here.
                gvCrewAdj_RowCommand(gvCrewAdj, new System.Web.UI.WebControls.GridViewCommandEventArgs(null, new System.Web.UI.WebControls.CommandEventArgs("Save", "0,EDIT")));
            }
        }

        [Fact]
        public void MovingACrewMemberToAnotherShiftOnTheSameRigIsSaved()
        {
            DbConnect conn = db.Open();
            // Copies every DAY header and daily row under the shift code NGT, so the target shift
            // has a pattern for the same years.
            Assert.True(conn.ExecuteNonQuery("insert into CREW_GRP_HDR select 'NGT', [YEAR], START_DATE, END_DATE, DAY_OF_WEEK, WEEK_TOTAL, WEEK_NO, MON, TUE, WED, THU, FRI, SAT, SUN from CREW_GRP_HDR where SHIFT_CODE = 'DAY'"), conn.ErrMsg);
            Assert.True(conn.ExecuteNonQuery("insert into CREW_GRP_DAY select 'NGT', [YEAR], [DATE], WORK_CODE, START_DATE, END_DATE, WEEK_START_DATE, WEEK_END_DATE, WEEK_NO from CREW_GRP_DAY where SHIFT_CODE = 'DAY'"), conn.ErrMsg);
            object first = null;
            // The move is made on the earliest date E001 already has in CREW_EMP_CLD in the
            // shipped data.
            Assert.True(conn.ExecuteScalar("select min([DATE]) from CREW_EMP_CLD where EMP_NO = 'E001'", false, ref first), conn.ErrMsg);
            conn.CloseConnection();
            // Written as yyyy-MM-dd, like the other dates in these tests, so it matches in the
            // later equality query. Its first four characters give the year.
            string date = Convert.ToDateTime(first).ToString("yyyy-MM-dd");

            // Only the fields the move needs are given: the original rig RIG1, shift DAY and group
            // A, plus the new shift NGT. No new rig code is given, and the result is expected on
            // RIG1.
            db.Page<Adjustment>().Save(new System.Collections.Generic.Dictionary<string, string>
            {
                { "lblCrewNo", "E001" }, { "lblCrewName", "Demo Employee" }, { "lblDate", date }, { "txtPlanStatus", "O" }, { "txtOriActualStatusSubCode", "O" },
                { "hidOriRigCode", "RIG1" }, { "hidOriShiftCode", "DAY" }, { "hidOriCrewGroupCode", "A" },
                { "hidShiftCode", "NGT" }, { "txtShiftDesc", "Night Shift" }, { "hidIsOriginalInfo", "1" }, { "hidYear", date.Substring(0, 4) }, { "hidIsApproved", "0" }
            });

            conn = db.Open();
            int rows = -1;
            // The move should appear as exactly one row for that date, marked IS_ORIGINAL_INFO 0,
            // on RIG1 and NGT.
            Assert.True(conn.ExecuteScalar("select count(*) from CREW_EMP_CLD where EMP_NO = 'E001' and [DATE] = '" + date + "' and IS_ORIGINAL_INFO = 0 and RIG_CODE = 'RIG1' and SHIFT_CODE = 'NGT'", false, ref rows), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal(1, rows);
        }

        [Fact]
        public void CalendarDayRefusedForItsYearLeavesTheConnectionUsable()
        {
            DbConnect conn = db.Open();
            var calendar = new CrewEmpCalendarAdapter();
            var day = new CrewEmpCalendarItem
            {
                EmpNo = "E001", RigCode = "RIG1", ShiftCode = "DAY", CrewGroup = "A", Date = "2024-03-04", Year = "",
                PlanStatus = "O", ActualStatus = "O", IsOriginalInfo = 1, StartDate = "2024-03-04", EndDate = "2024-03-08"
            };
            // A day with an empty Year is refused. The same connection must then accept the same
            // day with the year set.
            Assert.False(calendar.InsertEmpCalendar(ref conn, day));
            day.Year = "2024";
            Assert.True(calendar.InsertEmpCalendar(ref conn, day), calendar.ErrMsg);
            conn.CloseConnection();

            // A fresh connection counts the rows for 4 March. Exactly one means the refused insert
            // left nothing behind.
            conn = db.Open();
            int rows = -1;
            Assert.True(conn.ExecuteScalar("select count(*) from CREW_EMP_CLD where EMP_NO = 'E001' and [DATE] = '2024-03-04'", false, ref rows), conn.ErrMsg);
            conn.CloseConnection();
            Assert.Equal(1, rows);
        }
    }
}
