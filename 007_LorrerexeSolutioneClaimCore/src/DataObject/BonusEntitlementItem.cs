/*
 * Maps one row of table BONUS_ENTITLEMENT through the Table, Column and Field attributes, pairing
 * an integer ServiceLength with a double Bonus, and the Description attributes repeat the column
 * names. Only ID passes true as the second Field argument.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    [Table("BONUS_ENTITLEMENT")]
    [Description("BONUS_ENTITLEMENT Table")]
    public class BonusEntitlementItem
    {
        /// <summary>
        /// id
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// service_length
        /// </summary>
        [Column("SERVICE_LENGTH")]
        [Field("SERVICE_LENGTH", false)]
        [Description("SERVICE_LENGTH")]
        public int ServiceLength { get; set; }

        /// <summary>
        /// bonus
        /// </summary>
        [Column("BONUS")]
        [Field("BONUS", false)]
        [Description("BONUS")]
        public double Bonus { get; set; }

    }
}
