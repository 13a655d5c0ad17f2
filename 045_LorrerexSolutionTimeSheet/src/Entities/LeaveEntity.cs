/*
 * Maps one leave transaction row to a BaseEntity bound to the LEAV_TRX table, with ID as its key.
 * Each property except Id calls Set with its column name before storing the value. The employee
 * number maps to the EMPCODE column, not EMP_NO as in the journal and summary entities.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class LeaveEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "LEAV_TRX";
        private const String _key = "ID";
        /// <summary>
        /// Date is a non-nullable DateTime, so an entry whose Date was never assigned reads
        /// DateTime.MinValue instead of null.
        /// </summary>
        private DateTime _date;
        /// <summary>
        /// Day and Hour are plain doubles that start at 0, and they can be set independently.
        /// Nothing here keeps them consistent with each other.
        /// </summary>
        private Double _day;
        private Double _hour;
        private String _approved = String.Empty;
        private String _status = String.Empty;
        private String _empNo = String.Empty;
        private String _leaveCode = String.Empty;
        private String _amPm = String.Empty;
        #endregion

        #region Constructor
        public LeaveEntity() : base(_table, _key) { }
        #endregion

        #region Properties
        /// <summary>
        /// Assigning Id does not call Set, because it is an auto-property.
        /// </summary>
        [Field(_key, true, "", 0)]
        public Int32? Id { get; set; }

        [Field("APPROVED", true, "", 0)]
        public String Approved
        {
            get { return _approved; }
            set { Set("APPROVED"); _approved = value; }
        }

        [Field("STATUS", true, "", 0)]
        public String Status
        {
            get { return _status; }
            set { Set("STATUS"); _status = value; }
        }

        [Field("EMPCODE", true, "", 0)]
        public String EmpNo
        {
            get { return _empNo; }
            set { Set("EMPCODE"); _empNo = value; }
        }

        [Field("DATE", true, "", 0)]
        public DateTime Date
        {
            get { return _date; }
            set { Set("DATE"); _date = value; }
        }

        [Field("LEAVE_CODE", true, "", 0)]
        public String LeaveCode
        {
            get { return _leaveCode; }
            set { Set("LEAVE_CODE"); _leaveCode = value; }
        }

        [Field("AM_PM", true, "", 0)]
        public String AmPm
        {
            get { return _amPm; }
            set { Set("AM_PM"); _amPm = value; }
        }

        [Field("DAY", true, "", 0)]
        public Double Day
        {
            get { return _day; }
            set { Set("DAY"); _day = value; }
        }

        [Field("HOUR", true, "", 0)]
        public Double Hour
        {
            get { return _hour; }
            set { Set("HOUR"); _hour = value; }
        }
        #endregion
    }
}
