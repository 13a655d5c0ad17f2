/*
 * Maps a row of CLM_APPROVAL, keyed on ID, linking an employee number to a claim code, with each
 * setter passing its column name to Set.
 */
using System;

using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class ApprovalEntity : BaseEntity
    {
        private const String _table = "CLM_APPROVAL";
        private const String _key = "ID";
        public ApprovalEntity()
            : base(_table, _key)
        {

        }
        [Field("ID", true)]
        public Int32? Id { get; set; }
        private String _empNo = String.Empty;
        [Field("EMP_NO", true)]
        public String EmpNo
        {
            get { return _empNo; }
            set { Set("EMP_NO"); _empNo = value; }
        }
        private String _claimCode = String.Empty;
        /// <summary>
        /// ClaimCode is stored in the CATEGORY column, so its setter passes "CATEGORY" to Set.
        /// </summary>
        [Field("CATEGORY", true)]
        public String ClaimCode
        {
            get { return _claimCode; }
            set { Set("CATEGORY"); _claimCode = value; }
        }
    }
}
