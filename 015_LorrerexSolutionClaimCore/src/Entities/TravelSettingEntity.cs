/*
 * Maps one TRV_SETTING row, keyed by ID, holding a claim code, a sub-claim, a sort number and two
 * flags. Each setter except Id calls Set with its column name before it stores the value.
 */
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class TravelSettingEntity : BaseEntity
    {
        #region Constant.
        private const string _table = "TRV_SETTING";
        private const string _key = "ID";
        #endregion

        #region Declaration.
        private string _subClaim = string.Empty;
        private string _claimCode = string.Empty;
        /// <summary>
        /// The sort number and both flags are nullable, so unset values read null rather than 0 or
        /// false.
        /// </summary>
        private int? _sortNo = null;
        private bool? _isRequired = null;
        private bool? _isPreDefined = null;
        #endregion

        #region Property.
        /// <summary>
        /// An auto-property with no Set call, unlike the other columns.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id { get; set; }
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
        [Misc.Attributes.Field("SORT_NO", true, "", 0)]
        public int? SortNo
        {
            get { return _sortNo; }
            set
            {
                Set("SORT_NO");
                _sortNo = value;
            }
        }
        /// <summary>
        /// Maps to IS_REQUIRED, the same column name that GroupFieldEntity uses.
        /// </summary>
        [Misc.Attributes.Field("IS_REQUIRED", true, "", 0)]
        public bool? IsRequired
        {
            get { return _isRequired; }
            set
            {
                Set("IS_REQUIRED");
                _isRequired = value;
            }
        }
        /// <summary>
        /// The column IS_PREDEFINED has no underscore inside PREDEFINED, and Set uses the same
        /// spelling.
        /// </summary>
        [Misc.Attributes.Field("IS_PREDEFINED", true, "", 0)]
        public bool? IsPreDefined
        {
            get { return _isPreDefined; }
            set
            {
                Set("IS_PREDEFINED");
                _isPreDefined = value;
            }
        }
        #endregion

        #region Constructor.
        /// <summary>
        /// Passes TRV_SETTING and ID to BaseEntity.
        /// </summary>
        public TravelSettingEntity() : base(_table, _key)
        {
        }
        #endregion
    }
}
