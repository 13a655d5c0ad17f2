/*
 * Represents one submission row: employer reference, company, year and batch, the document id and
 * data, status and message fields, counts and revision.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IRASApi
    {
        public int RecordId { get; set; }
        public string? EmployerTaxRefNumber { get; set; }
        public string? CompanyCode { get; set; }
        public string? Year { get; set; }
        public string? Batch { get; set; }
        public string? SubmissionType { get; set; }
        public string? DocumentId { get; set; }
        public string? DocumentData { get; set; }
        public string? SubStatus { get; set; }
        public string? IrasStatusCode { get; set; }
        public string? IrasMessage { get; set; }
        public string? UserId { get; set; }
        public DateTime? SubDate { get; set; }
        public int? Total { get; set; }
        public int? LogId { get; set; }
        public string? IsDirty { get; set; }
        public int? Revision { get; set; }
        public string? Ir8aType { get; set; }
        public string? SUBMISSIONID { get; set; }
        /// <summary>
        /// ACKNOWLEDGEMENT_CODE is the only string here not marked nullable.
        /// </summary>
        public string ACKNOWLEDGEMENT_CODE { get; set; }

        /// <summary>
        /// These three are plain ints that default to 0 when unset, unlike the nullable Total,
        /// LogId and Revision.
        /// </summary>
        public int IR8A {  get; set; }
        public int APPENDIX8A { get; set; }
        public int APPENDIX8B { get; set; }
        
    }
}
