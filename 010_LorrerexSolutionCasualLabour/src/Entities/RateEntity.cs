/*
 * Maps CL_RATE rows, keyed by ID, each holding a code, a description and an active flag. One
 * constructor also runs CopyValue on a given object after the base receives the table and key.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class RateEntity : BaseEntity
    {
        #region Declarations
        const string _table = "CL_RATE";
        const string _key = "ID";

        string _code;
        string _description;
        bool _active;
        #endregion

        #region Constructors

        public RateEntity() : base(_table, _key) { }

        public RateEntity(object obj) : base(_table, _key) { this.CopyValue(obj); }

        #endregion

        #region Properties

        /// <summary>
        /// The only Id in these entities marked IsIdentity. Like the others, it is an auto-property
        /// that skips Set.
        /// </summary>
        [Field("ID", true)]
        [IsIdentity]
        public int? Id { get; set; }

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
        /// Active is a plain bool, not nullable, so a new rate reads false until it is assigned,
        /// and an unset flag looks the same as a false one.
        /// </summary>
        [Field("ACTIVE", true)]
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                Set("ACTIVE");
                _active = value;
            }
        }

        #endregion
    }
}
