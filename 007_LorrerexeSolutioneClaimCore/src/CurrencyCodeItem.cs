/*
 * Holds one CLMCURHD row as two strings, each property tagged with a column name, a Description
 * text and a Field name.
 */
using System.ComponentModel;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// COUNTRY_CODE is held in sCurrencyCode and COUNTRY_DESC in sCurrencyDesc. Unlike
    /// CurrencyItem, no property here carries true in its Field attribute.
    /// </summary>
    [Table("CLMCURHD")]
    [Description("CLMCURHD Table")]
    public class CurrencyCodeItem
    {
        #region -Properties-

        //country code
        [Column("COUNTRY_CODE")]
        [Description("Country Code")]
        [Field("COUNTRY_CODE")]
        public string sCurrencyCode { get; set; }

        //country desc
        [Column("COUNTRY_DESC")]
        [Description("Country Desc")]
        [Field("COUNTRY_DESC")]
        public string sCurrencyDesc { get; set; }
        #endregion
    }
}
