/*
 * Maps rows of the shared CODE table, the same table TemplateHelper queries for template files.
 * Property names differ from the columns, so AccCode reads CODE and AccDesc reads DESC.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    /// <summary>
    /// Category holds the CATEGORY column that TemplateHelper filters on 'MED'; the class itself
    /// applies no filter, so a row of any category fits its shape.
    /// </summary>
    [Table("CODE")]
    [Description("CODE Table")]
    public class GlIntercoAccCodeItem
    {
        /// <summary>
        /// id
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Account Code
        /// </summary>
        [Column("CODE")]
        [Field("CODE", false)]
        [Description("Interco GL Account Code")]
        public string AccCode { get; set; }

        /// <summary>
        /// Account Desc
        /// </summary>
        [Column("DESC")]
        [Field("DESC", false)]
        [Description("Interco GL Account Code Description")]
        public string AccDesc { get; set; }

        /// <summary>
        /// Company Code
        /// </summary>
        [Column("COMPANY_CODE")]
        [Field("COMPANY_CODE", false)]
        [Description("Company Code")]
        public string CompCode { get; set; }

        /// <summary>
        /// Account Category
        /// </summary>
        [Column("CATEGORY")]
        [Field("CATEGORY", false)]
        [Description("Code Category")]
        public string Category { get; set; }

    }
}
