/*
 * Assembles one employee's personal-particulars record. EmployeePersonalParticular stores the
 * payload, loads the employee through EmployeePersonalService and passes it to CreateRecord.
 * CreateRecord builds Appendix 8B and Appendix 8A first, truncates their totals to whole units,
 * and hands them to Ir8AService so the IR8A section includes them. It then copies trimmed employee
 * fields and attaches all three sections. The payload is kept in a field between the two steps, so
 * calls on one instance should not overlap.
 */
using System;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;


namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public class EmployeePersonalParticularService
    {
        private readonly EmployeePersonalService _EmployeePersonal;
        private readonly Appendix8BService _Appendix8BService;
        private readonly Appendix8AService _Appendix8AService;
        private readonly Ir8AService _Ir8AService;
        private EmployeePersonalPayLoad _Payload { get; set; }
        /// <summary>
        /// All four services are required; passing null for any of them throws
        /// ArgumentNullException naming that parameter.
        /// </summary>
        public EmployeePersonalParticularService(EmployeePersonalService EmployeePersonal, Appendix8BService Appendix8BService, Appendix8AService Appendix8AService, Ir8AService Ir8AService)
        {
            if (EmployeePersonal == null)
            {
                throw new ArgumentNullException(nameof(EmployeePersonal));
            }
            _EmployeePersonal = EmployeePersonal;

            if (Ir8AService == null)
            {
                throw new ArgumentNullException(nameof(Ir8AService));
            }
            _Ir8AService = Ir8AService;

            if (Appendix8BService == null)
            {
                throw new ArgumentNullException(nameof(Appendix8BService));
            }
            _Appendix8AService = Appendix8AService;

            if (Appendix8AService == null)
            {
                throw new ArgumentNullException(nameof(Appendix8AService));
            }
            _Appendix8BService = Appendix8BService;
        }

        #region CreateRecord
        /// <summary>
        /// Depends on _Payload having been set by EmployeePersonalParticular; it throws if the
        /// employee or the payload is null.
        /// </summary>
        private employeePersonalParticular CreateRecord(EmployeePersonalParticularDto employee)
        {
            if (employee == null)
            {

                throw new ArgumentNullException(nameof(employee));
            }
            if (_Payload == null)
            {
                throw new ArgumentNullException(nameof(_Payload));
            }

            #region 8B
            decimal nonQualifyingStockTotalGrossAmountGainsAfter2003 = 0;
            decimal nonQualifyingStockTotalGrossAmountGainsBefore2003 = 0;
            // Appendix 8B is built before IR8A because IR8A needs its totals; a null result means
            // no share rows, so both totals stay 0.
            appendix8B? appendix8B = _Appendix8BService.Appendix8B(_Payload);
            if (appendix8B != null)
            {
                // Truncate drops the fraction toward zero, so 1234.57 becomes 1234 and -5.70
                // becomes -5.
                nonQualifyingStockTotalGrossAmountGainsAfter2003 =Math.Truncate(appendix8B.totalGrossAmountGainsAfter2003S101b);
                nonQualifyingStockTotalGrossAmountGainsBefore2003 = Math.Truncate(appendix8B.totalGrossAmountGainsBefore2003S101g);
            }
            #endregion
            #region 8A
            decimal totalValueOfBenefitsInKind = 0;
            // A null Appendix 8A leaves the benefits-in-kind total at 0 for the IR8A call.
            appendix8A? appendix8A = _Appendix8AService.Appendix8AAsync(_Payload, employee);
            if (appendix8A != null)
            {
                totalValueOfBenefitsInKind = Math.Truncate(appendix8A.totalValueOfBenefitsInKind);
            }
            #endregion
            // IR8A receives the whole-unit amounts computed above, not the unrounded appendix
            // totals.
            ir8a? _Ir8a = _Ir8AService.GetIR8A(_Payload, employee, totalValueOfBenefitsInKind, nonQualifyingStockTotalGrossAmountGainsAfter2003, nonQualifyingStockTotalGrossAmountGainsBefore2003);
            return new employeePersonalParticular
            {
                idNumber = IrasUtils.Trim(employee.IdNumber),
                name = IrasUtils.Trim(employee.Name),
                addressLine1 = IrasUtils.Trim(employee.AddressLine1),
                addressLine2 = IrasUtils.Trim(employee.AddressLine2),
                addressLine3 = IrasUtils.Trim(employee.AddressLine3),
                bankCode = IrasUtils.Trim(employee.BankCode),
                dateOfBirth = employee.DateOfBirth == null ? "" : employee.DateOfBirth.Value.ToString("yyyy-MM-dd"),
                designation = IrasUtils.Trim(employee.Designation),
                idType = IrasUtils.Trim(employee.IdType),
                postalCode = IrasUtils.Trim(employee.PostalCode),
                countryCodeForForeignAddress = IrasUtils.Trim(employee.CountryCodeForForeignAddress),
                addressType = IrasUtils.Trim(employee.AddressType),
                cessationDate = IrasUtils.DateDateString(employee.CessationDate, _Payload.IRASYEAR),
                commencementDate = IrasUtils.DateDateString(employee.CommencementDate, _Payload.IRASYEAR),
                sex = IrasUtils.Trim(employee.Sex),
                recordId = employee.RecordId,
                ir8a = _Ir8a,
                appendix8A = appendix8A,
                appendix8B = appendix8B
            };

        }
        #endregion
        /// <summary>
        /// The payload is stored before the null check, and a null payload throws
        /// ArgumentNullException for payload. Validation errors collected by Appendix8BService are
        /// not returned from here.
        /// </summary>
        public employeePersonalParticular EmployeePersonalParticular(EmployeePersonalPayLoad payload)
        {
            _Payload = payload;
            if (_Payload == null)
            {
                throw new ArgumentNullException(nameof(payload));
            }

            // The loaded employee goes straight to CreateRecord, which throws if it is null.
            var empPerDto = _EmployeePersonal.GetEmployeeAsync(_Payload);
            return CreateRecord(empPerDto);
        }
    }
}
