/*
 * Maps one CLM_GROUPFIELD row, keyed by ID, that pairs a claim code and a sub-claim with a field
 * name and a required flag. Each setter except Id calls Set with its column name before it stores
 * the value.
 */
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GroupFieldEntity : BaseEntity
    {
        #region Constant.
        private const string _table = "CLM_GROUPFIELD";
        private const string _key = "ID";
        #endregion

        #region Declaration.
        private string _claimCode = string.Empty;
        private string _subClaim = string.Empty;
        private string _field = string.Empty;
        /// <summary>
        /// Nullable, so the flag reads null rather than false until it is assigned.
        /// </summary>
        private bool? _isRequired = null;
        #endregion

        #region Property.
        /// <summary>
        /// An auto-property with no Set call.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id { get; set; }
        [Misc.Attributes.Field("CLAIM_CODE", true, "", 0)]
        public string ClaimCode
        {
            get { return _claimCode; }
            set
            {
                Set("CLAIM_CODE");
                _claimCode = value;
            }
        }
        [Misc.Attributes.Field("SUB_CLAIM", true, "", 0)]
        public string SubClaim
        {
            get { return _subClaim; }
            set
            {
                Set("SUB_CLAIM");
                _subClaim = value;
            }
        }
        /// <summary>
        /// The property and its column share the name FIELD, and the column holds plain text.
        /// </summary>
        [Misc.Attributes.Field("FIELD", true, "", 0)]
        public string Field
        {
            get { return _field; }
            set
            {
                Set("FIELD");
                _field = value;
            }
        }
        [Misc.Attributes.Field("IS_REQUIRED", true, "", 0)]
        public bool? IsRequired
        {
            get { return _isRequired; }
            set
            {
                // Set is called on every assignment, even when the new value equals the old one.
                Set("IS_REQUIRED");
                _isRequired = value;
            }
        }
        #endregion

        #region Constructor.
        /// <summary>
        /// Hands CLM_GROUPFIELD and ID to BaseEntity.
        /// </summary>
        public GroupFieldEntity() : base(_table, _key)
        {
        }
        #endregion
    }
}
