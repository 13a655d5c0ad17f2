/*
 * Holds one CLMCURDT row: an int Id, the COUNTRY_CODE string (the same column name as in
 * CurrencyCodeItem), a start and an end DateTime, and two doubles for EXG_RATE and DIEM.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Id alone carries true in its Field attribute. The date and rate properties are value types,
    /// so a new instance reads the default DateTime and 0.0 until they are set. A rate such as 3.25
    /// is held as a double, so it is not stored as an exact decimal.
    /// </summary>
    [Table("CLMCURDT")]
    [Description("CLMCURDT Table")]
    public class CurrencyItem
    {
        #region -Properties-

        //id
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int Id { get; set; }

        //country code
        [Column("COUNTRY_CODE")]
        [Description("Country Code")]
        [Field("COUNTRY_CODE")]
        public string sCurrencyCode { get; set; }

        //start date
        [Column("START_DATE")]
        [Description("Start Date")]
        [Field("START_DATE")]
        public DateTime dtStartDate { get; set; }

        //end date
        [Column("END_DATE")]
        [Description("End Date")]
        [Field("END_DATE")]
        public DateTime dtEndDate { get; set; }

        //exchange rate
        [Column("EXG_RATE")]
        [Description("Exchange Rate")]
        [Field("EXG_RATE")]
        public double dExgRate { get; set; }

        //diem
        [Column("DIEM")]
        [Description("Diem")]
        [Field("DIEM")]
        public double Diem { get; set; }
        #endregion
    }
}
