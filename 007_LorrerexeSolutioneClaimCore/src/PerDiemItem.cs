/*
 * Maps the CLM_PER_DIEM table, where each row sets a per-diem amount for a country code over a
 * start date and an end date, with a day value and optional departure and return time windows. The
 * start and end dates are plain DateTime, so an unset one reads as DateTime.MinValue. The four
 * time bounds are nullable and read null when absent. No member checks that start precedes end, or
 * that a window's From comes before its To.
 */
using System;

using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Per Diem Setting
    /// </summary>
    [Lorrerex.eSolution.Class.Table("CLM_PER_DIEM")]
    [Description("Per Diem Table")]
    public class PerDiemItem
    {
        IEnumerable<PerDiemItem> itemPerDiem;

        /// <summary>
        /// Id Column
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("Id")]
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Country Code Column
        /// </summary>
        [Column("COUNTRY_CODE")]
        [Field("COUNTRY_CODE", false)]
        [Description("Country Code")]
        public string sCountryCode 
        {
            get;
            set;
        }

        /// <summary>
        /// Start Date Column
        /// </summary>
        [Column("START_DATE")]
        [Field("START_DATE", false)]
        [Description("Start Date")]
        public DateTime dtStartDate 
        {
            get;
            set;
        }

        /// <summary>
        /// End Date Column
        /// </summary>
        [Column("END_DATE")]
        [Field("END_DATE", false)]
        [Description("End Date")]
        public DateTime dtEndDate 
        {
            get;
            set;
        }

        /// <summary>
        /// Amount Column
        /// </summary>
        [Column("AMOUNT")]
        [Field("AMOUNT", false)]
        [Description("Amount")]
        public double dAmount
        {
            // dAmount starts at 0 and is stored as given, with no rounding and no sign check.
            get;
            set;
        }

        /// <summary>
        /// sDay is free text, and no format or range is enforced.
        /// </summary>
        [Column("DAY")]
        [Field("DAY", false)]
        [Description("Day")]
        public string sDay
        {
            get;
            set;
        }

        /// <summary>
        /// A departure window with a null From and a null To has neither bound set, and one bound
        /// may be null while the other has a value.
        /// </summary>
        [Column("DEPART_TIME_FROM")]
        [Field("DEPART_TIME_FROM", false)]
        [Description("Departure Time From")]
        public DateTime? dtDepartTimeFrom
        {
            get;
            set; 
        }

        [Column("DEPART_TIME_TO")]
        [Field("DEPART_TIME_TO", false)]
        [Description("Departure Time To")]
        public DateTime? dtDepartTimeTo
        {
            get;
            set;
        }

        /// <summary>
        /// The return bounds follow the same nullable rule as the departure bounds.
        /// </summary>
        [Column("RETURN_TIME_FROM")]
        [Field("RETURN_TIME_FROM", false)]
        [Description("Return Time From")]
        public DateTime? dtReturnTimeFrom
        {
            get;
            set;
        }

        [Column("RETURN_TIME_TO")]
        [Field("RETURN_TIME_TO", false)]
        [Description("Return Time To")]
        public DateTime? dtReturnTimeTo
        {
            get;
            set;
        }
    }
}
