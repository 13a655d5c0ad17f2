/*
 * Holds one EMAILEVENTALERT row as an int EVENT_ID and a string EVENT_NAME, each tied to its
 * column by attributes.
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
    /// No property carries true in its Field attribute. On a new instance iEventID reads 0 and
    /// sEventName reads null until they are set.
    /// </summary>
    [Table("EMAILEVENTALERT")]
    [Description("Email Alert Event Table")]
    public class EmailAlertEventItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailAlertEventItem> itmEmailDisplayCol;
        #endregion

        #region -Properties-

        //event id
        [Column("EVENT_ID")]
        [Description("Event Id")]
        [Field("EVENT_ID")]
        public int iEventID { get; set; }

        //event name
        [Column("EVENT_NAME")]
        [Description("Event Name")]
        [Field("EVENT_NAME")]
        public string sEventName { get; set; }

        #endregion
    }
}
