/*
 * Maps an INTPASS_HIS row with its ID key and the EMP_NO and COMPANY columns; both strings default
 * to string.Empty and call Set with their column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of INTPASS_HIS.
    /// </summary>
    public class IntPassHisEntity : BaseEntity
    {
        private const string _table = "INTPASS_HIS";
        private const string _key = "ID";

        public IntPassHisEntity() : base(_table, _key) { }

        /// <summary>
        /// Setting Id does not call Set.
        /// </summary>
        [Field("ID")]
        public int? Id { get; set; }

        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _company = string.Empty;
        [Field("COMPANY")]
        public string Company { get => _company; set { Set("COMPANY"); _company = value; } }
    }
}
