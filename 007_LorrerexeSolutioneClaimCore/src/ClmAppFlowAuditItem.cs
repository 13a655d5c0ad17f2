/*
 * Holds one audit log entry with its type, date, user and IP. It is mapped by Column attributes
 * only, with no Table attribute.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppFlowAuditItem
    public class ClmAppFlowAuditItem
    {
        #region Public Properties

        [Column("ID")]
        public int Id { get; set; }

        [Column("TYPE")]
        public string Type { get; set; }

        [Column("LOG_DATE")]
        public DateTime Log_Date { get; set; }

        /// <summary>
        /// User reads the LOG_USER column. Log_Date is a non-nullable DateTime, so an unset value
        /// is DateTime.MinValue.
        /// </summary>
        [Column("LOG_USER")]
        public string User { get; set; }

        [Column("IP")]
        public string Ip { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppFlowAuditItem> itemClmAppFlowAuditLimit;
        #endregion
    }
    #endregion

}
