/*
 * Holds one CLM_EMAIL_CC_ROUTE row that ties a flow group, query, claim code and event to a CC
 * group id. It also carries descriptive names for those values. Six properties carry Column,
 * Description and Field attributes. Four text properties carry only a Column attribute.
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
    /// The Column-only properties are Flow_Group_Desc, Query_Desc, Claim_Type_Desc and Group_Name.
    /// They lack the Description and Field attributes that the other columns have. ID alone carries
    /// true in its Field attribute.
    /// </summary>
    [Table("CLM_EMAIL_CC_ROUTE")]
    [Description("CLM_EMAIL_CC_ROUTE Table")]
    public class EmailCcRouteItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailCcRouteItem> itmEmailCcRoute;
        #endregion

        #region -Properties-

        //ID
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int ID { get; set; }

        //flow group
        [Column("FLOW_GROUP")]
        [Description("Flow Group")]
        [Field("FLOW_GROUP")]
        public string Flow_Group { get; set; }

        //desc of flow_group
        [Column("FLOW_GROUP_DESC")]
        public string Flow_Group_Desc { get; set; }

        //query
        [Column("QUERY")]
        [Description("Query")]
        [Field("QUERY")]
        public string Query { get; set; }

        //desc of query
        [Column("QUERY_DESC")]
        public string Query_Desc { get; set; }

        //claim code
        [Column("CLAIM_CODE")]
        [Description("Claim Code")]
        [Field("CLAIM_CODE")]
        public string Claim_Code { get; set; }

        //claim type desc
        [Column("CLAIM_TYPE_DESC")]
        public string Claim_Type_Desc { get; set; }

        //CC_GROUP_ID
        [Column("CC_GROUP_ID")]
        [Description("Cc Group Id")]
        [Field("CC_GROUP_ID")]
        public string Cc_Group_Id { get; set; }

        //group name
        [Column("GROUP_NAME")]
        public string Group_Name { get; set; }

        //event
        [Column("EVENT")]
        [Description("Event")]
        [Field("EVENT")]
        public string Event { get; set; }

        #endregion
    }
}
