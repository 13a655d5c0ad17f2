/*
 * Maps a CLM_MILEAGE row keyed by EMP_NO to an employee number and a decimal mileage, and each
 * setter calls base.Set with its column name before storing.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class ClmMileageEntity : BaseEntity
    {
        #region Table Structure

        [Field("EMP_NO", true, "")]
        public string EmpNo
        {
            get { return this._empNo; }
            // _key holds "EMP_NO", so this passes the same column name that the Field attribute
            // names.
            set { base.Set(_key); this._empNo = value; }
        }

        [Field("MILEAGE", true, "")]
        public decimal Mileage
        {
            get { return this._mileage; }
            set { base.Set("MILEAGE"); this._mileage = value; }
        }

        #endregion

        #region Private variables and Construtor

        private string _empNo;
        /// <summary>
        /// This field is non-nullable, so an unset mileage reads as 0, while _empNo reads as null
        /// until assigned.
        /// </summary>
        private decimal _mileage;

        private const string _table = "CLM_MILEAGE";
        private const string _key = "EMP_NO";

        public ClmMileageEntity()
            : base(_table, _key)
        { }

        #endregion
    }
}
