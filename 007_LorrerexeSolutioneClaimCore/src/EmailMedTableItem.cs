/*
 * Holds one claim row for email use: APPLY_DATE, TRANS_NO, the current supervisor code, status and
 * period to transfer. Each is tied to a column by a Column attribute only.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// No Table or Field attributes are present. The public itmEmailEmpTableInfo property has the
    /// same name as the one in EmailEmpTableItem, but it holds EmailMedTableItem values and has no
    /// Column attribute.
    /// </summary>
    public class EmailMedTableItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        public IEnumerable<Core.EmailMedTableItem> itmEmailEmpTableInfo { get; set; }
        #endregion

        #region -Properties-

        //claim date
        [Column("APPLY_DATE")]
        public DateTime Claim_Date { get; set; }

        //trans no
        [Column("TRANS_NO")]
        public string Transaction_No { get; set; }

        //curr supervisor code
        [Column("CURR_SUPERVISOR_CODE")]
        public string Supervisor_No { get; set; }

        //status
        [Column("STATUS")]
        public string Claim_Status { get; set; }

        //period to transfer
        [Column("PERIOD_TO_TRANSFER")]
        public string Claim_Period { get; set; }

        #endregion
    }
}
