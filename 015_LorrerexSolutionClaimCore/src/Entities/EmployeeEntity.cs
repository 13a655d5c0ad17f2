/*
 * Extends the shared employee entity with descriptive columns, such as company, department,
 * section, grade and occupation names, a benefit scheme and two hire dates. Each property reads
 * and writes a private backing field, and every setter except Id first passes its column name to
 * Set and then stores the value. The constructor calls the base parameterless constructor and adds
 * no table or key of its own.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class EmployeeEntity : Shared.Entities.EmpEntity
    {
        #region Declaration.
        /// <summary>
        /// All text fields start as empty strings and both dates start as null, so a description
        /// that was never loaded reads blank.
        /// </summary>
        private string _benefitScheme = string.Empty;
        private string _companyName = string.Empty;
        private string _departmentName = string.Empty;
        private string _sectionName = string.Empty;
        private string _divisionName = string.Empty;
        private string _branchName = string.Empty;
        private string _costCentreName = string.Empty;
        private string _classificationName = string.Empty;
        private string _jobGradeName = string.Empty;
        private string _categoryName = string.Empty;
        private string _occupationName = string.Empty;
        /// <summary>
        /// The two hire-date fields map to distinct columns, ORI_HIRED_DATE and
        /// ORIGINAL_HIRED_DATE, and setting one leaves the other untouched.
        /// </summary>
        private DateTime? _oriHiredDate = null;
        private DateTime? _originalHiredDate = null;

        #endregion

        #region Property.
        /// <summary>
        /// BENEFIT_SCHEME keeps the property's own name, while the text properties that end in Name
        /// map to columns ending in _DESC.
        /// </summary>
        [Misc.Attributes.Field("BENEFIT_SCHEME", true, "", 0)]
        public string BenefitScheme
        {
            get
            {
                return _benefitScheme;
            }
            set
            {
                Set("BENEFIT_SCHEME");
                _benefitScheme = value;
            }
        }
        /// <summary>
        /// CompanyName maps to COMPANY_DESC, and the Set argument must spell the same column as the
        /// attribute does.
        /// </summary>
        [Misc.Attributes.Field("COMPANY_DESC", true, "", 0)]
        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                Set("COMPANY_DESC");
                _companyName = value;
            }
        }
        [Misc.Attributes.Field("DEPARTMENT_DESC", true, "", 0)]
        public string DepartmentName
        {
            get
            {
                return _departmentName;
            }
            set
            {
                Set("DEPARTMENT_DESC");
                _departmentName = value;
            }
        }
        /// <summary>
        /// SectionName uses SECTION_DESC in both the attribute and the Set call.
        /// </summary>
        [Misc.Attributes.Field("SECTION_DESC", true, "", 0)]
        public string SectionName
        {
            get
            {
                return _sectionName;
            }
            set
            {
                Set("SECTION_DESC");
                _sectionName = value;
            }
        }
        [Misc.Attributes.Field("DIVISION_DESC", true, "", 0)]
        public string DivisionName
        {
            get
            {
                return _divisionName;
            }
            set
            {
                Set("DIVISION_DESC");
                _divisionName = value;
            }
        }
        [Misc.Attributes.Field("BRANCH_DESC", true, "", 0)]
        public string BranchName
        {
            get
            {
                return _branchName;
            }
            set
            {
                Set("BRANCH_DESC");
                _branchName = value;
            }
        }
        /// <summary>
        /// The column is spelled COST_CENTRE_DESC, and Set takes the same spelling.
        /// </summary>
        [Misc.Attributes.Field("COST_CENTRE_DESC", true, "", 0)]
        public string CostCentreName
        {
            get
            {
                return _costCentreName;
            }
            set
            {
                Set("COST_CENTRE_DESC");
                _costCentreName = value;
            }
        }
        [Misc.Attributes.Field("CLASSIFICATION_DESC", true, "", 0)]
        public string ClassificationName
        {
            get
            {
                return _classificationName;
            }
            set
            {
                Set("CLASSIFICATION_DESC");
                _classificationName = value;
            }
        }
        /// <summary>
        /// JobGradeName maps to JOB_GRADE_DESC.
        /// </summary>
        [Misc.Attributes.Field("JOB_GRADE_DESC", true, "", 0)]
        public string JobGradeName
        {
            get
            {
                return _jobGradeName;
            }
            set
            {
                Set("JOB_GRADE_DESC");
                _jobGradeName = value;
            }
        }
        [Misc.Attributes.Field("CATEGORY_DESC", true, "", 0)]
        public string CategoryName
        {
            get
            {
                return _categoryName;
            }
            set
            {
                Set("CATEGORY_DESC");
                _categoryName = value;
            }
        }
        [Misc.Attributes.Field("OCCUPATION_DESC", true, "", 0)]
        public string OccupationName
        {
            get
            {
                return _occupationName;
            }
            set
            {
                Set("OCCUPATION_DESC");
                _occupationName = value;
            }
        }
        /// <summary>
        /// This setter writes only ORI_HIRED_DATE and is not kept in step with OriginalHiredDate.
        /// </summary>
        [Misc.Attributes.Field("ORI_HIRED_DATE", true, "", 0)]
        public DateTime? OriHiredDate
        {
            get
            {
                return _oriHiredDate;
            }
            set
            {
                Set("ORI_HIRED_DATE");
                _oriHiredDate = value;
            }
        }
        /// <summary>
        /// Follows the same get-and-Set pattern as the properties above, written on single lines.
        /// </summary>
        [Misc.Attributes.Field("ORIGINAL_HIRED_DATE", true, "", 0)]
        public DateTime? OriginalHiredDate
        {
            get { return _originalHiredDate; }
            set { Set("ORIGINAL_HIRED_DATE"); _originalHiredDate = value; }
        }
        /// <summary>
        /// Id is an auto-property with no Set call, unlike every other column here.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id { get; set; }
        #endregion

        #region Constructor.
        /// <summary>
        /// The body is empty, so any setup comes from the base EmpEntity parameterless constructor.
        /// </summary>
        public EmployeeEntity()
        {
        }
        #endregion
    }
}
