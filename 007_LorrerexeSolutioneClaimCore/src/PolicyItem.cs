/*
 * Maps an EMODULE_POLICY row: group and company ids, a category and sub category, and the policy
 * text. It has the same shape as NewsItem, with POLICY in place of NEWS. No Field attribute
 * carries the extra true argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("EMODULE_POLICY")]
    [Description("EMODULE_POLICY Table")]
    public class PolicyItem
    {
        //for list use
        IEnumerable<PolicyItem> itmPolicy; 
     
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
        /// POLICY holds the policy body text as a plain string.
        /// </summary>
        [Column("POLICY")]
        [Field("POLICY")]
        [Description("POLICY")]
        public string sPolicy { get; set; }
    }
}
