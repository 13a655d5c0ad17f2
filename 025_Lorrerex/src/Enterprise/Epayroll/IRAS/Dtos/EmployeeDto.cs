/*
 * Holds one employee row as settable properties, with no logic of its own. The names follow the
 * columns and aliases that fnGetEmployeeViewByPeriod selects. So COMPANY_CODE, COST_CENTRE_CODE,
 * SECTION_CODE, CATEGORY_CODE, DEPARTMENT_CODE, OCCUPATION_CODE, NEW_SALARY, PAY_EFFECTIVE_DATE
 * and PROGRESSION_DATE carry values from the latest EMP_PROS row for the period, not from
 * EMPLOYEE. Dates and numbers are nullable, so absent column values stay null.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
	public class EmployeeDto
	{
		public string EMP_NO { get; set; }
		public string SURNAME { get; set; }
		public string MIDDLENAME { get; set; }
		public string FIRSTNAME { get; set; }
		public string EMP_ALIAS { get; set; }
		public string EMP_NATIVE_NAME { get; set; }
		public string BLOOD_TYPE { get; set; }
		public string EMP_NAME { get; set; }
		public string PAY_GROUP { get; set; }

		public DateTime? FWL_TO_PR_DATE { get; set; }
		public DateTime? DOB { get; set; }

		public string SEX { get; set; }

		public string MARITAL_STATUS { get; set; }
		public string SEX_TITLE { get; set; }

		public int? DEPENDENT_CHILD { get; set; }
		public string RACE_CODE { get; set; }
		public string NATIONAL_CODE { get; set; }
		public string RELIGION_CODE { get; set; }

		public string OLD_IC { get; set; }

		public string NEW_IC { get; set; }

		public string INCOME_TAX_AC_NO { get; set; }

		public string EMP_PASS_AC_NO { get; set; }

		public string PASSPORT_NO { get; set; }

		public DateTime? PASSPORT_ISSUE_DATE { get; set; }

		public DateTime? PASSPORT_EXPIRE_DATE { get; set; }

		public DateTime? PASSPORT_VALIDITY { get; set; }

		public string IC_COLOR { get; set; }


		public string IC_CHECK_NO { get; set; }
		public DateTime? PR_APPROVE_DATE { get; set; }

		public string MESSAGE1 { get; set; }
		public string MESSAGE2 { get; set; }

		public DateTime? HIRED_DATE { get; set; }

		public DateTime? TERMINATION_DATE { get; set; }
		/// <summary>
		/// A null value passes the active filter built by whereActiveEmployee and is labelled
		/// ACTIVE_ by fnGetDuplicateEmployeeForYear.
		/// </summary>
		public DateTime? LAST_PAYMENT_DATE { get; set; }

		public DateTime? PROGRESSION_DATE { get; set; }

		public DateTime? PAY_EFFECTIVE_DATE { get; set; }



		public double? BONUS_FACTOR { get; set; }

		public double? DAY_WORK_PERWEEK { get; set; }

		public double? HRS_WORK_PERYEAR { get; set; }

		/// <summary>
		/// Flags such as this, IS_CP22A_OLD and IS_CHG_FUND are strings, so they hold whatever text
		/// the column holds.
		/// </summary>
		public string IS_MID_DEDUCT_EPF { get; set; }

		public string IS_CP22A_OLD { get; set; }

		public double? NEW_SALARY { get; set; }

		public string CITIZEN_CODE { get; set; }
		public string CLASSIFICATION_CODE { get; set; }

		public string EDUCATION_CODE { get; set; }

		/// <summary>
		/// Filled through the F.COMPANYCODE alias, not from an EMPLOYEE column.
		/// </summary>
		public string COMPANY_CODE { get; set; }

		public string DEPARTMENT_CODE { get; set; }

		public string OCCUPATION_CODE { get; set; }

		public string COST_CENTRE_CODE { get; set; }
		public string SECTION_CODE { get; set; }
		public string CATEGORY_CODE { get; set; }

		public string PAY_TYPE { get; set; }

		public double? MID_MTH_AMT { get; set; }

		public double? MID_MTH_PERCENT { get; set; }

		public string FUND_LEVY { get; set; }


		public string BATCH_NO { get; set; }
		public string IS_CHG_FUND { get; set; }

		public string ADDR1 { get; set; }
		public string ADDR2 { get; set; }
		public string ADDR3 { get; set; }

		public string POSTAL_CODE { get; set; }

		public string BANK_AC_NO { get; set; }
	}
}
