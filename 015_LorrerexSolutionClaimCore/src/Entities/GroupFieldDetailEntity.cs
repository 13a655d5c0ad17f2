/*
 * Maps one row of CLM_GROUPFIELD_DTL, keyed by ID, holding a link id, a field name and a required
 * flag. The three non-key setters call base.Set with their column before storing the value.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GroupFieldDetailEntity : BaseEntity
    {
        #region Constructors

        public GroupFieldDetailEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "CLM_GROUPFIELD_DTL";
        private const string _key = "ID";
        private string _field = string.Empty;
        /// <summary>
        /// LinkId and IsRequired start null, so a required flag that was never set reads as neither
        /// true nor false.
        /// </summary>
        private int? _linkId;
        private bool? _isRequired;

        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        [Field("LINK_ID")]
        public int? LinkId
        {
            get { return this._linkId; }
            set
            {
                base.Set("LINK_ID");
                this._linkId = value;
            }
        }

        [Field("FIELD")]
        public string Field
        {
            get { return this._field; }
            set
            {
                base.Set("FIELD");
                this._field = value;
            }
        }

        [Field("IS_REQUIRED")]
        public bool? IsRequired
        {
            get { return this._isRequired; }
            set
            {
                base.Set("IS_REQUIRED");
                this._isRequired = value;
            }
        }

        #endregion        
    }
}
