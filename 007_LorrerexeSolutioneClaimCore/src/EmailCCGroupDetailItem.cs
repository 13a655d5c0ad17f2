/*
 * Holds one CLM_EMAIL_CC_DETAIL row: an int ID, an employee number, a CC email address and a
 * CC_GROUP_ID string, each tied to its column through attributes.
 */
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
    /// ID is the property whose Field attribute carries true. GroupId is a string, as are Group_Id
    /// in EmailCCGroupItem and Cc_Group_Id in EmailCcRouteItem; all three differ in type from those
    /// classes' int ID keys.
    /// </summary>
    [Table("CLM_EMAIL_CC_DETAIL")]
    [Description("CLM_EMAIL_CC_DETAIL Table")]
    public class EmailCCGroupDetailItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailCCGroupDetailItem> itmEmailCCGroupDetail;
        #endregion

        #region -Properties-

        //ID
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int ID { get; set; }

        //emp_no
        [Column("EMP_NO")]
        [Description("Emp No.")]
        [Field("EMP_NO")]
        public string Emp_No { get; set; }

        //CC email address
        [Column("CC_EMAIL_ADDR")]
        [Description("Cc Email Address")]
        [Field("CC_EMAIL_ADDR")]
        public string CcEmailAddr { get; set; }

        //CC_GROUP_ID
        [Column("CC_GROUP_ID")]
        [Description("CC_GROUP_ID")]
        [Field("CC_GROUP_ID")]
        public string GroupId { get; set; }
        #endregion
    }
}
