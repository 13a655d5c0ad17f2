/*
 * Carries one employee's number, name, job grade, organisation codes, date of birth and the
 * matching description texts. Each value is read from the column named in its Column attribute.
 * SupportedClaims is the only property with no Column attribute, so it must be filled in by other
 * code.
 */
using System.Collections.Generic;
using System;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// The Email property holds the EMAIL_AC_NO column as an int, not as an address string.
    /// </summary>
    public class EmpItem
    {
        /// <summary>
        /// List of Supported Claim
        /// </summary>
        public IEnumerable<ClaimCodeItem> SupportedClaims { get; set; }

        [Column("EMP_NO")]
        public string Emp_No { get; set; }

        [Column("EMP_NAME")]
        public string Emp_Name { get; set; }

        [Column("JOB_GRADE_CODE")]
        public string JobGrade { get; set; }

        [Column("DEPARTMENT_CODE")]
        public string DepartmentCode { get; set; }

        [Column("DIVISION_CODE")]
        public string DivisionCode { get; set; }

        [Column("LOCATION_CODE")]
        public string LocationCode { get; set; }

        [Column("COST_CENTRE_CODE")]
        public string CostCentreCode { get; set; }

        [Column("COMPANY_CODE")]
        public string CompanyCode { get; set; }

        /// <summary>
        /// this field only used for checking
        /// </summary>
        [Column("EMAIL_AC_NO")]
        public int Email { get; set; }
        /// <summary>
        /// DOB is a non-nullable DateTime, so an instance whose date was never set reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        [Column("DOB")]
        public DateTime DOB { get; set; }
        //for eclaim
        [Column("DIV_DESC")]
        public string DivisionDesc { get; set; }
        [Column("DEP_DESC")]
        public string DepartmentDesc { get; set; }
        [Column("CST_DESC")]
        public string CostCentreDesc { get; set; }
        [Column("OCC_DESC")]
        public string OccupationDesc { get; set; }
        [Column("COM_DESC")]
        public string CompanyDesc { get; set; }
    }
}
