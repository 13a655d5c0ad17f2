/*
 * Maps a GROUPFIELD_COLUMN row: a column name, whether it is required, and the integer
 * GROUPFIELD_FID it belongs to. The Id is flagged true in its Field attribute and is excluded from
 * logging.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("GROUPFIELD_COLUMN")]
    [Description("GROUPFIELD_COLUMN Table")]
    public class GroupFieldColItem
    {
        [Column("ID")]
        [Field("ID", true)]
        [Description("Id")]
        [Loggable(false)]
        public int Id { get; set; }

        /// <summary>
        /// bRequired comes straight from the REQUIRED column, and nothing in this class checks it.
        /// </summary>
        [Column("REQUIRED")]
        [Field("REQUIRED")]
        [Description("Required Field")]
        public bool bRequired { get; set; }

        [Column("COLUMN_NAME")]
        [Field("COLUMN_NAME")]
        [Description("Column Name")]
        public string sColName { get; set; }

        [Column("GROUPFIELD_FID")]
        [Field("GROUPFIELD_FID")]
        [Description("Group Field Fid")]
        public int GroupFieldFid { get; set; }
    }
}
