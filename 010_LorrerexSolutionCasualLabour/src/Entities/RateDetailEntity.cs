/*
 * Maps CL_RATE_DTL rows, keyed by ID, each giving an amount for a combination of rate code, detail
 * code, employee type, rate type and skill type. The parameterless constructor only passes the
 * table and key to the base. The other constructor does the same and then runs CopyValue on an
 * object. Every property except Id calls Set with its column before storing the value.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class RateDetailEntity : BaseEntity
    {
        #region Declarations
        const string _table = "CL_RATE_DTL";
        const string _key = "ID";

        int? _linkId;
        string _rateCode;
        string _code;
        string _empType;
        string _rateType;
        string _skillType;
        double? _amount;
        #endregion

        #region Constructors

        public RateDetailEntity() : base(_table, _key) { }

        /// <summary>
        /// The base constructor runs first, so the table and key are passed before CopyValue
        /// touches this instance.
        /// </summary>
        public RateDetailEntity(object obj) : base(_table, _key) { this.CopyValue(obj); }

        #endregion

        #region Properties

        /// <summary>
        /// An auto-property; assigning it skips Set.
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

        [Field("CODE", true)]
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                Set("CODE");
                _code = value;
            }
        }

        /// <summary>
        /// EmpType here maps EMP_TYPE, as in RequisitionEntity, not the TENURE_SERV column used by
        /// the employee and employment entities.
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
        /// The amount is a double?: null means no amount was set, and fractional values such as 0.1
        /// are held approximately.
        /// </summary>
        [Field("AMOUNT", true)]
        public double? Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                Set("AMOUNT");
                _amount = value;
            }
        }

        #endregion
    }
}
