using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmApproverNotifyItem
    [Table("CLM_APP_APPROVER")]
    [Description("CLM_APP_APPROVER Table")]
    public class ClmApproverNotifyItem
    {
        #region Public Properties

        [Column("APPROVER_CODE")]
        [Field("APPROVER_CODE", false)]
        [Description("Approver No.")]
        public string Approver_Code { get; set; }

        [Column("EMAIL_ALERT")]
        [Field("EMAIL_ALERT", false)]
        [Description("Email Alert")]
        public bool Email_Alert { get; set; }

        /// <summary>
        /// Unlike in ClmAppApproverItem, Emp_No here is not marked Loggable(false).
        /// </summary>
        [Column("EMP_NO")]
        [Field("EMP_NO", false)]
        [Description("Employee No.")]
        public string Emp_No { get; set; }
        #endregion

    }
    #endregion

}
