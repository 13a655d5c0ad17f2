/*
 * Carries a flow group code and its description from the FLOW_GROUP table. Unlike most
 * table-tagged classes here, it has no ID property.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ApprovalFlowGroupItem
    [Table("FLOW_GROUP")]
    [Description("FLOW_GROUP Table")]
    public class ApprovalFlowGroupItem
    {

        #region Public Properties

        /// <summary>
        /// Holds the same kind of code as the Flow_Group property on ClaimCodeItem,
        /// ClaimSettingItem and ClaimFlowItem, which all read a FLOW_GROUP column.
        /// </summary>
        [Column("FLOW_GROUP")]
        [Field("FLOW_GROUP", false)]
        [Description("Flow Group")]
        public string sFlowGroup { get; set; }

        [Column("FLOW_GROUP_DESC")]
        [Field("FLOW_GROUP_DESC", false)]
        [Description("Flow Group Desc")]
        public string sFlowGroupDesc { get; set; }
        #endregion Public Properties

        #region Private Properties
        private IEnumerable<ApprovalFlowGroupItem> ApprovalFlowGroup;
        #endregion Private Properties
    }
    #endregion
}
