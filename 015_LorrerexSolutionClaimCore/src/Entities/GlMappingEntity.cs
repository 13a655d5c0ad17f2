/*
 * Maps one row of CLM_GL_MAPPING, keyed by ID, to an object with twelve string properties and
 * three nullable bool properties. Every property but Id follows one pattern. The setter first
 * calls base.Set with the same column name its Field attribute carries, then stores the value in
 * its backing field, and the getter returns that field unchanged. The constructor passes the table
 * and key names to the base class, so they reach it before any setter runs.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GlMappingEntity : BaseEntity
    {
        #region Constructors

        /// <summary>
        /// The table and key names are const fields and so implicitly static, which lets the
        /// constructor initializer pass them to base even though they are declared further down;
        /// instance fields could not be used there.
        /// </summary>
        public GlMappingEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "CLM_GL_MAPPING";
        private const string _key = "ID";
        /// <summary>
        /// String fields start as empty strings, so reading a property that was never set gives an
        /// empty string, not null.
        /// </summary>
        private string _accountCode = string.Empty;
        private string _accountDescription = string.Empty;
        private string _claimCode = string.Empty;
        private string _subClaim = string.Empty;
        private string _code = string.Empty;
        private string _mapCode = string.Empty;
        private string _additionalAccountCode = string.Empty;
        private string _field = string.Empty;
        private string _drCr = string.Empty;
        private string _group = string.Empty;
        private string _orderNo = string.Empty;
        private string _company = string.Empty;
        /// <summary>
        /// The three flags start null, which keeps "never set" distinct from false.
        /// </summary>
        private bool? _isTaxable;
        private bool? _isCostCentreCode;
        private bool? _isProductCode;

        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        /// <summary>
        /// The string passed to base.Set matches the column in the Field attribute. If the two
        /// drifted apart, the setter would report a different column from the one the property maps
        /// to.
        /// </summary>
        [Field("ACCOUNT_CODE")]
        public string AccountCode 
        {
            get { return _accountCode; }
            set
            {
                // Set runs before the assignment and on every call, even when the new value equals
                // the old one, because no comparison guards it.
                base.Set("ACCOUNT_CODE");
                _accountCode = value;
            } 
        }

        /// <summary>
        /// The column is ACCOUNT_DESC, shortened from the property name; the attribute and the Set
        /// string, not the property name, decide the column.
        /// </summary>
        [Field("ACCOUNT_DESC")]
        public string AccountDescription
        {
            get { return _accountDescription; }
            set
            {
                base.Set("ACCOUNT_DESC");
                _accountDescription = value;
            }
        }

        [Field("CLAIM_CODE")]
        public string ClaimCode 
        {
            get { return _claimCode; }
            set
            {
                base.Set("CLAIM_CODE");
                _claimCode = value;
            } 
        }

        [Field("SUB_CLAIM")]
        public string SubClaim
        {
            get { return _subClaim; }
            set
            {
                base.Set("SUB_CLAIM");
                _subClaim = value;
            }
        }

        [Field("CODE")]
        public string Code
        {
            get { return _code; }
            set
            {
                base.Set("CODE");
                _code = value;
            }
        }

        [Field("MAPCODE")]
        public string MapCode
        {
            get { return _mapCode; }
            set
            {
                base.Set("MAPCODE");
                _mapCode = value;
            }
        }

        [Field("ADDITIONAL_ACCOUNT_CODE")]
        public string AdditionalAccountCode
        {
            get { return _additionalAccountCode; }
            set
            {
                base.Set("ADDITIONAL_ACCOUNT_CODE");
                _additionalAccountCode = value;
            }
        }

        /// <summary>
        /// This property shares its name with the Field attribute placed on it. In attribute
        /// position the name is resolved as a type, so the attribute still refers to the attribute
        /// class.
        /// </summary>
        [Field("FIELD")]
        public string Field 
        {
            get { return _field; }
            set
            {
                base.Set("FIELD");
                _field = value;
            } 
        }

        [Field("DR_CR")]
        public string DrCr
        {
            get { return _drCr; }
            set
            {
                base.Set("DR_CR");
                _drCr = value;
            }
        }

        /// <summary>
        /// Group maps to a column literally named GROUP.
        /// </summary>
        [Field("GROUP")]
        public string Group
        {
            get { return _group; }
            set
            {
                base.Set("GROUP");
                _group = value;
            }
        }

        /// <summary>
        /// The order number is held as a string, so comparing values as text would place "10"
        /// before "9".
        /// </summary>
        [Field("ORDER_NO")]
        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                base.Set("ORDER_NO");
                _orderNo = value;
            }
        }

        [Field("COMPANY")]
        public string Company
        {
            get { return _company; }
            set
            {
                base.Set("COMPANY");
                _company = value;
            }
        }

        [Field("IS_TAXABLE")]
            public bool? IsTaxable
        {
            get { return this._isTaxable; }
            set
            {
                base.Set("IS_TAXABLE");
                this._isTaxable = value;
            }
        }

        [Field("IS_COST_CENTRE_CODE")]
        public bool? IsCostCentreCode
        {
            get { return this._isCostCentreCode; }
            set
            {
                base.Set("IS_COST_CENTRE_CODE");
                this._isCostCentreCode = value;
            }
        }

        [Field("IS_PRODUCT_CODE")]
        public bool? IsProductCode
        {
            get { return this._isProductCode; }
            set
            {
                base.Set("IS_PRODUCT_CODE");
                this._isProductCode = value;
            }
        }
        #endregion
    }
}
