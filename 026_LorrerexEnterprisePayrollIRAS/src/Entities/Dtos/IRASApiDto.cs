using System;
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    /// <summary>
    /// Carries one submission record both ways: request fields when sending and status fields
    /// filled only when querying.
    /// </summary>
    public class IRASApiDto
    {
        public int RecordId { get; set; }
        public string EmployerTaxRefNumber { get; set; }
        public string CompanyCode { get; set; }
        public string Year { get; set; }
        public string Batch { get; set; }

        public string SubmissionType { get; set; }
        /// <summary>
        /// Null revision is distinct from revision 0, which the payload class uses as its default.
        /// </summary>
        public int? Revision { get; set; }

        // DocumentId
        // Need for append/resubmit/cross reference
        // IRAS will return DocumentId back
        public string DocumentId { get; set; }

        public string DocumentData { get; set; }

        //For Query only
        public string SubStatus { get; set; }
        //For Query only
        public string IrasStatusCode { get; set; }
        //For Query only
        public string IrasMessage { get; set; }

        // only for query
        // SubDate = sys_on to convert to String    
        public DateTime? SubDate { get; set; }

        // QTAMt
        // Summary Header AMT
        public int? Total { get; set; }

        // Num App8A
        public int Appendix8A { get; set; }

        // Num App8B
        public int Appendix8B { get; set; }

        /// <summary>
        /// Set from the acknowledgement returned for a submission.
        /// </summary>
        public string Acknowledge_Code { get; set; }

        //The Unique Id that determines the original or amendment documents.
        // For basic filing, system suppose pass empty
        public string SubmissionId { get; set; }

        public string IR8AType { get; set; }

        // Login user Id
        public string UserId { get; set; }


        /// <summary>
        /// Kept as a string rather than a bool, so its values are whatever the caller writes.
        /// </summary>
        public string IsDirty { get; set; }

        /// <summary>
        /// Null until a log entry exists for this record.
        /// </summary>
        public int? LogId { get; set; }

        /// <summary>
        /// No initialiser, so this list is null until assigned.
        /// </summary>
        public List<EmpData> EmpDatas { get; set; }
    }

}
