/*
 * Maps one row of the BRIRENEX_TRANS_BREAK table, keyed by ID, recording an employee number, a
 * date, a work group, a shift, a link id, a code and a unit amount. Its setters call the
 * one-argument Set with the column name before storing the value, and the table and key go to the
 * base constructor. TimeBreakItem is a separate plain holder of employees and a date range, and it
 * derives from nothing and calls no Set.
 */
using System;

using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class TimeBreakEntity : BaseEntity
    {
        const string _table = "BRIRENEX_TRANS_BREAK";
        const string _key = "ID";

        private string _empNo = string.Empty;
        private DateTime? _date;
        private string _workGroup = string.Empty;
        private string _shift = string.Empty;
        private int? _linkId;
        private string _code = string.Empty;
        private double _unit;

        /// <summary>
        /// Id has no Set call, unlike the mapped properties below.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("EMP_NO", true)]
        public string EmpNo
        {
            get { return _empNo; }
            set
            {
                Set("EMP_NO");
                _empNo = value; 
            }
        }

        [Field("DATE", true)]
        public DateTime? Date
        {
            get { return _date; }
            set
            {
                Set("DATE");
                _date = value; 
            }
        }

        [Field("WORKGROUP", true)]
        public string WorkGroup
        {
            get { return _workGroup; }
            set
            {
                Set("WORKGROUP");
                _workGroup = value; 
            }
        }

        [Field("SHIFT", true)]
        public string Shift
        {
            get { return _shift; }
            set
            {
                Set("SHIFT");
                _shift = value; 
            }
        }

        [Field("LINK_ID", true)]
        public int? LinkId
        {
            get { return _linkId; }
            set
            {
                Set("LINK_ID");
                _linkId = value; 
            }
        }

        [Field("CODE", true)]
        public string Code
        {
            get { return _code; }
            set
            {
                Set("CODE");
                _code = value; 
            }
        }

        /// <summary>
        /// Unit is a non-nullable double, so it reads 0 before assignment, while Date and LinkId
        /// stay null.
        /// </summary>
        [Field("UNIT", true)]
        public double Unit
        {
            get { return _unit; }
            set
            {
                Set("UNIT");
                _unit = value; 
            }
        }

        public TimeBreakEntity() : base(_table, _key) { }
    }

    /// <summary>
    /// Employees is a single string and both dates are nullable, so an open start or end is null.
    /// Nothing here checks StartDate against EndDate.
    /// </summary>
    public class TimeBreakItem
    {
        public string Employees;
        public DateTime? StartDate;
        public DateTime? EndDate;
    }
}
