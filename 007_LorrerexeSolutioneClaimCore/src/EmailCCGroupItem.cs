/*
 * Holds one CLM_EMAIL_CC_GROUP row: an int ID plus the group's string id, name and description,
 * each tied to its column through attributes.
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
    /// Two identifiers sit side by side. ID is the one with true in its Field attribute. Group_Id
    /// comes from CC_EMAIL_GROUP_ID and is a string, and its Description text is also "ID", so the
    /// two share one label.
    /// </summary>
    [Table("CLM_EMAIL_CC_GROUP")]
    [Description("CLM_EMAIL_CC_GROUP Table")]
    public class EmailCCGroupItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailCCGroupItem> itmEmailCCGroup;
        #endregion

        #region -Properties-

        //ID
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int ID { get; set; }

        //cc_email_group_id
        [Column("CC_EMAIL_GROUP_ID")]
        [Description("ID")]
        [Field("CC_EMAIL_GROUP_ID")]
        public string Group_Id { get; set; }

        //cc email group name
        [Column("CC_EMAIL_GROUP_NAME")]
        [Description("Cc Email Group Name")]
        [Field("CC_EMAIL_GROUP_NAME")]
        public string GroupName { get; set; }

        //cc email group desc
        [Column("CC_EMAIL_GROUP_DESC")]
        [Description("Cc Email Group Desc")]
        [Field("CC_EMAIL_GROUP_DESC")]
        public string GroupDesc { get; set; }
        #endregion
    }
}
