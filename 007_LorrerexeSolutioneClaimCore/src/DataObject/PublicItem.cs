/*
 * Maps one row of table PUBLIC to properties whose names carry type prefixes (sFinPeriod, dtDate,
 * sDescription, sState), while the Column attributes keep the plain column names FINPERIOD, DATE,
 * DESC and STATE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    /// <summary>
    /// Unlike BonusEntitlementItem and ClmEmpCapItem, Id passes false as the second Field argument,
    /// so no property here is flagged true; dtDate is non-nullable and defaults to
    /// DateTime.MinValue.
    /// </summary>
    [Table("PUBLIC")]
    [Description("PUBLIC Table")]
    public class PublicItem
    {
        private IEnumerable<PublicItem> itmPublics;

        /// <summary>
        /// id
        /// </summary>
        [Column("ID")]
        [Field("ID", false)]
        [Description("Public Id")]
        public int Id { get; set; }

        /// <summary>
        /// finperiod
        /// </summary>
        [Column("FINPERIOD")]
        [Field("FINPERIOD", false)]
        [Description("Finance Period")]
        public string sFinPeriod { get; set; }

        /// <summary>
        /// date
        /// </summary>
        [Column("DATE")]
        [Field("DATE", false)]
        [Description("Date")]
        public DateTime dtDate { get; set; }

        /// <summary>
        /// desc
        /// </summary>
        [Column("DESC")]
        [Field("DESC", false)]
        [Description("Description")]
        public string sDescription { get; set; }

        /// <summary>
        /// state
        /// </summary>
        [Column("STATE")]
        [Field("STATE", false)]
        [Description("State")]
        public string sState { get; set; }
    }
}
