/*
 * Maps EMPID, EMPNAME and ROWID columns to string properties, using only Column attributes.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class SetupTableItem
    {
        private IEnumerable<SetupTableItem> itemSetupTable;

        [Column("EMPID")]
        public string sEmpID { get; set; }

        [Column("EMPNAME")]
        public string sEmpName { get; set; }

        [Column("ROWID")]
        public string sRowID { get; set; }
    }
}
