/*
 * Holds a flow category's id, code and description from CLM_APP_CATEGORY.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppCategoryItem
    [Table("CLM_APP_CATEGORY")]
    [Description("CLM_APP_CATEGORY Table")]
    public class ClmAppCategoryItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Code and Description map to FLOW_CATEGORY_CODE and FLOW_CATEGORY_DESC. Unlike the Id in
        /// ClmAppApproverItem, the Id here has no Loggable(false).
        /// </summary>
        [Column("FLOW_CATEGORY_CODE")]
        [Field("FLOW_CATEGORY_CODE", false)]
        [Description("Flow Category Code")]
        public string Code { get; set; }

        [Column("FLOW_CATEGORY_DESC")]
        [Field("FLOW_CATEGORY_DESC", false)]
        [Description("Flow Category Desc")]
        public string Description { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppCategoryItem> itemClmAppCategory;
        #endregion

    }
    #endregion

}
