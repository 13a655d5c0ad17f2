/*
 * Holds a CODE table row as Id, the CODE column and COMPANY_CODE, each tied to its column by
 * attributes. GlAccountCodeItem and GlCompanyMappingItem read other columns of the same CODE
 * table.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    using System.ComponentModel;
    using System.Data.Common;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.eClaim.Data;

    /// <summary>
    /// Id is the only property whose Field attribute carries true. The CODE column is held in
    /// CountryCode.
    /// </summary>
    [Table("CODE")]
    [Description("CODE Table")]
    public class CompanyCurrencyItem
    {
        #region "--Properties--"

        // Proprty: Id
        [Column("ID")]
        [Description("ID")]
        [Field("ID", true)]
        public int Id { get; set; }

        // Proprty: CountryCode
        [Column("CODE")]
        [Description("Country Code")]
        [Field("CODE")]
        public string CountryCode { get; set; }

        // Proprty: CompanyCode
        [Column("COMPANY_CODE")]
        [Description("Company Code")]
        [Field("COMPANY_CODE")]
        public string CompanyCode { get; set; }
        #endregion "--Properties--"
    }
}
