/*
 * Exposes the code, description and category columns of the CODE table. ClaimSettingItem is tagged
 * with the same table but exposes a different set of its columns.
 */
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region BenefitSchemeItem
    [Table("CODE")]
    [Description("CODE Table")]
    public class BenefitSchemeItem
    {
        #region Public Properties

        [Column("CODE")]
        [Field("CODE", false)]
        [Description("Code")]
        public string sCode { get; set; }
      
        /// <summary>
        /// Despite its name, sCategoryCode holds the DESC column, not a category code column.
        /// </summary>
        [Column("DESC")]
        [Field("DESC", false)]
        [Description("Description")]
        public string sCategoryCode { get; set; }

        [Column("CATEGORY")]
        [Field("CATEGORY", false)]
        [Description("Category")]
        public string sCategory { get; set; }
        #endregion Public Properties
    }
    #endregion
}
