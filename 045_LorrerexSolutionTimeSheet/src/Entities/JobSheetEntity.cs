/*
 * Maps one row of BRIRENEX_TRANS_JOB, keyed by ID, through BaseEntity. A row holds an employee
 * number, a date, time in and out, hours, job reference numbers and status strings. Column setters
 * pass a column name to Set before storing the value. Beside the columns, each entity carries
 * three in-memory breakdowns, Overtime, DayRate and Allowance. Each is created with the entity and
 * exposed a second time through a read-only property tagged with a Group attribute. Their Items
 * dictionaries map a string key to a ComponentEntity and start empty. A separate JobSheetItem
 * class holds an employee string, a date range and a status.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class JobSheetEntity : BaseEntity
    {
        const string _table = "BRIRENEX_TRANS_JOB";
        const string _key = "ID";

        /// <summary>
        /// The default constructor binds to BRIRENEX_TRANS_JOB. The second constructor lets a
        /// caller bind the same properties to any other table and key column.
        /// </summary>
        public JobSheetEntity() : base(_table, _key) { }
        public JobSheetEntity(string table, string key) : base(table, key) { }

        [Field("ID", true)]
        public int? Id { get; set; }

        string _empNo = string.Empty;
        [Field("EMP_NO", true)]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }

        DateTime? _date = null;
        [Field("DATE", true)]
        public DateTime? Date { get { return _date; } set { Set("DATE"); _date = value; } }

        int? _linkId = null;
        [Field("LINK_ID", true)]
        public int? LinkId { get { return _linkId; } set { Set("LINK_ID"); _linkId = value; } }

        TimeSpan? _timeIn = null;
        [Field("TIMEIN", true)]
        public TimeSpan? TimeIn { get { return _timeIn; } set { Set("TIMEIN"); _timeIn = value; } }

        TimeSpan? _timeOut = null;
        [Field("TIMEOUT", true)]
        public TimeSpan? TimeOut { get { return _timeOut; } set { Set("TIMEOUT"); _timeOut = value; } }

        /// <summary>
        /// WorkHours and NormalHours are non-nullable doubles, so an unset row reads 0 rather than
        /// null.
        /// </summary>
        double _workHours = 0;
        [Field("WK_HRS", true)]
        public double WorkHours { get { return _workHours; } set { Set("WK_HRS"); _workHours = value; } }

        double _normalHours = 0;
        [Field("NM_HRS", true)]
        public double NormalHours { get { return _normalHours; } set { Set("NM_HRS"); _normalHours = value; } }

        string _disabled = string.Empty;
        [Field("DISABLED", true)]
        public string Disabled { get { return _disabled; } set { Set("DISABLED"); _disabled = value; } }

        string _error = string.Empty;
        [Field("ERROR", true)]
        public string Error { get { return _error; } set { Set("ERROR"); _error = value; } }

        string _jobNo = string.Empty;
        [Field("JOB_NO", true)]
        public string JobNo { get { return _jobNo; } set { Set("JOB_NO"); _jobNo = value; } }

        string _activityNo = string.Empty;
        [Field("ACTIVITY_NO", true)]
        public string ActivityNo { get { return _activityNo; } set { Set("ACTIVITY_NO"); _activityNo = value; } }

        string _taskNo = string.Empty;
        [Field("TASK_NO", true)]
        public string TaskNo { get { return _taskNo; } set { Set("TASK_NO"); _taskNo = value; } }

        string _refNo = string.Empty;
        [Field("REF_NO", true)]
        public string RefNo { get { return _refNo; } set { Set("REF_NO"); _refNo = value; } }

        string _serialNo = string.Empty;
        [Field("SERIAL_NO", true)]
        public string SerialNo { get { return _serialNo; } set { Set("SERIAL_NO"); _serialNo = value; } }

        string _clientNo = string.Empty;
        [Field("CLIENT_NO", true)]
        public string ClientNo { get { return _clientNo; } set { Set("CLIENT_NO"); _clientNo = value; } }

        string _remark = string.Empty;
        [Field("REMARK", true)]
        public string Remark { get { return _remark; } set { Set("REMARK"); _remark = value; } }

        TimeSpan? _time = null;
        [Field("TIME", true)]
        public TimeSpan? Time { get { return _time; } set { Set("Time"); _time = value; } }

        string _code = string.Empty;
        [Field("CODE", true)]
        public string Code { get { return _code; } set { Set("CODE"); _code = value; } }

        DateTime? _modifiedDate = null;
        [Field("MODIFIED_DATE", true)]  
        public DateTime? ModifiedDate { get { return _modifiedDate; } set { Set("MODIFIED_DATE"); _modifiedDate = value; } }

        int? _stage = null;
        /// <summary>
        /// Stage has no Field attribute and no Set call, unlike the column properties.
        /// </summary>
        public int? Stage { get { return _stage; } set { _stage = value; } }

        #region overtime

        /// <summary>
        /// Overtime is a public field created with the entity, and _Overtime returns that same
        /// instance, so changes made through either name are shared. If the field is reassigned,
        /// _Overtime returns the new object.
        /// </summary>
        public OT Overtime = new OT();
        [Group("Overtime")]
        public OT _Overtime { get { return Overtime; }}
      
        /// <summary>
        /// OT keeps three hour figures, Hours, HoursNoRound and HoursNoMinusLate, all starting at
        /// 0. It also has a nullable TimeSpan, an empty Items dictionary and a CrossNight part of
        /// the same shape without the two extra hour figures.
        /// </summary>
        public class OT
        {
            public TimeSpan? TimeSpan { get; set; }
            public double Hours { get; set; }
            public double HoursNoRound { get; set; }
            public double HoursNoMinusLate { get; set; }
            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();

            public OTType CrossNight = new OTType();
        }

        public class OTType
        {
            public TimeSpan? TimeSpan { get; set; }
            public double Hours { get; set; }
            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

        #endregion overtime

        #region dayrate

        /// <summary>
        /// DayRate follows the same pattern as Overtime: one DR instance is created with the entity
        /// and returned by _DayRate.
        /// </summary>
        public DR DayRate = new DR();

        [Group("DayRate")]
        public DR _DayRate { get { return DayRate; } }

        /// <summary>
        /// DR has no hours of its own, only its Items dictionary and a PublicHoliday part that adds
        /// a TimeSpan and hours.
        /// </summary>
        public class DR
        {
            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
            public DRType PublicHoliday = new DRType();
        }

        public class DRType
        {
            public TimeSpan? TimeSpan { get; set; }
            public double Hours { get; set; }
            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

        #endregion dayrate

        #region allowance

        /// <summary>
        /// Allowance and _Allowance share one ALW instance in the same way.
        /// </summary>
        public ALW Allowance = new ALW();

        [Group("Allowance")]
        public ALW _Allowance { get { return Allowance; } }

        public class ALW
        {
            public TimeSpan? TimeSpan { get; set; }
            public double Hours { get; set; }
            public Dictionary<string, ComponentEntity> Items = new Dictionary<string, ComponentEntity>();
        }

        #endregion allowance
    }

    /// <summary>
    /// JobSheetItem does not derive from BaseEntity and uses public fields. Employees is a single
    /// string, and every field starts null.
    /// </summary>
    public class JobSheetItem
    {
        public string Employees;
        public DateTime? StartDate;
        public DateTime? EndDate;
        public string Status;
    }
}
