/*
 * Holds one pay period row as a BaseEntity bound to the period table, with ID as its key. Unlike
 * the journal, leave, ratio and summary entities, Id here has a backing field and its setter calls
 * Set, so every property, the key included, goes through Set when written.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// A pay period row in BRIRENEX_PERIOD, holding year, period code, category and a date range with an
    /// optional prorate date.
    /// </summary>
    public class PeriodEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "BRIRENEX_PERIOD";
        private const String _key = "ID";
        private Int32? _id;
        /// <summary>
        /// Year is kept as a string, like Period, so the class accepts any text and applies no
        /// numeric check.
        /// </summary>
        private String _year = String.Empty;
        private String _period = String.Empty;
        private String _category = String.Empty;
        /// <summary>
        /// StartDate, EndDate and ProrateDate are all nullable and are not checked against each
        /// other, so an EndDate earlier than StartDate is not rejected here.
        /// </summary>
        private DateTime? _startDate;
        private DateTime? _endDate;
        private DateTime? _prorateDate;
        #endregion

        #region Constructor
        public PeriodEntity() : base(_table, _key) { }
        #endregion

        #region Properties
        [Field(_key, true, "", 0)]
        public Int32? Id
        {
            get { return _id; }
            set { Set(_key); _id = value; }
        }

        [Field("YEAR", true, "", 0)]
        public String Year
        {
            get { return _year; }
            set { Set("YEAR"); _year = value; }
        }

        /// <summary>
        /// Period is the only attribute here with a non-empty third argument and a non-zero fourth
        /// argument: its own name through nameof, and 1.
        /// </summary>
        [Field("PERIOD", true, nameof(Period), 1)]
        public String Period
        {
            get { return _period; }
            set { Set("PERIOD"); _period = value; }
        }

        [Field("CATEGORY", true, "", 0)]
        public String Category
        {
            get { return _category; }
            set { Set("CATEGORY"); _category = value; }
        }

        [Field("START_DATE", true, "", 0)]
        public DateTime? StartDate
        {
            get { return _startDate; }
            set { Set("START_DATE"); _startDate = value; }
        }

        [Field("END_DATE", true, "", 0)]
        public DateTime? EndDate
        {
            get { return _endDate; }
            set { Set("END_DATE"); _endDate = value; }
        }

        [Field("PRORATE_DATE", true, "", 0)]
        public DateTime? ProrateDate
        {
            get { return _prorateDate; }
            set { Set("PRORATE_DATE"); _prorateDate = value; }
        }

        #endregion
    }
}
