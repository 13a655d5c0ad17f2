/*
 * Maps rows of the CODE table to an ID, a cost centre code and its map code. GLInternalOrderItem
 * and SubClaimItem map the same table with other columns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("CODE")]
    [Description("CODE Table")]
    public class GLCSTCodeItem
    {
        //for list use
        IEnumerable<GLCSTCodeItem> itemGLCSTCode;

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public string sID{ get; set; }

        /// <summary>
        /// The names cross over here: sCostCentre carries CODE, and sCode carries MAPCODE.
        /// </summary>
        [Column("CODE")]
        [Field("CODE")]
        [Description("Cost Centre Code")]
        public string sCostCentre { get; set; }

        [Column("MAPCODE")]
        [Field("MAPCODE")]
        [Description("Cost Centre Map Code")]
        public string sCode { get; set; }
    }
}
