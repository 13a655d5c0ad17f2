/*
 * Holds one EMAILHEADER row as an int id, a header name and the EMAIL_HEADER_TITLE text.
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
    /// EMAIL_HEADER_ID carries true in its Field attribute here. EmailHeaderColumnItem and
    /// EmailTemplateItem hold EMAIL_HEADER_ID and EMAIL_HEADER_FID as plain int fields. The title
    /// column is held in sHeaderText.
    /// </summary>
    [Table("EMAILHEADER")]
    [Description("EMAILHEADER Table")]
    public class EmailHeaderItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailHeaderItem> itmEmailHeader;
        #endregion

        #region -Properties-
        //header id
        [Column("EMAIL_HEADER_ID")]
        [Description("ID")]
        [Field("EMAIL_HEADER_ID", true)]
        public int iHeaderID { get; set; }

        //header name
        [Column("EMAIL_HEADER_NAME")]
        [Description("Email Header Name")]
        [Field("EMAIL_HEADER_NAME")]
        public string sHeaderName { get; set; }

        //header text
        [Column("EMAIL_HEADER_TITLE")]
        [Description("Email Header Title")]
        [Field("EMAIL_HEADER_TITLE")]
        public string sHeaderText { get; set; }

        #endregion
    }
}
