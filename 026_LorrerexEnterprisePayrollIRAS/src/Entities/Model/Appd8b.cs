/*
 * Persists a share-plan row tagged with EmpNo, Year and CompanyCode, using double and DateTime?
 * where eebrRecord uses decimal and string. Building an eebrRecord from it needs explicit numeric
 * casts, date formatting and a default for each null.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class Appd8b
    {
        public int IncNo { get; set; }
        public string EmpNo { get; set; }
        public string Year { get; set; }
        public int? GrpId { get; set; }
        public string Type { get; set; }
        public string RcbNo { get; set; }
        public string CompanyName { get; set; }
        public DateTime? DateSog { get; set; }
        public DateTime? DateEso { get; set; }
        public double? PriceSo { get; set; }
        public double? MktValSog { get; set; }
        public double? MktValEso { get; set; }
        /// <summary>
        /// This is a float?, so turning it into eebrRecord.numberOfShares needs an explicit int
        /// cast, which drops any fraction toward zero.
        /// </summary>
        public float? NumShareAcq { get; set; }
        public double? Eesop { get; set; }
        public double? Csop { get; set; }
        public double? GrossNqte { get; set; }
        public double? GrossSog { get; set; }
        public string ShareType { get; set; }
        public double? Eris { get; set; }
        public string CompanyCode { get; set; }
        public string? SubmissionType { get; set; }
        public int? Revision { get; set; }
        //Metadata
        public int? RECORDID { get; set; }
        public DateTime? SUB_DATE { get; set; }
    }
}
