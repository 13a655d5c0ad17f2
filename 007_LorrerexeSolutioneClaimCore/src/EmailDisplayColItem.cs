/*
 * Holds one EMAILDISPLAYCOLUMN row: a column id, an order number, a name, a text, a VISIBLE flag
 * and an int EMAIL_TEMPLATE_FID, each tied to its column through attributes.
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
    /// DISPLAY_COLUMN_ID is the key whose Field attribute carries true. VISIBLE is held in bDisplay
    /// and DISPLAY_ORDER_NO in iDisplayColOrder. As an int and a bool, these read 0 and false on a
    /// new instance, so two fresh rows share order number 0 until one is set.
    /// </summary>
    [Table("EMAILDISPLAYCOLUMN")]
    [Description("EMAILDISPLAYCOLUMN Table")]
    public class EmailDisplayColItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailDisplayColItem> itmEmailDisplayCol;
        #endregion

        #region -Properties-

        //id
        [Column("DISPLAY_COLUMN_ID")]
        [Description("Id")]
        [Field("DISPLAY_COLUMN_ID", true)]
        public int iDisplayColId { get; set; }

        //display order no
        [Column("DISPLAY_ORDER_NO")]
        [Description("Display Order No.")]
        [Field("DISPLAY_ORDER_NO")]
        public int iDisplayColOrder { get; set; }

        //name
        [Column("DISPLAY_COLUMN_NAME")]
        [Description("Disp. Col Name")]
        [Field("DISPLAY_COLUMN_NAME")]
        public string sDisplayColName { get; set; }

        //text
        [Column("DISPLAY_COLUMN_TEXT")]
        [Description("Disp. Col Text")]
        [Field("DISPLAY_COLUMN_TEXT")]
        public string sDisplayColText { get; set; }

        //display
        [Column("VISIBLE")]
        [Description("Visible")]
        [Field("VISIBLE")]
        public bool bDisplay { get; set; }

        //email template id
        [Column("EMAIL_TEMPLATE_FID")]
        [Description("Email Template Id")]
        [Field("EMAIL_TEMPLATE_FID")]
        public int iEmailTemptId { get; set; }

        #endregion
    }
}
