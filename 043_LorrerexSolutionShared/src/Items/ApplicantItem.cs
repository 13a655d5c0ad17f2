/*
 * Holds one applicant or employee record as plain properties, grouped under the comment headings,
 * with no validation or behaviour. The constructor sets almost every string to an empty string, so
 * consumers can compare or concatenate without null checks. Numeric fields keep their default of
 * zero and date fields stay null. LoginUserId and LoginEmpNo are not touched by the constructor
 * and stay null.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class ApplicantItem
    {
        /// <summary>
        /// Every string listed here starts as an empty string rather than null. The two login
        /// strings at the end are left out, so they remain null.
        /// </summary>
        public ApplicantItem()
        {
            //Basic Info
            this.EmpNo = "";
            this.PayGroup = "";
            this.EmpName = "";
            this.EmpAlias = "";
            this.BloodType = "";
            this.Gender = "";
            this.Title = "";
            this.MaritalStatus = "";
            this.Nationality = "";
            this.Race = "";
            this.Nric = "";
            this.PassportNo = "";
            this.FinNo = "";

            // Personal Address
            this.Address1 = "";
            this.Address2 = "";
            this.Address3 = "";
            this.PostalCode1 = "";

            // Contact
            this.MobilePhoneNo = "";
            this.HomePhoneNo = "";
            this.Email = "";

            // Employment Info
            this.HighestQualification = "";
            this.PayType = "";
            this.Department = "";
            this.Category = "";

            // Cost Allocation
            this.CostCentre = "";
            this.Occupation = "";
            this.Section = "";
            this.Company = "";
            this.JobGrade = "";
            this.Division = "";

            // Leave And Benefit
            this.LeaveScheme = "";
            this.BenefitScheme = "";

            // Salary Info
            this.DailyRate = "";
            this.NplDaily = "";
            this.SalaryRange = "";
            this.SalaryType = "";

            // Photo
            this.Photo = null;
            this.PassExpiredDate = null;

            // New Info

            this.BirthCountry = "";
            this.Religion = "";
            this.SpouseName = "";
            this.ForeignAddress = "";
            this.PwdEncrypt = "";
        }

        // Basic Info
        public string EmpNo { get; set; }
        public string PayGroup { get; set; }
        public string EmpName { get; set; }
        public string EmpAlias { get; set; }
        public string BloodType { get; set; }
        /// <summary>
        /// Nullable, so an unknown birth date is null rather than DateTime.MinValue. Age is a
        /// separate field and is not computed from this one.
        /// </summary>
        public System.DateTime? Dob { get; set; }
        public string Gender { get; set; }
        public string Title { get; set; }
        public string MaritalStatus { get; set; }
        public string Nationality { get; set; }
        public string Race { get; set; }
        public string Nric { get; set; }
        public string PassportNo { get; set; }
        public string FinNo { get; set; }

        // Personal Address
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostalCode1 { get; set; }

        // Contact
        public string MobilePhoneNo { get; set; }
        public string HomePhoneNo { get; set; }
        public string Email { get; set; }

        // Employment Info
        public string HighestQualification { get; set; }
        public string PayType { get; set; }
        public System.Nullable<System.DateTime> HiredDate { get; set; }
        public string Department { get; set; }
        public string Category { get; set; }

        // Cost Allocation
        public string CostCentre { get; set; }
        public string Occupation { get; set; }
        public string Section { get; set; }
        public string Company { get; set; }
        public string JobGrade { get; set; }
        public string Division { get; set; }

        // Leave And Benefit
        public string LeaveScheme { get; set; }
        public string BenefitScheme { get; set; }
        /// <summary>
        /// A double, so fractional values such as 5.5 fit. It is 0 until set.
        /// </summary>
        public double WorkDaysPerWeek { get; set; }

        // Salary Info
        public string DailyRate { get; set; }
        public double WorkHoursPerYear { get; set; }
        public string NplDaily { get; set; }
        /// <summary>
        /// OldSalary, NewSalary, Increment and SalaryPercent are independent fields that all
        /// default to 0. Nothing here keeps them consistent with each other.
        /// </summary>
        public double OldSalary { get; set; }
        public double NewSalary { get; set; }
        public double Increment { get; set; }
        public System.Nullable<System.DateTime> IncrementDate { get; set; }
        public string SalaryRange { get; set; }
        public string SalaryType { get; set; }
        public double SalaryPercent { get; set; }

        // Other Info
        public int Age { get; set; }
        public System.Nullable<System.DateTime> ConfirmDueDate { get; set; }
        public System.Nullable<System.DateTime> ConfirmOnDate { get; set; }
        /// <summary>
        /// Defaults to 0. It is not used to derive ConfirmDueDate in this class.
        /// </summary>
        public int ProbationPeriod { get; set; }

        // Photo
        public byte[] Photo { get; set; }

        // Expire Date
        public System.Nullable<System.DateTime> PassExpiredDate { get; set; }

        // New Info
        public string BirthCountry { get; set; }
        public string Religion { get; set; }
        public string SpouseName { get; set; }
        public string ForeignAddress { get; set; }
        public string PwdEncrypt { get; set; }

        /// <summary>
        /// Not initialised by the constructor, so unlike the strings above these are null until
        /// assigned.
        /// </summary>
        public string LoginUserId { get; set; }
        public string LoginEmpNo { get; set; }
    }
}
