/*
 * Maps one row of BRIRENEX_PERIOD_EMP, keyed by ID, through BaseEntity. Each row ties an employee
 * number to a period and year, with start, end and prorate dates plus shift and work group. Each
 * setter passes its column name to Set before storing. Strings start empty, while the dates and
 * OtMin start null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class EmpPeriodEntity : BaseEntity
    {
        const string _table = "BRIRENEX_PERIOD_EMP";
        const string _key = "ID";

        public EmpPeriodEntity() : base(_table, _key) { }

        int? _id = null;
        /// <summary>
        /// Unlike the auto-property Id of the other entities, this Id has a backing field, and its
        /// setter passes the _key constant, ID, to Set.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get { return _id; } set { Set(_key); _id = value; } }

        string _empNo = string.Empty;
        /// <summary>
        /// EmpNo and Period are the only two columns given a label and a sequence number, 1 and 2.
        /// </summary>
        [Field("EMP_NO", true, "EmpNo", 1)]
        public string EmpNo { get { return _empNo; } set { Set("EMP_NO"); _empNo = value; } }

        string _period = string.Empty;
        [Field("PERIOD", true, "Period", 2)]
        public string Period { get { return _period; } set { Set("PERIOD"); _period = value; } }

        string _year = string.Empty;
        /// <summary>
        /// Year is held as a string, not a number.
        /// </summary>
        [Field("YEAR", true)]
        public string Year { get { return _year; } set { Set("YEAR"); _year = value; } }

        string _category = string.Empty;
        [Field("CATEGORY", true)]
        public string Category { get { return _category; } set { Set("CATEGORY"); _category = value; } }

        DateTime? _startDate = null;
        [Field("START_DATE", true)]
        public DateTime? StartDate { get { return _startDate; } set { Set("START_DATE"); _startDate = value; } }

        DateTime? _endDate = null;
        [Field("END_DATE", true)]
        public DateTime? EndDate { get { return _endDate; } set { Set("END_DATE"); _endDate = value; } }

        DateTime? _prorateDate = null;
        [Field("PRORATE_DATE", true)]
        public DateTime? ProrateDate { get { return _prorateDate; } set { Set("PRORATE_DATE"); _prorateDate = value; } }

        double? _otMin = null;
        [Field("OT_MIN", true)]
        public double? OtMin { get { return _otMin; } set { Set("OT_MIN"); _otMin = value; } }

        string _shift = string.Empty;
        [Field("SHIFT", true)]
        public string Shift { get { return _shift; } set { Set("SHIFT"); _shift = value; } }

        string _workGroup = string.Empty;
        [Field("WORKGROUP", true)]
        public string WorkGroup { get { return _workGroup; } set { Set("WORKGROUP"); _workGroup = value; } }
    }
}
