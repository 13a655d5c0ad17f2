/*
 * Holds one EMPLOYEE row keyed by EMP_NO: identity, contact details, organisation codes, and hire
 * and termination dates. Mapped setters call Set with the column name before storing the value.
 * Photos, login id, the EmpField dictionary and the two grace dates are plain properties with no
 * Field attribute and no Set call. The computed Active reads the hire and termination dates with
 * the grace dates.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMPLOYEE.
    /// </summary>
    public class EmpEntity : BaseEntity
    {
        private const string _table = "EMPLOYEE";
        /// <summary>
        /// Unlike the other entities, the key is EMP_NO, not ID.
        /// </summary>
        private const string _key = "EMP_NO";

        public EmpEntity() : base(_table, _key) { }

        /// <summary>
        /// EmpNo is both the key and a Set-tracked column here, unlike the ID keys elsewhere, which
        /// skip Set.
        /// </summary>
        private string _empNo = string.Empty;
        [Field("EMP_NO")]
        public string EmpNo { get => _empNo; set { Set("EMP_NO"); _empNo = value; } }

        private string _empName = string.Empty;
        [Field("EMP_NAME")]
        public string EmpName { get => _empName; set { Set("EMP_NAME"); _empName = value; } }

        private string _empAlias = string.Empty;
        [Field("EMP_ALIAS")]
        public string EmpAlias { get => _empAlias; set { Set("EMP_ALIAS"); _empAlias = value; } }

        /// <summary>
        /// The alias when set, otherwise the name (as BaseHandler.EmployeeAliasName).
        /// </summary>
        public string EmpAliasName => !string.IsNullOrEmpty(EmpAlias) ? EmpAlias : EmpName;

        private string _newIc = string.Empty;
        [Field("NEW_IC")]
        public string NewIc { get => _newIc; set { Set("NEW_IC"); _newIc = value; } }

        private string _winId = string.Empty;
        [Field("WIN_ID")]
        public string WinId { get => _winId; set { Set("WIN_ID"); _winId = value; } }

        private DateTime? _dob;
        [Field("DOB")]
        public DateTime? Dob { get => _dob; set { Set("DOB"); _dob = value; } }

        /// <summary>
        /// The property EmailAddress maps the column EMAIL_AC_NO, and Set records that name.
        /// </summary>
        private string _emailAddress = string.Empty;
        [Field("EMAIL_AC_NO")]
        public string EmailAddress { get => _emailAddress; set { Set("EMAIL_AC_NO"); _emailAddress = value; } }

        private string _mobilePhone = string.Empty;
        [Field("MOBILE_PHONE")]
        public string MobilePhone { get => _mobilePhone; set { Set("MOBILE_PHONE"); _mobilePhone = value; } }

        private string _companyCode = string.Empty;
        [Field("COMPANY_CODE")]
        public string CompanyCode { get => _companyCode; set { Set("COMPANY_CODE"); _companyCode = value; } }

        private string _departmentCode = string.Empty;
        [Field("DEPARTMENT_CODE")]
        public string DepartmentCode { get => _departmentCode; set { Set("DEPARTMENT_CODE"); _departmentCode = value; } }

        private string _sectionCode = string.Empty;
        [Field("SECTION_CODE")]
        public string SectionCode { get => _sectionCode; set { Set("SECTION_CODE"); _sectionCode = value; } }

        private string _costCentreCode = string.Empty;
        [Field("COST_CENTRE_CODE")]
        public string CostCentreCode { get => _costCentreCode; set { Set("COST_CENTRE_CODE"); _costCentreCode = value; } }

        private string _divisionCode = string.Empty;
        [Field("DIVISION_CODE")]
        public string DivisionCode { get => _divisionCode; set { Set("DIVISION_CODE"); _divisionCode = value; } }

        private string _categoryCode = string.Empty;
        [Field("CATEGORY_CODE")]
        public string CategoryCode { get => _categoryCode; set { Set("CATEGORY_CODE"); _categoryCode = value; } }

        private string _jobGradeCode = string.Empty;
        [Field("JOB_GRADE_CODE")]
        public string JobGradeCode { get => _jobGradeCode; set { Set("JOB_GRADE_CODE"); _jobGradeCode = value; } }

        private string _occupationCode = string.Empty;
        [Field("OCCUPATION_CODE")]
        public string OccupationCode { get => _occupationCode; set { Set("OCCUPATION_CODE"); _occupationCode = value; } }

        private string _locationCode = string.Empty;
        [Field("LOCATION_CODE")]
        public string LocationCode { get => _locationCode; set { Set("LOCATION_CODE"); _locationCode = value; } }

        private string _branchCode = string.Empty;
        [Field("BRANCH_CODE")]
        public string BranchCode { get => _branchCode; set { Set("BRANCH_CODE"); _branchCode = value; } }

        private string _classificationCode = string.Empty;
        [Field("CLASSIFICATION_CODE")]
        public string ClassificationCode { get => _classificationCode; set { Set("CLASSIFICATION_CODE"); _classificationCode = value; } }

        /// <summary>
        /// TerminationDate and HiredDate start null, and Active treats a null date as no limit on
        /// that side.
        /// </summary>
        private DateTime? _terminationDate;
        [Field("TERMINATION_DATE")]
        public DateTime? TerminationDate { get => _terminationDate; set { Set("TERMINATION_DATE"); _terminationDate = value; } }

        private DateTime? _hiredDate;
        [Field("HIRED_DATE")]
        public DateTime? HiredDate { get => _hiredDate; set { Set("HIRED_DATE"); _hiredDate = value; } }

        /// <summary>
        /// These properties carry no Field attribute and their setters never call Set.
        /// </summary>
        public byte[] Photo { get; set; }
        public byte[] Photograph { get; set; }
        public string LoginId { get; set; }
        public Dictionary<string, string> EmpField { get; set; }
        /// <summary>
        /// Active compares the hire and termination dates with these, or with DateTime.Today when
        /// they are null. For example, termination three days ago with no grace date gives
        /// inactive, while a grace terminated date five days ago gives active. The stored dates are
        /// cut to .Date but these are not, so a grace value of 09:00 on the termination day counts
        /// as later than that day's midnight, and the employee is inactive.
        /// </summary>
        public DateTime? GraceHiredDate { get; set; }
        public DateTime? GraceTerminatedDate { get; set; }

        /// <summary>
        /// Whether the employee may work: hired by the grace hired date and not terminated
        /// before the grace terminated date (both today when unset).
        /// </summary>
        public bool Active => (!TerminationDate.HasValue || TerminationDate.Value.Date >= (GraceTerminatedDate ?? DateTime.Today))
            && (!HiredDate.HasValue || HiredDate.Value.Date <= (GraceHiredDate ?? DateTime.Today));
    }
}
