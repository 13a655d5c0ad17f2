/*
 * Maps one CLM_CURRENCY row, keyed by ID, holding a code and a description. Each setter except Id
 * calls Set with its column name before it stores the value.
 */
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class CurrencyEntity : BaseEntity
    {
        #region Constant.
        private const string _table = "CLM_CURRENCY";
        private const string _key = "ID";
        #endregion

        #region Declaration.
        /// <summary>
        /// Both start as empty strings, not null, until a value is assigned.
        /// </summary>
        private string _code = string.Empty;
        private string _description = string.Empty;
        #endregion

        #region Property.
        /// <summary>
        /// An auto-property, so assigning Id does not call Set.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id
        {
            get;
            set;
        }
        [Misc.Attributes.Field("CODE", true, "", 0)]
        public string Code
        {
            get { return _code; }
            set
            {
                Set("CODE");
                _code = value;
            }
        }
        /// <summary>
        /// The property is named Description, but its column is DESC, and both the attribute and
        /// Set use DESC.
        /// </summary>
        [Misc.Attributes.Field("DESC", true, "", 0)]
        public string Description
        {
            get { return _description; }
            set
            {
                Set("DESC");
                _description = value;
            }
        }
        #endregion

        #region Constructor.
        public CurrencyEntity() : base(_table, _key)
        {
        }
        #endregion
    }
}
