/*
 * Maps an ECLAIM_GROUPFIELD row: a group name tied to a claim code and a sub claim code. The
 * GROUP_ID column feeds Id, which is flagged true in its Field attribute and is marked
 * Loggable(false).
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("ECLAIM_GROUPFIELD")]
    [Description("ECLAIM_GROUPFIELD Table")]
    public class GroupFieldItem
    {
        /// <summary>
        /// The column is GROUP_ID, but the property is named Id.
        /// </summary>
        [Column("GROUP_ID")]
        [Field("GROUP_ID", true)]
        [Description("Id")]
        [Loggable(false)]
        public int Id { get; set; }

        [Column("GROUP_NAME")]
        [Field("GROUP_NAME")]
        [Description("Group Name")]
        public string sGroupName { get; set; }

        [Column("CLAIM_CODE")]
        [Field("CLAIM_CODE")]
        [Description("Claim Code")]
        public string sClaimCode { get; set; }

        [Column("SUBCODE")]
        [Field("SUBCODE")]
        [Description("Sub Claim Code")]
        public string sSubCode { get; set; }
    }
}
