/*
 * Maps a PGRP_TRX row, keyed by ID, to a BaseEntity subclass with a year, a pay group, a period
 * label, three dates, two work-day figures and a total. The constructor gives the base its table
 * and key names. Every setter except Id's passes the column named in its Field attribute to
 * base.Set before assigning the value.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class PGrpTrxEntity : BaseEntity
    {
        private const string _table = "PGRP_TRX";
        private const string _key = "ID";
        
        #region Constructor

        public PGrpTrxEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// YEAR is an int? here, while EmpClaimEntity keeps its YEAR column as a string.
        /// </summary>
        private System.Nullable<int> _year;
        private System.Nullable<DateTime> _startDate;
        private System.Nullable<DateTime> _midDate;
        private System.Nullable<DateTime> _endDate;
        private System.Nullable<double> _workDay1;
        private System.Nullable<double> _workDay2;
        private System.Nullable<double> _total;
        /// <summary>
        /// PayGroup and Period start as string.Empty, while the numeric and date fields start as
        /// null.
        /// </summary>
        private string _payGroup = string.Empty;
        private string _period = string.Empty;
        
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }

        [Field("YEAR", true)]
        public System.Nullable<int> Year
        {
            get { return _year; }
            set { base.Set("YEAR"); _year = value; }
        }

        [Field("PAY_GROUP", true)]
        public string PayGroup
        {
            get { return _payGroup; }
            set { base.Set("PAY_GROUP"); _payGroup = value; }
        }

        [Field("PERIOD", true)]
        public string Period
        {
            get { return _period; }
            set { base.Set("PERIOD"); _period = value; }
        }

        /// <summary>
        /// The three dates are stored as assigned with no ordering check, so an EndDate earlier
        /// than StartDate is accepted.
        /// </summary>
        [Field("START_DATE", true)]
        public System.Nullable<DateTime> StartDate
        {
            get { return _startDate; }
            set { base.Set("START_DATE"); _startDate = value; }
        }

        [Field("MID_DATE", true)]
        public System.Nullable<DateTime> MidDate
        {
            get { return _midDate; }
            set { base.Set("MID_DATE"); _midDate = value; }
        }

        [Field("END_DATE", true)]
        public System.Nullable<DateTime> EndDate
        {
            get { return _endDate; }
            set { base.Set("END_DATE"); _endDate = value; }
        }

        [Field("WORK_DAY1", true)]
        public System.Nullable<double> WorkDay1
        {
            get { return _workDay1; }
            set { base.Set("WORK_DAY1"); _workDay1 = value; }
        }

        [Field("WORK_DAY2", true)]
        public System.Nullable<double> WorkDay2
        {
            get { return _workDay2; }
            set { base.Set("WORK_DAY2"); _workDay2 = value; }
        }

        /// <summary>
        /// Total is not computed from WorkDay1 and WorkDay2: with 10 and 11.5 assigned to them,
        /// Total stays null until it is set.
        /// </summary>
        [Field("TOTAL", true)]
        public System.Nullable<double> Total
        {
            get { return _total; }
            set { base.Set("TOTAL"); _total = value; }
        }

        #endregion
    }
}
