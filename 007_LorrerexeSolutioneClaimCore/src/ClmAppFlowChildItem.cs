/*
 * Describes a row of CLM_APP_FLOW_CHILD: a Limit_From to Limit_To pair of doubles with an approval
 * path code and a start point, plus a MasterId.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppFlowChildItem
    [Table("CLM_APP_FLOW_CHILD")]
    [Description("CLM_APP_FLOW_CHILD Table")]
    public class ClmAppFlowChildItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        [Loggable(false)]
        public int Id { get; set; }

        /// <summary>
        /// An int, the same type as ClmAppFlowMasterItem.Id.
        /// </summary>
        [Column("MASTER_ID")]
        [Field("MASTER_ID", false)]
        [Description("Master Id")]
        public int MasterId { get; set; }

        /// <summary>
        /// Limits are doubles, the same pair of columns ClmAppLimitItem holds. Neither class checks
        /// that Limit_From is not above Limit_To.
        /// </summary>
        [Column("LIMIT_FROM")]
        [Field("LIMIT_FROM", false)]
        [Description("Limit From")]
        public double Limit_From { get; set; }

        [Column("LIMIT_TO")]
        [Field("LIMIT_TO", false)]
        [Description("Limit To")]
        public double Limit_To { get; set; }

        [Column("APP_PATH_CODE")]
        [Field("APP_PATH_CODE", false)]
        [Description("App Path Code")]
        public string App_Path_Code { get; set; }

        /// <summary>
        /// Start_Point is an int, so an unset value is 0.
        /// </summary>
        [Column("START_POINT")]
        [Field("START_POINT", false)]
        [Description("Start Point")]
        public int Start_Point { get; set; }
        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppFlowChildItem> itemClmAppFlowChild;
        #endregion
    }
    #endregion

}
