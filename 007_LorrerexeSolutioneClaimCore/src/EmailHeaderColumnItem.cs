/*
 * Holds one EMAILHEADERCOLUMN row: a header column id, the column field, a table name, a
 * description and an int EMAIL_HEADER_ID, each tied to its column through attributes.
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
    /// EMAIL_HEADER_COLUMN_ID carries true in its Field attribute, while iHeaderID here has a plain
    /// Field attribute. EmailHeaderItem uses the same EMAIL_HEADER_ID column name as its key and
    /// flags it true there. sTable holds a table name as text.
    /// </summary>
    [Table("EMAILHEADERCOLUMN")]
    [Description("EMAILHEADERCOLUMN Table")]
    public class EmailHeaderColumnItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        IEnumerable<Core.EmailHeaderColumnItem> itmEmailHeaderCol;
        #endregion

        #region -Properties-
        //header column id
        [Column("EMAIL_HEADER_COLUMN_ID")]
        [Description("Id")]
        [Field("EMAIL_HEADER_COLUMN_ID", true)]
        public int iHeaderColID { get; set; }

        //header column field
        [Column("EMAIL_HEADER_COLUMN_FIELD")]
        [Description("Email Header Col")]
        [Field("EMAIL_HEADER_COLUMN_FIELD")]
        public string sHeaderColField { get; set; }

        //header column table
        [Column("EMAIL_HEADER_COLUMN_TABLE")]
        [Description("Email Header Col Table")]
        [Field("EMAIL_HEADER_COLUMN_TABLE")]
        public string sTable { get; set; }

        //header column desc
        [Column("EMAIL_HEADER_COLUMN_DESC")]
        [Description("Email Header Col Desc")]
        [Field("EMAIL_HEADER_COLUMN_DESC")]
        public string sHeaderColDesc { get; set; }

        //header id
        [Column("EMAIL_HEADER_ID")]
        [Description("Header Id")]
        [Field("EMAIL_HEADER_ID")]
        public int iHeaderID { get; set; }

        #endregion
    }
}
