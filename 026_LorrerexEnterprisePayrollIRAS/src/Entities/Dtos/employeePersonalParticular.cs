/*
 * Forms the top of a nested record: personal particulars as strings, then ir8a, appendix8A and
 * appendix8B objects. appendix8A in turn holds AccommodationRecords, and appendix8B holds
 * eebrRecord entries.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class employeePersonalParticular
    {
        /// <summary>
        /// recordId is a plain int and defaults to 0 when unset.
        /// </summary>
        public int recordId { get; set; }
        public string idType { get; set; }
        public string idNumber { get; set; }
        public string name { get; set; }

        public string dateOfBirth { get; set; } // yyyy-MM-dd

        public string sex { get; set; }
        public string addressType { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string addressLine3 { get; set; }
        public string postalCode { get; set; }
        public string countryCodeForForeignAddress { get; set; }
        public string designation { get; set; }
        public string bankCode { get; set; }
        public string commencementDate { get; set; } // yyyy-MM-dd
        public string cessationDate { get; set; } // yyyy-MM-dd

        /// <summary>
        /// Each of these three sections may be null, because nothing here creates them.
        /// </summary>
        public ir8a ir8a { get; set; }
        public appendix8A appendix8A { get; set; }
        public appendix8B appendix8B { get; set; }
    }
}
