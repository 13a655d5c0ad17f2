/*
 * Maps a FLOW_QUERY row to a query code, its description and the ROWID value. ROWID is marked
 * Loggable(false) and has no Field or Description attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("FLOW_QUERY")]
    [Description("FLOW_QUERY Table")]
    public class FlowQueryItem
    {
        //for list use
        IEnumerable<FlowQueryItem> itmFlowQuery;

        [Column("QUERY_CODE")]
        [Field("QUERY_CODE")]
        [Description("Query Code")]
        public String sQueryCode { get; set; }

        [Column("QUERY_DESC")]
        [Field("QUERY_DESC")]
        [Description("Query Desc")]
        public String sQueryDesc { get; set; }

        [Column("ROWID")]
        [Loggable(false)]
        public String sRowID { get; set; }
    }
}
