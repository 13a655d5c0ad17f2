/*
 * Maps an EMODULE_NEWS row: group and company ids, a category and sub category, and the news text.
 * It has the same shape as PolicyItem, differing only in the NEWS column. No Field attribute
 * carries the extra true argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("EMODULE_NEWS")]
    [Description("EMODULE_NEWS Table")]
    public class NewsItem
    {
        //for list use
        IEnumerable<NewsItem> itmNews;

        [Column("GROUP_ID")]
        [Field("GROUP_ID")]
        [Description("Group Id")]
        public String sGroupID { get; set; }

        [Column("CO_ID")]
        [Field("CO_ID")]
        [Description("CoId")]
        public String sCOID { get; set; }

        [Column("CATEGORY")]
        [Field("CATEGORY")]
        [Description("Category")]
        public String sCategory { get; set; }

        [Column("SUB_CATEGORY")]
        [Field("SUB_CATEGORY")]
        [Description("SUB_CATEGORY")]
        public String sSubcategory { get; set; }

        /// <summary>
        /// NEWS holds the news body text as a plain string.
        /// </summary>
        [Column("NEWS")]
        [Field("NEWS")]
        [Description("NEWS")]
        public string sNews {get; set;}
    }
}
