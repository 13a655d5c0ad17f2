/*
 * Holds one EMP_CLD row keyed by ID: an employee number, a date and a work code. Setters call Set
 * with the column before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// One employee's day in the roster, a row of EMP_CLD.
    /// </summary>
    public class CalendarEntity : BaseEntity
    {
        private const string _table = "EMP_CLD";
        private const string _key = "ID";

        public CalendarEntity() : base(_table, _key) { }

        [Field("ID")]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        /// <summary>
        /// Date is a full DateTime, and nothing here removes its time part before storing.
        /// </summary>
        private DateTime? _date;
        [Field("DATE")]
        public DateTime? Date { get => _date; set { Set("DATE"); _date = value; } }

        private string _workCode = string.Empty;
        [Field("WORKCODE")]
        public string WorkCode { get => _workCode; set { Set("WORKCODE"); _workCode = value; } }
    }
}
