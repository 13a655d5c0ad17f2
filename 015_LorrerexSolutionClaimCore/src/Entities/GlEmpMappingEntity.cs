/*
 * Maps one row of the CLM_GL_EMP_MAPPING table, keyed by ID, to an object. The EmpNo and
 * VendorCode setters each call base.Set with their column name before storing the value. Id is a
 * plain auto-property and makes no such call.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GlEmpMappingEntity : BaseEntity
    {
        #region Constructors

        public GlEmpMappingEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "CLM_GL_EMP_MAPPING";
        private const string _key = "ID";

        /// <summary>
        /// Both strings start empty rather than null, so a property that was never set reads as an
        /// empty string; a caller can still assign null over it.
        /// </summary>
        private string _empNo = string.Empty;
        private string _vendorCode = string.Empty;

        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        [Field("EMP_NO")]
        public string EmpNo
        {
            get { return this._empNo; }
            set
            {
                base.Set("EMP_NO");
                this._empNo = value;
            }
        }

        [Field("VENDOR_CODE")]
        public string VendorCode
        {
            get { return this._vendorCode; }
            set
            {
                base.Set("VENDOR_CODE");
                this._vendorCode = value;
            }
        }

        #endregion
    }
}
