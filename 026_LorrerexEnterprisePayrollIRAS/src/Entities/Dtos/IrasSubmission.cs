/*
 * Shapes an IRAS submission: IRASSubmission pairs one organisation header with a list of employee
 * particulars, IrasSubmissionInfo carries the request options such as revision, IR8A type, UID and
 * token, and orgAndSubmissionInfo holds the header counts and income total.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class IRASSubmission
    {
        public orgAndSubmissionInfo OrgAndSubmissionInfo { get; set; }
        public List<employeePersonalParticular> EmployeePersonalParticulars { get; set; }
    }
    public class IrasSubmissionInfo
    {
        public bool validateOnly { get; set; }
        public bool bypassWarning { get; set; }
        public string submissionType { get; set; }
        public int incomeYear { get; set; }
        public string employerTaxRefNumber { get; set; }
        public string CompanyCode { get; set; }
        /// <summary>
        /// revision is a plain int here, whereas Ir8aParameter.Revision is nullable, so copying
        /// across needs a value for null.
        /// </summary>
        public int revision { get; set; }
        public string iR8AType { get; set; }
        public string uID { get; set; }
        public string token { get; set; }

        public bool MCOVersion { get; set; } = false;

        /// <summary>
        /// initializeData: Clear previous calculation if any
        /// </summary>
        public bool initializeData { get; set; }
    }
    public class orgAndSubmissionInfo
    {
        public bool validateOnly { get; set; }
        /// <summary>
        /// bypassWarning is nullable here but a plain bool in IrasSubmissionInfo, so copying a
        /// header value into the request options needs a default for null.
        /// </summary>
        public bool? bypassWarning { get; set; }
        public int incomeYear { get; set; }
        public string employerTaxRefNumber { get; set; }
        public string authorisedPersonName { get; set; }
        public string contactNumber { get; set; }
        public string emailAddress { get; set; }
        public string submissionType { get; set; }
        public string softwareCompanyName { get; set; }
        public string softwareName { get; set; }
        public int totalNumberIR8A { get; set; }
        /// <summary>
        /// The income total is decimal while the three counts are int.
        /// </summary>
        public decimal amountTotalIncomeOfIR8A { get; set; }
        public int totalNumberOfApp8A { get; set; }
        public int totalNumberOfApp8B { get; set; }
    }
}
