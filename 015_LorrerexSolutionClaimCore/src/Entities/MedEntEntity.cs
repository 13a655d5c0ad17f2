/*
 * Maps one row of the MEDENT table, keyed by ID, to an object. It carries an EmpNo, a claim code,
 * a sub-claim, a year, four nullable double amounts and an adjusted flag. Every setter except Id's
 * calls base.Set with its column name first, then stores the value. The amounts are stored
 * independently: BalanceAmount is not computed from BringForwardAmount or CurrentAmount here, so a
 * caller that changes one must set the others itself if they are meant to agree.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MedEntEntity : BaseEntity
    {
        #region Constructors

        public MedEntEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "MEDENT";
        private const string _key = "ID";
        private string _empNo = string.Empty;
        private string _claimCode = string.Empty;
        private string _subClaim = string.Empty;
        /// <summary>
        /// Year is a string, not a number, so it is stored and compared as text.
        /// </summary>
        private string _year = string.Empty;
        /// <summary>
        /// The amounts are double?, so null means unset, and arithmetic on them carries binary
        /// floating-point rounding; for example, 0.1 + 0.2 gives 0.30000000000000004.
        /// </summary>
        private double? _bringForward;
        private double? _current;
        private double? _balance;
        private double? _bonus;
        /// <summary>
        /// default(bool?) is null, the same value an uninitialised bool? field would hold.
        /// </summary>
        private bool? _isAdjusted = default(bool?);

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

        [Field("CLAIM_CODE")]
        public string ClaimCode
        {
            get { return this._claimCode; }
            set
            {
                base.Set("CLAIM_CODE");
                this._claimCode = value;
            }
        }

        /// <summary>
        /// The column here is SUBCLAIM, without the underscore that SUB_CLAIM has in
        /// CLM_GL_MAPPING.
        /// </summary>
        [Field("SUBCLAIM")]
        public string SubClaim
        {
            get { return this._subClaim; }
            set
            {
                base.Set("SUBCLAIM");
                this._subClaim = value;
            }
        }

        [Field("YEAR")]
        public string Year
        {
            get { return this._year; }
            set
            {
                base.Set("YEAR");
                this._year = value;
            }
        }

        /// <summary>
        /// BringForwardAmount is stored under the short column name BF, and BonusAmount below under
        /// BONUSAMT.
        /// </summary>
        [Field("BF")]
        public double? BringForwardAmount
        {
            get { return this._bringForward; }
            set
            {
                base.Set("BF");
                this._bringForward = value;
            }
        }

        [Field("CURRENT")]
        public double? CurrentAmount
        {
            get { return this._current; }
            set
            {
                base.Set("CURRENT");
                this._current = value;
            }
        }

        [Field("BALANCE")]
        public double? BalanceAmount
        {
            get { return this._balance; }
            set
            {
                base.Set("BALANCE");
                this._balance = value;
            }
        }

        [Field("BONUSAMT")]
        public double? BonusAmount
        {
            get { return this._bonus; }
            set
            {
                base.Set("BONUSAMT");
                this._bonus = value;
            }
        }

        [Field("ADJUSTED")]
        public bool? IsAdjusted
        {
            get { return this._isAdjusted; }
            set
            {
                base.Set("ADJUSTED");
                this._isAdjusted = value;
            }
        }

        #endregion
    }
}
