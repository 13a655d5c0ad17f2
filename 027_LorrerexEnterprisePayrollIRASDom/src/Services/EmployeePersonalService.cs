/*
 * Builds one employee's personal-particulars record for an IRAS income year and checks it.
 * GetEmployeeAsync reads the employee row, and the career row effective on 31 December of the
 * payload's year, through the repository service. It normalises those values into private fields,
 * copies them into an EmployeePersonalParticularDto, then runs ValidateEmpData over the same
 * fields. Validation problems are not thrown; they collect as ErrorMessage entries in Errors,
 * while a missing payload, employee or career record throws. The fields are shared state for one
 * call, so validation is only meaningful after GetEmployeeAsync has filled them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Data;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Utils;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    /// <summary>
    /// Keeps per-call state in fields, so one instance should handle one employee at a time;
    /// _Errors is never cleared, so messages from every employee processed by the same instance
    /// accumulate.
    /// </summary>
    public class EmployeePersonalService
    {
        private readonly IIrasRepositoryService _IIrasRepositoryService;

        /// <summary>
        /// Returns the live error list, or a fresh empty list when the field is null, so callers
        /// never receive null.
        /// </summary>
        public List<ErrorMessage> Errors
        {
            get
            {
                return _Errors ?? new List<ErrorMessage>();
            }
        }

        private List<ErrorMessage> _Errors = new List<ErrorMessage>();

        private EmployeePersonalPayLoad _payload;

        private DateTime _HiredDate = DateTime.MinValue;

        /// <summary>
        /// Starts at MinValue, but GetEmployeeAsync replaces it with the employee's termination
        /// date, which may be null.
        /// </summary>
        private DateTime? _ResignationDt = DateTime.MinValue;

        private DateTime _DOB = DateTime.MinValue;

        private string _Gender = string.Empty;

        private string _OccupationDescription = string.Empty;

        private string _EmpNo = string.Empty;

        private string _BankCode = string.Empty;

        private string _CtryCode = string.Empty;

        private Employee _Employee = null;

        private string _AddressType = string.Empty;

        private string _IdNumber = string.Empty;

        private string _IdType = string.Empty;

        private EmployeePersonalParticularDto _employeePersonalParticularDto { get; set; }

        /// <summary>
        /// Rejects a null repository service up front because every lookup in the class goes
        /// through it.
        /// </summary>
        public EmployeePersonalService(
            IIrasRepositoryService IIrasRepositoryService
        )
        {
            if (IIrasRepositoryService == null)
            {
                throw new ArgumentNullException(nameof(IIrasRepositoryService));
            }
            this._IIrasRepositoryService = IIrasRepositoryService;
        }

        /// <summary>
        /// Reads only the fields set by GetEmployeeAsync and appends one ErrorMessage per failed
        /// rule; bad data never throws here, so several rules can fail for one employee.
        /// </summary>
        private void ValidateEmpData()
        {
            string InvalidChars = IrasUtils.Validator.CheckValidChars(_EmpNo, "Employee", _OccupationDescription);
            if (!string.IsNullOrEmpty(InvalidChars))
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E2001",
                    Error_Message = "Employee# " + _EmpNo + " Occupation Description contains invalid chars " + InvalidChars
                });
            }
            // The three address lines are trimmed and joined with single spaces so one character
            // check covers all of them.
            string InvalidAddress = string.Concat(IrasUtils.Trim(_Employee?.ADDR1) + " ", IrasUtils.Trim(_Employee?.ADDR2) + " ", IrasUtils.Trim(_Employee?.ADDR3));
            if (!string.IsNullOrEmpty(InvalidAddress))
            {
                InvalidChars = IrasUtils.Validator.CheckValidChars(_EmpNo, "Address", InvalidAddress);
                if (!string.IsNullOrEmpty(InvalidChars))
                {
                    _Errors?.Add(new ErrorMessage()
                    {
                        Code = "E2001",
                        Error_Message = "Employee# " + _EmpNo + " Address contains invalid chars " + InvalidChars
                    });
                }
            }
            // A country code is required only when IS_EA_OLD is "F", the only case in which
            // GetEmployeeAsync looks one up; an unmatched national code yields an empty code and
            // is reported here.
            if (IrasUtils.Trim(_Employee?.IS_EA_OLD) == "F" && string.IsNullOrEmpty(_CtryCode))
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E2002",
                    Error_Message = "Employee# " + _EmpNo + " Empty National Code is not valid!"
                });
            }
            // Collects its own errors for the ID checks below; they are merged into _Errors at the
            // end of this method.
            DocumentValidator documentValidator = new DocumentValidator();

            // ID types other than "1", "2" and "4" get no document check here.
            if (_IdType == "1")
            {
                documentValidator.ValidateDocumentID(_EmpNo, "NEW_IC", _IdNumber);
            }
            if (_IdType == "2")
            {
                documentValidator.ValidateDocumentID(_EmpNo, "INCOME_TAX_AC_NO", _IdNumber);
            }
            else
            if (_IdType == "4")
            {
                documentValidator.ValidateDocumentID(_EmpNo, "EMP_PASS_AC_NO", _IdNumber);
            }
            // MinValue stands for a missing date, since GetEmployeeAsync substitutes it when DOB
            // or HIRED_DATE is null.
            if (_DOB == DateTime.MinValue)
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E2000",
                    Error_Message = "Employee# " + _EmpNo + " DOB is null!"
                });
            }
            if (_HiredDate == DateTime.MinValue)
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E2000",
                    Error_Message = "Employee# " + _EmpNo + " Hired Date is null!"
                });
            }
            else
            {
                // Only a hire year later than the income year is flagged: with IRASYEAR 2023, a
                // hire in 2024 adds E2000, while one in December 2023 passes.
                int year = _HiredDate.Year;
                var IRASYEAR = _payload?.IRASYEAR;
                if (year > IRASYEAR && IRASYEAR.HasValue)
                {
                    _Errors?.Add(new ErrorMessage()
                    {
                        Code = "E2000",
                        Error_Message = "Employee# " + _EmpNo + " Hired Date cannot >= Income Year"
                    });
                }
            }
            // A null termination date skips this check, so current employees are not compared.
            if (_ResignationDt.HasValue && _ResignationDt.Value < _HiredDate)
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E2000",
                    Error_Message = "Employee# " + _EmpNo + " Invalid Resignation Date is lesser than Hired Date"
                });
            }
            // Gender must be exactly "F" or "M"; an empty or lower-case value fails with E3000.
            if (_Gender != "F" && _Gender != "M")
            {
                _Errors?.Add(new ErrorMessage()
                {
                    Code = "E3000",
                    Error_Message = "Employee# " + _EmpNo + " Invalid Gender# " + _Gender
                });
            }
            _Errors?.AddRange(documentValidator.Errors);
        }

        /// <summary>
        /// Returns the DTO directly rather than a task. It loads, maps and validates in sequence
        /// and returns the DTO even when validation added errors, so callers must inspect Errors
        /// afterwards.
        /// </summary>
        public EmployeePersonalParticularDto GetEmployeeAsync(EmployeePersonalPayLoad payload)
        {
            if (payload == null)
            {
                throw new ArgumentNullException(nameof(_payload));
            }

            _payload = payload;
            _OccupationDescription = string.Empty;
            // The career lookup uses the last day of the income year, so for IRASYEAR 2023 it asks
            // for the record effective on 2023-12-31.
            DateTime dateTime = new DateTime(year: _payload.IRASYEAR, month: 12, day: 31);

            _Employee = this._IIrasRepositoryService.RepositoryEmployee.GetAsync<Ir8aParameter>(new Ir8aParameter() 
            { 
                EmpNo = _payload.EmpNo
            });
            // Missing source records throw instead of adding to Errors, because no DTO can be
            // built without them.
            if(_Employee == null)
            {
                throw new Exception("Unable to locate Employee Record Employee# " + _payload.EmpNo);
            }

            var empCareer = this._IIrasRepositoryService.RepositoryEmpCareer.GetAsync<Ir8aParameter>(new Ir8aParameter() 
            {
                EmpNo = _payload.EmpNo,
                EffectiveDate = dateTime
            });
            if(empCareer == null) 
            {
                throw new Exception("Unable to locate Career Record Employee# " + _payload.EmpNo);
            }

            _EmpNo = IrasUtils.Trim(_Employee.EMP_NO);
            _Gender = IrasUtils.Trim(_Employee.SEX);
            _OccupationDescription = GetOccupation(IrasUtils.Trim(empCareer.OCCUPATION));
            // Null dates become MinValue so ValidateEmpData can report them with E2000.
            _DOB = _Employee.DOB.HasValue ? _Employee.DOB.Value : DateTime.MinValue;
            _HiredDate = ((DateTime?)_Employee.HIRED_DATE) ?? DateTime.MinValue;
            _ResignationDt = _Employee.TERMINATION_DATE;
            _BankCode = IrasUtils.ReturnBankID(IrasUtils.Trim(_Employee.BANK_ID));
            _CtryCode = string.Empty;
            // The national code is resolved through the IR8A code table only when IS_EA_OLD is
            // "F"; otherwise the country code stays empty.
            if (IrasUtils.Trim(_Employee.IS_EA_OLD) == "F")
            {
                _CtryCode = GetNationalCode(IrasUtils.Trim(_Employee.NATIONAL_CODE));
            }
            // The address type comes from the IS_EA_OLD flag and the joined address, and decides
            // below whether the postal code is kept.
            _AddressType = IrasUtils.ResolveAddressType(IrasUtils.Trim(_Employee.IS_EA_OLD),
                                                        IrasUtils.Trim(_Employee.ADDR1) + " " + IrasUtils.Trim(_Employee.ADDR2) + " " + IrasUtils.Trim(_Employee.ADDR3));
            // ID number and type are derived from the same four trimmed identifiers, so the
            // reported type matches the chosen number.
            _IdNumber = IrasUtils.GetIdNumber(IrasUtils.Trim(_Employee.NEW_IC), IrasUtils.Trim(_Employee.INCOME_TAX_AC_NO), IrasUtils.Trim(_Employee.EMP_PASS_AC_NO), IrasUtils.Trim(_Employee.PASSPORT_NO));
            _IdType = IrasUtils.GetIdType(IrasUtils.Trim(_Employee.NEW_IC), IrasUtils.Trim(_Employee.INCOME_TAX_AC_NO), IrasUtils.Trim(_Employee.EMP_PASS_AC_NO), IrasUtils.Trim(_Employee.PASSPORT_NO));

            // PostalCode is filled only for address type "L" and is empty otherwise; the raw hire
            // and termination dates are copied, not the MinValue-substituted ones.
            EmployeePersonalParticularDto personalPartialDto = new EmployeePersonalParticularDto()
            {
                IdNumber = _IdNumber,
                Name = IrasUtils.Trim(_Employee.EMP_NAME),
                AddressLine1 = IrasUtils.Trim(_Employee.ADDR1),
                AddressLine2 = IrasUtils.Trim(_Employee.ADDR2),
                AddressLine3 = IrasUtils.Trim(_Employee.ADDR3),
                PostalCode = (_AddressType == "L" ? IrasUtils.Trim(_Employee.POSTAL_CODE) : ""),
                Sex = _Gender,
                AddressType = _AddressType,
                BankCode = _BankCode,
                CessationDate = _Employee.TERMINATION_DATE,
                CommencementDate = _Employee.HIRED_DATE,
                DateOfBirth = _DOB,
                Designation = _OccupationDescription,
                CountryCodeForForeignAddress = _CtryCode,
                IdType = _IdType,
                RecordId = _payload.RecordId
            };

            this._employeePersonalParticularDto = personalPartialDto;

            // Validation runs after the DTO is built because it reads the fields set above.
            ValidateEmpData();

            return personalPartialDto;
        }

        /// <summary>
        /// Returns the trimmed IR8A code for a national code, or an empty string when the table has
        /// no matching row.
        /// </summary>
        private string GetNationalCode(string NationalCode)
        {
            var ir8aCode = this._IIrasRepositoryService.RepositoryIR8ACODE.GetAsync<IR8ACODE>(new IR8ACODE() 
            {
                NATIONAL_CODE = NationalCode
            });
            return (ir8aCode != null) ? IrasUtils.Trim(ir8aCode.CODE) : string.Empty;
        }

        /// <summary>
        /// Looks up the occupation code under category "OCU" and returns its trimmed description,
        /// or an empty string when none is found; the result becomes the DTO's Designation.
        /// </summary>
        private string GetOccupation(string OccupationCode)
        {
            var codeTable = this._IIrasRepositoryService.RepositoryCodeTable.GetAsync<CODETABLE>(new CODETABLE()
            {
                CODE = OccupationCode,
                CATEGORY = "OCU"
            });
            return (codeTable != null) ? IrasUtils.Trim(codeTable.DESC) : string.Empty;
        }

        /// <summary>
        /// Walks the companies registered under the payload's registration number for that year,
        /// taking each company's first matching merge row in turn until one carries a hired date.
        /// That date, or the supplied one when none is found, is passed through
        /// IrasUtils.GetValidationDate for the income year.
        /// </summary>
        private DateTime? GetHiredDate(string EmpNo, DateTime? HiredDate)
        {
            // Requires a payload with a non-empty registration number, since the company search is
            // keyed on it.
            if(_payload?.RegistrationNumber == null || string.IsNullOrEmpty(_payload.RegistrationNumber))
            {
                throw new ArgumentNullException(nameof(_payload.RegistrationNumber));
            }

            var companies = this._IIrasRepositoryService.RepositoryCompanies
                                                        .GetsAsync<Ir8aParameter>(new Ir8aParameter()
                                                        {
                                                            RegistrationNumber = _payload.RegistrationNumber,
                                                            IrasYear = _payload.IRASYEAR
                                                        });
            foreach (var company in companies)
            {
                if (company != null && !string.IsNullOrEmpty(company.CompanyCode)) 
                {
                    var empMerges = this._IIrasRepositoryService.RepositoryEmpMerge.GetsAsync<Ir8aParameter>(new Ir8aParameter()
                    {
                        EmpNo = EmpNo,
                        CompanyCode = company.CompanyCode,
                        IrasYear = _payload.IRASYEAR
                    });
                    // The repository result is filtered again on employee number, company code and
                    // year, with the year compared as a string such as "2023".
                    var empMerge = empMerges.FirstOrDefault(x => x.EmpNo == EmpNo && x.CompanyCode == company.CompanyCode && x.Year == _payload.IRASYEAR.ToString());
                    if(empMerge != null)
                    {
                        if(empMerge.HiredDate.HasValue) 
                        { 
                            HiredDate = empMerge.HiredDate.Value;
                            // The first company that yields a hired date wins; later companies are
                            // not searched.
                            break;
                        }
                    }
                }
            }

            HiredDate = IrasUtils.GetValidationDate(HiredDate, _payload.IRASYEAR);
            return HiredDate;
        }
    }
}
