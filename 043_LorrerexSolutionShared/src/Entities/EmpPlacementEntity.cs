/*
 * Holds one EMP_PLACEMENT row keyed by ID: an employee, a placement number, start and end dates,
 * and benefit and leave schemes. Setters call Set with the column before storing the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMP_PLACEMENT.
    /// </summary>
    public class EmpPlacementEntity : BaseEntity
    {
        private const string _table = "EMP_PLACEMENT";
        private const string _key = "ID";

        public EmpPlacementEntity() : base(_table, _key) { }

        /// <summary>
        /// Id is a plain auto-property, so assigning it never calls Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// Unlike the other entities, the string fields here have no initialiser, so they read
        /// null, not empty, until assigned.
        /// </summary>
        private string _empNo;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _placementNo;
        [Field("PLACEMENT_NO")]
        public string PlacementNo { get => _placementNo; set { Set("PLACEMENT_NO"); _placementNo = value; } }

        /// <summary>
        /// StartDate and EndDate are set separately, and nothing here keeps the start on or before
        /// the end.
        /// </summary>
        private DateTime? _startDate;
        [Field("START_DATE")]
        public DateTime? StartDate { get => _startDate; set { Set("START_DATE"); _startDate = value; } }

        private DateTime? _endDate;
        [Field("END_DATE")]
        public DateTime? EndDate { get => _endDate; set { Set("END_DATE"); _endDate = value; } }

        private string _benefitScheme;
        [Field("BENEFIT_SCHEME")]
        public string BenefitScheme { get => _benefitScheme; set { Set("BENEFIT_SCHEME"); _benefitScheme = value; } }

        private string _leaveScheme;
        [Field("LEAVE_SCHEME")]
        public string LeaveScheme { get => _leaveScheme; set { Set("LEAVE_SCHEME"); _leaveScheme = value; } }
    }
}
