/*
 * Maps one CL_EVENT row, keyed by ID: organisational codes, a date range, head count and hours,
 * requisition totals, a stage and type, and submit and approve stamps. Every property except Id
 * calls Set with the same column name as its Field attribute and then writes its backing field.
 * Status is the only field with an initial value, an empty string; all the others start as null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class EventEntity : BaseEntity
    {
        #region Declarations
        /// <summary>
        /// Constant table and key names that are handed to the base constructor.
        /// </summary>
        const string _table = "CL_EVENT";
        const string _key = "ID";

        string _companyCode;
        string _departmentCode;
        string _costCentreCode;
        string _locationCode;
        string _eventCode;
        string _description;
        DateTime? _startDate;
        DateTime? _endDate;
        int? _pax;
        double? _hour;
        double? _totalHours;
        int? _requisitionPax;
        double? _requisitionHours;
        double? _requisitionCost;
        int? _stage;
        string _type;
        string _status = "";   // a new event is a draft: blank status (TryDraft, TrySubmit)
        string _remark;
        string _submittedBy;
        DateTime? _submittedDateTime;
        string _approvedBy;
        DateTime? _approvedDateTime;
        #endregion

        #region Constructor
        /// <summary>
        /// Only sets up the base entity with the table and key. The constructor assigns no property
        /// itself.
        /// </summary>
        public EventEntity() : base(_table, _key) { }
        #endregion

        #region Properties

        /// <summary>
        /// An auto-property with no Set call, unlike every other column here.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        /// <summary>
        /// EVENT_CODE is a plain string; the setter checks neither format nor uniqueness.
        /// </summary>
        [Field("EVENT_CODE", true)]
        public string EventCode
        {
            get
            {
                return _eventCode;
            }
            set
            {
                Set("EVENT_CODE");
                _eventCode = value;
            }
        }

        /// <summary>
        /// The initial blank status comes from the field initializer, not from the setter, so a new
        /// event has not called Set("STATUS") until Status is assigned.
        /// </summary>
        [Field("STATUS", true)]
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Set runs before the field is written, so if Set throws, the previous status
                // stays in place.
                Set("STATUS");
                _status = value;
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

        /// <summary>
        /// EventEntity carries DEPARTMENT_CODE, which EventDetailEntity does not; detail rows keep
        /// only the company and cost centre codes.
        /// </summary>
        [Field("DEPARTMENT_CODE", true)]
        public string DepartmentCode
        {
            get
            {
                return _departmentCode;
            }
            set
            {
                Set("DEPARTMENT_CODE");
                _departmentCode = value;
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

        [Field("LOCATION_CODE", true)]
        public string LocationCode
        {
            get
            {
                return _locationCode;
            }
            set
            {
                Set("LOCATION_CODE");
                _locationCode = value;
            }
        }

        [Field("DESCRIPTION", true)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                Set("DESCRIPTION");
                _description = value;
            }
        }

        /// <summary>
        /// START_DATE and END_DATE are stored as given. Nothing here checks that EndDate falls on
        /// or after StartDate.
        /// </summary>
        [Field("START_DATE", true)]
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                Set("START_DATE");
                _startDate = value;
            }
        }

        [Field("END_DATE", true)]
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                Set("END_DATE");
                _endDate = value;
            }
        }

        /// <summary>
        /// Pax is an int?: 0 is a real head count, and null means the value was never assigned.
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
        /// Hour and TotalHours are independent columns; assigning one does not recompute the other.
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
        /// The REQ_ group mirrors pax, hours and cost with separate fields, so requisition figures
        /// can differ from the event's own pax and hours.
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
        /// The amount is a double?, so decimal fractions such as 0.1 are approximate. Compare costs
        /// within a tolerance.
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

        /// <summary>
        /// STAGE is a nullable int, and the setter has no range check, so any value, including a
        /// negative one, is stored.
        /// </summary>
        [Field("STAGE", true)]
        public int? Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                Set("STAGE");
                _stage = value;
            }
        }

        /// <summary>
        /// Inside this class, the bare name Type in an expression means this string property, not
        /// System.Type.
        /// </summary>
        [Field("TYPE", true)]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                Set("TYPE");
                _type = value;
            }
        }

        /// <summary>
        /// Free text; the setter has no length check.
        /// </summary>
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

        /// <summary>
        /// SUBMITTED_BY and SUBMITTED_DATETIME have separate setters, and setting one leaves the
        /// other untouched, so recording a submission that needs both means assigning both.
        /// </summary>
        [Field("SUBMITTED_BY", true)]
        public string SubmittedBy
        {
            get
            {
                return _submittedBy;
            }
            set
            {
                Set("SUBMITTED_BY");
                _submittedBy = value;
            }
        }

        [Field("SUBMITTED_DATETIME", true)]
        public DateTime? SubmittedDateTime
        {
            get
            {
                return _submittedDateTime;
            }
            set
            {
                Set("SUBMITTED_DATETIME");
                _submittedDateTime = value;
            }
        }

        /// <summary>
        /// The approved pair follows the same pattern: APPROVED_BY and APPROVED_DATETIME are
        /// assigned independently.
        /// </summary>
        [Field("APPROVED_BY", true)]
        public string ApprovedBy
        {
            get
            {
                return _approvedBy;
            }
            set
            {
                Set("APPROVED_BY");
                _approvedBy = value;
            }
        }

        [Field("APPROVED_DATETIME", true)]
        public DateTime? ApprovedDateTime
        {
            get
            {
                return _approvedDateTime;
            }
            set
            {
                Set("APPROVED_DATETIME");
                _approvedDateTime = value;
            }
        }

        #endregion
    }
}
