/*
 * Maps HEADING, DATABASE1, FIELD, TYPE1 and ROWID columns to string properties. Only Column
 * attributes are used, with no Table, Field or Description attributes.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class RTableItem
    {
        private IEnumerable<RTableItem> itmRTable;

        [Column("HEADING")]
        public string sHeading { get; set; }

        [Column("DATABASE1")]
        public string sDatabase1 { get; set; }
        
        [Column("FIELD")]
        public string sField { get; set; }

        [Column("TYPE1")]
        public string sType1 { get; set; }

        [Column("ROWID")]
        public string sRowID { get; set; }
        
    }
}
