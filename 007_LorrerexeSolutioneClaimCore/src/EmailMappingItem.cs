/*
 * Holds one EMAILMAPPING row that pairs a CLAIM_CODE string with an int EMAIL_TEMPLATE_FID under
 * its own int key.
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
    /// EMAIL_MAPPING_ID carries true in its Field attribute. EmailTemplateItem also has a
    /// CLAIM_CODE column, and its EMAIL_TEMPLATE_ID key is an int like iEmailTemplateFID here. A
    /// new instance reads 0 for both ints.
    /// </summary>
    [Table("EMAILMAPPING")]
    [Description("EMAILMAPPING Table")]
    public class EmailMappingItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailMappingItem> itmEmailMapping;
        #endregion

        #region -Properties-
        //email mapping id
        [Column("EMAIL_MAPPING_ID")]
        [Description("Id")]
        [Field("EMAIL_MAPPING_ID", true)]
        public int iEmailMappingID { get; set; }

        //claim type code
        [Column("CLAIM_CODE")]
        [Description("Claim Code")]
        [Field("CLAIM_CODE")]
        public string sClaimCode { get; set; }

        //email template id
        [Column("EMAIL_TEMPLATE_FID")]
        [Description("Email Template Id")]
        [Field("EMAIL_TEMPLATE_FID")]
        public int iEmailTemplateFID { get; set; }
        #endregion
    }
}
