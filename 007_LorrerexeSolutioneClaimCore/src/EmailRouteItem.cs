/*
 * Holds one EMAILROUTE row under the EMAIL_ROUTE_ID key. The row has an alert flag, an int event
 * reference and three routing flags for applicant, previous level and next level. It also has an
 * int default flow reference and an int level.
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
    /// EMAIL_ROUTE_ID carries true in its Field attribute. The three ROUTE_TO_ flags are separate
    /// bools, so a row may set any mix of them, and all read false on a new instance. LEVEL is an
    /// int here, while DefaultFlowItem and EmpApprovalFlowItem read LEVEL as a double, so a level
    /// of 1.5 fits those classes but not this one.
    /// </summary>
    [Table("EMAILROUTE")]
    [Description("EMAILROUTE Table")]
    public class EmailRouteItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailRouteItem> itmEmailRoute;
        #endregion

        #region -Properties-
        //Email Route id
        [Column("EMAIL_ROUTE_ID")]
        [Description("ID")]
        [Field("EMAIL_ROUTE_ID", true)]
        public int iEmailRouteID { get;set;}

        //email alert
        [Column("EMAIL_ALERT")]
        [Description("Email Alert")]
        [Field("EMAIL_ALERT")]
        public bool bEmailAlert { get; set; }

        //event fid
        [Column("EVENT_FID")]
        [Description("Event Fid")]
        [Field("EVENT_FID")]
        public int iEventFID { get; set; }

        //route to applicant
        [Column("ROUTE_TO_APPLICANT")]
        [Description("Route To Applicant")]
        [Field("ROUTE_TO_APPLICANT")]
        public bool bRouteToApp { get; set; }

        //route to prev level
        [Column("ROUTE_TO_PREV_LEVEL")]
        [Description("Route To Prev Level")]
        [Field("ROUTE_TO_PREV_LEVEL")]
        public bool bRouteToPrevLevel { get; set; }

        //route to next level
        [Column("ROUTE_TO_NEXT_LEVEL")]
        [Description("Route To Next Level")]
        [Field("ROUTE_TO_NEXT_LEVEL")]
        public bool bRouteToNextLevel { get; set; }

        //default flow id
        [Column("DEFAULT_FLOW_FID")]
        [Description("Default Flow Id")]
        [Field("DEFAULT_FLOW_FID")]
        public int iDefaultFlowFID { get; set; }

        //level
        [Column("LEVEL")]
        [Description("Level")]
        [Field("LEVEL")]
        public int iLevel { get; set; }
        #endregion
    }
}
