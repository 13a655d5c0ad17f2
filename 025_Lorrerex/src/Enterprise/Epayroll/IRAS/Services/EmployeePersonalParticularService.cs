using AisApi2.Infrastructure.Logging;
using System;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Utils;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    /// <summary>
    /// Service class responsible for managing employee personal particulars.
    /// </summary>
    public class EmployeePersonalParticularService
    {
        private readonly EmployeePersonalService _EmployeePersonal;
        private readonly Appendix8BService _Appendix8BService;
        private readonly Appendix8AService _Appendix8AService;
        private readonly Ir8AService _Ir8AService;

        /// <summary>
        /// Gets the payload containing employee data.
        /// </summary>
        private EmployeePersonalPayLoad? _Payload { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePersonalParticularService"/> class.
        /// </summary>
        /// <param name="EmployeePersonal">The service for retrieving employee personal data.</param>
        /// <param name="Appendix8BService">The service for handling Appendix 8B data.</param>
        /// <param name="Appendix8AService">The service for handling Appendix 8A data.</param>
        /// <param name="Ir8AService">The service for handling IR8A data.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any of the parameters are null.
        /// </exception>
        public EmployeePersonalParticularService(EmployeePersonalService EmployeePersonal, Appendix8BService Appendix8BService, Appendix8AService Appendix8AService, Ir8AService Ir8AService)
        {
            if (EmployeePersonal == null)
                throw new ArgumentNullException(nameof(EmployeePersonal));

            _EmployeePersonal = EmployeePersonal;

            if (Ir8AService == null)
                throw new ArgumentNullException(nameof(Ir8AService));

            _Ir8AService = Ir8AService;

            // Each check assigns the other appendix service, but both fields end up set once both
            // checks pass.
            if (Appendix8BService == null)
                throw new ArgumentNullException(nameof(Appendix8BService));
            else
                _Appendix8AService = Appendix8AService;

            if (Appendix8AService == null)
                throw new ArgumentNullException(nameof(Appendix8AService));
            else
                _Appendix8BService = Appendix8BService;
        }

        /// <summary>
        /// Creates an employee personal particular record with IR8A, Appendix 8A, and Appendix 8B data.
        /// </summary>
        /// <param name="employee">The employee personal particular data.</param>
        /// <returns>An <see cref="employeePersonalParticular"/> object containing the consolidated data.</returns>
        /// <exception cref="ArgumentNullException">Thrown when employee or payload is null.</exception>
        private async Task<employeePersonalParticular> CreateRecord(EmployeePersonalParticularDto employee)
        {
            AppLogger.LogMethodEntry();

            if (employee == null)
            {
                throw new ArgumentNullException(nameof(employee));
            }

            if (_Payload == null)
            {
                throw new ArgumentNullException(nameof(_Payload));
            }

            decimal totalGrossAmountGainsAfter2003S101b = 0;
            decimal totalGrossAmountGainsBefore2003S101g = 0;

            // Appendix 8B and 8A must be built before the IR8A, because their totals are passed
            // into GetIR8A.
            var _Appendix8B = await _Appendix8BService.Appendix8B(_Payload);

            if (_Appendix8B != null)
            {
                // Whole dollars only, with cents dropped rather than rounded: 1234.99 becomes
                // 1234.
                totalGrossAmountGainsAfter2003S101b = Math.Truncate(_Appendix8B.totalGrossAmountGainsAfter2003S101b);
                totalGrossAmountGainsBefore2003S101g = Math.Truncate(_Appendix8B.totalGrossAmountGainsBefore2003S101g);
            }

            decimal totalValueOfBenefitsInKind = 0;

            // The employee record is passed on so that Appendix8AAsync can use the personal
            // details as well as the payload.
            var _Appendix8A = await _Appendix8AService.Appendix8AAsync(_Payload, employee);

            if (_Appendix8A != null)
            {
                // Truncated the same way as the share-gain totals, so 500.75 becomes 500.
                totalValueOfBenefitsInKind = Math.Truncate(_Appendix8A.totalValueOfBenefitsInKind);
            }

            var ir8A = await _Ir8AService.GetIR8A(_Payload, employee, totalValueOfBenefitsInKind, totalGrossAmountGainsAfter2003S101b, totalGrossAmountGainsBefore2003S101g);

            AppLogger.LogMethodExit();

            return new employeePersonalParticular
            {
                idNumber = employee.IdNumber,
                name = employee.Name,
                addressLine1 = employee.AddressLine1,
                addressLine2 = employee.AddressLine2,
                addressLine3 = employee.AddressLine3,
                bankCode = employee.BankCode,
                addressType = employee.AddressType,
                cessationDate = IrasUtils.DateDateString(employee.CessationDate, _Payload.IRASYEAR),
                
                commencementDate = IrasUtils.DateDateString(employee.CommencementDate, _Payload.IRASYEAR),
                
                dateOfBirth = employee.DateOfBirth.ToString("yyyy-MM-dd"),
                designation = employee.Designation,
                idType = employee.IdType,
                postalCode = employee.PostalCode,
                countryCodeForForeignAddress = employee.CountryCodeForForeignAddress,
                sex = employee.Sex,
                recordId = employee.RecordId,
                ir8a = ir8A,
                appendix8A = _Appendix8A,
                appendix8B = _Appendix8B
            };
        }

        /// <summary>
        /// Retrieves and compiles the employee personal particular data asynchronously.
        /// </summary>
        /// <param name="payload">The payload containing employee data parameters.</param>
        /// <returns>An <see cref="employeePersonalParticular"/> object containing all consolidated employee data.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the payload is null.</exception>
        public async Task<employeePersonalParticular> EmployeePersonalParticular(EmployeePersonalPayLoad payload)
        {
            AppLogger.LogMethodEntry();

            // Stored in a field so that CreateRecord can read it. Concurrent calls on one instance
            // would overwrite each other's payload.
            _Payload = payload;

            // Check payload before proceeding with service calls
            if (_Payload == null)
                throw new ArgumentNullException(nameof(payload));

            var employee = await _EmployeePersonal.GetEmployeeAsync(_Payload);

            AppLogger.LogMethodExit();
            // The result of GetEmployeeAsync goes straight to CreateRecord, which throws
            // ArgumentNullException if it is null.
            return await CreateRecord(employee);
        }
    }
}
