/*
 * Gathers the inputs for selecting IR8A data: employee, company, tax reference, year, document,
 * revision, IR8A type, share type, effective date, two group ids and an MCOVersion flag.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class Ir8aParameter
    {
        public string UID { get; set; }
        public string EmpNo { get; set; }
        public string CompanyCode { get; set; }
        public string RegistrationNumber { get; set; }
        /// <summary>
        /// IrasYear is nullable here, while IRASPayLoad.IRASYEAR is a plain int defaulting to 0.
        /// </summary>
        public int? IrasYear { get; set; }
        public string Document { get; set; }
        //reivsion for resubmission
        public int? Revision { get; set; }
        public string IR8AType { get; set; }
        public string ShareType { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public int GrpId1 { get; set; }
        public int GrpId2 { get; set; }
        public bool MCOVersion { get; set; }
    }
}
