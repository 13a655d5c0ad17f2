/*
 * Maps rows of the CODE table as GL internal orders. The CODE column holds the order, MAPCODE
 * holds the GL account, and DEPARTMENT holds the GL cost centre. The integer ID is the only Field
 * flagged true.
 */
using System;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("CODE")]
    [Description("GL Internal Order Table")]
    public class GLInternalOrderItem
    {
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public Int32 Id { get; set; }

        [Column("CODE")]
        [Field("CODE")]
        [Description("Internal Order")]
        public string sInOrder { get; set; }

        [Column("MAPCODE")]
        [Field("MAPCODE")]
        [Description("GL Account Code")]
        public string sGlAcc { get; set; }

        [Column("DEPARTMENT")]
        [Field("DEPARTMENT")]
        [Description("GL Cost Centre Code")]
        public string sGlCstCtr { get; set; }
    }
}
