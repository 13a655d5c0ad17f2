using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// LEVEL is a double here, as in EmpApprovalFlowItem, while EmailRouteItem reads its LEVEL as
    /// an int. Id maps AUTOID with Loggable(false) and no Description, and its Field attribute
    /// lacks the true argument that the ID properties of the other classes carry.
    /// </summary>
    [Table("DEFAULT_FLOW")]
    [Description("DEFAULT_FLOW Table")]
    public class DefaultFlowItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.DefaultFlowItem> itmDefaultFlow;
        #endregion

        #region -Properties-

        //flow_group
        [Column("FLOW_GROUP")]
        [Description("Flow Group")]
        [Field("FLOW_GROUP")]
        public string sFlowGroup { get; set; }

        //query
        [Column("QUERY")]
        [Description("Query")]
        [Field("QUERY")]
        public string sQuery { get; set; }

        //level
        [Column("LEVEL")]
        [Description("Level")]
        [Field("LEVEL")]
        public double dLevel { get; set; }

        //supervisor_code
        [Column("SUPERVISOR")]
        [Description("Supervisor")]
        [Field("SUPERVISOR")]
        public string sSupervisor { get; set; }

        //standin_code
        [Column("STANDIN")]
        [Description("Stand-in")]
        [Field("STANDIN")]
        public string sStandIn { get; set; }

        //id
        [Column("AUTOID")]
        [Field("AUTOID")]
        [Loggable(false)]
        public int Id { get; set; }

        //editable
        [Column("EDITABLE")]
        [Description("Editable")]
        [Field("EDITABLE")]
        public bool bEditable { get; set; }

        #endregion
    }
}
