/*
 * Holds an employee's personal particulars with typed dates, while employeePersonalParticular
 * keeps the same facts as strings. Moving between the two means formatting each DateTime? as text
 * and deciding what to write for null.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class EmployeePersonalParticularDto
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string PostalCode { get; set; }
        public string Sex { get; set; }
        public string AddressType { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string BankCode { get; set; }
        public DateTime? CommencementDate { get; set; }
        public string Designation { get; set; }
        public string IdNumber { get; set; }
        public string IdType { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// RecordId is a non-nullable int, so an unset record reads as 0.
        /// </summary>
        public int RecordId { get; set; }
        public string CountryCodeForForeignAddress { get; set; }
        public DateTime? CessationDate { get; set; }
    }
}
