/*
 * Holds one CLM_APP_FLOW_MASTER row tying a claim type and an employee number to an approval
 * category code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppFlowMasterItem
    [Table("CLM_APP_FLOW_MASTER")]
    [Description("CLM_APP_FLOW_MASTER Table")]
    public class ClmAppFlowMasterItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        [Column("CLAIM_TYPE")]
        [Field("CLAIM_TYPE", false)]
        [Description("Claim Type")]
        public string Claim_Type { get; set; }

        [Column("EMP_NO")]
        [Field("EMP_NO", false)]
        [Description("Emp No.")]
        public string Emp_No { get; set; }

        /// <summary>
        /// A string code, like the one ClmAppCategoryItem keeps in Code and ClmAppFlowMiscItem
        /// keeps in Category_Code.
        /// </summary>
        [Column("APP_CATEGORY_CODE")]
        [Field("APP_CATEGORY_CODE", false)]
        [Description("App Category Code")]
        public string App_Category_Code { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppFlowMasterItem> itemClmAppFlowMaster;
        #endregion
    }
    #endregion

}
