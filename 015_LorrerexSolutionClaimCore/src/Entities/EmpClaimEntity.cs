/*
 * Holds one EMPCLAIM row, keyed by ID, as a BaseEntity subclass. The constructor hands the table
 * and key names to the base, and each property carries a Field attribute naming its column. Every
 * setter except Id's passes that column name to base.Set before storing the value, so the
 * attribute name and the Set argument must be changed together when a column is renamed.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class EmpClaimEntity : BaseEntity
    {
        private const string _table = "EMPCLAIM";
        private const string _key = "ID";
        
        #region Constructor

        public EmpClaimEntity() : base(_table, _key) { }

        #endregion
        #region Properties

        /// <summary>
        /// Numeric fields start as null and string fields as string.Empty, so a new entity returns
        /// "" for text until a caller assigns null explicitly.
        /// </summary>
        private System.Nullable<double> _entitlement;
        private System.Nullable<double> _taken;
        private System.Nullable<double> _balance;
        private System.Nullable<double> _perClaimLimit;
        private string _empNo = string.Empty;
        private string _year = string.Empty;
        private string _claimCode = string.Empty;
        private string _category = string.Empty;    

        /// <summary>
        /// Id is the only property whose setter does not call base.Set.
        /// </summary>
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }

        [Field("EMPCODE", true)]
        public string EmpNo
        {
            get { return _empNo; }
            set { base.Set("EMPCODE"); _empNo = value; }
        }

        /// <summary>
        /// ClaimCode is stored in MEDICAL_CODE, not a column named after the property, so queries
        /// written by column name must use MEDICAL_CODE.
        /// </summary>
        [Field("MEDICAL_CODE", true)]
        public string ClaimCode
        {
            get { return _claimCode; }
            set { base.Set("MEDICAL_CODE"); _claimCode = value; }
        }

        [Field("YEAR", true)]
        public string Year
        {
            get { return _year; }
            set { base.Set("YEAR"); _year = value; }
        }

        [Field("CATEGORY", true)]
        public string Category
        {
            get { return _category; }
            set { base.Set("CATEGORY"); _category = value; }
        }

        [Field("ENTITLE", true)]
        public System.Nullable<double> Entitlement
        {
            get { return _entitlement; }
            set { base.Set("ENTITLE"); _entitlement = value; }
        }

        [Field("TAKEN", true)]
        public System.Nullable<double> Taken
        {
            get { return _taken; }
            set { base.Set("TAKEN"); _taken = value; }
        }

        /// <summary>
        /// Balance is stored as assigned and is not derived from Entitlement and Taken: with
        /// Entitlement 10 and Balance 10, setting Taken to 3 still leaves Balance at 10.
        /// </summary>
        [Field("BALANCE", true)]
        public System.Nullable<double> Balance
        {
            get { return _balance; }
            set { base.Set("BALANCE"); _balance = value; }
        }

        [Field("PERCLAIMLIMIT", true)]
        public System.Nullable<double> PerClaimLimit
        {
            get { return _perClaimLimit; }
            set { base.Set("PERCLAIMLIMIT"); _perClaimLimit = value; }
        }
        #endregion
    }
}
