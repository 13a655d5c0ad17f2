/*
 * Gives a narrow view of the CODE table with its ID, flow group, method and process method
 * columns. ClaimCodeItem exposes some of the same column names without table attributes.
 */
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClaimSettingItem
    [Table("CODE")]
    [Description("CODE Table")]
    public class ClaimSettingItem
    {
        #region Public Properties
        /// <summary>
        /// Only ID passes true to Field in this class, and only ID is marked Loggable(false).
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        [Loggable(false)]
        public int Id { get; set; }

        [Column("FLOW_GROUP")]
        [Field("FLOW_GROUP", false)]
        [Description("Flow Group")]
        public string Flow_Group { get; set; }

        [Column("METHOD")]
        [Field("METHOD", false)]
        [Description("Method")]
        public string Method { get; set; }

        [Column("PROCESS_METHOD")]
        [Field("PROCESS_METHOD", false)]
        [Description("Process Method")]
        public string Process_Method { get; set; }
        #endregion Public Properties
    }
    #endregion
}
