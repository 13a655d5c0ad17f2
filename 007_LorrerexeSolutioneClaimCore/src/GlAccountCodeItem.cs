/*
 * Holds a CODE table row read as a GL account code: id, code, DESC text, the MAPCLAIM and N1CLAIM
 * claim codes, and the FLOW_GROUP column.
 */
using System.ComponentModel;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// CompanyCurrencyItem and GlCompanyMappingItem read the same CODE table, each through its own
    /// set of columns. Here MAPCLAIM is held in sClaimCode, N1CLAIM in sSubClaim and FLOW_GROUP in
    /// sPrevAccountCode. Id carries true in its Field attribute.
    /// </summary>
    [Table("CODE")]
    [Description("GL Account Code Table")]
    public class GlAccountCodeItem
    {
        #region "--Properties--"
        //id
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int Id { get; set; }

        //code
        [Column("CODE")]
        [Description("Code")]
        [Field("CODE")]
        public string sCode { get; set; }

        //desc
        [Column("DESC")]
        [Description("Desc")]
        [Field("DESC")]
        public string sDesc { get; set; }

        //claim code
        [Column("MAPCLAIM")]
        [Description("Claim Code")]
        [Field("MAPCLAIM")]
        public string sClaimCode { get; set; }

        //claim sub code
        [Column("N1CLAIM")]
        [Description("Sub Claim")]
        [Field("N1CLAIM")]
        public string sSubClaim { get; set; }

        //previous account code
        [Column("FLOW_GROUP")]
        [Description("Previous Account Code")]
        [Field("FLOW_GROUP")]
        public string sPrevAccountCode { get; set; }

        #endregion
    }
}
