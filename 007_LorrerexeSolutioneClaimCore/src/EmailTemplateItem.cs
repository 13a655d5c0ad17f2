/*
 * Holds one EMAILTEMPLATE row: an int id, a template name, the content text, int style and header
 * references, and a claim code, each tied to its column by attributes.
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
    /// EMAIL_TEMPLATE_ID carries true in its Field attribute. EmailMappingItem and
    /// EmailDisplayColItem both hold an int EMAIL_TEMPLATE_FID column. EMAIL_HEADER_FID here is an
    /// int, as is the EMAIL_HEADER_ID key of EmailHeaderItem. The content is a plain string;
    /// EmailStructureItem separately carries EmailContent and EmailStyle strings.
    /// </summary>
    [Table("EMAILTEMPLATE")]
    [Description("EMAILTEMPLATE Table")]
    public class EmailTemplateItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailTemplateItem> itmEmailTemplate;
        #endregion

        #region -Properties-
        //id
        [Column("EMAIL_TEMPLATE_ID")]
        [Description("Id")]
        [Field("EMAIL_TEMPLATE_ID", true)]
        public int iEmailTemplateID { get; set; }

        //template name
        [Column("EMAIL_TEMPLATE_NAME")]
        [Description("Email Template Name")]
        [Field("EMAIL_TEMPLATE_NAME")]
        public string sEmailTemplateName { get; set; }

        //content
        [Column("EMAIL_CONTENT")]
        [Description("Email Content")]
        [Field("EMAIL_CONTENT")]
        public string sEmailContent { get; set; }

        //style fid
        [Column("EMAIL_STYLE_FID")]
        [Description("Email Style Id")]
        [Field("EMAIL_STYLE_FID")]
        public int iEmailStyleFID { get; set; }

        //header fid
        [Column("EMAIL_HEADER_FID")]
        [Description("Email Header Fid")]
        [Field("EMAIL_HEADER_FID")]
        public int iEmailHeaderFid { get; set; }

        //claim code
        [Column("CLAIM_CODE")]
        [Description("Claim Code")]
        [Field("CLAIM_CODE")]
        public string sClaimCode { get; set; }
        #endregion
    }
}
