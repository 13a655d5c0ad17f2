/*
 * Maps one row of table CLM_EMP_CAP, pairing an employee number kept as text with a double Amount.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    /// <summary>
    /// Same attribute layout as BonusEntitlementItem, with ID the only property whose Field
    /// attribute passes true.
    /// </summary>
    [Table("CLM_EMP_CAP")]
    [Description("CLM_EMP_CAP Table")]
    public class ClmEmpCapItem
    {
        /// <summary>
        /// id
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// emp_no
        /// </summary>
        [Column("EMP_NO")]
        [Field("EMP_NO", false)]
        [Description("EMP_NO")]
        public string EmpNo { get; set; }

        /// <summary>
        /// amount
        /// </summary>
        [Column("AMOUNT")]
        [Field("AMOUNT", false)]
        [Description("AMOUNT")]
        public double Amount { get; set; }

    }
}
