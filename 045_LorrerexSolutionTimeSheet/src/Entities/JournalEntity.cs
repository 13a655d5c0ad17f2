/*
 * Represents one clock entry in the journal table as a BaseEntity, with the table name and ID key
 * passed up from the constructor. All backing fields are grouped at the top, and each mapped
 * property except Id reads its field and, when written, calls Set with its column name first.
 * Strings start empty, nullable dates and ids start as null, and Temperature starts at 0.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// A single clock entry stored in BRIRENEX_JOURNAL. As in the other entities, each mapped setter
    /// calls Set with its column name before storing the value.
    /// </summary>
    public class JournalEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "BRIRENEX_JOURNAL";
        private const String _key = "ID";
        /// <summary>
        /// DateTime and DateTime2 are separate nullable timestamps mapped to DATE_TIME and
        /// DATE_TIME2, and nothing in this class relates one to the other.
        /// </summary>
        private DateTime? _dateTime;
        private DateTime? _dateTime2;
        private Int32? _imageId;
        private DateTime? _importedDateTime;
        private String _empNo = String.Empty;
        private String _cardNo = String.Empty;
        private String _inOut = String.Empty;
        private String _jobNo = String.Empty;
        private String _activityNo = String.Empty;
        private String _taskNo = String.Empty;
        private String _line = String.Empty;
        private String _code = String.Empty;
        private String _raw = String.Empty;
        private String _location = String.Empty;
        private String _latitude = String.Empty;
        private String _longitude = String.Empty;
        private String _shift = String.Empty;
        private String _ip = String.Empty;
        private String _deviceId = String.Empty;
        private String _country = String.Empty;
        /// <summary>
        /// Temperature is nullable yet initialized to 0, so a newly created entry reads 0 rather
        /// than null until the property is assigned.
        /// </summary>
        private Double? _temperature = 0;        
        #endregion

        #region Constructor
        public JournalEntity() : base(_table, _key) { }

        #endregion

        #region Properties
        /// <summary>
        /// Id is an auto-property, so assigning it does not call Set, unlike every other mapped
        /// property in this class.
        /// </summary>
        [Field(_key, true, "", 0)]
        public Int32? Id { get; set; }

        /// <summary>
        /// EmpNo and CardNo are the only attributes here with a non-zero fourth argument, 1 and 2.
        /// EmpNo passes its own property name as the third argument through nameof, so renaming the
        /// property changes that text as well.
        /// </summary>
        [Field("EMP_NO", true, nameof(EmpNo), 1)]
        public String EmpNo
        {
            get { return _empNo; }
            set { Set("EMP_NO"); _empNo = value; }
        }

        /// <summary>
        /// The third attribute argument here is BatchNo, which differs from both the property name
        /// CardNo and the column CARD_NO.
        /// </summary>
        [Field("CARD_NO", true, "BatchNo", 2)]
        public String CardNo
        {
            get { return _cardNo; }
            set { Set("CARD_NO"); _cardNo = value; }
        }

        [Field("DATE_TIME", true, "", 0)]
        public DateTime? DateTime
        {
            get { return _dateTime; }
            set { Set("DATE_TIME"); _dateTime = value; }
        }

        [Field("DATE_TIME2", true, "", 0)]
        public DateTime? DateTime2
        {
            get { return _dateTime2; }
            set { Set("DATE_TIME2"); _dateTime2 = value; }
        }

        [Field("IN_OUT", true, "", 0)]
        public String InOut
        {
            get { return _inOut; }
            set { Set("IN_OUT"); _inOut = value; }
        }

        /// <summary>
        /// JobNo, ActivityNo and TaskNo carry the texts Project, Activity and Task as their third
        /// attribute argument, while keeping 0 as the fourth.
        /// </summary>
        [Field("JOB_NO", true, "Project", 0)]
        public String JobNo
        {
            get { return _jobNo; }
            set { Set("JOB_NO"); _jobNo = value; }
        }

        [Field("ACTIVITY_NO", true, "Activity", 0)]
        public String ActivityNo
        {
            get { return _activityNo; }
            set { Set("ACTIVITY_NO"); _activityNo = value; }
        }

        [Field("TASK_NO", true, "Task", 0)]
        public String TaskNo
        {
            get { return _taskNo; }
            set { Set("TASK_NO"); _taskNo = value; }
        }

        [Field("LINE", true, "", 0)]
        public String Line
        {
            get { return _line; }
            set { Set("LINE"); _line = value; }
        }

        [Field("CODE", true, "", 0)]
        public String Code
        {
            get { return _code; }
            set { Set("CODE"); _code = value; }
        }

        [Field("RAW", true, "", 0)]
        public String Raw
        {
            get { return _raw; }
            set { Set("RAW"); _raw = value; }
        }

        [Field("LOCATION", true, "", 0)]
        public String Location
        {
            get { return _location; }
            set { Set("LOCATION"); _location = value; }
        }

        /// <summary>
        /// Latitude and Longitude are stored as strings, so this class enforces no numeric range or
        /// format on them.
        /// </summary>
        [Field("LATITUDE", true, "", 0)]
        public String Latitude
        {
            get { return _latitude; }
            set { Set("LATITUDE"); _latitude = value; }
        }

        [Field("LONGITUDE", true, "", 0)]
        public String Longitude
        {
            get { return _longitude; }
            set { Set("LONGITUDE"); _longitude = value; }
        }

        [Field("SHIFT", true, "", 0)]
        public String Shift
        {
            get { return _shift; }
            set { Set("SHIFT"); _shift = value; }
        }

        [Field("IP", true, "", 0)]
        public String Ip
        {
            get { return _ip; }
            set { Set("IP"); _ip = value; }
        }

        [Field("DEVICE_ID", true, "", 0)]
        public String DeviceId
        {
            get { return _deviceId; }
            set { Set("DEVICE_ID"); _deviceId = value; }
        }

        [Field("IMAGE_ID", true, "", 0)]
        public Int32? ImageId
        {
            get { return _imageId; }
            set { Set("IMAGE_ID"); _imageId = value; }
        }

        [Field("COUNTRY", true, "", 0)]
        public String Country
        {
            get { return _country; }
            set { Set("COUNTRY"); _country = value; }
        }

        /// <summary>
        /// ImportedDateTime is a nullable timestamp held separately from DateTime and DateTime2,
        /// and this class never fills it in by itself.
        /// </summary>
        [Field("IMPORTED_DATETIME", true, "", 0)]
        public DateTime? ImportedDateTime
        {
            get { return _importedDateTime; }
            set { Set("IMPORTED_DATETIME"); _importedDateTime = value; }
        }

        [Field("TEMPERATURE", true, "", 0)]
        public Double? Temperature
        {
            get { return _temperature; }
            set { Set("TEMPERATURE"); _temperature = value; }
        }


        #endregion
    }
}
