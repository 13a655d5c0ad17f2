/*
 * Runs Ir8AService.GetIR8A against an EF Core in-memory database seeded with one employee's yearly
 * totals, the year's parameters and one payroll CPF row. It checks both the IR8A amounts that come
 * out and the collected error list. Each context gets a new database name, so tests never share
 * rows. A separate theory checks DocumentValidator's ID checks on their own.
 */
using Enterprise.PayrollApp.Common.Exceptions;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Services;
using Lorrerex.Enterprise.Epayroll.IRAS.Utils;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorrerex.Tests.Iras
{
    /// <summary>
    /// The IR8A figures the submission is built from, through the part's own services over an
    /// in-memory copy of the payroll tables.
    /// </summary>
    public class Ir8aRulesTests
    {
        /// <summary>
        /// The CPF amount is stored negated in AMT_EE. GetIR8A is expected to compare its size with
        /// the IR8AR CpfEe of 1200: passing 1200 gives no errors, and passing 1000 gives a checksum
        /// error.
        /// </summary>
        static IRASDbcontext Context(double cpfPaidThroughPayroll)
        {
            var options = new DbContextOptionsBuilder<IRASDbcontext>().UseInMemoryDatabase(Guid.NewGuid().ToString()).Options;
            var db = new IRASDbcontext(options, null, null);
            db.IR8APARAs.Add(new IR8APARA { Year = "2024", CoReg = "200012345A", BonusDeclared1998 = new DateTime(2024, 3, 15), IncomeTax = "F" });
            db.IR8ARs.Add(new IR8AR
            {
                UserId = "ADMIN", EmpCode = "E001", Type = "C",
                GrossWage = 60000.75, Bonus = 5000, TransAmt = 1200, OtherAmt = 300.5, EnterAmt = 500,
                CommissionAmt = 1000, CpfEe = 1200, GRATUITY_AMT = 100, NOTICEPAY_AMT = 200, OTHERS_AMT = 50, COMPENSATION_AMT = 400
            });
            db.P_HTRXes.Add(new P_HTRX { EMPCODE = "E001", PERIOD = "202406", PAYCODE = "CPFEMP", TRIAL_RUN = "F", COMPANY = "C1", AMT_EE = -cpfPaidThroughPayroll });
            db.SaveChanges();
            return db;
        }

        static async Task<(ir8a ir8a, List<ErrorMessage> errors)> BuildIr8a(double cpfPaidThroughPayroll)
        {
            // One repository service over the seeded context backs both Ir8AService and its
            // IRRefundService. ErrorMessageService collects problems instead of throwing, so they
            // are read back after the call.
            var repositories = new IrasRepositoryService(Context(cpfPaidThroughPayroll));
            var errors = new ErrorMessageService<ErrorMessage>();
            var service = new Ir8AService(repositories, new IRRefundService(repositories), errors);
            var payload = new EmployeePersonalPayLoad
            {
                EmpNo = "E001", UID = "ADMIN", IR8AType = "C", Document = "O", IRASYEAR = 2024,
                RegistrationNumber = "200012345A", CompanyCodes = new List<string> { "C1" }
            };
            var employee = new EmployeePersonalParticularDto { IdType = "1", CommencementDate = new DateTime(2020, 1, 6) };
            var result = await service.GetIR8A(payload, employee, 0, 0, 0);
            return (result, errors.GetErrorMessages().ToList());
        }

        [Fact]
        public async Task Ir8a_payload_is_built_from_the_employees_records()
        {
            var (ir8a, errors) = await BuildIr8a(1200);

            Assert.Empty(errors);
            // The period starts on the first day of the income year even though the employee
            // started in an earlier year.
            Assert.Equal("2024-01-01", ir8a.periodPaymentFromDate);
            Assert.Equal(60000m, ir8a.salary);                       // cents are dropped
            Assert.Equal(5000m, ir8a.bonus);
            Assert.Equal("2024-03-15", ir8a.nonContractualBonusPaidDate);
            // 1200 + 300.5 + 500 is 2000.5, which becomes 2000 once the cents are dropped.
            Assert.Equal(2000m, ir8a.allowances);                    // transport + food + entertainment
            Assert.Equal(350m, ir8a.gratuityNoticePayExGratiaPayment);
            Assert.Equal(400m, ir8a.compensationForLossOfOffice);
            Assert.Equal("Y", ir8a.compensationForLossOfOfficeIndicator);
            // 3350 is the 350 gratuity group (100 + 200 + 50) plus 1000 commission plus the 2000
            // allowances. Adding the 60000 salary and the 5000 bonus gives the 68350 total.
            Assert.Equal(3350m, ir8a.othersIncome);                  // compensation stays out
            Assert.Equal(68350m, ir8a.totalIncome);
            Assert.Equal(1200m, ir8a.cpfOrDesignatedFund);
        }

        [Fact]
        public async Task Cpf_not_matching_payroll_is_reported_as_checksum_error()
        {
            var (_, errors) = await BuildIr8a(1000);

            var error = Assert.Single(errors);
            Assert.Equal("E001", error.Error_Code);
            // The message, double space included, is compared exactly, so any change to its
            // wording breaks this test.
            Assert.Equal("Employee # E001 CheckSum Error!  cpfOrDesignatedFund = 1200 not equal to payroll CPF$: 1000", error.Error_Message);
        }

        /// <summary>
        /// A null message means the ID must pass. Otherwise exactly one error with code E1001 and
        /// that exact text is expected. The lower-case FIN row is expected to pass.
        /// </summary>
        [Theory]
        [InlineData("INCOME_TAX_AC_NO", "F1234567N", null)]
        [InlineData("INCOME_TAX_AC_NO", "F1234567X", "Employee ID: E001 FIN#: F1234567X Invalid FIN#")]
        [InlineData("INCOME_TAX_AC_NO", "g1234567X", null)]
        [InlineData("EMP_PASS_AC_NO", "G12345", "Employee ID: E001 WP#: G12345 Invalid WP#")]
        [InlineData("NEW_IC", "S12", "Employee ID: E001 NRIC#: S12 Invalid NRIC#")]
        public void Document_ids_failing_their_check_are_refused_with_a_message(string field, string value, string message)
        {
            var validator = new DocumentValidator();
            validator.ValidateDocumentID("E001", field, value);

            if (message == null)
            {
                Assert.Empty(validator.Errors);
                return;
            }
            var error = Assert.Single(validator.Errors);
            Assert.Equal("ValidationError: E1001", error.Code);
            Assert.Equal(message, error.Error_Message);
        }

        [Fact]
        public async Task Director_approval_date_is_not_filed_without_director_fees()
        {
            var db = Context(1200);
            // The approval date is set on the IRDX8A row, but the seeded IR8AR row has no director
            // fees, so the built IR8A must leave the date empty.
            db.IRDX8As.Add(new IRDX8A { EmpCode = "E001", Year = "2024", SubmissionType = "O", Revision = 0, CompanyCode = "C1", DirectorApproval = new DateTime(2024, 4, 1) });
            db.SaveChanges();
            var repositories = new IrasRepositoryService(db);
            var service = new Ir8AService(repositories, new IRRefundService(repositories), new ErrorMessageService<ErrorMessage>());
            var payload = new EmployeePersonalPayLoad
            {
                EmpNo = "E001", UID = "ADMIN", IR8AType = "C", Document = "O", IRASYEAR = 2024,
                RegistrationNumber = "200012345A", CompanyCodes = new List<string> { "C1" }
            };

            var ir8a = await service.GetIR8A(payload, new EmployeePersonalParticularDto { IdType = "1", CommencementDate = new DateTime(2020, 1, 6) }, 0, 0, 0);

            Assert.Equal("", ir8a.directorsFeesApprovalDate);
        }
    }
}
