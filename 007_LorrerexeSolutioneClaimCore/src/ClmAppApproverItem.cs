using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppApproverItem
    [Table("CLM_APP_APPROVER")]
    [Description("CLM_APP_APPROVER Table")]
    public class ClmAppApproverItem
    {
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        [Loggable(false)]
        public int Id { get; set; }

        [Column("APPROVER_CODE")]
        [Field("APPROVER_CODE", false)]
        [Description("Approver No.")]
        public string Approver_Code { get; set; }

        /// <summary>
        /// Emp_No is marked Loggable(false), along with Id and Is_StandIn.
        /// </summary>
        [Column("EMP_NO")]
        [Field("EMP_NO", false)]
        [Description("Employee No.")]
        [Loggable(false)]
        public string Emp_No { get; set; }

        [Column("EMAIL_ALERT")]
        [Field("EMAIL_ALERT", false)]
        [Description("Email Alert")]
        public bool Email_Alert { get; set; }

        /// <summary>
        /// Is_StandIn has a Column attribute but no Field or Description attribute, unlike its
        /// neighbours.
        /// </summary>
        [Column("IS_STANDIN")]
        [Loggable(false)]
        public bool Is_StandIn { get; set; }

        [Column("EDITABLE")]
        [Field("EDITABLE", false)]
        [Description("Approver Editable")]
        public bool Editable { get; set; }

        #endregion 

        #region  Helper
        private IEnumerable<ClmAppApproverItem> itemClmAppApprover;
        #endregion
    }
    #endregion
}
