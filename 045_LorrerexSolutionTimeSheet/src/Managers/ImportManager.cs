/*
 * Turns raw clock punches from a journal cache into daily time-sheet rows, runs each row through
 * ProcessManager and stores it, and can then split a day's hours into job-sheet rows. An Import
 * overload sets or reads Config and loads the handler caches for a date window, after which
 * Import(Entity) dispatches on Config.ImportType to pair punches, add blank rows or mark rows for
 * reprocessing, and Save writes whatever rows changed. The handlers are shared state between
 * methods: a journal row gets FLAG "1" once it is consumed so later days skip it, and a handler's
 * CurrentRow is read right after a successful Find.
 */
using System;
using FlexCel.Core;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Core;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using EmpEntity = Lorrerex.Solution.TimeSheet.Entities.EmpEntity;
using LeaveEntity = Lorrerex.Solution.TimeSheet.Entities.LeaveEntity;
using CalendarHandler = Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler;
using PhHandler = Lorrerex.Solution.TimeSheet.Handlers.PhHandler;
using WorkDayHandler = Lorrerex.Solution.TimeSheet.Handlers.WorkDayHandler;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// Each instance holds its own set of handler caches, filled by the Prepare methods and edited
    /// in place by the import steps, so two runs on one instance see each other's journal flags and
    /// pending row changes.
    /// </summary>
    [Handler("ImportManager")]
    public class ImportManager : BaseManager, IImportManager
    {
        #region (+) Declare Handler and Manager
        /// <summary>
        /// The handlers below keep the cached tables used by the whole run; many methods call Find
        /// on one of them and then read CurrentRow, so any other Find on the same handler in
        /// between, as in the split-shift and auto-shift loops, moves the row being read.
        /// </summary>
        protected ShiftHandler HdlShift;
        protected JournalHandler HdlJournal;
        protected CalendarHandler HdlCalendar;
        protected EmpPeriodHandler HdlEmpPeriod;
        protected LeaveHandler HdlLeave;
        protected PhHandler HdlPh;
        /// <summary>
        /// Its table collects every added, modified and deleted time-sheet row of the run; Save
        /// picks them up through GetChanges and ends with AcceptChanges, so rows changed after a
        /// Save are only sent by the next Save.
        /// </summary>
        protected TimeSheetHandler HdlTimeSheet;
        protected TimeBreakHandler HdlTimeBreak;
        /// <summary>
        /// Loaded only when Config.ImportJob is set; the job methods reached from RunJob read and
        /// edit its table.
        /// </summary>
        protected JobSheetHandler HdlJobSheet;
        protected WorkDayHandler HdlWorkDay;
        /// <summary>
        /// Computes the final time-sheet figures in Save; each processed row goes through its
        /// Process method before being written.
        /// </summary>
        protected ProcessManager MgrProcess;
        #endregion

        /// <summary>
        /// Read by most methods below; the single-day Import and the string-array Import overloads
        /// build a fresh Configure, while the other overloads use whatever was passed to the
        /// constructor or assigned here, so it must be set before they run.
        /// </summary>
        public Configure Config;

        /// <summary>
        /// Options for one import run; fields left unset keep the C# defaults, so booleans are off,
        /// indicators are null and ImportType is ImportRaw, value 0.
        /// </summary>
        public class Configure
        {
            /// <summary>
            /// Chooses the branch taken in Import(Entity), in Save and in RunJob.
            /// </summary>
            public ImportTypeValue ImportType;
            /// <summary>
            /// ProcessQuick lets Save treat modified rows whose computed times did not change and
            /// that have no leave as already processed.
            /// </summary>
            public ProcessTypeValue ProcessType;
            /// <summary>
            /// When true, WriteFirstTimeInAndAllTimeOutOnTheDay places punches by their IN_OUT code
            /// against InIndicator and OutIndicator, and WriteTimeForMidNight only takes punches
            /// marked with InIndicator.
            /// </summary>
            public bool ReadInOutIndicator;
            public bool ReadPropertyIndicator;
            /// <summary>
            /// Only consulted inside the ReadInOutIndicator branch, where BreakInIndicator and
            /// BreakOutIndicator fill BK_IN and BK_OUT.
            /// </summary>
            public bool ReadBreakIndicator;
            /// <summary>
            /// Lets GetShiftFromJournal take the day's actual shift from the SHIFT column of
            /// unconsumed punches.
            /// </summary>
            public bool ReadShift;
            /// <summary>
            /// Adds RunJob after Save and makes the Prepare methods load the job sheet.
            /// </summary>
            public bool ImportJob;
            /// <summary>
            /// Lets ImportMeal fill BK_IN and BK_OUT from the meal settings of the row's shift.
            /// </summary>
            public bool ImportBreak;
            /// <summary>
            /// When false, any window end later than today is cut back to today, so no rows are
            /// built for future days; GenerateBlank ignores this and uses DateTo as given.
            /// </summary>
            public bool ImportFuture;
            /// <summary>
            /// Switches ImportCache to ImportCacheByTimePair, which reads in and out times already
            /// paired on one journal row.
            /// </summary>
            public bool TimePair;
            /// <summary>
            /// Compared with the trimmed IN_OUT value of a punch; in the indicator branch a punch
            /// matching none of the indicators writes no time and stays unflagged.
            /// </summary>
            public string InIndicator;
            public string OutIndicator;
            public string BreakInIndicator;
            public string BreakOutIndicator;
            /// <summary>
            /// Inclusive date range of the run; the caches are loaded from one day earlier so the
            /// previous day's cross-midnight row and punches are available.
            /// </summary>
            public DateTime DateFrom;
            public DateTime DateTo;

            #region (+) Extended Properties
            public bool ReadInOutIndicator2 { get; set; }
            #endregion
        }

        /// <summary>
        /// Import(Entity) returns 0 at once for ImportRawOnly; ImportRaw, ImportRawQuick and
        /// ImportCache pair punches; GenerateBlank adds empty rows; ReprocessOnly and ReprocessAll
        /// resend existing rows. Save and RunJob branch on the same values.
        /// </summary>
        public enum ImportTypeValue
        {
            ImportRaw = 0,
            ImportRawOnly = 1,
            ImportRawQuick = 2,
            ImportCache = 3,
            GenerateBlank = 4,
            ReprocessOnly = 5,
            ReprocessAll = 6,
        }

        public enum ProcessTypeValue
        {
            Default = 0,
            ProcessQuick = 1,
        }

        public enum CacheTypeValue
        {
            Batch = 0,
            Single = 1,
        }

        /// <summary>
        /// Working state for one employee: the employment fields are filled once from the employee
        /// query, while Date and all shift fields are overwritten for each day by the day loops and
        /// GetShiftOfTheDay, so they only describe the day currently being imported.
        /// </summary>
        public class Entity
        {
            public int Index;
            public string CardNo;
            public string EmpNo;
            public string EmpName;
            public string MainWorkGroup;
            public string WorkGroup;
            public string Shift;
            public string ActualShift;
            public string Branch;
            public string Division;
            public string Department;
            public string Section;
            public string Category;
            public string CostCentre;
            public string Location;
            public string PayType;
            public string PayGroup;
            /// <summary>
            /// Days before HiredDate are skipped and the day loops stop at the first day after
            /// TerminatedDate.
            /// </summary>
            public DateTime? HiredDate;
            public DateTime? TerminatedDate;
            public DateTime Date;
            public double? ShiftHours;
            public TimeSpan? TimeIn;
            public TimeSpan? TimeOut;
            public TimeSpan? PmTimeIn;
            public TimeSpan? AmTimeOut;
            public TimeSpan? OddClockBreakline;
            /// <summary>
            /// Offset from the start of Date at which a shift's day begins; GetShiftOfTheDay resets
            /// it to 6 hours when the shift gives no DAY2_BT.
            /// </summary>
            public TimeSpan Day2Breakline;
            /// <summary>
            /// Set when the day breakline lies after the shift's time in, e.g. TIMEIN 00:30 with
            /// DAY2_BT 06:00; the punch window for such a day then starts at the breakline of the
            /// previous day.
            /// </summary>
            public bool IsMidNightShift;
            /// <summary>
            /// Set when TIMEIN is later than TIMEOUT, e.g. 22:00 to 06:00.
            /// </summary>
            public bool IsCrossNightShift;
            /// <summary>
            /// Taken from the shift's LV column.
            /// </summary>
            public bool IsOffShift;
            /// <summary>
            /// Window of this employee; the employee-list and employee-number overloads cut DateTo
            /// back to today unless ImportFuture is set.
            /// </summary>
            public DateTime DateFrom;
            public DateTime DateTo;
            public bool IsSplitShift;
            /// <summary>
            /// Set when the shift code used for the lookup starts with ':'; WriteTimeForPresetShift
            /// then fills times for days without punches.
            /// </summary>
            public bool IsPreSetShift;
            public string SplitShift;
            public string AbsTime;
            /// <summary>
            /// Component shifts of a split shift in the order given by SPLIT_SHIFT; rebuilt only
            /// when the day's shift row is found.
            /// </summary>
            public List<SplitShiftEntity> Shifts;
        }

        /// <summary>
        /// One component of a split shift; ImportByMultipleShiftPerDay derives its punch window
        /// from these breaklines and times.
        /// </summary>
        public class SplitShiftEntity
        {
            public string Shift;
            public TimeSpan Day2Breakline;
            public TimeSpan? OddlockBreakline;
            public TimeSpan? TimeIn;
            public TimeSpan? TimeOut;
        }
    
        /// <summary>
        /// One punch copied out of a journal row; RawTime keeps the stored time for writing, while
        /// Time is the DATE_TIME time passed through TotalMinutes.Floor().FromMins() and is the
        /// value used in comparisons.
        /// </summary>
        protected class Journal
        {
            public DateTime? Date;
            public TimeSpan? RawTime;
            public TimeSpan? Time;
            public TimeSpan? RawTime2;
            public TimeSpan? Time2;
            public string InOut;
            public string JobNo;
            public string ActivityNo;
            public string TaskNo;
        }

        /// <summary>
        /// All handlers share the caller's credential token; config may be null, in which case the
        /// overloads that read Config need it assigned before use.
        /// </summary>
        public ImportManager(CredentialToken credentialToken, Configure config = null)
            : base(credentialToken)
        {
            HdlShift = new ShiftHandler(CredentialToken);
            HdlJournal = new JournalHandler(CredentialToken);
            HdlCalendar = new CalendarHandler(CredentialToken);
            HdlEmpPeriod = new EmpPeriodHandler(CredentialToken);
            HdlLeave = new LeaveHandler(CredentialToken);
            HdlPh = new PhHandler(CredentialToken);
            HdlTimeSheet = new TimeSheetHandler(CredentialToken);
            HdlTimeBreak = new TimeBreakHandler(CredentialToken);
            HdlJobSheet = new JobSheetHandler(CredentialToken);
            HdlWorkDay = new WorkDayHandler(CredentialToken);
            MgrProcess = new ProcessManager(CredentialToken);
            Config = config;
        }

        #region (+) Method's Import Single
        /// <summary>
        /// Imports one employee for the given day and the day before, replacing Config with
        /// token-driven settings and the ImportCache type, and returns how many time sheets were
        /// processed.
        /// </summary>
        public virtual int Import(string empNo, DateTime date, TimeSpan? timeIn, TimeSpan? timeOut)
        {
            // The window starts one day earlier so a shift that began the evening before can be
            // paired again; for a day D the run covers D-1 and D. DateTo is not clamped here, but
            // the day loops still stop at today because ImportFuture stays false.
            Config = new Configure
            {
                DateFrom = date.AddDays(-1),
                DateTo = date,
                ImportType = ImportTypeValue.ImportCache,
                ImportJob = TimeSheetToken.ImportJob == "1",
                ImportBreak = !string.IsNullOrEmpty(TimeSheetToken.ImportMeal),
                ReadShift = TimeSheetToken.ReadShift == "1",
                ReadPropertyIndicator = !string.IsNullOrEmpty(TimeSheetToken.PropertyMachine),
                TimePair = TimeSheetToken.RawTimePair == "1"
            };

            QueryItem itm = new QueryItem
            {
                FlowType = "timesheet",
                Employees = empNo,
                Emp = new Lorrerex.Solution.Shared.Items.EmpItem()
            };

            // When the lookup returns no row, nothing is loaded or written and 0 is returned;
            // otherwise only the first row is used.
            DataTable dtEmp = new EmpManager(CredentialToken).GetByRole(itm);
            if (dtEmp.Rows.Count == 0)
            {
                return 0;
            }

            DataRow dr = dtEmp.Rows[0];
            // BATCH_NO becomes CardNo, which replaces EmpNo as the journal key whenever the
            // ReadCardNo token is set.
            Entity ent = new Entity
            {
                CardNo = dr["BATCH_NO"].ToTrim(),
                EmpNo = dr["EMP_NO"].ToTrim(),
                EmpName = dr["EMP_NAME"].ToTrim(),
                Branch = dr["BRANCH_CODE"].ToTrim(),
                Division = dr["DIVISION_CODE"].ToTrim(),
                Department = dr["DEPARTMENT_CODE"].ToTrim(),
                Section = dr["SECTION_CODE"].ToTrim(),
                Category = dr["CATEGORY_CODE"].ToTrim(),
                CostCentre = dr["COST_CENTRE_CODE"].ToTrim(),
                Location = dr["LOCATION_CODE"].ToTrim(),
                PayType = dr["PAY_TYPE"].ToTrim(),
                PayGroup = dr["PAY_GROUP"].ToTrim(),
                HiredDate = dr["HIRED_DATE"].ToDateTimeNull(),
                TerminatedDate = dr["TERMINATION_DATE"].ToDateTimeNull(),
                MainWorkGroup = dr["WORKGROUP"].ToTrim(),
                DateFrom = date.AddDays(-1),
                DateTo = date
            };

            // Loads calendar, period, leave, holiday, shift, journal, time-sheet and optional job
            // and work-day data for this employee; every step after it reads these caches.
            PrepareCache(ent);

            // Must follow PrepareCache because it edits the journal rows just loaded; it is keyed
            // by card number when ReadCardNo is set, matching how the journal was loaded.
            LoadTimeByCountry(string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo);

            ImportCache(ent);

            // Save returns null when no row was added or modified, which makes the result 0; jobs
            // are only built from the sheets Save returns.
            var timeSheets = Save(ent);
            if (Config.ImportJob)
            {
                RunJob(ent, timeSheets);
            }

            return timeSheets == null ? 0 : timeSheets.Count;
        }
        #endregion

        #region (+) Method's Import
        /// <summary>
        /// Imports a list of employees with one shared cache: the caches are loaded once for all of
        /// them and each employee then goes straight to Import(Entity), skipping the per-employee
        /// PrepareCache. Returns the total processed count.
        /// </summary>
        public virtual int Import(List<string> empNos)
        {
            // Prepare Global Cache
            string empNo = string.Join(",", empNos);

            // ImportRawOnly loads nothing because Import(Entity) returns at once, and
            // GenerateBlank loads its own time-sheet data per employee.
            if (Config.ImportType == ImportTypeValue.ImportRaw ||
                Config.ImportType == ImportTypeValue.ImportRawQuick ||
                Config.ImportType == ImportTypeValue.ImportCache ||
                Config.ImportType == ImportTypeValue.ReprocessOnly ||
                Config.ImportType == ImportTypeValue.ReprocessAll)
            {
                PrepareGlobalCache(empNo);
            }

            // Import
            QueryItem itm = new QueryItem
            {
                FlowType = "timesheet",
                Employees = empNo
            };

            DataTable dt = new EmpManager(CredentialToken).GetByRole(itm);

            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // DateTo is cut back to today unless ImportFuture is set; e.g. a Config.DateTo two
                // days ahead becomes today.
                Entity ent = new Entity
                {
                    CardNo = dr["BATCH_NO"].ToTrim(),
                    EmpNo = dr["EMP_NO"].ToTrim(),
                    EmpName = dr["EMP_NAME"].ToTrim(),
                    Branch = dr["BRANCH_CODE"].ToTrim(),
                    Division = dr["DIVISION_CODE"].ToTrim(),
                    Department = dr["DEPARTMENT_CODE"].ToTrim(),
                    Section = dr["SECTION_CODE"].ToTrim(),
                    Category = dr["CATEGORY_CODE"].ToTrim(),
                    CostCentre = dr["COST_CENTRE_CODE"].ToTrim(),
                    Location = dr["LOCATION_CODE"].ToTrim(),
                    PayType = dr["PAY_TYPE"].ToTrim(),
                    PayGroup = dr["PAY_GROUP"].ToTrim(),
                    HiredDate = dr["HIRED_DATE"].ToDateTimeNull(),
                    TerminatedDate = dr["TERMINATION_DATE"].ToDateTimeNull(),
                    MainWorkGroup = dr["WORKGROUP"].ToTrim(),
                    DateFrom = Config.DateFrom,
                    DateTo = Config.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : Config.DateTo
                };


                // Each employee adds the count that Save returned for that employee.
                count += Import(ent);
            }
            return count;
        }

        /// <summary>
        /// Imports one employee by number, or an already built Entity when one is passed; looks the
        /// employee up first when ent is null and returns 0 when the lookup is empty.
        /// </summary>
        public virtual int Import(string empNo, Entity ent = null)
        {
            // Prepare Cache
            if (ent == null)
            {
                QueryItem itm = new QueryItem
                {
                    FlowType = "timesheet",
                    Employees = empNo
                };

                DataTable dt = new EmpManager(CredentialToken).GetByRole(itm);
                if (dt.Rows.Count == 0)
                {
                    return 0;
                }

                DataRow dr = dt.Rows[0];
                ent = new Entity
                {
                    CardNo = dr["BATCH_NO"].ToTrim(),
                    EmpNo = dr["EMP_NO"].ToTrim(),
                    EmpName = dr["EMP_NAME"].ToTrim(),
                    Branch = dr["BRANCH_CODE"].ToTrim(),
                    Division = dr["DIVISION_CODE"].ToTrim(),
                    Department = dr["DEPARTMENT_CODE"].ToTrim(),
                    Section = dr["SECTION_CODE"].ToTrim(),
                    Category = dr["CATEGORY_CODE"].ToTrim(),
                    CostCentre = dr["COST_CENTRE_CODE"].ToTrim(),
                    Location = dr["LOCATION_CODE"].ToTrim(),
                    PayType = dr["PAY_TYPE"].ToTrim(),
                    PayGroup = dr["PAY_GROUP"].ToTrim(),
                    HiredDate = dr["HIRED_DATE"].ToDateTimeNull(),
                    TerminatedDate = dr["TERMINATION_DATE"].ToDateTimeNull(),
                    MainWorkGroup = dr["WORKGROUP"].ToTrim(),
                    DateFrom = Config.DateFrom,
                    DateTo = Config.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : Config.DateTo
                };
            }

            // Loads this employee's caches for every type that reads them; GenerateBlank loads its
            // time sheet inside GenerateBlank instead, and ImportRawOnly needs nothing.
            if (Config.ImportType == ImportTypeValue.ImportRaw ||
                Config.ImportType == ImportTypeValue.ImportRawQuick ||
                Config.ImportType == ImportTypeValue.ImportCache ||
                Config.ImportType == ImportTypeValue.ReprocessOnly ||
                Config.ImportType == ImportTypeValue.ReprocessAll)
            {
                PrepareCache(ent);
            }

            return Import(ent);
        }

        /// <summary>
        /// Runs the branch chosen by ImportType against the caches already loaded, then Save and,
        /// when enabled, RunJob. GenerateBlank always yields 0 because Save adds no processed
        /// sheets for that type.
        /// </summary>
        public virtual int Import(Entity ent)
        {
            if (Config.ImportType == ImportTypeValue.ImportRawOnly)
            {
                return 0;
            }
            else if (Config.ImportType == ImportTypeValue.ImportRaw ||
                Config.ImportType == ImportTypeValue.ImportRawQuick ||
                Config.ImportType == ImportTypeValue.ImportCache)
            {
                // Country time offsets are applied before pairing so punches are compared at their
                // corrected dates and times.
                LoadTimeByCountry(string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo);

                ImportCache(ent);
            }
            else if (Config.ImportType == ImportTypeValue.GenerateBlank)
            {
                // Only adds missing rows; Save then writes them without processing.
                GenerateBlank(ent);
            }
            else if (Config.ImportType == ImportTypeValue.ReprocessOnly || Config.ImportType == ImportTypeValue.ReprocessAll)
            {
                // The country offsets are applied to the journal here as well, although Reprocess
                // itself only marks time-sheet rows.
                LoadTimeByCountry(string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo);

                Reprocess(ent);
            }

            // Whatever the branch, Save sends the deleted, added and modified rows of
            // HdlTimeSheet.Table.
            var timeSheets = Save(ent);
            if (Config.ImportJob)
            {
                RunJob(ent, timeSheets);
            }

            return timeSheets == null ? 0 : timeSheets.Count;
        }
        #endregion

        #region (+) Method's Import Time Sheet
        /// <summary>
        /// Imports an employee array over a date range, building a fresh Config and then importing
        /// each employee with its own PrepareCache call, so the caches are reloaded per employee
        /// rather than once. The per-employee counts are not returned.
        /// </summary>
        public void Import(string[] empNos, DateTime startDate, DateTime endDate)
        {
            Config = new Configure
            {
                ImportType = ImportTypeValue.ImportCache,
                DateFrom = startDate,
                DateTo = endDate,
                ImportJob = TimeSheetToken.ImportJob == "1",
                ImportBreak = !string.IsNullOrEmpty(TimeSheetToken.ImportMeal),
                ReadShift = TimeSheetToken.ReadShift == "1",
                TimePair = TimeSheetToken.RawTimePair == "1",
            };

            // Each call goes through the lookup overload with ent null, so an employee the lookup
            // does not return is skipped.
            foreach (string empNo in empNos)
            {
                Import(empNo);
            }
        }
        #endregion

        #region (+) Method's Import Cache
        /// <summary>
        /// TimePair decides whether punches arrive as single times to be paired here or as ready
        /// pairs on one journal row.
        /// </summary>
        protected void ImportCache(Entity ent)
        {
            if (Config.TimePair)
            {
                ImportCacheByTimePair(ent);
            }
            else
            {
                ImportCacheByTime(ent);
            }
        }

        /// <summary>
        /// Pairs single punches into day rows. Before the day loop it handles the carry-over from
        /// the day before DateFrom: if that row's out time is earlier than its in time, the out
        /// punch lies on a later journal date and is flagged together with every earlier punch of
        /// that date, so the import does not read them as a new time in.
        /// </summary>
        protected virtual void ImportCacheByTime(Entity ent)
        {
            if (HdlTimeSheet.Find(ent.EmpNo, ent.DateFrom.AddDays(-1)))
            {
                TimeSpan? otimeIn = HdlTimeSheet.CurrentRow["OTimeIn"].ToTimeNull();
                TimeSpan? otimeOut = HdlTimeSheet.CurrentRow["OTimeOut"].ToTimeNull();
                // Out earlier than in means the previous row crossed midnight, e.g. in 22:00 and
                // out 06:00.
                if (otimeIn != null && otimeOut != null && otimeOut < otimeIn)
                {
                    string empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                    DateTime date = ent.DateFrom;

                    // Change Flag Journal to 1 (Processed )
                    string workGroup = HdlTimeSheet.CurrentRow["WORKGROUP"].ToTrim();
                    string shift = HdlTimeSheet.CurrentRow["SHIFT"].ToTrim();
                    string wday = HdlTimeSheet.CurrentRow["WDAY"].ToTrim();

                    // The journal date holding that out punch depends on the shift: for a midnight
                    // shift, with time in before time out and the day breakline after time in, the
                    // previous day's window ends one day before DateFrom plus the breakline, so
                    // the out punch is dated a day earlier; otherwise it is dated DateFrom.
                    if (HdlShift.Find(workGroup, shift, wday))
                    {
                        TimeSpan day2Breakline = HdlShift.CurrentRow["DAY2_BT"].ToTime();
                        TimeSpan timeIn = HdlShift.CurrentRow["TIMEIN"].ToTime();
                        TimeSpan timeOut = HdlShift.CurrentRow["TIMEOUT"].ToTime();
                        if (timeIn < timeOut && day2Breakline > timeIn)
                        {
                            date = ent.DateFrom.AddDays(-1);
                        }
                    }

                    if (HdlJournal.Find(empNo, date, otimeOut, false))
                    {
                        HdlJournal.CurrentRow["FLAG"] = "1";
                        // Walks backwards from the matched punch and stops at the first row of
                        // another employee or date, so it assumes the cached journal keeps one
                        // employee's punches of one date together with earlier ones first.
                        for (int i = HdlJournal.CurrentRowIndex; i >= 0; i--)
                        {
                            if (HdlJournal.Table.Rows[i]["EMP_NO"].ToTrim() != empNo) break;
                            if (HdlJournal.Table.Rows[i]["DATE"].ToDate() != date) break;
                            HdlJournal.Table.Rows[i]["FLAG"] = "1";
                        }
                    }
                }
            }

            DateTime fromDate = ent.DateFrom;
            // Same today limit as the callers, applied again because the single-day overload
            // passes an unclamped DateTo.
            DateTime toDate = ent.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : ent.DateTo;
            while (fromDate <= toDate)
            {
                ent.Date = fromDate;
                // Days before hiring are skipped but a day after termination ends the loop, since
                // every later day is also past termination.
                if (ent.HiredDate != null && ent.Date < ent.HiredDate)
                {
                    fromDate = fromDate.AddDays(1);
                    continue;
                }
                if (ent.TerminatedDate != null && ent.Date > ent.TerminatedDate)
                {
                    break;
                }

                // A row that already has a STATUS is kept as it is and not re-paired; only when it
                // crosses midnight are the next day's punches up to its out time flagged, so the
                // following day does not take them as its time in. E.g. a row 22:00 to 06:00 flags
                // the next date's punches from its 06:00 match backwards.
                DataRow[] drs = HdlTimeSheet.Table.Select(string.Format("EMP_NO='{0}' AND DATE='{1:yyyy-MM-dd}' AND ISNULL(STATUS,'')<>''", ent.EmpNo, ent.Date));
                if (drs.Length > 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        // Change Flag Journal to 1 (Processed )
                        TimeSpan? otimeIn = dr["OTimeIn"].ToTimeNull();
                        TimeSpan? otimeOut = dr["OTimeOut"].ToTimeNull();
                        if (otimeIn != null && otimeOut != null && otimeOut < otimeIn)
                        {
                            string empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                            if (HdlJournal.Find(empNo, ent.Date.AddDays(1), otimeOut, false))
                            {
                                HdlJournal.CurrentRow["FLAG"] = "1";
                                for (int i = HdlJournal.CurrentRowIndex; i >= 0; i--)
                                {
                                    if (HdlJournal.Table.Rows[i]["EMP_NO"].ToTrim() != empNo) break;
                                    if (HdlJournal.Table.Rows[i]["DATE"].ToDate() != ent.Date.AddDays(1)) break;
                                    HdlJournal.Table.Rows[i]["FLAG"] = "1";
                                }
                            }
                        }
                    }
                    fromDate = fromDate.AddDays(1);
                    continue;
                }

                // GetShiftFromJournal runs first because its result is the actual shift passed in;
                // GetShiftOfTheDay then resets and fills all shift fields of ent for this date,
                // and Clean must follow it because it compares the existing rows with the day's
                // split-shift layout before new rows are written.
                GetShiftOfTheDay(ref ent, GetShiftFromJournal(ent));
                Clean(ent);

                // A split shift gets one row per component shift keyed by shift code, a plain
                // shift one row per day.
                if (ent.IsSplitShift)
                {
                    ImportByMultipleShiftPerDay(ent);
                }
                else
                {
                    ImportBySingleShiftPerDay(ent);
                }

                fromDate = fromDate.AddDays(1);
            }
        }

        /// <summary>
        /// Pair mode: no shift lookup, status check or flagging; each day in range just copies the
        /// paired times from that date's journal rows.
        /// </summary>
        protected virtual void ImportCacheByTimePair(Entity ent)
        {
            DateTime fromDate = ent.DateFrom;
            DateTime toDate = ent.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : ent.DateTo;
            while (fromDate <= toDate)
            {
                ent.Date = fromDate;
                if (ent.HiredDate != null && ent.Date < ent.HiredDate)
                {
                    fromDate = fromDate.AddDays(1);
                    continue;
                }
                if (ent.TerminatedDate != null && ent.Date > ent.TerminatedDate)
                {
                    break;
                }

                WriteTimeInPair(ent);

                fromDate = fromDate.AddDays(1);
            }
        }

        /// <summary>
        /// Adds an empty row for each day of Config's range that has no time-sheet row yet,
        /// reloading the time sheet for this employee first. It uses Config.DateFrom and
        /// Config.DateTo directly, so future days are included regardless of ImportFuture.
        /// </summary>
        protected void GenerateBlank(Entity ent)
        {
            HdlTimeSheet.Load(Config.DateFrom, Config.DateTo, ent.EmpNo);

            DateTime fromDate = Config.DateFrom;
            while (fromDate <= Config.DateTo)
            {
                ent.Date = fromDate;
                if (ent.HiredDate != null && ent.Date < ent.HiredDate)
                {
                    fromDate = fromDate.AddDays(1);
                    continue;
                }
                if (ent.TerminatedDate != null && ent.Date > ent.TerminatedDate)
                {
                    break;
                }

                if (!HdlTimeSheet.Find(ent.EmpNo, ent.Date))
                {
                    DataRow dr = HdlTimeSheet.Table.NewRow();
                    dr["EMP_NO"] = ent.EmpNo;
                    dr["DATE"] = ent.Date;
                    // WDAY is the first three letters of the DayOfWeek name, e.g. Monday gives
                    // Mon, the same weekday form used for shift lookups.
                    dr["WDAY"] = ent.Date.DayOfWeek.ToString().Substring(0, 3);
                    // Row keys take the form EMPNO_yyyyMMdd; split-shift rows append _SHIFT.
                    dr["KEY"] = string.Format("{0}_{1:yyyyMMdd}", ent.EmpNo, ent.Date);

                    HdlTimeSheet.Table.Rows.Add(dr);
                }

                fromDate = fromDate.AddDays(1);
            }
        }

        /// <summary>
        /// Marks this employee's cached rows dated on or after Config.DateFrom as modified so
        /// Save's GetChanges resends them; the extra day loaded before DateFrom is left out.
        /// </summary>
        protected void Reprocess(Entity ent)
        {
            // No upper date bound is given, so the end of the loaded cache limits the rows.
            var drs = HdlTimeSheet.Table.Select("EMP_NO = '" + ent.EmpNo + "' AND DATE >= '" + Config.DateFrom.ToString("yyyy-MM-dd") + "'");
            foreach (var dr in drs)
            {
                dr.SetModified();
            }
        }

        /// <summary>
        /// Load All Importable Data (1 time the process)
        /// </summary>
        /// <param name="empNos"></param>
        public virtual void PrepareGlobalCache(string empNos)
        {
            // Loads the shared caches for all listed employees once. Calendar and holidays reach
            // one day past the end because GetDay2BreaklineOfNextDay reads the next day's shift;
            // the journal spans from the day before DateFrom to two days after DateTo for
            // carry-over and after-midnight punches, and is loaded without an employee filter.
            DateTime dateTo = Config.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : Config.DateTo;
            HdlCalendar.Load(Config.DateFrom, dateTo.AddDays(1), empNos);
            HdlEmpPeriod.Load(Config.DateFrom, dateTo, empNos);
            HdlLeave.Load(Config.DateFrom, dateTo, empNos);
            // Holidays are loaded by year, from DateFrom's year to the year of the day after the
            // end, so a range ending on the last day of a year also loads the next year.
            HdlPh.Load(Config.DateFrom.Year.ToTrim(), dateTo.AddDays(1).Year.ToTrim());
            HdlShift.Load();

            HdlJournal.Load(Config.DateFrom.AddDays(-1), Config.DateTo.AddDays(2));
            // The time sheet starts a day early so ImportCacheByTime and AutoMappingShift can read
            // the previous day's row.
            HdlTimeSheet.Load(Config.DateFrom.AddDays(-1), dateTo, empNos);

            if (Config.ImportJob)
            {
                HdlJobSheet.Load(Config.DateFrom, dateTo, empNos);
            }

            // Work-day data is only loaded when the StDate token is set, the same condition under
            // which Save consults HdlWorkDay.
            if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
            {
                HdlWorkDay.Load(Config.DateFrom, dateTo);
            }
        }

        /// <summary>
        /// Load All Importable Data (1 time the process)
        /// </summary>
        /// <param name="fromEmpNo"></param>
        /// <param name="toEmpNo"></param>
        public virtual void PrepareGlobalCache(string fromEmpNo, string toEmpNo)
        {
            // Same loads as the list form, filtered by an employee number range instead of a list.
            DateTime dateTo = Config.DateTo > DateTime.Now.Date && !Config.ImportFuture ? DateTime.Now.Date : Config.DateTo;
            HdlCalendar.Load(Config.DateFrom, dateTo.AddDays(1), fromEmpNo, toEmpNo);
            HdlEmpPeriod.Load(Config.DateFrom, dateTo, fromEmpNo, toEmpNo);
            HdlLeave.Load(Config.DateFrom, dateTo, fromEmpNo, toEmpNo);
            HdlPh.Load(Config.DateFrom.Year.ToTrim(), dateTo.AddDays(1).Year.ToTrim());
            HdlShift.Load();

            HdlJournal.Load(Config.DateFrom.AddDays(-1), Config.DateTo.AddDays(2));
            HdlTimeSheet.Load(Config.DateFrom.AddDays(-1), dateTo, fromEmpNo, toEmpNo);

            if (Config.ImportJob)
            {
                HdlJobSheet.Load(Config.DateFrom, dateTo, fromEmpNo, toEmpNo);
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
            {
                HdlWorkDay.Load(Config.DateFrom, dateTo);
            }
        }

        /// <summary>
        /// Per Emp Import
        /// </summary>
        /// <param name="ent"></param>
        public virtual void PrepareCache(Entity ent)
        {
            // Per-employee version of the global cache: the start comes from Config.DateFrom while
            // the end comes from ent.DateTo, so the caller sets ent.DateTo before calling.
            HdlCalendar.Load(Config.DateFrom, ent.DateTo.AddDays(1), ent.EmpNo);
            HdlEmpPeriod.Load(Config.DateFrom, ent.DateTo, ent.EmpNo);
            HdlLeave.Load(Config.DateFrom, ent.DateTo, ent.EmpNo);
            HdlPh.Load(Config.DateFrom.Year.ToTrim(), ent.DateTo.AddDays(1).Year.ToTrim());
            HdlShift.Load();

            // The journal is filtered by card number when the ReadCardNo token is set, the same
            // key used by every journal lookup below.
            HdlJournal.Load(Config.DateFrom.AddDays(-1), Config.DateTo.AddDays(2), string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo);
            HdlTimeSheet.Load(Config.DateFrom.AddDays(-1), ent.DateTo, ent.EmpNo);

            if (Config.ImportJob)
            {
                HdlJobSheet.Load(Config.DateFrom, ent.DateTo, ent.EmpNo);
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
            {
                HdlWorkDay.Load(Config.DateFrom, ent.DateTo);
            }
        }

        /// <summary>
        /// Returns the shift code carried by the employee's punches from the day before through
        /// Date, or empty when ReadShift is off. Flagged punches are skipped and the first
        /// unflagged punch decides: a SHIFT value is translated with HdlShift.FindCode, an empty
        /// one ends the search with an empty result.
        /// </summary>
        protected virtual string GetShiftFromJournal(Entity ent)
        {
            if (Config.ReadShift)
            {
                string empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;

                IEnumerable<DataRow> queryDataRow = HdlJournal.Range(empNo, ent.Date.AddDays(-1), ent.Date);
                foreach (DataRow drJournal in queryDataRow)
                {
                    if (drJournal["FLAG"].ToTrim() != "")
                    {
                        continue;
                    }

                    var shiftCode = drJournal["SHIFT"].ToTrim();
                    if (string.IsNullOrEmpty(shiftCode))
                    {
                        break;
                    }

                    return HdlShift.FindCode(shiftCode);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Sets ent's shift fields for ent.Date. Every field is reset first so nothing carries over
        /// from the previous day, then the calendar may override work group and shift, an auto
        /// shift is resolved, and the shift row for work group, shift and weekday supplies times
        /// and flags. An actual shift from the journal is used for the lookup, while ent.Shift
        /// keeps the scheduled code.
        /// </summary>
        protected virtual void GetShiftOfTheDay(ref Entity ent, string actualShift)
        {
            ent.WorkGroup = ent.MainWorkGroup;
            ent.Shift = string.Empty;
            ent.ActualShift = actualShift;
            ent.ShiftHours = null;
            ent.TimeIn = null;
            ent.TimeOut = null;
            ent.PmTimeIn = null;
            ent.AmTimeOut = null;
            ent.OddClockBreakline = null;
            // Six hours is the default day breakline, so without DAY2_BT a day's punches run from
            // 06:00 to 06:00 the next day.
            ent.Day2Breakline = TimeSpan.FromHours(6);
            ent.IsMidNightShift = false;
            ent.IsCrossNightShift = false;
            ent.IsOffShift = false;
            ent.IsSplitShift = false;
            ent.IsPreSetShift = false;
            ent.SplitShift = string.Empty;

            // Empty calendar values leave the employee's main work group and the empty shift in
            // place.
            if (HdlCalendar.Find(ent.EmpNo, ent.Date))
            {
                if (!string.IsNullOrEmpty(HdlCalendar.CurrentRow["GROUP_CODE"].ToTrim()))
                {
                    ent.WorkGroup = HdlCalendar.CurrentRow["GROUP_CODE"].ToTrim();
                }

                if (!string.IsNullOrEmpty(HdlCalendar.CurrentRow["SHIFT"].ToTrim()))
                {
                    ent.Shift = HdlCalendar.CurrentRow["SHIFT"].ToTrim();
                }
            }

            // Must run after the calendar has set WorkGroup and Shift, because AutoMappingShift
            // looks the auto shift up with both.
            ent.Shift = AutoMappingShift(ent);

            string shift = ent.Shift;
            if (!string.IsNullOrEmpty(ent.ActualShift))
            {
                shift = ent.ActualShift;
            }

            // When no shift row matches, ent keeps the reset values: no times, a 6-hour breakline
            // and all flags false, so the day is imported as a plain non-split day.
            if (HdlShift.Find(ent.WorkGroup, shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
            {
                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()))
                {
                    ent.TimeIn = HdlShift.CurrentRow["TIMEIN"].ToTime();
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEOUT"].ToTrim()))
                {
                    ent.TimeOut = HdlShift.CurrentRow["TIMEOUT"].ToTime();
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TO_AM"].ToTrim()))
                {
                    ent.AmTimeOut = HdlShift.CurrentRow["TO_AM"].ToTime();
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TI_PM"].ToTrim()))
                {
                    ent.PmTimeIn = HdlShift.CurrentRow["TI_PM"].ToTime();
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["DAY2_BT"].ToTrim()))
                {
                    ent.Day2Breakline = HdlShift.CurrentRow["DAY2_BT"].ToTime();
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["ODD_BT"].ToTrim()))
                {
                    ent.OddClockBreakline = HdlShift.CurrentRow["ODD_BT"].ToTime();
                }

                // E.g. TIMEIN 00:30 with the 06:00 breakline makes a midnight shift, while TIMEIN
                // 08:00 does not.
                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()) &&
                    ent.Day2Breakline > HdlShift.CurrentRow["TIMEIN"].ToTime())
                {
                    ent.IsMidNightShift = true;
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()) &&
                    !string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEOUT"].ToTrim()) &&
                    HdlShift.CurrentRow["TIMEIN"].ToTime() > HdlShift.CurrentRow["TIMEOUT"].ToTime())
                {
                    ent.IsCrossNightShift = true;
                }

                ent.ShiftHours = HdlShift.CurrentRow["SHIFT_HRS"].ToDoubleNull();
                ent.IsOffShift = HdlShift.CurrentRow["LV"].ToBoolean();

                // Split Shift
                ent.Shifts = new List<SplitShiftEntity>();

                // All columns of the main shift are read before this point, because each Find in
                // the loop below moves HdlShift.CurrentRow to a component shift.
                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["SPLIT_SHIFT"].ToTrim()))
                {
                    ent.IsSplitShift = true;
                    ent.SplitShift = HdlShift.CurrentRow["SPLIT_SHIFT"].ToTrim();

                    // Components with no shift row for this work group and weekday are left out,
                    // so Shifts can be shorter than the SPLIT_SHIFT list; a component without
                    // DAY2_BT gets the 6-hour default.
                    foreach (string s in ent.SplitShift.Split(','))
                    {
                        if (HdlShift.Find(ent.WorkGroup, s, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                        {
                            var day2Bl = !string.IsNullOrEmpty(HdlShift.CurrentRow["DAY2_BT"].ToTrim())
                                              ? HdlShift.CurrentRow["DAY2_BT"].ToTime()
                                              : new TimeSpan(6, 0, 0);

                            ent.Shifts.Add(new SplitShiftEntity
                            {
                                Shift = s.ToTrim(),
                                Day2Breakline = day2Bl,
                                OddlockBreakline = HdlShift.CurrentRow["ODD_BT"].ToTimeNull(),
                                TimeIn = HdlShift.CurrentRow["TIMEIN"].ToTimeNull(),
                                TimeOut = HdlShift.CurrentRow["TIMEOUT"].ToTimeNull(),
                            });
                        }
                    }
                }

                // IsPreSetShift follows the code used for the lookup, which is the actual shift
                // when one was found in the journal.
                ent.IsPreSetShift = shift.StartsWith(":");
            }
        }

        /// <summary>
        /// Works out where today's punch window should end by looking at tomorrow's shift,
        /// returning that offset from ent.Date together with tomorrow's LV flag. Without a calendar
        /// row the lookup uses an empty work group and shift, and when no shift row is found the
        /// given endTimeBreakline is returned unchanged.
        /// </summary>
        private Tuple<TimeSpan, bool> GetDay2BreaklineOfNextDay(TimeSpan endTimeBreakline, Entity ent)
        {
            string workGroup = string.Empty;
            string shiftCode = string.Empty;
            TimeSpan day2Bl = TimeSpan.FromHours(6);
            bool isOffShift = false;

            if (HdlCalendar.Find(ent.EmpNo, ent.Date.AddDays(1)))
            {
                workGroup = HdlCalendar.CurrentRow["GROUP_CODE"].ToTrim();
                shiftCode = HdlCalendar.CurrentRow["SHIFT"].ToTrim();
            }

            if (HdlShift.Find(workGroup, shiftCode, ent.Date.AddDays(1).DayOfWeek.ToString().Substring(0, 3)))
            {
                isOffShift = HdlShift.CurrentRow["LV"].ToBoolean();

                // An auto shift tomorrow is not resolved here, so the given end is kept.
                if (shiftCode.StartsWith("%"))
                {
                    return Tuple.Create(endTimeBreakline, isOffShift);
                }
                else if (TimeSheetToken.ReadNextDayBreakline == "2")
                {
                    if (string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()) || string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEOUT"].ToTrim()))
                    {
                        return Tuple.Create(endTimeBreakline, isOffShift);
                    }
                }

                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["DAY2_BT"].ToTrim()))
                {
                    day2Bl = HdlShift.CurrentRow["DAY2_BT"].ToTime();
                }

                // A midnight shift tomorrow starts its window at today plus its breakline, so that
                // value is returned as is; otherwise tomorrow's window starts a day later. E.g.
                // tomorrow 22:00 to 06:00 with DAY2_BT 12:00 returns one day and 12 hours, ending
                // today's window at noon tomorrow.
                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()) && day2Bl > HdlShift.CurrentRow["TIMEIN"].ToTime())
                {
                    return Tuple.Create(day2Bl, isOffShift);
                }
                else
                {
                    // For a split shift the first component found decides, with the same midnight
                    // test; each Find here moves CurrentRow to that component.
                    if (!string.IsNullOrEmpty(HdlShift.CurrentRow["SPLIT_SHIFT"].ToTrim()))
                    {
                        foreach (var ss in HdlShift.CurrentRow["SPLIT_SHIFT"].ToTrim().Split(','))
                        {
                            if (HdlShift.Find(workGroup, ss, ent.Date.AddDays(1).DayOfWeek.ToString().Substring(0, 3)))
                            {
                                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["DAY2_BT"].ToTrim()))
                                {
                                    day2Bl = HdlShift.CurrentRow["DAY2_BT"].ToTime();
                                }

                                if (!string.IsNullOrEmpty(HdlShift.CurrentRow["TIMEIN"].ToTrim()) && day2Bl > HdlShift.CurrentRow["TIMEIN"].ToTime())
                                {
                                    return Tuple.Create(day2Bl, isOffShift);
                                }
                                else
                                {
                                    return Tuple.Create(day2Bl.Add(new TimeSpan(1, 0, 0, 0)), isOffShift);
                                }
                            }
                        }
                    }

                    // Mid Night Shift
                    return Tuple.Create(day2Bl.Add(new TimeSpan(1, 0, 0, 0)), isOffShift);
                }
            }

            return Tuple.Create(endTimeBreakline, isOffShift);
        }

        /// <summary>
        /// Resolves a shift code starting with % into one of the shifts listed in that shift's
        /// AUTO_SHIFT column by matching the employee's punches to each candidate's time-in and
        /// time-out windows. A code without % is returned unchanged, and if no candidate matches
        /// the code comes back with the % signs trimmed.
        /// </summary>
        protected string AutoMappingShift(Entity ent)
        {
            if (!ent.Shift.StartsWith("%"))
            {
                return ent.Shift;
            }

            string replaceShift = ent.Shift.TrimStart('%').TrimEnd('%');

            // Candidates are tried in AUTO_SHIFT order and the first with both a time-in and a
            // time-out match wins; flag changes made while testing a candidate stay in the journal
            // even when it is rejected.
            if (HdlShift.Find(ent.WorkGroup, ent.Shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
            {
                var autoShifts = HdlShift.CurrentRow["AUTO_SHIFT"].ToTrim().Split(',');
                foreach (var autoShift in autoShifts)
                {
                    if (HdlShift.Find(ent.WorkGroup, autoShift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                    {
                        var dr = HdlShift.CurrentRow;
                        if (dr["AUTO_TI_START"] == null || dr["AUTO_TI_END"] == null ||
                            dr["AUTO_TO_START"] == null || dr["AUTO_TO_END"] == null)
                        {
                            continue;
                        }
                        // isHalfAndHalf marks a candidate whose time-in window opens after its
                        // time-out window, i.e. a shift running past midnight.
                        bool isTiMatch = false, isToMatch = false, isHalfAndHalf = false;

                        TimeSpan niTiStart = dr["AUTO_TI_START"].ToTime();
                        TimeSpan niTiEnd = dr["AUTO_TI_END"].ToTime();
                        TimeSpan niToStart = dr["AUTO_TO_START"].ToTime();
                        TimeSpan niToEnd = dr["AUTO_TO_END"].ToTime();
                        var otimeIn = default(TimeSpan?);
                        var otimeOut = default(TimeSpan?);
                        // The previous day's times are read to recognise punches that already
                        // belong to yesterday: the raw O-times while its STATUS is empty,
                        // otherwise the final TimeIn and TimeOut.
                        if (HdlTimeSheet.Find(ent.EmpNo, ent.Date.AddDays(-1)))
                        {
                            if (string.IsNullOrEmpty(HdlTimeSheet.CurrentRow["Status"].ToTrim()))
                            {
                                otimeIn = HdlTimeSheet.CurrentRow["OTimeIn"].ToTimeNull();
                                otimeOut = HdlTimeSheet.CurrentRow["OTimeOut"].ToTimeNull();
                            }
                            else
                            {
                                otimeIn = HdlTimeSheet.CurrentRow["TimeIn"].ToTimeNull();
                                otimeOut = HdlTimeSheet.CurrentRow["TimeOut"].ToTimeNull();
                            }
                        }

                        if (niTiStart > niToStart)
                        {
                            isHalfAndHalf = true;
                        }

                        // Windows that wrap past midnight get their end moved forward a day, e.g.
                        // 23:00 to 01:00 becomes 23:00 to 25:00, so a plain range check works.
                        if (niTiStart > niTiEnd)
                        {
                            niTiEnd = niTiEnd.Add(new TimeSpan(1, 0, 0, 0));
                        }

                        if (niToStart > niToEnd)
                        {
                            niToEnd = niToEnd.Add(new TimeSpan(1, 0, 0, 0));
                        }

                        string empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                        // FindRange is used as a found flag plus the first and last row index of
                        // this employee in the journal table; the loop walks those rows in table
                        // order.
                        Tuple<bool, int, int> findJournal = HdlJournal.FindRange(empNo);
                        if (findJournal.Item1)
                        {
                            for (int i = findJournal.Item2; i <= findJournal.Item3; i++)
                            {
                                DateTime? journalDate = HdlJournal.Table.Rows[i]["DATE_TIME"].ToDate();
                                var journalTime = HdlJournal.Table.Rows[i]["DATE_TIME"].ToTime().TotalMinutes.Floor().FromMins();
                                // Rows after tomorrow end the scan, which relies on the rows being
                                // in date order.
                                if (journalDate > ent.Date.AddDays(1))
                                {
                                    break;
                                }

                                // Punches inside yesterday's in-out span, either yesterday before
                                // its out or, for a row crossing midnight, yesterday after its in
                                // or today before its out, are flagged as consumed and not tested
                                // further.
                                if (otimeIn != null && otimeOut != null &&
                                    ((journalDate == ent.Date.AddDays(-1) && journalTime <= otimeOut) ||
                                    (journalDate == ent.Date.AddDays(-1) && otimeOut < otimeIn && journalTime >= otimeIn) ||
                                    (journalDate == ent.Date && otimeOut < otimeIn && journalTime <= otimeOut)))
                                {
                                    HdlJournal.Table.Rows[i]["FLAG"] = "1";
                                    continue;
                                }

                                // Today's punches are matched directly: the first inside the
                                // time-in window gives the in match, later ones inside the
                                // time-out window give the out match, and matched punches get
                                // their flag cleared so the import can use them.
                                if (journalDate == ent.Date)
                                {
                                    if (journalTime >= niTiStart && journalTime <= niTiEnd && !isTiMatch)
                                    {
                                        HdlJournal.Table.Rows[i]["FLAG"] = "";
                                        isTiMatch = true;
                                        continue;
                                    }

                                    if (journalTime >= niToStart && journalTime <= niToEnd)
                                    {
                                        if (isTiMatch)
                                        {
                                            HdlJournal.Table.Rows[i]["FLAG"] = "";
                                            isToMatch = true;
                                        }
                                    }
                                }
                                else if (journalDate > ent.Date)
                                {
                                    // Tomorrow's punches are compared 24 hours later so they line
                                    // up with windows moved past midnight; for a half-and-half
                                    // candidate the unshifted time is also accepted for time out.
                                    // E.g. windows in 21:00–23:00 and out 05:00–07:00 match a
                                    // 22:00 punch today and a 06:00 punch tomorrow.
                                    if (journalTime.Add(new TimeSpan(1, 0, 0, 0)) >= niTiStart &&
                                        journalTime.Add(new TimeSpan(1, 0, 0, 0)) <= niTiEnd &&
                                        !isTiMatch)
                                    {
                                        HdlJournal.Table.Rows[i]["FLAG"] = "";
                                        isTiMatch = true;
                                        continue;
                                    }

                                    if (journalTime.Add(new TimeSpan(1, 0, 0, 0)) >= niToStart &&
                                        journalTime.Add(new TimeSpan(1, 0, 0, 0)) <= niToEnd)
                                    {
                                        if (isTiMatch)
                                        {
                                            HdlJournal.Table.Rows[i]["FLAG"] = "";
                                            isToMatch = true;
                                        }
                                    }
                                    else if (journalTime >= niToStart && journalTime <= niToEnd && isTiMatch && isHalfAndHalf)
                                    {
                                        HdlJournal.Table.Rows[i]["FLAG"] = "";
                                        isToMatch = true;
                                    }
                                }
                            }
                        }

                        // Both an in and an out match are needed; a candidate with only a time-in
                        // match is rejected and the next one is tried.
                        if (isTiMatch && isToMatch)
                        {
                            replaceShift = autoShift;
                            break;
                        }
                    }
                }
            }

            return replaceShift;
        }

        /// <summary>
        /// Builds or refreshes the one row for ent.Date from the punches inside the day's window
        /// and marks each used punch as consumed. The window runs from the day breakline to the
        /// same breakline a day later, or one day earlier for a midnight shift, and can be extended
        /// to tomorrow's breakline.
        /// </summary>
        private void ImportBySingleShiftPerDay(Entity ent)
        {
            // TimeSheet Row
            DataRow drTimeSheet;
            // The day's row is reused when present, otherwise added with EMP_NO, DATE, WDAY and
            // KEY.
            if (HdlTimeSheet.Find(ent.EmpNo, ent.Date))
            {
                drTimeSheet = HdlTimeSheet.CurrentRow;
            }
            else
            {
                drTimeSheet = HdlTimeSheet.Table.NewRow();
                HdlTimeSheet.Table.Rows.Add(drTimeSheet);
                drTimeSheet["EMP_NO"] = ent.EmpNo;
                drTimeSheet["DATE"] = ent.Date;
                drTimeSheet["WDAY"] = ent.Date.DayOfWeek.ToString().Substring(0, 3);
                drTimeSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}", ent.EmpNo, ent.Date);
            }

            // The O-times are cleared so they are rebuilt only from the punches still unconsumed.
            drTimeSheet["WORKGROUP"] = ent.WorkGroup;
            drTimeSheet["SHIFT"] = ent.Shift;
            drTimeSheet["ACTUAL_SHIFT"] = ent.ActualShift;
            drTimeSheet["OTIMEIN"] = DBNull.Value;
            drTimeSheet["OTIMEOUT"] = DBNull.Value;
            // E.g. with a 06:00 breakline the window is 06:00 today to 06:00 tomorrow; a midnight
            // shift with the same breakline uses 06:00 yesterday to 06:00 today.
            TimeSpan startTimeBreakline = ent.IsMidNightShift ? ent.Day2Breakline.Add(new TimeSpan(-1, 0, 0, 0)) : ent.Day2Breakline;
            TimeSpan endTimeBreakline = ent.IsMidNightShift ? ent.Day2Breakline : ent.Day2Breakline.Add(new TimeSpan(1, 0, 0, 0));
            TimeSpan initEndTimeBreakline = endTimeBreakline;

            // With ReadNextDayBreakline set, tomorrow's shift supplies a candidate end. It becomes
            // the end when the token is 2 or tomorrow is not an off shift; otherwise the default
            // end stays and the candidate is only used by the check inside the loop.
            if (!string.IsNullOrEmpty(TimeSheetToken.ReadNextDayBreakline))
            {
                var endTimeBreaklineNextDay = GetDay2BreaklineOfNextDay(endTimeBreakline, ent);
                initEndTimeBreakline = endTimeBreaklineNextDay.Item1;
                if (TimeSheetToken.ReadNextDayBreakline == "2" || !endTimeBreaklineNextDay.Item2)
                {
                    endTimeBreakline = initEndTimeBreakline;
                }
            }

            // OddClockBreakline
            TimeSpan? oddClockBreakline = ent.OddClockBreakline;
            // For a cross-night shift an odd-clock breakline earlier than the time in belongs to
            // the next day, e.g. 22:00 to 06:00 with ODD_BT 02:00 gives 26:00.
            if (oddClockBreakline != null && ent.IsCrossNightShift)
            {
                if (ent.TimeIn > oddClockBreakline)
                {
                    oddClockBreakline = oddClockBreakline.Value.Add(new TimeSpan(1, 0, 0, 0));
                }
            }

            string empNoDetectProperty = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
            // Punches from the day before to the day after cover every window the offsets above
            // can produce; flagged punches were consumed by another day.
            var queryDataRow = HdlJournal.Range(empNoDetectProperty, ent.Date.AddDays(-1), ent.Date.AddDays(1));
            foreach (DataRow drJournal in queryDataRow)
            {
                if (drJournal["FLAG"].ToTrim() != "")
                {
                    continue;
                }

                var journal = new Journal
                {
                    Date = drJournal["DATE"].ToDate(),
                    RawTime = drJournal["RAW_TIME"].ToTime(),
                    Time = drJournal["DATE_TIME"].ToTime().TotalMinutes.Floor().FromMins(),
                    InOut = drJournal["IN_OUT"].ToString(),
                    JobNo = drJournal["JOB_NO"].ToString(),
                    ActivityNo = drJournal["ACTIVITY_NO"].ToString(),
                    TaskNo = drJournal["TASK_NO"].ToString()
                };

                // Punches before the window belong to the previous day; the first punch at or past
                // the end stops the loop, which relies on the range being in time order.
                if (drJournal["DATE_TIME"].ToDateTime() < ent.Date + startTimeBreakline)
                {
                    continue;
                }

                if (drJournal["DATE_TIME"].ToDateTime() >= ent.Date + endTimeBreakline)
                {
                    break;
                }

                // With token 1 on an off-shift day, punches past tomorrow's breakline are left for
                // tomorrow as long as no time in has been found yet.
                if (TimeSheetToken.ReadNextDayBreakline == "1" && ent.IsOffShift && string.IsNullOrEmpty(drTimeSheet["OTIMEIN"].ToTrim()) &&
                    drJournal["DATE_TIME"].ToDateTime() >= ent.Date + initEndTimeBreakline)
                {
                    break;
                }

                WriteFirstTimeInAndAllTimeOutOnTheDay(journal, drJournal, drTimeSheet);
            }

            // A lone in time may be turned into an out time before the preset-shift check, which
            // only fills times when both O-times are empty.
            CheckOddClockBreakline(drTimeSheet, oddClockBreakline, startTimeBreakline);
            WriteTimeForPresetShift(ent, drTimeSheet);
        }

        /// <summary>
        /// Builds one row per split-shift component, each keyed by shift code and taking punches
        /// between its breakline and the next component's. A component row that already has a
        /// STATUS ends the method, so the components after it are not imported either.
        /// </summary>
        private void ImportByMultipleShiftPerDay(Entity ent)
        {
            for (int i = 0; i < ent.Shifts.Count; i++)
            {
                string shift = ent.Shifts[i].Shift;
                TimeSpan startTimeBreakline = ent.Shifts[i].Day2Breakline;
                // E.g. components with breaklines 06:00 and 14:00: the first takes 06:00 to 14:00
                // and the last takes 14:00 to 06:00 the next day, since it ends at the first
                // breakline plus a day.
                TimeSpan endTimeBreakline = i < ent.Shifts.Count - 1 ? ent.Shifts[i + 1].Day2Breakline : ent.Shifts[0].Day2Breakline.Add(new TimeSpan(1, 0, 0, 0));
                TimeSpan? oddClockBreakline = ent.Shifts[i].OddlockBreakline;
                var isMidNightSplit = ent.Shifts[i].TimeIn != null && startTimeBreakline > ent.Shifts[i].TimeIn;
                var isHaftAndHaftSplit = ent.Shifts[i].TimeIn != null && ent.Shifts[i].TimeIn > endTimeBreakline;
                var isHaftAndHaftUseCrossNightShift = ent.Shifts[0].TimeIn != null && ent.Shifts[i].TimeIn != null && ent.Shifts[0].TimeIn > ent.Shifts[i].TimeIn;
                // Three adjustments: a breakline after the component's time in starts the window a
                // day earlier; a time in after the window end stretches the end by a day and moves
                // an earlier odd breakline forward too; a time in earlier than the first
                // component's moves the whole window to the next day.
                if (isMidNightSplit)
                {
                    // change Start Time
                    startTimeBreakline = startTimeBreakline.Add(new TimeSpan(-1, 0, 0, 0));
                }
                else if (isHaftAndHaftSplit)
                {
                    // change End Time
                    endTimeBreakline = endTimeBreakline.Add(new TimeSpan(1, 0, 0, 0));
                    if (oddClockBreakline != null && ent.Shifts[i].TimeIn > oddClockBreakline)
                    {
                        oddClockBreakline = oddClockBreakline.Value.Add(new TimeSpan(1, 0, 0, 0));
                    }
                }
                else if (isHaftAndHaftUseCrossNightShift)
                {
                    // change both end and start time to next day
                    startTimeBreakline = startTimeBreakline.Add(new TimeSpan(1, 0, 0, 0));
                    endTimeBreakline = endTimeBreakline.Add(new TimeSpan(1, 0, 0, 0));
                    if (oddClockBreakline != null)
                    {
                        oddClockBreakline = oddClockBreakline.Value.Add(new TimeSpan(1, 0, 0, 0));
                    }
                }

                DataRow drTimeSheet;
                // Component rows are looked up by date and shift code.
                if (HdlTimeSheet.Find(ent.EmpNo, ent.Date, shift))
                {
                    drTimeSheet = HdlTimeSheet.CurrentRow;
                    if (drTimeSheet["STATUS"].ToTrim() != "")
                    {
                        return;
                    }
                }
                else
                {
                    drTimeSheet = HdlTimeSheet.Table.NewRow();
                    HdlTimeSheet.Table.Rows.Add(drTimeSheet);
                    drTimeSheet["EMP_NO"] = ent.EmpNo;
                    drTimeSheet["DATE"] = ent.Date;
                    drTimeSheet["WDAY"] = ent.Date.DayOfWeek.ToString().Substring(0, 3);
                    drTimeSheet["SHIFT"] = shift;
                    drTimeSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2}", ent.EmpNo, ent.Date, shift);
                }

                // TYPE records the component position as $1, $2 and so on.
                drTimeSheet["TYPE"] = string.Format("${0}", i + 1);

                string empNoDetectProperty = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                // This range has no date limits, so the window checks below do all the filtering.
                var queryDataRow = HdlJournal.Range(empNoDetectProperty);
                foreach (DataRow drJournal in queryDataRow)
                {
                    if (drJournal["FLAG"].ToTrim() != "")
                    {
                        continue;
                    }

                    var journal = new Journal
                    {
                        Date = drJournal["DATE"].ToDate(),
                        RawTime = drJournal["RAW_TIME"].ToTime(),
                        Time = drJournal["DATE_TIME"].ToTime().TotalMinutes.Floor().FromMins(),
                        InOut = drJournal["IN_OUT"].ToString(),
                        JobNo = drJournal["JOB_NO"].ToString(),
                        ActivityNo = drJournal["ACTIVITY_NO"].ToString(),
                        TaskNo = drJournal["TASK_NO"].ToString()
                    };

                    if (drJournal["DATE_TIME"].ToDateTime() < ent.Date + startTimeBreakline)
                    {
                        continue;
                    }

                    if (drJournal["DATE_TIME"].ToDateTime() >= ent.Date + endTimeBreakline)
                    {
                        break;
                    }

                    // Punches dated the day before go to WriteTimeForMidNight, which keeps the
                    // earliest one as time in.
                    if (journal.Date == ent.Date.AddDays(-1))
                    {
                        WriteTimeForMidNight(journal, drJournal, drTimeSheet);
                        continue;
                    }

                    WriteFirstTimeInAndAllTimeOutOnTheDay(journal, drJournal, drTimeSheet);
                }

                CheckOddClockBreakline(drTimeSheet, oddClockBreakline, startTimeBreakline);
                WriteTimeForPresetShift(ent, drTimeSheet);
            }
        }

        /// <summary>
        /// Writes one punch into a time-sheet row. With ReadInOutIndicator punches are placed by
        /// their IN_OUT code; with PropertyMachine set, punches from listed machines are routed by
        /// whether the employee is in the property group; otherwise the first punch is the time in
        /// and each later different punch replaces the time out. Every punch is also appended to
        /// OTHER_TIME for ImportMeal.
        /// </summary>
        protected virtual void WriteFirstTimeInAndAllTimeOutOnTheDay(Journal journal, DataRow drJournal, DataRow dr)
        {
            if (Config.ReadInOutIndicator)
            {
                bool written = false;

                if (journal.InOut.Trim() == Config.InIndicator)
                {
                    // The earliest In punch is kept, comparing the cut-down punch time with the
                    // stored in time; each Out punch overwrites the previous one, so the last Out
                    // in window order remains.
                    if (string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) || journal.Time < dr["OTIMEIN"].ToTime())
                    {
                        written = true;
                        dr["OTIMEIN"] = journal.RawTime;
                    }
                }
                else if (journal.InOut.Trim() == Config.OutIndicator)
                {
                    written = true;
                    dr["OTIMEOUT"] = journal.RawTime;
                }

                // Only the first break-in and break-out punches are kept.
                if (Config.ReadBreakIndicator)
                {
                    if (journal.InOut.Trim() == Config.BreakInIndicator)
                    {
                        if (string.IsNullOrEmpty(dr["BK_IN"].ToTrim()))
                        {
                            written = true;
                            dr["BK_IN"] = journal.RawTime;
                        }
                    }
                    else if (journal.InOut.Trim() == Config.BreakOutIndicator)
                    {
                        if (string.IsNullOrEmpty(dr["BK_OUT"].ToTrim()))
                        {
                            written = true;
                            dr["BK_OUT"] = journal.RawTime;
                        }
                    }
                }

                // A punch is only marked consumed when it wrote something, so a punch with an
                // unknown or unused code stays available to other days.
                if(written)
                {
                    drJournal["FLAG"] = "1";
                }
            }
            else if(!string.IsNullOrEmpty(TimeSheetToken.PropertyMachine))
            {
                string machine = drJournal["CODE"].ToTrim();
                string propertyGrp = TimeSheetToken.PropertyGroup;
                // Only punches from a listed machine take the property route, and only when the
                // property group token is set.
                if(TimeSheetToken.PropertyMachine.Split(',').Contains(machine) && !string.IsNullOrEmpty(propertyGrp))
                {
                    EmpManager mgrEmp = new EmpManager(CredentialToken);
                    // The employee is looked up in the property group filter for every such punch.
                    var propertyStaff = mgrEmp.Get(new QueryItem { Filter = propertyGrp }).AsEnumerable().Where(x => x.Field<string>("EMP_NO").ToTrim() == dr["EMP_NO"].ToTrim());
                    // For property staff the punch only fills OTIMEIN2 and OTIMEOUT2 and is not
                    // flagged, so it stays available to other days; other staff write both the
                    // normal and the second pair and the punch is flagged.
                    if (propertyStaff.Any())
                    {
                        if (string.IsNullOrEmpty(dr["OTIMEIN2"].ToTrim()) &&
                            (string.IsNullOrEmpty(dr["OTIMEOUT2"].ToTrim()) || journal.Time != dr["OTIMEOUT2"].ToTime().TotalMinutes.Floor().FromMins()))
                        {
                            dr["OTIMEIN2"] = journal.RawTime;
                        }
                        else if(journal.Time != dr["OTIMEIN2"].ToTime().TotalMinutes.Floor().FromMins())
                        {
                            dr["OTIMEOUT2"] = journal.RawTime;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) &&
                            (string.IsNullOrEmpty(dr["OTIMEOUT"].ToTrim()) || journal.Time != dr["OTIMEOUT"].ToTime().TotalMinutes.Floor().FromMins()))
                        {
                            dr["OTIMEIN"] = journal.RawTime; dr["OTIMEIN2"] = journal.RawTime;
                        }
                        else if (journal.Time != dr["OTIMEIN"].ToTime().TotalMinutes.Floor().FromMins())
                        {
                            dr["OTIMEOUT"] = journal.RawTime; dr["OTIMEOUT2"] = journal.RawTime;
                        }
                        if(TimeSheetToken.ImportJob == "2" &&string.IsNullOrEmpty(dr["JOB_NO"].ToTrim()) &&
                           !string.IsNullOrEmpty(journal.JobNo.ToTrim()))
                        {
                            dr["JOB_NO"] = journal.JobNo.ToTrim();
                        }

                        drJournal["FLAG"] = "1";
                    }
                }
                else
                {
                    // Same pairing rule as the default branch below.
                    if (string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) &&
                        (string.IsNullOrEmpty(dr["OTIMEOUT"].ToTrim()) || journal.Time != dr["OTIMEOUT"].ToTime().TotalMinutes.Floor().FromMins()))
                    {
                        dr["OTIMEIN"] = journal.RawTime;
                    }
                    else if (journal.Time != dr["OTIMEIN"].ToTime().TotalMinutes.Floor().FromMins())
                    {
                        dr["OTIMEOUT"] = journal.RawTime;
                    }

                    if (TimeSheetToken.ImportJob == "2" && string.IsNullOrEmpty(dr["JOB_NO"].ToTrim()) &&
                       !string.IsNullOrEmpty(journal.JobNo.ToTrim()))
                    {
                        dr["JOB_NO"] = journal.JobNo.ToTrim();
                    }

                    drJournal["FLAG"] = "1";
                }
            }
            else
            {
                // The first punch becomes time in unless it equals the stored out minute; any
                // later punch whose minute differs from the in minute becomes time out. E.g.
                // punches 08:01, 12:00 and 17:30 give in 08:01 and out 17:30, and a repeated 08:01
                // leaves the out untouched.
                if (string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) &&
                    (string.IsNullOrEmpty(dr["OTIMEOUT"].ToTrim()) || journal.Time != dr["OTIMEOUT"].ToTime().TotalMinutes.Floor().FromMins()))
                {
                    dr["OTIMEIN"] = journal.RawTime;
                }
                else if (journal.Time != dr["OTIMEIN"].ToTime().TotalMinutes.Floor().FromMins())
                {
                    dr["OTIMEOUT"] = journal.RawTime;
                }

                // With ImportJob token 2 the first non-empty job number of the day is kept on the
                // row.
                if (TimeSheetToken.ImportJob == "2" && string.IsNullOrEmpty(dr["JOB_NO"].ToTrim()) &&
                   !string.IsNullOrEmpty(journal.JobNo.ToTrim()))
                {
                    dr["JOB_NO"] = journal.JobNo.ToTrim();
                }

                drJournal["FLAG"] = "1";
            }

            // OTHER_TIME is a comma-separated list of the day's punches in window order, each
            // followed by its IN_OUT code in brackets when the ImportMeal token is set; ImportMeal
            // parses this format back.
            if (!string.IsNullOrEmpty(dr["OTHER_TIME"].ToTrim()))
            {
                dr["OTHER_TIME"] = string.Format("{0},{1}", dr["OTHER_TIME"].ToTrim(), journal.RawTime);
            }
            else
            {
                dr["OTHER_TIME"] = journal.RawTime.ToTrim();
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.ImportMeal) && !string.IsNullOrEmpty(journal.InOut.ToTrim()))
            {
                dr["OTHER_TIME"] = dr["OTHER_TIME"].ToTrim() + "(" + journal.InOut.ToTrim() + ")";
            }
        }

        /// <summary>
        /// Handles a split-shift punch dated the day before: with indicators on only In punches
        /// count; the earliest becomes time in and a later different one becomes time out. Punches
        /// not processed stay unflagged.
        /// </summary>
        protected virtual void WriteTimeForMidNight(Journal journal, DataRow drJournal, DataRow dr)
        {
            bool isProcess = true;
            if (Config.ReadInOutIndicator)
            {
                isProcess = journal.InOut == Config.InIndicator;
            }

            if (isProcess)
            {
                if (string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) || journal.Time < dr["OTIMEIN"].ToTime())
                {
                    dr["OTIMEIN"] = journal.RawTime;
                }
                else if (journal.Time != dr["OTIMEIN"].ToTime())
                {
                    dr["OTIMEOUT"] = journal.RawTime;
                }

                if (TimeSheetToken.ImportJob == "2" && string.IsNullOrEmpty(dr["JOB_NO"].ToTrim()) &&
                   !string.IsNullOrEmpty(journal.JobNo.ToTrim()))
                {
                    dr["JOB_NO"] = journal.JobNo.ToTrim();
                }

                drJournal["FLAG"] = "1";
            }
        }

        /// <summary>
        /// Public Holiday
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="dr"></param>
        protected virtual void WriteTimeForPresetShift(Entity ent, DataRow dr)
        {
            // Overwrite PH Shift
            if (ent.IsPreSetShift && string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) && string.IsNullOrEmpty(dr["OTIMEOUT"].ToTrim()))
            {
                // Reached only for a preset shift with both O-times empty; the processed times are
                // cleared first so the values below, or none, decide the day.
                dr["TIMEIN"] = DBNull.Value;
                dr["TIMEOUT"] = DBNull.Value;

                // check public holiday
                if (HdlPh.Find(ent.Date))
                {
                    // On a public holiday the shift is swapped, trying in turn a shift named PH@
                    // plus the scheduled code, the PH_SHIFT column of the scheduled shift, and
                    // with the AutoPh token a shift named PH; the first one found supplies hours
                    // and times.
                    string shift = string.Format("PH@{0}", ent.Shift);
                    if (HdlShift.Find(ent.WorkGroup, shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                    {
                        ent.ShiftHours = HdlShift.CurrentRow["SHIFT_HRS"].ToDoubleNull();
                        ent.TimeIn = HdlShift.CurrentRow["TIMEIN"].ToTimeNull();
                        ent.TimeOut = HdlShift.CurrentRow["TIMEOUT"].ToTimeNull();
                        ent.AmTimeOut = HdlShift.CurrentRow["TO_AM"].ToTimeNull();
                        ent.PmTimeIn = HdlShift.CurrentRow["TI_PM"].ToTimeNull();
                    }
                    else if (HdlShift.Find(ent.WorkGroup, ent.Shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                    {
                        shift = HdlShift.CurrentRow["PH_SHIFT"].ToTrim();
                        if (HdlShift.Find(ent.WorkGroup, shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                        {
                            ent.ShiftHours = HdlShift.CurrentRow["SHIFT_HRS"].ToDoubleNull();
                            ent.TimeIn = HdlShift.CurrentRow["TIMEIN"].ToTimeNull();
                            ent.TimeOut = HdlShift.CurrentRow["TIMEOUT"].ToTimeNull();
                            ent.AmTimeOut = HdlShift.CurrentRow["TO_AM"].ToTimeNull();
                            ent.PmTimeIn = HdlShift.CurrentRow["TI_PM"].ToTimeNull();
                        }
                        else if (TimeSheetToken.AutoPh == "1")
                        {
                            shift = "PH";
                            if (HdlShift.Find(ent.WorkGroup, shift, ent.Date.DayOfWeek.ToString().Substring(0, 3)))
                            {
                                ent.ShiftHours = HdlShift.CurrentRow["SHIFT_HRS"].ToDoubleNull();
                                ent.TimeIn = HdlShift.CurrentRow["TIMEIN"].ToTimeNull();
                                ent.TimeOut = HdlShift.CurrentRow["TIMEOUT"].ToTimeNull();
                                ent.AmTimeOut = HdlShift.CurrentRow["TO_AM"].ToTimeNull();
                                ent.PmTimeIn = HdlShift.CurrentRow["TI_PM"].ToTimeNull();
                            }
                        }
                    }
                }

                // Without both shift times there is nothing to write.
                if (ent.TimeIn == null || ent.TimeOut == null)
                {
                    return;
                }

                // Leave is summed in days: day-based leave counts as given, hour-based leave as a
                // fraction of the shift hours. E.g. 4 hours on an 8-hour shift adds 0.5; hour
                // leave is left out when ShiftHours is null.
                IEnumerable<LeaveEntity> leaves = HdlLeave.FindRange(ent.EmpNo, ent.Date);
                List<string> codes = new List<string>();
                List<string> ampms = new List<string>();
                // A total of exactly 1 leaves the row blank as a full leave day; exactly 0.5 fills
                // one half; any other total, including 0 when there is no leave, writes the full
                // shift times into both the raw and processed columns.
                double totalDay = 0;
                foreach (LeaveEntity leave in leaves)
                {
                    if (leave.Day > 0)
                    {
                        totalDay += leave.Day;
                    }
                    else if (ent.ShiftHours != null)
                    {
                        totalDay += leave.Hour / (double)ent.ShiftHours;
                    }

                    codes.Add(leave.LeaveCode);
                    ampms.Add(leave.AmPm);
                }

                // Full day ?
                if (totalDay != 1)
                {
                    // Half day ?
                    if (totalDay == 0.5)
                    {
                        // A half day writes the other half of the shift: AM leave gives PmTimeIn
                        // to TimeOut, PM leave gives TimeIn to AmTimeOut, taking the AM/PM value
                        // of the first leave only; both half-day times are required.
                        if (ent.PmTimeIn == null || ent.AmTimeOut == null)
                        {
                            return;
                        }
                        // Single half leave
                        if (ampms.Any())
                        {
                            string ampm = ampms.First();
                            if (ampm.ToUpper() == "AM")
                            {
                                dr["OTIMEIN"] = ent.PmTimeIn;
                                dr["OTIMEOUT"] = ent.TimeOut;
                                dr["TIMEIN"] = ent.PmTimeIn;
                                dr["TIMEOUT"] = ent.TimeOut;
                            }
                            else if (ampm.ToUpper() == "PM")
                            {
                                dr["OTIMEIN"] = ent.TimeIn;
                                dr["OTIMEOUT"] = ent.AmTimeOut;
                                dr["TIMEIN"] = ent.TimeIn;
                                dr["TIMEOUT"] = ent.AmTimeOut;
                            }
                        }
                    }
                    else
                    {
                        // Multiple partial leaves
                        dr["OTIMEIN"] = ent.TimeIn;
                        dr["OTIMEOUT"] = ent.TimeOut;
                        dr["TIMEIN"] = ent.TimeIn;
                        dr["TIMEOUT"] = ent.TimeOut;
                    }
                }
            }
        }

        /// <summary>
        /// Pair mode: the row for ent.Date takes RAW_TIME as time in and RAW_TIME2 as time out from
        /// that date's journal rows; with several rows the last non-empty value of each wins.
        /// Punches are not flagged here.
        /// </summary>
        private void WriteTimeInPair(Entity ent)
        {
            // TimeSheet Row
            DataRow drTimeSheet;
            if (HdlTimeSheet.Find(ent.EmpNo, ent.Date))
            {
                drTimeSheet = HdlTimeSheet.CurrentRow;
            }
            else
            {
                drTimeSheet = HdlTimeSheet.Table.NewRow();
                HdlTimeSheet.Table.Rows.Add(drTimeSheet);
                drTimeSheet["EMP_NO"] = ent.EmpNo;
                drTimeSheet["DATE"] = ent.Date;
                drTimeSheet["WDAY"] = ent.Date.DayOfWeek.ToString().Substring(0, 3);
                drTimeSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}", ent.EmpNo, ent.Date);
            }

            string empNoDetectProperty = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
            var queryDataRow = HdlJournal.Range(empNoDetectProperty, ent.Date, ent.Date);
            foreach (DataRow drJournal in queryDataRow)
            {
                if (!string.IsNullOrEmpty(drJournal["RAW_TIME"].ToTrim()))
                {
                    drTimeSheet["OTIMEIN"] = drJournal["RAW_TIME"].ToTime();
                }

                if (!string.IsNullOrEmpty(drJournal["RAW_TIME2"].ToTrim()))
                {
                    drTimeSheet["OTIMEOUT"] = drJournal["RAW_TIME2"].ToTime();
                }
            }
        }

        /// <summary>
        /// OddClockBreakline:
        /// Only apply if one side time is not blank
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="oddClockBreakline"></param>
        /// <param name="day2Breakline"></param>
        private void CheckOddClockBreakline(DataRow dr, TimeSpan? oddClockBreakline, TimeSpan day2Breakline)
        {
            // A row with a time in but no time out gets the lone punch moved to out when it lies
            // after the odd-clock breakline; times not after the window start count as next day.
            // E.g. start 06:00, breakline 14:00: 17:00 moves to out, 03:00 counts as 27:00 and
            // moves too, while 10:00 stays in.
            string propertyGrp = TimeSheetToken.PropertyGroup;
            string propertyMachine = TimeSheetToken.PropertyMachine;
            if (oddClockBreakline != null && !string.IsNullOrEmpty(dr["OTIMEIN"].ToTrim()) && string.IsNullOrEmpty(dr["OTIMEOUT"].ToTrim()))
            {
                TimeSpan timeIn = dr["OTIMEIN"].ToTime() > day2Breakline
                    ? dr["OTIMEIN"].ToTime()
                    : dr["OTIMEIN"].ToTime().Add(new TimeSpan(1, 0, 0, 0));

                if (timeIn > oddClockBreakline)
                {
                    dr["OTIMEOUT"] = dr["OTIMEIN"];
                    dr["OTIMEIN"] = DBNull.Value;
                }
            }
            // The second pair is checked the same way, only when both property tokens are set.
            if (!string.IsNullOrEmpty(propertyGrp) && !string.IsNullOrEmpty(propertyMachine) 
                && oddClockBreakline != null && 
                !string.IsNullOrEmpty(dr["OTIMEIN2"].ToTrim()) && string.IsNullOrEmpty(dr["OTIMEOUT2"].ToTrim()))
            {
                TimeSpan timeIn = dr["OTIMEIN2"].ToTime() > day2Breakline
                    ? dr["OTIMEIN2"].ToTime()
                    : dr["OTIMEIN2"].ToTime().Add(new TimeSpan(1, 0, 0, 0));

                if (timeIn > oddClockBreakline)
                {
                    dr["OTIMEOUT2"] = dr["OTIMEIN2"];
                    dr["OTIMEIN2"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Removes rows that no longer fit the day's shift layout before new rows are written. The
        /// comma-separated value from HdlTimeSheet.Locate is compared with the split-shift list:
        /// several entries that differ from it have each row deleted by shift code and the day's
        /// sum sheet deleted; a single entry on a split-shift day has its plain row deleted. Save
        /// then removes deleted rows from the database.
        /// </summary>
        private void Clean(Entity ent)
        {
            string shifts = HdlTimeSheet.Locate(ent.EmpNo, ent.Date);
            string[] split = shifts.Split(',');
            // Has more than 1 status
            if (split.Length > 1)
            {
                // Has more than 1 shift
                if (ent.SplitShift != shifts)
                {
                    // no shift
                    int i = 1;
                    foreach (var s in split)
                    {
                        string newShift = s;
                        // have same shift
                        if (split.Distinct().Count() == 1)
                        {
                            newShift = (i++).ToString(CultureInfo.InvariantCulture);
                        }

                        if (HdlTimeSheet.Find(ent.EmpNo, ent.Date, newShift))
                        {
                            HdlTimeSheet.CurrentRow.Delete();
                        }
                    }
                    // delete sum for same date
                    new SumSheetManager(CredentialToken).Delete(ent.EmpNo, ent.Date);
                }
            }
            else if (ent.IsSplitShift)
            {
                // Has same 1 shift
                if (HdlTimeSheet.Find(ent.EmpNo, ent.Date))
                {
                    // delete same date and shift
                    HdlTimeSheet.CurrentRow.Delete();
                }
            }
        }

        #endregion

        #region (+) Method's Save
        /// <summary>
        /// Sends the run's pending time-sheet changes: deletions first, by original ID; then each
        /// added or modified row is converted to a TimeSheetEntity, processed and inserted or
        /// updated, with the sum and weekly sheets updated from the result. Returns the processed
        /// sheets, or null when nothing was added or modified.
        /// </summary>
        protected virtual List<TimeSheetEntity> Save(Entity ent)
        {
            List<TimeSheetEntity> timeSheets = new List<TimeSheetEntity>();
            var hdl = (ITimeSheetHandler)new TimeSheetHandler(CredentialToken).LoadDll();
            // Deleted rows only keep their values in the Original version, which is why the ID is
            // read with DataRowVersion.Original.
            var dtDeleted = HdlTimeSheet.Table.GetChanges(DataRowState.Deleted);
            if (dtDeleted != null)
            {
                foreach (DataRow dr in dtDeleted.Rows)
                {
                    var timeSheet = new TimeSheetEntity
                    {
                        Id = dr["ID", DataRowVersion.Original].ToInt()
                    };
                    hdl.Delete(timeSheet, null);
                }
            }

            // GetChanges returns a copy, so the TIMEIN, TIMEOUT and meal values written below go
            // into the converted rows and not back into HdlTimeSheet.Table.
            var dt = HdlTimeSheet.Table.GetChanges(DataRowState.Added | DataRowState.Modified);
            if (dt == null)
            {
                return null;
            }
            // ToIEntity receives this single employee as its employee list, built from the entity
            // rather than queried again.
            List<EmpEntity> emps = new List<EmpEntity>
            {
                new EmpEntity
                {
                    EmpNo = ent.EmpNo,
                    EmpName = ent.EmpName,
                    DepartmentCode = ent.Department,
                    SectionCode = ent.Section,
                    CategoryCode = ent.Category,
                    CostCentreCode = ent.CostCentre,
                    PayType = ent.PayType,
                    PayGroup = ent.PayGroup,
                    TerminationDate = ent.TerminatedDate,
                    WorkGroup = ent.MainWorkGroup
                }
            };

            // Codes from the AdjustCategory categories are passed to every conversion.
            Lorrerex.Solution.Shared.Handlers.CodeHandler mgrCode = new Lorrerex.Solution.Shared.Handlers.CodeHandler(CredentialToken);
            var prm = new Lorrerex.Solution.TimeSheet.Params.CodeParam
            {
                Field = Lorrerex.Solution.TimeSheet.Params.CodeParam.Fields.MCode,
                Query =
                {
                    InCategory = TimeSheetToken.AdjustCategory.Split(',').ToList()
                }
            };
            DataTable dtCode = mgrCode.Get(prm);

            // Each row is converted through a one-row clone so ToIEntity sees exactly one row;
            // ImportRow keeps its Added or Modified state.
            DataTable dtNew = dt.Clone();

            List<TimeSheetEntity> entities = new List<TimeSheetEntity>();
            TimeSheetEntity prev = null;

            foreach (DataRow dr in dt.Rows)
            {
                bool isProcessed = false;

                // For import types a row with a STATUS is marked as processed, meaning it gets no
                // Insert or Update state below; TIMEIN and TIMEOUT are recomputed from the O-times
                // cut to whole minutes.
                if (Config.ImportType == ImportTypeValue.ImportRaw ||
                     Config.ImportType == ImportTypeValue.ImportCache ||
                     Config.ImportType == ImportTypeValue.ImportRawQuick)
                {
                    // have status
                    if (dr["STATUS"].ToTrim() != "")
                    {
                        isProcessed = true;
                    }

                    var otime = dr["OTIMEIN"].ToTimeNull();
                    var otime2 = dr["OTIMEOUT"].ToTimeNull();
                    // Quick mode treats a modified row as unchanged when both sides are blank or
                    // each O-time cut to whole minutes equals its processed time; a leave marker
                    // on the row or a leave found for the date keeps it in. E.g. OTIMEIN 08:01:40
                    // against TIMEIN 08:01 with both outs empty counts as unchanged.
                    if (Config.ProcessType == ProcessTypeValue.ProcessQuick && dr.RowState == DataRowState.Modified)
                    {
                        bool isBlank = false;
                        var date = dr["DATE"].ToDateTime();
                        var time = dr["TIMEIN"].ToTimeNull();
                        var time2 = dr["TIMEOUT"].ToTimeNull();
                        var isTimeBlank = (otime == null && time == null) || (otime != null && time != null && otime.Value.TotalMinutes.Floor().FromMins() == time.Value);
                        var isTime2Blank = (otime2 == null && time2 == null) || (otime2 != null && time2 != null && otime2.Value.TotalMinutes.Floor().FromMins() == time2.Value);
                        if (otime == null && time == null && otime2 == null && time2 == null) isBlank = true;
                        if (isTimeBlank && isTime2Blank) isBlank = true;
                        var isLeave = dr["LV"].ToTrim() != "";
                        if (isLeave)
                        {
                            isBlank = false;
                        }

                        if (isBlank)
                        {
                            var journal = HdlLeave.FindRange(ent.EmpNo, date, date);
                            var inLeave = journal.Item1;
                            if (inLeave)
                            {
                                isBlank = false;
                            }
                        }

                        if (isBlank)
                        {
                            isProcessed = true;
                        }
                    }
                    

                    if (otime != null)
                    {
                        dr["TIMEIN"] = otime.Value.TotalMinutes.Floor().FromMins();
                    }
                    else
                    {
                        dr["TIMEIN"] = DBNull.Value;
                    }

                    if (otime2 != null)
                    {
                        dr["TIMEOUT"] = otime2.Value.TotalMinutes.Floor().FromMins();
                    }
                    else
                    {
                        dr["TIMEOUT"] = DBNull.Value;
                    }

                    ImportMeal(dr);
                }
                else if (Config.ImportType == ImportTypeValue.ReprocessOnly && dr["STATUS"].ToTrim() != "" && dr["STATUS"].ToTrim() != "Pending")
                {
                    // ReprocessOnly leaves rows with any status other than Pending without an
                    // Insert or Update state; ReprocessAll sends them all.
                    isProcessed = true;
                }
                dtNew.Clear();
                dtNew.ImportRow(dr);
                TimeSheetEntity timeSheet = hdl.ToIEntity(dtNew, TimeSheetToken, emps, dtCode) as TimeSheetEntity;

                if (!isProcessed)
                {
                    if (dr.RowState == DataRowState.Added)
                    {
                        timeSheet.State = "Insert";
                    }
                    else if (dr.RowState == DataRowState.Modified)
                    {
                        timeSheet.State = "Update";
                    }
                }

                // Each entity is linked to the one converted before it, in table order.
                timeSheet.Previous = prev;
                entities.Add(timeSheet);
                prev = timeSheet;
            }

            foreach (TimeSheetEntity timeSheet in entities)
            {
                try
                {
                    // GenerateBlank rows are written as they are, without calendar data,
                    // processing or sum updates, and are not counted.
                    if (Config.ImportType == ImportTypeValue.GenerateBlank)
                    {
                        switch (timeSheet.State)
                        {
                            case "Insert":
                                hdl.Insert(timeSheet, null);
                                break;
                            case "Update":
                                hdl.Update(timeSheet, null);
                                break;
                        }
                        continue;
                    }

                    // Calendar values for the date are copied onto the entity before processing.
                    if (HdlCalendar.Find(ent.EmpNo, timeSheet.Date.Value))
                    {
                        timeSheet.Calendar.WorkGroup = HdlCalendar.CurrentRow["GROUP_CODE"].ToTrim();
                        timeSheet.Calendar.Shift = HdlCalendar.CurrentRow["SHIFT"].ToTrim();
                        timeSheet.Calendar.WorkCode = HdlCalendar.CurrentRow["WORKCODE"].ToTrim();

                        // With StDate set the work code can come from the work-day table for the
                        // date; with StDate 2 the lookup is per employment state, using _Blank
                        // when the employee has none.
                        if (!string.IsNullOrEmpty(TimeSheetToken.StDate))
                        {
                            string state = string.Empty;
                            if (TimeSheetToken.StDate == "2")
                            {
                                var paramEmp = new EmploymentParam
                                {
                                    Field = EmploymentParam.Fields.State,
                                    Query =
                                    {
                                        EmpNo = ent.EmpNo
                                    }
                                };

                                var admEmp = new Lorrerex.Solution.TimeSheet.Handlers.BaseHandler(CredentialToken).Get<EmploymentEntity>(paramEmp);
                                if (admEmp.Rows.Count > 0)
                                {
                                    state = admEmp.Rows[0]["State"].ToString();
                                }

                                if (string.IsNullOrEmpty(state))
                                {
                                    state = "_Blank";
                                }
                            }

                            var dtWorkDay = HdlWorkDay.Find(timeSheet.Date.Value, state);
                            if (dtWorkDay.Rows.Count > 0)
                            {
                                string workCode = dtWorkDay.Rows[0]["WORKCODE"].ToTrim();
                                if (!string.IsNullOrEmpty(workCode))
                                {
                                    timeSheet.Calendar.WorkCode = workCode;
                                }
                            }
                        }
                    }

                    // A missing period row clears Week.Period.
                    if (HdlEmpPeriod.Find(ent.EmpNo, timeSheet.Date.Value))
                    {
                        timeSheet.Week.WorkGroup = HdlEmpPeriod.CurrentRow["WORKGROUP"].ToTrim();
                        timeSheet.Week.Shift = HdlEmpPeriod.CurrentRow["SHIFT"].ToTrim();
                        timeSheet.Week.Period = HdlEmpPeriod.CurrentRow["PERIOD"].ToTrim();
                        timeSheet.Week.StartDate = HdlEmpPeriod.CurrentRow["START_DATE"].ToDate();
                        timeSheet.Week.EndDate = HdlEmpPeriod.CurrentRow["END_DATE"].ToDate();
                        timeSheet.Week.ProrateDate = HdlEmpPeriod.CurrentRow["PRORATE_DATE"].ToDate();
                        timeSheet.Week.ShiftHours = HdlEmpPeriod.CurrentRow["OT_MIN"].ToDoubleNull();
                    }
                    else
                    {
                        timeSheet.Week.Period = null;
                    }

                    // The entity is processed and checked for allowances; the result goes into the
                    // returned list and the sum and weekly sheets, while the state switch below
                    // writes timeSheet itself.
                    TimeSheetEntity ts2 = MgrProcess.Process(timeSheet);
                    CheckAllowance(ts2);

                    timeSheets.Add(ts2);

                    switch (timeSheet.State)
                    {
                        case "Insert":
                            hdl.Insert(timeSheet, null);
                            break;
                        case "Update":
                            hdl.Update(timeSheet, null);
                            break;
                    }

                    // A previous entity in RESUBMIT state is updated again after this one is
                    // written.
                    if (timeSheet.Previous != null && timeSheet.Previous.State == "RESUBMIT")
                    {
                        hdl.Update(timeSheet.Previous, null);
                    }

                    new SumSheetManager(CredentialToken, TimeSheetToken)
                        .Update(ts2);

                    new WeeklySheetManager(CredentialToken, TimeSheetToken)
                        .Update(ts2);
                }
                catch (Exception ex)
                {
                    // A failure in any step stores the message on the entity and still writes it
                    // and updates the sum and weekly sheets, so the row is kept with its error.
                    timeSheet.Error = ex.Message;

                    switch (timeSheet.State)
                    {
                        case "Insert":
                            hdl.Insert(timeSheet, null);
                            break;
                        case "Update":
                            hdl.Update(timeSheet, null);
                            break;
                    }

                    new SumSheetManager(CredentialToken, TimeSheetToken)
                       .Update(timeSheet);

                    new WeeklySheetManager(CredentialToken, TimeSheetToken)
                         .Update(timeSheet);
                }
            }

            // Resets every row state so the next Save does not resend these rows.
            HdlTimeSheet.Table.AcceptChanges();
            return timeSheets;
        }
        #endregion

        #region (+) Method's Save Job
        /// <summary>
        /// Builds job-sheet rows from the sheets Save returned. Import types first make sure every
        /// sheet has an ID, build rows either from in/out job punches when both indicator tokens
        /// are set or from the sheet times and punches, map codes and save; reprocess types only
        /// recompute hours of existing rows.
        /// </summary>
        protected virtual void RunJob(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            if (timesheets == null)
            {
                return;
            }

            if (Config.ImportType == ImportTypeValue.ImportRaw ||
                 Config.ImportType == ImportTypeValue.ImportCache ||
                 Config.ImportType == ImportTypeValue.ImportRawQuick)
            {
                GetEntityId(ent, timesheets);

                if (!string.IsNullOrEmpty(TimeSheetToken.InIndicator) && !string.IsNullOrEmpty(TimeSheetToken.OutIndicator))
                {
                    GetJob2(ent, timesheets);
                }
                else
                {
                    GetJobFromTimesheet(ent, timesheets);
                    GetJob(ent, timesheets);
                }

                MatchJob(ent);
                SaveJob();
            }
            else if (Config.ImportType == ImportTypeValue.ReprocessOnly || Config.ImportType == ImportTypeValue.ReprocessAll)
            {
                GetEntityId(ent, timesheets);
                GetJob3(ent, timesheets);
                SaveJob();
            }
        }

        /// <summary>
        /// Sheets inserted by Save may still lack an ID; the employee's sheets are reloaded from
        /// the day before DateFrom to DateTo and matched on date and shift.
        /// </summary>
        protected void GetEntityId(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            if (!timesheets.Any(e => e.Id == null))
            {
                return;
            }

            TimeSheetParam param = new TimeSheetParam
            {
                Query =
                {
                    GreaterEqualDate = Config.DateFrom.AddDays(-1), LesserEqualDate = ent.DateTo, EmpNo = ent.EmpNo
                },
                OrderBy = TimeSheetParam.OrderBys.EmpNo_Date
            };
            DataTable dtTimeSheet = new TimeSheetHandler(CredentialToken).Get(param);

            foreach (TimeSheetEntity timeSheet in timesheets)
            {
                if (timeSheet.Id != null)
                {
                    continue;
                }

                foreach (DataRow dr in dtTimeSheet.Rows)
                {
                    if (timeSheet.Date == dr["DATE"].ToDate() &&
                        timeSheet.Shift == dr["SHIFT"].ToTrim())
                    {
                        timeSheet.Id = dr["ID"].ToInt();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles sheets with only one of the two times: one job row is ensured at that punch, cut
        /// to whole minutes, coded from the journal punch at that time and filled by
        /// GetJobTimeLine. When a sheet has both times, a row left at the out time from that
        /// earlier state is removed unless it already has its own in and out.
        /// </summary>
        protected void GetJobFromTimesheet(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            timesheets = timesheets.OrderBy(k => k.Date);
            foreach (TimeSheetEntity timeSheet in timesheets)
            {
                // Add Job Time In Default
                int linkId = timeSheet.Id.Value;
                TimeSpan? timeInDefault = timeSheet.TimeInOriginal;
                TimeSpan? timeOutDefault = timeSheet.TimeOutOriginal;

                if (timeInDefault != null || timeOutDefault != null)
                {
                    if (timeInDefault == null || timeOutDefault == null)
                    {
                        timeInDefault = (timeInDefault ?? timeOutDefault).Value.TotalMinutes.Floor().FromMins();
                        if (!HdlJobSheet.Find(timeSheet.EmpNo, timeSheet.Date.Value, timeInDefault))
                        {
                            // Avoid Duplicate (Restrict to make sure only insert 1 row)
                            DataView dvJobSheet = new DataView(HdlJobSheet.Table)
                            {
                                RowFilter = string.Format("LINK_ID = '{0}'", timeSheet.Id)
                            };

                            // Only one job row per sheet is created on this path; an existing row
                            // with the sheet's LINK_ID blocks a new one.
                            if (dvJobSheet.Count <= 0)
                            {
                                DataRow drJobSheet = HdlJobSheet.Table.NewRow();
                                HdlJobSheet.Table.Rows.Add(drJobSheet);
                                drJobSheet["LINK_ID"] = linkId;
                                drJobSheet["EMP_NO"] = timeSheet.EmpNo;
                                drJobSheet["DATE"] = timeSheet.Date.Value;
                                drJobSheet["TIME"] = timeInDefault;
                                // Job-sheet keys take the form EMPNO_yyyyMMdd_time.
                                drJobSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", timeSheet.EmpNo, timeSheet.Date, timeInDefault);
                                var empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo)
                                                       ? ent.EmpNo
                                                       : ent.CardNo;
                                if (HdlJournal.Find(empNo, timeSheet.Date.Value, timeInDefault, false))
                                {
                                    drJobSheet["CODE"] = HdlJournal.CurrentRow["JOB_NO"].ToTrim();
                                    drJobSheet["JOB_NO"] = HdlJournal.CurrentRow["JOB_NO"].ToTrim();
                                    drJobSheet["ACTIVITY_NO"] = HdlJournal.CurrentRow["ACTIVITY_NO"].ToTrim();
                                    drJobSheet["TASK_NO"] = HdlJournal.CurrentRow["TASK_NO"].ToTrim();
                                }

                                GetJobTimeLine(1, timeSheet, timeSheet.EmpNo, timeSheet.Date.Value);
                            }
                        }

                    }
                    else
                    {
                        timeOutDefault = timeOutDefault.Value.TotalMinutes.Floor().FromMins();
                        if (HdlJobSheet.Find(timeSheet.EmpNo, timeSheet.Date.Value, timeOutDefault))
                        {
                            if (HdlJobSheet.CurrentRow["TIMEIN"].ToTimeNull() != null && HdlJobSheet.CurrentRow["TIMEOUT"].ToTimeNull() != null)
                            {
                                continue;
                            }
                            // The row is deleted and accepted locally, and HdlJobSheet.Clean is
                            // then called with a TIME condition for that out time.
                            HdlJobSheet.CurrentRow.Delete();
                            HdlJobSheet.Table.AcceptChanges();
                            HdlJobSheet.Clean(timeSheet.EmpNo, timeSheet.Date.Value, string.Format("and TIME = '{0}'", timeOutDefault));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds job segments for each sheet with both times: punches between time in and time
        /// out, where an out before the in means the next day, start a new segment whenever their
        /// job, activity and task change. Each segment gets a row at its punch time with SORT_NO in
        /// order, and GetJobTimeLine splits the day's figures; without any segment a default-job
        /// row at 00:00 is used.
        /// </summary>
        protected virtual void GetJob(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            timesheets = timesheets.OrderBy(k => k.Date);
            foreach (TimeSheetEntity timeSheet in timesheets)
            {
                ent.Date = timeSheet.Date.Value;

                // Leave Day?
                if (ent.IsPreSetShift && timeSheet.Leave.IsLeave)
                {
                    // On a leave day of a preset shift the default row at 00:00 is removed.
                    if(HdlJobSheet.Find(ent.EmpNo, ent.Date, DateTime.MinValue.TimeOfDay))
                    {
                        HdlJobSheet.Table.Rows[CurrentRowIndex].Delete();
                        HdlJobSheet.Table.AcceptChanges();
                        HdlJobSheet.Clean(ent.EmpNo, ent.Date);

                    }
                }

                int count = 0;
                int linkId = timeSheet.Id.Value;
                TimeSpan? timeIn = timeSheet.TimeInOriginal;
                TimeSpan? timeOut = timeSheet.TimeOutOriginal;
                if (timeIn != null && timeOut != null)
                {
                    DateTime fromTime = ent.Date.Add(timeIn.Value);
                    DateTime toTime = timeOut < timeIn ? ent.Date.AddDays(1).Add(timeOut.Value) : ent.Date.Add(timeOut.Value);

                    var empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                    var findJournal = HdlJournal.FindRange(empNo);
                    // Journal Found?
                    if (findJournal.Item1)
                    {
                        string lastCodeConcat = string.Empty;
                        for (int i = findJournal.Item2; i <= findJournal.Item3; i++)
                        {
                            var journalDateTime = HdlJournal.Table.Rows[i]["DATE_TIME"].ToDateTime();
                            var journalTime = HdlJournal.Table.Rows[i]["DATE_TIME"].ToTime();
                            var journalInOut = HdlJournal.Table.Rows[i]["IN_OUT"].ToTrim();
                            var journalJobNo = HdlJournal.Table.Rows[i]["JOB_NO"].ToTrim();
                            var journalActNo = HdlJournal.Table.Rows[i]["ACTIVITY_NO"].ToTrim();
                            var journalTaskNo = HdlJournal.Table.Rows[i]["TASK_NO"].ToTrim();
                            var journalReference = HdlJournal.Table.Rows[i]["RAW"].ToTrim();
                            var journalConcat = string.Format("{0}{1}{2}", journalJobNo, journalActNo, journalTaskNo);

                            journalTime = journalTime.TotalMinutes.Floor().FromMins();
                            if (journalDateTime > toTime)
                            {
                                break;
                            }

                            // With the InIndicator token set only In punches start segments.
                            if (!string.IsNullOrEmpty(TimeSheetToken.InIndicator) && journalInOut != TimeSheetToken.InIndicator)
                            {
                                continue;
                            }

                            // A punch carrying the default job indicator gets the employee's code
                            // named by DefaultJob, one of the EmpCodes column names.
                            if (!string.IsNullOrEmpty(TimeSheetToken.DefaultJobIndicator) && journalJobNo == TimeSheetToken.DefaultJobIndicator &&
                                EmpCodes.ContainsValue(TimeSheetToken.DefaultJob))
                            {
                                journalJobNo = GetCode(ent, TimeSheetToken.DefaultJob);
                            }

                            // A change of code starts a new segment only if the new code has a
                            // digit other than zero or it is the first; an all-zero code after a
                            // real one is skipped. E.g. codes 000, 000, A12 give segments 000 and
                            // A12.
                            if (lastCodeConcat != journalConcat)
                            {
                                if (journalConcat.Replace("0", "") != "" || lastCodeConcat == "")
                                {
                                    if (journalDateTime >= fromTime && journalDateTime <= toTime)
                                    {
                                        DataRow drJobSheet;
                                        if (HdlJobSheet.Find(ent.EmpNo, ent.Date, journalTime))
                                        {
                                            drJobSheet = HdlJobSheet.CurrentRow;
                                        }
                                        else
                                        {
                                            drJobSheet = HdlJobSheet.Table.NewRow();
                                            HdlJobSheet.Table.Rows.Add(drJobSheet);
                                            drJobSheet["LINK_ID"] = linkId;
                                            drJobSheet["EMP_NO"] = ent.EmpNo;
                                            drJobSheet["DATE"] = ent.Date;
                                            drJobSheet["TIME"] = journalTime;
                                            drJobSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", ent.EmpNo, ent.Date, journalTime);
                                            drJobSheet["REF_NO"] = journalReference;
                                        }
                                        drJobSheet["SORT_NO"] = count;
                                        drJobSheet["CODE"] = journalJobNo;
                                        drJobSheet["ACTIVITY_NO"] = journalActNo;
                                        drJobSheet["TASK_NO"] = journalTaskNo;
                                        lastCodeConcat = journalConcat;
                                        count++;
                                    }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(lastCodeConcat))
                        {
                            GetJobTimeLine(count, timeSheet, timeSheet.EmpNo, ent.Date);
                        }
                    }

                    // With no segment and a DefaultJob token a single row at 00:00 carries the
                    // employee codes; if that row already exists its hours are only recomputed.
                    if (count == 0 && !string.IsNullOrEmpty(TimeSheetToken.DefaultJob))
                    {
                        // Min = DateTime.MinValue.TimeOfDay
                        if (!HdlJobSheet.Find(ent.EmpNo, ent.Date, DateTime.MinValue.TimeOfDay))
                        {
                            DataRow drJobSheet = HdlJobSheet.Table.NewRow();
                            HdlJobSheet.Table.Rows.Add(drJobSheet);
                            drJobSheet["LINK_ID"] = linkId;
                            drJobSheet["EMP_NO"] = ent.EmpNo;
                            drJobSheet["DATE"] = ent.Date;
                            drJobSheet["TIME"] = DateTime.MinValue.TimeOfDay;
                            drJobSheet["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", ent.EmpNo, ent.Date, DateTime.MinValue.TimeOfDay);
                            drJobSheet["JOB_NO"] = GetCode(ent, TimeSheetToken.DefaultJob);
                            drJobSheet["ACTIVITY_NO"] = GetCode(ent, TimeSheetToken.DefaultActivity);
                            drJobSheet["TASK_NO"] = GetCode(ent, TimeSheetToken.DefaultTask);

                            GetJobTimeLine(1, timeSheet, timeSheet.EmpNo, ent.Date);
                        }
                        else
                        {
                            GetJobTimeLine2(0, timeSheet, timeSheet.EmpNo, ent.Date);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds job rows from paired In and Out job punches: an In opens a row keyed by KEY_IN,
        /// an Out closes the row opened by the previous In of the same job or opens its own, and
        /// GetJobTimeLine2 computes hours per row. E.g. In A 08:00, Out A 12:00, In B 13:00, Out B
        /// 17:00 give rows A 08:00–12:00 and B 13:00–17:00.
        /// </summary>
        protected virtual void GetJob2(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            timesheets = timesheets.OrderBy(k => k.Date);
            foreach (TimeSheetEntity timeSheet in timesheets)
            {
                ent.Date = timeSheet.Date.Value;

                int count = 0;
                int linkId = timeSheet.Id.Value;
                TimeSpan? timeIn = timeSheet.TimeInOriginal;
                TimeSpan? timeOut = timeSheet.TimeOutOriginal;
                if (timeIn != null && timeOut != null)
                {
                    DateTime fromTime = ent.Date.Add(timeIn.Value);
                    DateTime toTime = timeOut < timeIn ? ent.Date.AddDays(1).Add(timeOut.Value) : ent.Date.Add(timeOut.Value);

                    var empNo = string.IsNullOrEmpty(TimeSheetToken.ReadCardNo) ? ent.EmpNo : ent.CardNo;
                    var findJournal = HdlJournal.FindRange(empNo);
                    if (findJournal.Item1)
                    {
                        string journalConcatCode = string.Empty;
                        string journalConcatInOut = string.Empty;
                        int rowIndex = -1;
                        for (int i = findJournal.Item2; i <= findJournal.Item3; i++)
                        {
                            var journalDateTime = HdlJournal.Table.Rows[i]["DATE_TIME"].ToDateTime();
                            var journalTime = HdlJournal.Table.Rows[i]["DATE_TIME"].ToTime();
                            var journalInOut = HdlJournal.Table.Rows[i]["IN_OUT"].ToTrim();
                            var journalJobNo = HdlJournal.Table.Rows[i]["JOB_NO"].ToTrim();
                            var journalActNo = HdlJournal.Table.Rows[i]["ACTIVITY_NO"].ToTrim();
                            var journalTaskNo = HdlJournal.Table.Rows[i]["TASK_NO"].ToTrim();

                            journalTime = journalTime.TotalMinutes.Floor().FromMins();
                            if (journalDateTime > toTime)
                            {
                                break;
                            }

                            // A punch is only taken when its job or its in/out code differs from
                            // the last one taken, so repeated punches of the same kind are
                            // ignored.
                            if (journalJobNo != journalConcatCode || journalInOut != journalConcatInOut)
                            {
                                if (journalJobNo.Replace("0", "") != "" || journalConcatCode == "")
                                {
                                    if (journalDateTime >= fromTime && journalDateTime <= toTime)
                                    {
                                        DataRow drJobSheet;
                                        if (journalInOut == TimeSheetToken.InIndicator)
                                        {
                                            // The primary key is switched to KEY_IN before the
                                            // lookup, and a new row gets a KEY_IN in the same
                                            // employee_date_time form; KEY_OUT gets a placeholder
                                            // from the current clock and the counter until an Out
                                            // punch replaces it.
                                            HdlJobSheet.Table.PrimaryKey = new[] { HdlJobSheet.Table.Columns["KEY_IN"] };
                                            if (HdlJobSheet.Find(ent.EmpNo, ent.Date, journalTime))
                                            {
                                                drJobSheet = HdlJobSheet.CurrentRow;
                                            }
                                            else
                                            {
                                                drJobSheet = HdlJobSheet.Table.NewRow();
                                                HdlJobSheet.Table.Rows.Add(drJobSheet);
                                                drJobSheet["LINK_ID"] = linkId;
                                                drJobSheet["EMP_NO"] = ent.EmpNo;
                                                drJobSheet["DATE"] = ent.Date;
                                                drJobSheet["TIMEIN"] = journalTime;
                                                drJobSheet["KEY_IN"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", ent.EmpNo, ent.Date, journalTime);
                                                drJobSheet["KEY_OUT"] = string.Format("{0}_{1:yyyyMMdd}_{2:HHmmssfff}_{3}", ent.EmpNo, ent.Date, DateTime.Now, count);
                                            }
                                            // Remembered so a following Out of the same job closes
                                            // this row.
                                            rowIndex = HdlJobSheet.Table.Rows.IndexOf(drJobSheet);
                                            drJobSheet["CODE"] = journalJobNo;
                                            drJobSheet["ACTIVITY_NO"] = journalActNo;
                                            drJobSheet["TASK_NO"] = journalTaskNo;
                                        }
                                        else if (journalInOut == TimeSheetToken.OutIndicator)
                                        {
                                            // For an Out the key is switched to KEY_OUT; an
                                            // existing row keeps its times, otherwise TIMEOUT and
                                            // KEY_OUT are written on the reused or new row, and a
                                            // new row gets a placeholder KEY_IN.
                                            HdlJobSheet.Table.PrimaryKey = new[] { HdlJobSheet.Table.Columns["KEY_OUT"] };
                                            if (HdlJobSheet.Find(ent.EmpNo, ent.Date, journalTime))
                                            {
                                                drJobSheet = HdlJobSheet.CurrentRow;
                                            }
                                            else
                                            {
                                                if (journalConcatCode == journalJobNo && journalConcatInOut == TimeSheetToken.InIndicator)
                                                {
                                                    drJobSheet = HdlJobSheet.Table.Rows[rowIndex];
                                                }
                                                else
                                                {
                                                    drJobSheet = HdlJobSheet.Table.NewRow();
                                                    HdlJobSheet.Table.Rows.Add(drJobSheet);
                                                    drJobSheet["LINK_ID"] = linkId;
                                                    drJobSheet["EMP_NO"] = ent.EmpNo;
                                                    drJobSheet["DATE"] = ent.Date;
                                                    drJobSheet["KEY_IN"] = string.Format("{0}_{1:yyyyMMdd}_{2:HHmmssfff}_{3}", ent.EmpNo, ent.Date, DateTime.Now, count);
                                                }
                                                drJobSheet["TIMEOUT"] = journalTime;
                                                drJobSheet["KEY_OUT"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", ent.EmpNo, ent.Date, journalTime);
                                            }
                                            drJobSheet["CODE"] = journalJobNo;
                                            drJobSheet["ACTIVITY_NO"] = journalActNo;
                                            drJobSheet["TASK_NO"] = journalTaskNo;
                                        }

                                        journalConcatCode = journalJobNo;
                                        journalConcatInOut = journalInOut;
                                        count++;
                                    }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(journalConcatCode))
                        {
                            GetJobTimeLine2(count, timeSheet, timeSheet.EmpNo, ent.Date);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reprocess path: existing job rows are kept and only their hours are recomputed, except
        /// the default row of a preset-shift leave day, which is removed instead.
        /// </summary>
        protected void GetJob3(Entity ent, IEnumerable<TimeSheetEntity> timesheets)
        {
            timesheets = timesheets.OrderBy(k => k.Date);
            foreach (TimeSheetEntity timeSheet in timesheets)
            {
                ent.Date = timeSheet.Date.Value;
                // Leave Day?
                if (ent.IsPreSetShift && timeSheet.Leave.IsLeave)
                {
                    if (HdlJobSheet.Find(ent.EmpNo, ent.Date, DateTime.MinValue.TimeOfDay))
                    {
                        HdlJobSheet.Table.Rows[CurrentRowIndex].Delete();
                        HdlJobSheet.Table.AcceptChanges();
                        HdlJobSheet.Clean(ent.EmpNo, ent.Date);
                        continue;
                    }
                }

                GetJobTimeLine2(0, timeSheet, timeSheet.EmpNo, ent.Date);
            }
        }

        /// <summary>
        /// Only these four employee fields map to codes. Any other name gives an empty code.
        /// </summary>
        /// <summary>
        /// The employee code columns GetCode reads.
        /// </summary>
        protected static readonly Dictionary<string, string> EmpCodes = new Dictionary<string, string>
        {
            { "Branch", "BRANCH_CODE" }, { "Division", "DIVISION_CODE" }, { "CostCentre", "COST_CENTRE_CODE" }, { "Location", "LOCATION_CODE" }
        };

        /// <summary>
        /// Returns the employee's value for a column name from EmpCodes; any other name gives an
        /// empty string.
        /// </summary>
        protected virtual string GetCode(Entity ent, string empCode)
        {
            string code = string.Empty;

            switch (empCode)
            {
                case "BRANCH_CODE":
                    code = ent.Branch;
                    break;
                case "DIVISION_CODE":
                    code = ent.Division;
                    break;
                case "COST_CENTRE_CODE":
                    code = ent.CostCentre;
                    break;
                case "LOCATION_CODE":
                    code = ent.Location;
                    break;
            }

            return code;
        }

        /// <summary>
        /// Spreads the sheet's totals over its job rows. With count 1 the first row takes all
        /// figures, including the sheet's default times, and further rows are deleted. Otherwise
        /// each row runs from its own time to the next row's time, the last to the sheet's out
        /// time, hours are read from the sheet's time line with ReadTimeLine, and rounding
        /// differences go on the latest row with hours.
        /// </summary>
        protected void GetJobTimeLine(int count, TimeSheetEntity timesheet, string empNo, DateTime date)
        {
            // The view holds only this sheet's rows in SORT_NO then TIME order, which is the
            // segment order.
            DataView dv = new DataView(HdlJobSheet.Table)
            {
                RowFilter = string.Format("LINK_ID = '{0}'", timesheet.Id),
                Sort = "EMP_NO, DATE, SORT_NO, TIME"
            };

            // dv[0] needs at least one row for this sheet.
            if (count == 1)
            {
                if (timesheet.TimeInDefault != null)
                {
                    dv[0]["TIMEIN"] = timesheet.TimeInDefault;
                    dv[0]["TIME"] = timesheet.TimeInDefault;
                    dv[0]["KEY"] = string.Format("{0}_{1:yyyyMMdd}_{2:hhmmssfff}", empNo, date, timesheet.TimeInDefault);
                }
                if (timesheet.TimeOutDefault != null)
                {
                    dv[0]["TIMEOUT"] = timesheet.TimeOutDefault;
                }
                dv[0]["WK_HRS"] = timesheet.WorkHours;
                dv[0]["NM_HRS"] = timesheet.NormalHours;

                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.Items)
                {
                    dv[0][item.Key] = item.Value.Hour;
                }

                // Cross-night and early-in overtime are added on top of the plain overtime of the
                // same key.
                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.CrossNight.Items)
                {
                    dv[0][item.Key] = dv[0][item.Key].ToDouble() + item.Value.Hour;
                }

                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.EarlyIn.Items)
                {
                    dv[0][item.Key] = dv[0][item.Key].ToDouble() + item.Value.Hour;
                }

                // Day-rate, holiday and allowance values are only written where the job sheet has
                // a column of that name.
                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.Items)
                {
                    if (dv.Table.Columns.Contains(item.Key))
                    {
                        dv[0][item.Key] = item.Value.Hour;
                    }
                }

                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.PublicHoliday.Items)
                {
                    if (dv.Table.Columns.Contains(item.Key))
                    {
                        dv[0][item.Key] = item.Value.Hour;
                    }
                }

                foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Allowance.Items)
                {
                    if (dv.Table.Columns.Contains(item.Key))
                    {
                        dv[0][item.Key] = item.Value.Amount;
                    }
                }

                // Rows after the first are deleted when there are more than one.
                if (dv.Count != count)
                {
                    for (int i = dv.Count - 1; i > 0; i--)
                    {
                        dv[i].Delete();
                    }
                }
            }
            else
            {
                int? nmIndex = null;
                double sumWkHrs = 0, sumNmHrs = 0;
                Dictionary<string, double> sumOverTime = new Dictionary<string, double>();
                Dictionary<string, double> sumDayRate = new Dictionary<string, double>();
                Dictionary<string, double> sumPhRate = new Dictionary<string, double>();
                // Walks from the last segment back so each row can take the next row's start as
                // its end; a segment with no end or zero length gets zero hours.
                for (int i = dv.Count - 1; i >= 0; i--)
                {
                    dv[i]["TIMEIN"] = dv[i]["TIME"];
                    if (i == dv.Count - 1)
                    {
                        // The last segment ends at the sheet's out time unless it starts at that
                        // minute.
                        if (System.TimeSpan.FromMinutes(dv[i]["TIMEIN"].ToTime().TotalMinutes) != timesheet.TimeOutOriginal.Value.TotalMinutes.Floor().FromMins())
                        {
                            dv[i]["TIMEOUT"] = timesheet.TimeOutOriginal.Value.TotalMinutes.Floor().FromMins();
                        }
                    }
                    else
                    {
                        dv[i]["TIMEOUT"] = dv[i + 1]["TIME"].ToTime().TotalMinutes.Floor().FromMins();
                    }

                    var timeIn = dv[i]["TIMEIN"].ToTime();
                    var timeOut = dv[i]["TIMEOUT"].ToTimeNull();
                    if (timeOut == null || timeIn == timeOut)
                    {
                        dv[i]["WK_HRS"] = 0;
                        dv[i]["NM_HRS"] = 0;
                        continue;
                    }

                    dv[i]["WK_HRS"] = ReadTimeLine(timeIn, timeOut.Value, timesheet.TimeLine.WorkHrs);
                    dv[i]["NM_HRS"] = ReadTimeLine(timeIn, timeOut.Value, timesheet.TimeLine.NormalHrs);

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.Items)
                    {
                        dv[i][item.Key] = ReadTimeLine(timeIn, timeOut.Value, timesheet.TimeLine.Overtime.Items[item.Key]);
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.EarlyIn.Items)
                    {
                        dv[i][item.Key] = dv[i][item.Key].ToDouble() + ReadTimeLine(timeIn, timeOut.Value, timesheet.TimeLine.Overtime.EarlyIn.Items[item.Key]);
                    }

                    // Day and holiday rates go by share of work hours, rounded to four places,
                    // e.g. 2 of 8 work hours gives 0.25.
                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.Items)
                    {
                        if (item.Value.Hour > 0 && dv[i]["WK_HRS"].ToDouble() > 0 && timesheet.WorkHours > 0)
                        {
                            dv[i][item.Key] = Math.Round(dv[i]["WK_HRS"].ToDouble() / timesheet.WorkHours, 4, MidpointRounding.AwayFromZero);
                        }

                        if (sumDayRate.ContainsKey(item.Key))
                        {
                            sumDayRate[item.Key] += dv[i][item.Key].ToDouble();
                        }
                        else
                        {
                            sumDayRate[item.Key] = dv[i][item.Key].ToDouble();
                        }
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.PublicHoliday.Items)
                    {
                        if (item.Value.Hour > 0 && dv[i]["WK_HRS"].ToDouble() > 0 && timesheet.WorkHours > 0)
                        {
                            dv[i][item.Key] = Math.Round(dv[i]["WK_HRS"].ToDouble() / timesheet.WorkHours, 4, MidpointRounding.AwayFromZero);
                        }

                        if (sumPhRate.ContainsKey(item.Key))
                        {
                            sumPhRate[item.Key] += dv[i][item.Key].ToDouble();
                        }
                        else
                        {
                            sumPhRate[item.Key] = dv[i][item.Key].ToDouble();
                        }
                    }

                    sumWkHrs += dv[i]["WK_HRS"].ToDouble();
                    sumNmHrs += dv[i]["NM_HRS"].ToDouble();
                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.Items)
                    {
                        if (sumOverTime.ContainsKey(item.Key))
                        {
                            sumOverTime[item.Key] += dv[i][item.Key].ToDouble();
                        }
                        else
                        {
                            sumOverTime[item.Key] = dv[i][item.Key].ToDouble();
                        }
                    }

                    // The first row visited with hours is the latest one, which later absorbs the
                    // rounding difference.
                    if (nmIndex == null)
                    {
                        nmIndex = i;
                    }
                }

                if (nmIndex != null)
                {
                    int ii = nmIndex.Value;
                    // Keeps the row totals equal to the sheet: e.g. 8 work hours split into three
                    // rows of 2.666 sum to 7.998, so the latest row becomes 8 minus the others
                    // rounded to two places, 8 minus 5.33 = 2.67.
                    if (sumWkHrs != timesheet.WorkHours)
                    {
                        // subtract
                        var minus = Math.Round(sumWkHrs - dv[ii]["WK_HRS"].ToDouble(), 2, MidpointRounding.AwayFromZero);
                        dv[ii]["WK_HRS"] = timesheet.WorkHours - minus;
                    }

                    if (sumNmHrs != timesheet.NormalHours)
                    {
                        // subtract
                        var minus = Math.Round(sumNmHrs - dv[ii]["NM_HRS"].ToDouble(), 2, MidpointRounding.AwayFromZero);
                        dv[ii]["NM_HRS"] = timesheet.NormalHours - minus;
                    }

                    // Overtime is checked against plain plus early-in hours of the same key, the
                    // same pair summed per row above.
                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.Items)
                    {
                        if (sumOverTime[item.Key] != item.Value.Hour + timesheet.Overtime.EarlyIn.Items[item.Key].Hour)
                        {
                            // subtract
                            var minus = Math.Round(item.Value.Hour + timesheet.Overtime.EarlyIn.Items[item.Key].Hour - sumOverTime[item.Key], 2, MidpointRounding.AwayFromZero);
                            dv[ii][item.Key] = dv[ii][item.Key].ToDouble() + minus;
                        }
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.Items)
                    {
                        if (dv.Table.Columns.Contains(item.Key) && sumDayRate[item.Key] != item.Value.Hour)
                        {
                            var minus = Math.Round(item.Value.Hour - sumDayRate[item.Key], 2, MidpointRounding.AwayFromZero);
                            dv[ii][item.Key] = dv[ii][item.Key].ToDouble() + minus;
                        }
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.PublicHoliday.Items)
                    {
                        if (dv.Table.Columns.Contains(item.Key) && sumPhRate[item.Key] != item.Value.Hour)
                        {
                            var minus = Math.Round(item.Value.Hour - sumPhRate[item.Key], 2, MidpointRounding.AwayFromZero);
                            dv[ii][item.Key] = dv[ii][item.Key].ToDouble() + minus;
                        }
                    }

                    // Allowances go on the latest row with hours only.
                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Allowance.Items)
                    {
                        if (dv.Table.Columns.Contains(item.Key))
                        {
                            dv[ii][item.Key] = item.Value.Amount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes hours for every job row of the sheet that has both TIMEIN and TIMEOUT, reading
        /// them from the sheet's time line; a sheet with a single job row gets the full normal
        /// hours. Unlike GetJobTimeLine, no rounding difference is redistributed.
        /// </summary>
        protected void GetJobTimeLine2(int count, TimeSheetEntity timesheet, string empNo, DateTime date)
        {
            DataView dv = new DataView(HdlJobSheet.Table)
            {
                RowFilter = string.Format("LINK_ID='{0}'", timesheet.Id),
                Sort = "EMP_NO, DATE, TIME"
            };

            for (int i = 0; i < dv.Count; i++)
            {
                TimeSpan? timeIn = dv[i]["TIMEIN"].ToTimeNull();
                TimeSpan? timeOut = dv[i]["TIMEOUT"].ToTimeNull();

                if (timeIn != null && timeOut != null)
                {
                    dv[i]["WK_HRS"] = ReadTimeLine(timeIn.Value, timeOut.Value, timesheet.TimeLine.WorkHrs);
                    dv[i]["NM_HRS"] = ReadTimeLine(timeIn.Value, timeOut.Value, timesheet.TimeLine.NormalHrs);
                    if (dv.Count == 1)
                    {
                        dv[i]["NM_HRS"] = timesheet.NormalHours;
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.Items)
                    {
                        dv[i][item.Key] = ReadTimeLine(timeIn.Value, timeOut.Value, timesheet.TimeLine.Overtime.Items[item.Key]);
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Overtime.EarlyIn.Items)
                    {
                        dv[i][item.Key] = dv[i][item.Key].ToDouble() + ReadTimeLine(timeIn.Value, timeOut.Value, timesheet.TimeLine.Overtime.EarlyIn.Items[item.Key]);
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.Items)
                    {
                        if (item.Value.Hour > 0 && dv[i]["WK_HRS"].ToDouble() > 0 && timesheet.WorkHours > 0)
                        {
                            dv[i][item.Key] = Math.Round(dv[i]["WK_HRS"].ToDouble() / timesheet.WorkHours, 4, MidpointRounding.AwayFromZero);
                        }
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.DayRate.PublicHoliday.Items)
                    {
                        if (item.Value.Hour > 0 && dv[i]["WK_HRS"].ToDouble() > 0 && timesheet.WorkHours > 0)
                        {
                            dv[i][item.Key] = Math.Round(dv[i]["WK_HRS"].ToDouble() / timesheet.WorkHours, 4, MidpointRounding.AwayFromZero);
                        }
                    }

                    foreach (KeyValuePair<string, ComponentEntity> item in timesheet.Allowance.Items)
                    {
                        if (dv.Table.Columns.Contains(item.Key))
                        {
                            dv[0][item.Key] = item.Value.Amount;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Maps the job code of new, never-saved job rows to a job number from the JobNoKey code
        /// category. A comma-separated MCODE matches the code exactly, a single value matches when
        /// it contains the code, and the first match in name order wins; with no match the code
        /// itself is used. E.g. MCODE A1,A2 matches A2 but not A, while MCODE A12 matches A1.
        /// </summary>
        protected virtual void MatchJob(Entity ent)
        {
            DataTable dtChanges = HdlJobSheet.Table.GetChanges(DataRowState.Added | DataRowState.Modified);
            if (dtChanges == null)
            {
                return;
            }

            Lorrerex.Solution.TimeSheet.Handlers.CodeHandler hdl = new Lorrerex.Solution.TimeSheet.Handlers.CodeHandler(CredentialToken);
            DataTable dtJobMap = hdl.Get(new Lorrerex.Solution.TimeSheet.Params.CodeParam
            {
                Query =
                {
                    Category = TimeSheetToken.JobNoKey
                },
                OrderBy = Lorrerex.Solution.TimeSheet.Params.CodeParam.OrderBys.NameAsc
            });

            foreach (DataRow dr in dtChanges.Rows)
            {
                // Rows with a MODIFIED_DATE keep their job number.
                if (string.IsNullOrEmpty(dr["MODIFIED_DATE"].ToTrim()))
                {
                    string code = dr["CODE"].ToTrim();
                    if (!string.IsNullOrEmpty(code.Replace("0", "")))
                    {
                        List<DataRow> queryMap = dtJobMap.AsEnumerable().Where(x => x.Field<string>("MCODE").ToTrim().Contains(",") ? x.Field<string>("MCODE").ToTrim().Split(',').Contains(code) : x.Field<string>("MCODE").ToTrim().Contains(code)).ToList();
                        if (queryMap.Count > 0)
                        {
                            dr["JOB_NO"] = queryMap[0]["CODE"].ToTrim();
                        }
                        else
                        {
                            dr["JOB_NO"] = code;
                        }
                    }
                }
            }

            // GetChanges gave a copy, so the edited rows are merged back into the cached table.
            HdlJobSheet.Table.Merge(dtChanges);
        }

        /// <summary>
        /// Writes the added and modified job rows in DATE, EMP_NO, TIMEIN, TIMEOUT order and
        /// returns how many were sent. Zero-hour rows repeating the previous row's link, employee,
        /// date and job are dropped, as is a zero-hour first row followed by a row with the same
        /// values; rows with neither code nor job number are not written.
        /// </summary>
        protected int SaveJob()
        {
            DataTable dtChanges = HdlJobSheet.Table.GetChanges(DataRowState.Added | DataRowState.Modified);
            if (dtChanges == null)
            {
                return 0;
            }

            CheckJobAllowance(dtChanges);

            JobSheetAdapter adp = new JobSheetAdapter(DbPointer);

            int count = 0;
            DataTable dtNew = dtChanges.Clone();
            string lastLinkId = "";
            string lastEmpNo = "";
            string lastDate = "";
            string lastJobNo = "";
            bool isTop = true;

            // Sorting copies the rows into a new table, so the loop works on that copy while
            // inserts and updates go through the adapter.
            DataView dv = dtChanges.AsDataView();
            dv.Sort = "DATE,EMP_NO,TIMEIN,TIMEOUT";
            dtChanges = dv.ToTable();

            foreach (DataRow dr in dtChanges.Rows)
            {
                string codeConcat = dr["CODE"].ToTrim().Replace("0", "");
                // After a row is dropped the comparison values are cleared, so a saved row
                // followed by two equal zero-hour rows has the first of them dropped and the
                // second saved.
                if (!string.IsNullOrEmpty(lastLinkId) || !string.IsNullOrEmpty(lastEmpNo) || !string.IsNullOrEmpty(lastDate) || !string.IsNullOrEmpty(lastJobNo))
                {
                    string linkId = dr["LINK_ID"].ToTrim();
                    string empNo = dr["EMP_NO"].ToTrim();
                    string date = dr["DATE"].ToTrim();
                    string jobNo = dr["JOB_NO"].ToTrim();
                    if (linkId == lastLinkId && empNo == lastEmpNo && date == lastDate && jobNo == lastJobNo &&
                        dr["NM_HRS"].ToDouble() == 0 && dr["WK_HRS"].ToDouble() == 0)
                    {
                        lastLinkId = "";
                        lastEmpNo = "";
                        lastDate = "";
                        lastJobNo = "";
                        continue;
                    }
                }
                if (isTop)
                {
                    if (dtChanges.Rows.Count > 1)
                    {
                        string linkId = dr["LINK_ID"].ToTrim();
                        string empNo = dr["EMP_NO"].ToTrim();
                        string date = dr["DATE"].ToTrim();
                        string jobNo = dr["JOB_NO"].ToTrim();
                        string linkId2 = dtChanges.Rows[1]["LINK_ID"].ToTrim();
                        string empNo2 = dtChanges.Rows[1]["EMP_NO"].ToTrim();
                        string date2 = dtChanges.Rows[1]["DATE"].ToTrim();
                        string jobNo2 = dtChanges.Rows[1]["JOB_NO"].ToTrim();
                        if (linkId == linkId2 && empNo == empNo2 && date == date2 && jobNo == jobNo2 &&
                        dr["NM_HRS"].ToDouble() == 0 && dr["WK_HRS"].ToDouble() == 0)
                        {
                            continue;
                        }
                    }
                    isTop = false;
                }

                lastLinkId = dr["LINK_ID"].ToTrim();
                lastEmpNo = dr["EMP_NO"].ToTrim();
                lastDate = dr["DATE"].ToTrim();
                lastJobNo = dr["JOB_NO"].ToTrim();
                if (!string.IsNullOrEmpty(codeConcat) || !string.IsNullOrEmpty(dr["JOB_NO"].ToTrim()))
                {
                    dtNew.Clear();
                    dtNew.ImportRow(dr);

                    var entJobSheet = HdlJobSheet.ToEntity(dtNew);
                    // A row without an ID is inserted, otherwise updated.
                    if (entJobSheet.Id == null)
                    {
                        adp.Insert(entJobSheet);
                    }
                    else
                    {
                        adp.Update(entJobSheet);
                    }
                    count++;
                }
            }

            // Accepting the changes stops the same rows from being sent again.
            HdlJobSheet.Table.AcceptChanges();
            return count;
        }

        #endregion

        #region (+) Method's Breaks
        /// <summary>
        /// Fills BK_OUT and BK_IN from the row's OTHER_TIME list according to the MEAL_METHOD of
        /// its shift, when ImportBreak is on. Private uses time windows, SecondThird takes the
        /// second and third punches, InOut uses the bracketed IN_OUT codes; a method that does not
        /// parse leaves the row as it is.
        /// </summary>
        protected virtual void ImportMeal(DataRow dr)
        {
            if (Config.ImportBreak)
            {
                if (HdlShift.Find(dr["WORKGROUP"].ToTrim(), dr["SHIFT"].ToTrim(), dr["DATE"].ToDateTime().DayOfWeek.ToString().Substring(0, 3)))
                {
                    MealMethod mealMethod;
                    if (Enum.TryParse(HdlShift.CurrentRow["MEAL_METHOD"].ToTrim(), out mealMethod))
                    {
                        if (mealMethod == MealMethod.Private)
                        {
                            dr["BK_OUT"] = DBNull.Value;
                            dr["BK_IN"] = DBNull.Value;
                            var startMin = HdlShift.CurrentRow["MEAL_TI_START"].ToTimeNull();
                            var startMax = HdlShift.CurrentRow["MEAL_TI_END"].ToTimeNull();
                            var endMin = HdlShift.CurrentRow["MEAL_TO_START"].ToTimeNull();
                            var endMax = HdlShift.CurrentRow["MEAL_TO_END"].ToTimeNull();
                            // All four window bounds are needed; after the clearing above, a
                            // missing one leaves both break times empty.
                            if (startMin == null || startMax == null || endMin == null || endMax == null)
                            {
                                return;
                            }

                            var otherTimes = dr["OTHER_TIME"].ToTrim().Split(',').ToList();
                            // Punches are read in order: the first inside the MEAL_TO window goes
                            // to BK_OUT, and the first inside the MEAL_TI window goes to BK_IN and
                            // ends the scan.
                            foreach (var otherTime in otherTimes)
                            {
                                var time = otherTime.Contains('(')
                                               ? otherTime.Substring(0, otherTime.IndexOf("(")).ToTime()
                                               : otherTime.ToTimeNull();

                                // End Meal
                                if (time >= endMin && time <= endMax && string.IsNullOrEmpty(dr["BK_OUT"].ToTrim()))
                                {
                                    dr["BK_OUT"] = time;
                                }
                                    // Start Meal
                                else if (time >= startMin && time <= startMax && string.IsNullOrEmpty(dr["BK_IN"].ToTrim()))
                                {
                                    dr["BK_IN"] = time;
                                    return;
                                }
                            }
                        }
                        else if (mealMethod == MealMethod.SecondThird)
                        {
                            var otherTimes = dr["OTHER_TIME"].ToTrim().Split(',').ToList();
                            // Needs at least four punches, e.g. 08:00, 12:00, 13:00, 17:00 give
                            // BK_OUT 12:00 and BK_IN 13:00.
                            if (otherTimes.Count > 3)
                            {
                                string bkOut = otherTimes.ElementAt(1);
                                string bkIn = otherTimes.ElementAt(2);
                                dr["BK_OUT"] = bkOut.Contains('(')
                                               ? bkOut.Substring(0, bkOut.IndexOf("(")).ToTime()
                                               : bkOut.ToTimeNull();
                                dr["BK_IN"] = bkIn.Contains('(')
                                               ? bkIn.Substring(0, bkIn.IndexOf("(")).ToTime()
                                               : bkIn.ToTimeNull();
                            }
                        }
                        else if (mealMethod == MealMethod.InOut)
                        {
                            dr["BK_OUT"] = DBNull.Value;
                            dr["BK_IN"] = DBNull.Value;
                            var otherTimes = dr["OTHER_TIME"].ToTrim().Split(',').ToList();
                            foreach (var otherTime in otherTimes)
                            {
                                var inOut = string.Empty;
                                var time = default(TimeSpan);
                                if (otherTime.Contains('('))
                                {
                                    int start = otherTime.IndexOf("(");
                                    int end = otherTime.IndexOf(")");
                                    inOut = otherTime.Substring(start + 1, end - start - 1);
                                    time = otherTime.Substring(0, start).ToTime();
                                }
                                else
                                {
                                    time = otherTime.ToTime();
                                }

                                // The code between the brackets is compared with Config's break
                                // indicators and the first punch of each kind is kept; entries
                                // without a code match neither unless an indicator is empty.
                                if (inOut == Config.BreakOutIndicator)
                                {
                                    if (string.IsNullOrEmpty(dr["BK_OUT"].ToTrim()))
                                    {
                                        dr["BK_OUT"] = time;
                                    }
                                }
                                else if (inOut == Config.BreakInIndicator)
                                {
                                    if (string.IsNullOrEmpty(dr["BK_IN"].ToTrim()))
                                    {
                                        dr["BK_IN"] = time;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region (+) Method's Load
        /// <summary>
        /// Shifts this employee's cached punches by a per-country hour offset when the Country
        /// token is 1. The offsets come from the CTT code category: the first code whose DESC
        /// contains the punch's COUNTRY supplies CH hours, and DATE, RAW_TIME and TIME are rebuilt
        /// from the shifted DATE_TIME. E.g. CH -1 moves a 00:30 punch to 23:30 of the day before.
        /// </summary>
        private void LoadTimeByCountry(string empNo)
        {
            // Setting Timing
            if (TimeSheetToken.Country != "1")
            {
                return;
            }

            var countryParam = new Lorrerex.Solution.TimeSheet.Params.CodeParam
            {
                Field = Lorrerex.Solution.TimeSheet.Params.CodeParam.Fields.MCode,
                Query =
                {
                    Category = "CTT"
                }
            };

            DataTable dtCountry = new Lorrerex.Solution.TimeSheet.Handlers.CodeHandler(CredentialToken).Get(countryParam);

            if (dtCountry.Rows.Count == 0)
            {
                return;
            }

            DataView dv = dtCountry.AsDataView();

            foreach (DataRow dr in HdlJournal.Table.Rows)
            {
                if (dr["EMP_NO"].ToTrim() != empNo.ToTrim())
                {
                    continue;
                }
                string country = dr["COUNTRY"].ToTrim();
                if (!string.IsNullOrEmpty(country))
                {
                    // Single quotes are doubled so the country value stays inside the filter's
                    // string literal.
                    dv.RowFilter = "[DESC] like '%" + country.Replace("'", "''").ToTrim().ToLower() + "%'";
                    if (dv.Count > 0)
                    {
                        // A row that fails to convert is logged and left unshifted.
                        try
                        {
                            var hours = dv[0]["CH"].ToDouble();
                            dr["DATE_TIME"] = dr["DATE_TIME"].ToDateTime().AddHours(hours).ToDateTime();
                            dr["DATE"] = dr["DATE_TIME"].ToDate();
                            dr["RAW_TIME"] = dr["DATE_TIME"].ToTime();
                            dr["TIME"] = dr["DATE_TIME"].ToTime().TotalMinutes.Floor().FromMins();
                        }
                        catch(Exception ex)
                        {
                            LogUtil.WriteLog(ex.Message);
                        }
                    }
                }
            }
            // AcceptChanges makes the shifted values the baseline; a second call on the same
            // loaded journal would shift this employee's rows again.
            HdlJournal.Table.AcceptChanges();
        }

        /// <summary>
        /// Deletes terminated employees' records in the range through the adapter, only when the
        /// TerminatedRecordDelete token is 1; blankStatusOnly is passed on unchanged.
        /// </summary>
        public void DeleteTerminated(DateTime dateFrom, DateTime dateTo, bool blankStatusOnly)
        {
            if (TimeSheetToken.TerminatedRecordDelete == "1")
            {
                var adp = new TimeSheetAdapter(DbPointer);
                adp.DeleteTerminated(dateFrom, dateTo, blankStatusOnly);
            }
        }
    #endregion


    }
}
