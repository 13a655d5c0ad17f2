/*
 * Maps one row of the MEDSCH table, keyed by ID, to an object. It holds a block year, a From/To
 * range, a maximum claim, a dependant claim and several string codes. Each mapped setter calls
 * base.Set with its column name before storing the value. RowId stands apart from the rest: it
 * carries no Field attribute and calls no Set.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MedSchEntity : BaseEntity
    {
        #region Constructors

        public MedSchEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "MEDSCH";
        private const string _key = "ID";
        /// <summary>
        /// String fields start empty, while the nullable numbers below start null.
        /// </summary>
        private string _dependantType = string.Empty;

        private string _trnNo = string.Empty;
        private string _schemeCode = string.Empty;
        private string _claimCode = string.Empty;
        private string _claimType = string.Empty;
        private string _rangeType = string.Empty;

        /// <summary>
        /// Nullable&lt;int&gt; and Nullable&lt;double&gt; are the same types as the int? and
        /// double? used by the properties, so the fields and properties match without conversion.
        /// </summary>
        private Nullable<int> _blockYear;
        private Nullable<double> _from;
        private Nullable<double> _to;
        private Nullable<double> _maxClaim;
        private Nullable<double> _dependantClaim;
        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        [Field("BLOCK_YEAR")]
        public int? BlockYear
        {
            get { return this._blockYear; }
            set
            {
                base.Set("BLOCK_YEAR");
                this._blockYear = value;
            }
        }

        /// <summary>
        /// From and To are stored independently. Nothing here checks that From is at most To, or
        /// says whether either bound is inclusive.
        /// </summary>
        [Field("FROM")]
        public double? From
        {
            get { return this._from; }
            set
            {
                base.Set("FROM");
                this._from = value;
            }
        }

        [Field("TO")]
        public double? To
        {
            get { return this._to; }
            set
            {
                base.Set("TO");
                this._to = value;
            }
        }

        [Field("MAX_CLAIM")]
        public double? MaxClaim
        {
            get { return this._maxClaim; }
            set
            {
                base.Set("MAX_CLAIM");
                this._maxClaim = value;
            }
        }

        [Field("DEPENDANT_CLAIM")]
        public double? DependantClaim
        {
            get { return this._dependantClaim; }
            set
            {
                base.Set("DEPENDANT_CLAIM");
                this._dependantClaim = value;
            }
        }

        [Field("DEPENDANT_TYPE")]
        public string DependantType
        {
            get { return this._dependantType; }
            set
            {
                base.Set("DEPENDANT_TYPE");
                this._dependantType = value;
            }
        }

        /// <summary>
        /// TrnNo is a string here, while MedTblEntity maps its TRNNO column as int?, so values
        /// cannot be copied between the two without conversion.
        /// </summary>
        [Field("TRNNO")]
        public string TrnNo
        {
            get { return this._trnNo; }
            set
            {
                base.Set("TRNNO");
                this._trnNo = value;
            }
        }

        [Field("SCHEME_CODE")]
        public string SchemeCode
        {
            get { return this._schemeCode; }
            set
            {
                base.Set("SCHEME_CODE");
                this._schemeCode = value;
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

        [Field("CLAIMTYPE")]
        public string ClaimType
        {
            get { return this._claimType; }
            set
            {
                base.Set("CLAIMTYPE");
                this._claimType = value;
            }
        }

        /// <summary>
        /// RangeType is kept as text; nothing here ties its value to the From and To bounds.
        /// </summary>
        [Field("RANGE_TYPE")]
        public string RangeType
        {
            get { return this._rangeType; }
            set
            {
                base.Set("RANGE_TYPE");
                this._rangeType = value;
            }
        }

        /// <summary>
        /// Unlike the properties above, RowId has no Field attribute and no base.Set call in a
        /// setter; it is a plain auto-property.
        /// </summary>
        public string RowId { get; set; }

        #endregion
    }
}
