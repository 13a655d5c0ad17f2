/*
 * Maps one row of CL_EVENT_DTL, keyed by ID: company, cost centre and rate codes, a time window,
 * head count and hours, and requisition figures. The constructor gives the base entity the table
 * and key names. Every property except Id calls Set with its column before writing its backing
 * field. All value columns use nullable types, so a column that was never assigned reads as null
 * rather than 0.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class EventDetailEntity : BaseEntity
    {
        #region Declarations
        /// <summary>
        /// The table and key names go to the base constructor. Because they are constants, every
        /// instance maps the same table.
        /// </summary>
        const string _table = "CL_EVENT_DTL";
        const string _key = "ID";

        int? _linkId;
        string _companyCode;
        string _costCentreCode;
        string _rateCode;
        string _rateDetailCode;
        string _rateType;
        string _remark;
        /// <summary>
        /// TimeSpan? fields back the START_TIME and END_TIME columns. The setters store any
        /// TimeSpan they are given without a range check, so a negative value or one over 24 hours
        /// is kept as it is.
        /// </summary>
        TimeSpan? _startTime;
        TimeSpan? _endTime;
        int? _pax;
        double? _hour;
        double? _totalHours;
        int? _requisitionPax;
        double? _requisitionHours;
        double? _requisitionCost;
        #endregion

        #region Constructor
        public EventDetailEntity() : base(_table, _key) { }
        #endregion

        #region Properties

        /// <summary>
        /// Id is an auto-property and skips the Set call that the other setters make.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        [Field("LINK_ID", true)]
        public int? LinkId
        {
            get
            {
                return _linkId;
            }
            set
            {
                // Set runs before the field is written, so if Set throws, the old LinkId stays.
                Set("LINK_ID");
                _linkId = value;
            }
        }

        [Field("COMPANY_CODE", true)]
        public string CompanyCode
        {
            get
            {
                return _companyCode;
            }
            set
            {
                Set("COMPANY_CODE");
                _companyCode = value;
            }
        }

        [Field("COST_CENTRE_CODE", true)]
        public string CostCentreCode
        {
            get
            {
                return _costCentreCode;
            }
            set
            {
                Set("COST_CENTRE_CODE");
                _costCentreCode = value;
            }
        }

        [Field("RATE_CODE", true)]
        public string RateCode
        {
            get
            {
                return _rateCode;
            }
            set
            {
                Set("RATE_CODE");
                _rateCode = value;
            }
        }

        /// <summary>
        /// RATE_DTL_CODE is kept apart from RATE_CODE. The two are set independently, and nothing
        /// here keeps them consistent.
        /// </summary>
        [Field("RATE_DTL_CODE", true)]
        public string RateDetailCode
        {
            get
            {
                return _rateDetailCode;
            }
            set
            {
                Set("RATE_DTL_CODE");
                _rateDetailCode = value;
            }
        }

        [Field("RATE_TYPE", true)]
        public string RateType
        {
            get
            {
                return _rateType;
            }
            set
            {
                Set("RATE_TYPE");
                _rateType = value;
            }
        }

        [Field("REMARK", true)]
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                Set("REMARK");
                _remark = value;
            }
        }

        [Field("START_TIME", true)]
        public TimeSpan? StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                Set("START_TIME");
                _startTime = value;
            }
        }

        [Field("END_TIME", true)]
        public TimeSpan? EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                Set("END_TIME");
                _endTime = value;
            }
        }

        /// <summary>
        /// Pax is an int?, so a head count of 0 stays distinct from an unknown one, which is null.
        /// </summary>
        [Field("PAX", true)]
        public int? Pax
        {
            get
            {
                return _pax;
            }
            set
            {
                Set("PAX");
                _pax = value;
            }
        }

        /// <summary>
        /// HOUR and TOTAL_HRS are separate columns. Setting Hour leaves TotalHours as it was, and
        /// no property here computes one from the other.
        /// </summary>
        [Field("HOUR", true)]
        public double? Hour
        {
            get
            {
                return _hour;
            }
            set
            {
                Set("HOUR");
                _hour = value;
            }
        }

        [Field("TOTAL_HRS", true)]
        public double? TotalHours
        {
            get
            {
                return _totalHours;
            }
            set
            {
                Set("TOTAL_HRS");
                _totalHours = value;
            }
        }

        /// <summary>
        /// REQ_PAX, REQ_HRS and REQ_COST repeat the pax, hours and cost shape with their own
        /// fields, which are written only through their setters.
        /// </summary>
        [Field("REQ_PAX", true)]
        public int? RequisitionPax
        {
            get
            {
                return _requisitionPax;
            }
            set
            {
                Set("REQ_PAX");
                _requisitionPax = value;
            }
        }

        [Field("REQ_HRS", true)]
        public double? RequisitionHours
        {
            get
            {
                return _requisitionHours;
            }
            set
            {
                Set("REQ_HRS");
                _requisitionHours = value;
            }
        }

        /// <summary>
        /// Cost is a double?, so an amount such as 0.1 is held approximately. Compare totals within
        /// a tolerance.
        /// </summary>
        [Field("REQ_COST", true)]
        public double? RequisitionCost
        {
            get
            {
                return _requisitionCost;
            }
            set
            {
                Set("REQ_COST");
                _requisitionCost = value;
            }
        }
        #endregion
    }
}
