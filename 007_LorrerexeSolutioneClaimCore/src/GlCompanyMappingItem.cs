/*
 * Holds a CODE table row read as a company mapping: id, company code, the MAPCLAIM map code, the
 * N1CLAIM and N2CLAIM account code bounds, and the METHOD column.
 */
using System.ComponentModel;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// N1CLAIM and N2CLAIM are strings described as GL Account Code Start and End. If they are
    /// compared as strings, the order is by text, so "9" sorts after "10". GlAccountCodeItem reads
    /// N1CLAIM as a sub claim. METHOD is held in sField. Id carries true in its Field attribute.
    /// </summary>
    [Table("CODE")]
    [Description("GL Company Mapping Table")]
    public class GlCompanyMappingItem
    {
        #region "--Properties--"
        //id
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int Id { get; set; }

        //code
        [Column("CODE")]
        [Description("Company Code")]
        [Field("CODE")]
        public string sCode { get; set; }

        //map code
        [Column("MAPCLAIM")]
        [Description("Map Code")]
        [Field("MAPCLAIM")]
        public string sMapCode { get; set; }

        //gl account code 1
        [Column("N1CLAIM")]
        [Description("GL Account Code Start")]
        [Field("N1CLAIM")]
        public string sGlAccountCode1 { get; set; }

        //gl account code 2
        [Column("N2CLAIM")]
        [Description("GL Account Code End")]
        [Field("N2CLAIM")]
        public string sGlAccountCode2 { get; set; }

        //gl account field
        [Column("METHOD")]
        [Description("Field")]
        [Field("METHOD")]
        public string sField { get; set; }
        #endregion
    }
}
