/*
 * Maps a QUERY row describing one condition. It holds a field, an operator, a value, a relation,
 * and opening and closing bracket texts, together with a code, a description and an ID. CODE and
 * STATUS are excluded from logging. Only ID gives its Field attribute the extra true argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("QUERY")]
    [Description("QUERY Table")]
    public class QueryTableItem
    {
        //for return list use
        IEnumerable<QueryTableItem> itmQueryTable;

        [Column("CODE")]
        [Field("CODE")]
        [Description("Code")]
        [Loggable(false)]
        public String sCode { get; set; }

        [Column("DESCRIPTION")]
        [Field("DESCRIPTION")]
        [Description("Description")]
        public String sDesc { get; set; }

        /// <summary>
        /// The STATUS column feeds sBracket1, the opening bracket, and STATUS2 feeds sBracket2, the
        /// closing one.
        /// </summary>
        [Column("STATUS")]
        [Field("STATUS")]
        [Description("Bracket Start")]
        [Loggable(false)]
        public String sBracket1 { get; set; }

        [Column("STATUS2")]
        [Field("STATUS2")]
        [Description("Bracket End")]
        public String sBracket2 { get; set; }

        /// <summary>
        /// OP and RELATION are free strings, and no allowed values are checked here.
        /// </summary>
        [Column("OP")]
        [Field("OP")]
        [Description("OP")]
        public String sOP { get; set; }

        [Column("VALUE")]
        [Field("VALUE")]
        [Description("Value")]
        public String sValue { get; set; }

        [Column("RELATION")]
        [Field("RELATION")]
        [Description("Relation")]
        public String sRelation { get; set; }

        [Column("FIELD")]
        [Field("FIELD")]
        [Description("Field")]
        public String sField { get; set; }
        
        /// <summary>
        /// The ID is declared last here, but it is the column flagged true in its Field attribute.
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }
    }
}
