/*
 * Holds one CLM_APP_FLOW_MISC row: a category code with a Route_To_Self_Category flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppFlowMiscItem
    [Table("CLM_APP_FLOW_MISC")]
    [Description("CLM_APP_FLOW_MISC Table")]
    public class ClmAppFlowMiscItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// A plain bool, so an unset flag reads as false.
        /// </summary>
        [Column("ROUTE_TO_SELF_CATEGORY")]
        [Field("ROUTE_TO_SELF_CATEGORY", false)]
        [Description("Routo To Self Category")]
        public bool Route_To_Self_Category { get; set; }

        [Column("CATEGORY_CODE")]
        [Field("CATEGORY_CODE", false)]
        [Description("Category Code")]
        public string Category_Code { get; set; }
        #endregion

        #region Helper
        private IEnumerable<ClmAppFlowMiscItem> itemClmAppFlowMisc;
        #endregion
    }
    #endregion
}
