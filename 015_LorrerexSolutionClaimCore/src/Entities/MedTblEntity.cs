/*
 * Maps one row of the MEDTBL table, keyed by ID, to an object. It holds a transaction number, a
 * block year, a From/To range, maximum and dependant claim amounts and a dependant type. It uses
 * the same range and claim column names as MedSchEntity, but holds TRNNO as int? and has no scheme
 * code, claim code, claim type, range type or RowId. Each setter except Id's calls base.Set with
 * its column name, then stores the value.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MedTblEntity : BaseEntity
    {
        #region Constructors

        public MedTblEntity()
            : base(_table, _key)
        {
        }

        #endregion

        #region Declarations

        private const string _table = "MEDTBL";
        private const string _key = "ID";
        private string _dependantType = string.Empty;

        /// <summary>
        /// Every numeric field starts null, so a range whose bounds were never set reads null for
        /// both From and To rather than zero.
        /// </summary>
        private Nullable<int> _trnNo;
        private Nullable<int> _blockYear;
        private Nullable<double> _from;
        private Nullable<double> _to;
        private Nullable<double> _maxClaim;
        private Nullable<double> _dependantClaim;

        #endregion

        #region Public Properties

        [Field("ID")]
        public int? Id { get; set; }

        [Field("TRNNO")]
        public int? TrnNo
        {
            get { return this._trnNo; }
            set
            {
                base.Set("TRNNO");
                this._trnNo = value;
            }
        }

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

        /// <summary>
        /// MaxClaim and DependantClaim are separate stored amounts; neither is derived from the
        /// other or from the range.
        /// </summary>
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

        #endregion
    }
}
