/*
 * Maps a GL_MAPPING row, which ties a claim code and sub code to accounting data. That data
 * includes a code and map code, an extra account code, the account code and description, a
 * debit/credit marker, a group name and an order number. Taxable, cost-centre and product-code
 * columns are held as bool flags. Only Id gives its Field attribute the extra true argument.
 */
using System.Data.SqlTypes;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("GL_MAPPING")]
    [Description("GL_MAPPING Table")]
    public class GLMappingItem
    {
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        /// <summary>
        /// The MEDICAL_CODE column feeds sClaimType, and its description calls it the claim code.
        /// </summary>
        [Column("MEDICAL_CODE")]
        [Field("MEDICAL_CODE")]
        [Description("Claim Code")]
        public string sClaimType { get; set; }

        [Column("SUBCODE")]
        [Field("SUBCODE")]
        [Description("Sub Claim Code")]
        public string sSubCode { get; set; }

        [Column("CODE")]
        [Field("CODE")]
        [Description("Code")]
        public string sCode { get; set; }

        /// <summary>
        /// CODE and MAPCODE both carry the description "Code", so the column name is the only way
        /// to tell them apart in anything built from Description.
        /// </summary>
        [Column("MAPCODE")]
        [Field("MAPCODE")]
        [Description("Code")]
        public string sMapCode { get; set; }

        [Column("ADDITIONAL_ACCT_CODE")]
        [Field("ADDITIONAL_ACCT_CODE")]
        [Description("Additional Acct Code")]
        public string sAddtionalAcctCode { get; set; }

        [Column("TAXABLE")]
        [Field("TAXABLE")]
        [Description("Taxable")]
        public bool bTaxable { get; set; }


        [Column("FIELD")]
        [Field("FIELD")]
        [Description("Field")]
        public string sField { get; set; }

        [Column("ACCOUNT_CODE")]
        [Field("ACCOUNT_CODE")]
        [Description("Account Code")]
        public string sAccountCode { get; set; }

        [Column("ACCOUNT_DESC")]
        [Field("ACCOUNT_DESC")]
        [Description("Account Desc")]
        public string sAccountDesc { get; set; }

        /// <summary>
        /// DR_CR is a free string, and no value set for it is enforced here.
        /// </summary>
        [Column("DR_CR")]
        [Field("DR_CR")]
        [Description("Debit Credit")]
        public string sDrCr { get; set; }

        [Column("GROUP_NAME")]
        [Field("GROUP_NAME")]
        [Description("Group Name")]
        public string sGroupName { get; set; }

        [Column("ORDER_NUMBER")]
        [Field("ORDER_NUMBER")]
        [Description("Order Number")]
        public string sOrderNumber { get; set; }

        /// <summary>
        /// Despite their column names, COST_CENTRE_CODE and PRODUCT_CODE are read as bool values
        /// here, not as code strings.
        /// </summary>
        [Column("COST_CENTRE_CODE")]
        [Field("COST_CENTRE_CODE")]
        [Description("Cost Centre Code")]
        public bool bCstCode { get; set; }

        [Column("PRODUCT_CODE")]
        [Field("PRODUCT_CODE")]
        [Description("Product Code")]
        public bool bProductCode { get; set; }
    }
}
