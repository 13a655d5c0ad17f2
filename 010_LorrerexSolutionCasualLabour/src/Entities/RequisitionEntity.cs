/*
 * Maps one CL_REQUISITION row, keyed by ID: link and event ids, company and cost centre codes, the
 * worker's employee number, card, name, IC number, employee and skill type, the date and time
 * window, hours, rate and cost, and the creation time. The constructor passes the table and key
 * names to the base entity. Every property except Id calls Set with the column named in its Field
 * attribute and then stores the value. All fields start as null.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class RequisitionEntity : BaseEntity
    {
        #region Declarations
        /// <summary>
        /// Constants, so every instance maps the same table and key.
        /// </summary>
        const string _table = "CL_REQUISITION";
        const string _key = "ID";

        int? _linkId;
        int? _eventId;
        string _companyCode;
        string _costCentreCode;
        string _empNo;
        string _cardNo;
        string _empType;
        string _skillType;
        DateTime? _date;
        DateTime? _createdDateTime;
        TimeSpan? _startTime;
        TimeSpan? _endTime;
        double? _hour;
        double? _rate;
        double? _cost;
        /// <summary>
        /// _newIc backs the Nric property, so one value goes by three names: this field, the
        /// property and the NEW_IC column.
        /// </summary>
        string _newIc;
        string _empName;
        #endregion

        #region Constructor

        public RequisitionEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// An auto-property; assigning it does not call Set.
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
                Set("LINK_ID");
                _linkId = value;
            }
        }

        /// <summary>
        /// LINK_ID and EVENT_ID are separate nullable ints that are set independently; nothing here
        /// ties one to the other.
        /// </summary>
        [Field("EVENT_ID", true)]
        public int? EventId
        {
            get
            {
                return _eventId;
            }
            set
            {
                Set("EVENT_ID");
                _eventId = value;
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

        [Field("EMP_NO", true)]
        public string EmpNo
        {
            get
            {
                return _empNo;
            }
            set
            {
                Set("EMP_NO");
                _empNo = value;
            }
        }

        [Field("CARD_NO", true)]
        public string CardNo
        {
            get
            {
                return _cardNo;
            }
            set
            {
                Set("CARD_NO");
                _cardNo = value;
            }
        }

        /// <summary>
        /// Uses the EMP_TYPE column name, as RateDetailEntity does, not TENURE_SERV.
        /// </summary>
        [Field("EMP_TYPE", true)]
        public string EmpType
        {
            get
            {
                return _empType;
            }
            set
            {
                Set("EMP_TYPE");
                _empType = value;
            }
        }

        [Field("SKILL_TYPE", true)]
        public string SkillType
        {
            get
            {
                return _skillType;
            }
            set
            {
                Set("SKILL_TYPE");
                _skillType = value;
            }
        }

        /// <summary>
        /// DATE and CREATED_DATETIME are distinct columns; setting Date does not touch
        /// CreatedDateTime.
        /// </summary>
        [Field("DATE", true)]
        public DateTime? Date
        {
            get
            {
                return _date;
            }
            set
            {
                Set("DATE");
                _date = value;
            }
        }

        [Field("CREATED_DATETIME", true)]
        public DateTime? CreatedDateTime
        {
            get
            {
                return _createdDateTime;
            }
            set
            {
                Set("CREATED_DATETIME");
                _createdDateTime = value;
            }
        }

        /// <summary>
        /// StartTime and EndTime are TimeSpan? values stored without a range check, so nothing here
        /// stops EndTime from being earlier than StartTime.
        /// </summary>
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
        /// HOUR, RATE and COST are independent columns. Assigning Hour or Rate leaves Cost
        /// unchanged, and no property here computes one from the others.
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

        [Field("RATE", true)]
        public double? Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                Set("RATE");
                _rate = value;
            }
        }

        /// <summary>
        /// The cost is a double?, so fractional amounts are approximate in binary floating point,
        /// and a sum of many costs can differ slightly from the exact decimal total.
        /// </summary>
        [Field("COST", true)]
        public double? Cost
        {
            get
            {
                return _cost;
            }
            set
            {
                Set("COST");
                _cost = value;
            }
        }

        /// <summary>
        /// The property is named Nric while its column is NEW_IC. Code that maps by column must use
        /// NEW_IC, and code that uses the property must use Nric.
        /// </summary>
        [Field("NEW_IC", true)]
        public string Nric
        {
            get
            {
                return _newIc;
            }
            set
            {
                Set("NEW_IC");
                _newIc = value;
            }
        }

        /// <summary>
        /// EMP_NAME is stored on the requisition row itself, and the setter keeps whatever string
        /// it is given.
        /// </summary>
        [Field("EMP_NAME", true)]
        public string EmpName
        {
            get
            {
                return _empName;
            }
            set
            {
                Set("EMP_NAME");
                _empName = value;
            }
        }

        #endregion
    }
}
