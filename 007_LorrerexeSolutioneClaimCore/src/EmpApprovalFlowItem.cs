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
    /// ID carries true in its Field attribute. SUPERVISOR_NAME and STANDIN_NAME are marked
    /// Loggable(false) and have no Field attribute, while the code columns beside them have both
    /// Description and Field attributes. SUPERVISOR_CODE has the Description "Approver". LEVEL is a
    /// double, so it accepts fractional values such as 2.5.
    /// </summary>
    [Table("EMP_APPROVAL_FLOW")]
    [Description("EMP_APPROVAL_FLOW Table")]
    public class EmpApprovalFlowItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmpApprovalFlowItem> itmEmpApprovalFlow;
        #endregion

        #region -Properties-

        //query
        [Column("QUERY")]
        [Description("Query")]
        [Field("QUERY")]
        public string sQuery { get; set; }

        //flow_group
        [Column("FLOW_GROUP")]
        [Description("Flow Group")]
        [Field("FLOW_GROUP")]
        public string sFlowGroup { get; set; }

        //emp_no
        [Column("EMP_NO")]
        [Description("Employee No.")]
        [Field("EMP_NO")]
        public string sEmpNo { get; set; }

        //level
        [Column("LEVEL")]
        [Description("Level")]
        [Field("LEVEL")]
        public double dLevel { get; set; }

        //supervisor_code
        [Column("SUPERVISOR_CODE")]
        [Description("Approver")]
        [Field("SUPERVISOR_CODE")]
        public string sSupervisorCode { get; set; }

        //supervisor_name
        [Column("SUPERVISOR_NAME")]
        [Loggable(false)]
        public string sSupervisorName { get; set; }

        //standin emp code
        [Column("STANDIN")]
        [Description("Stand-in Approver")]
        [Field("STANDIN")]
        public string sStandIn { get; set; }

        //standin emp name
        [Column("STANDIN_NAME")]
        [Loggable(false)]
        public string sStandInName { get; set; }

        //emp_name
        [Column("EMP_NAME")]
        [Description("Employee Name")]
        [Field("EMP_NAME")]
        public string sEmpName { get; set; }
        //id
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int Id { get; set; }
        #endregion
    }
}
