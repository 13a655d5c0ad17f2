/*
 * Builds one employee's personal-particulars record for an IRAS return year from repository
 * lookups, and records problems as error messages instead of throwing. GetEmployeeAsync loads the
 * employee, then the career record in effect at 31 December of that year, then the address rows.
 * Only when a career with a positive id exists does it fill the result; otherwise it returns an
 * empty DTO. The private helpers read the payload from a field, so they only work after
 * GetEmployeeAsync has stored it. Per-call values live in instance fields, so concurrent calls on
 * one instance would share them.
 */
using Enterprise.PayrollApp.Common.Exceptions;
using Enterprise.PayrollApp.Common.Extensions;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;
using Lorrerex.Enterprise.Epayroll.IRAS.Utils;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class EmployeePersonalService
    {
        /// <summary>
        /// Working values for the employee being processed; GetEmployeeAsync fills them and then
        /// copies them into the DTO.
        /// </summary>
        private Employee _Employee;
        private EmployeePersonalPayLoad _payload;
        private DateTime _HiredDate = DateTime.MinValue;
        /// <summary>
        /// DateTime.MinValue here means there is no cessation date inside the return year, because
        /// GetTerminationDt returns that value.
        /// </summary>
        private DateTime? _ResignationDt = DateTime.MinValue;
        private DateTime _DOB = DateTime.MinValue;
        private String _Gender = string.Empty;
        private string _OccupationDescription = string.Empty;
        private string _EmpNo = string.Empty;
        private string _BankCode = string.Empty;
        private string _CtryCode = string.Empty;
        private string _AddressType = string.Empty;
        private string _IdNumber = string.Empty;
        private string _IdType = string.Empty;

        private readonly IIrasRepositoryService _IIrasRepositoryService;
        /// <summary>
        /// Every lookup problem in this class is added here, so messages pile up across calls for
        /// the caller to read later.
        /// </summary>
        private ErrorMessageService<ErrorMessage> _errorMessageService;


        public EmployeePersonalService(IIrasRepositoryService IIrasRepositoryService, ErrorMessageService<ErrorMessage> errorMessageService)
        {
            if (IIrasRepositoryService == null) throw new ArgumentNullException(nameof(IIrasRepositoryService));
            _IIrasRepositoryService = IIrasRepositoryService;
            _errorMessageService = errorMessageService;
        }

        /// <summary>
        /// Returns a default-constructed DTO when no employee matches. When the employee exists but
        /// has no usable career record, it also adds an E100 error.
        /// </summary>
        public async Task<EmployeePersonalParticularDto> GetEmployeeAsync(EmployeePersonalPayLoad payload)
        {
            if (payload == null) throw new ArgumentNullException(nameof(_payload));

            _payload = payload;
            _OccupationDescription = string.Empty;
            // The career record is taken as of year end; for example, IRASYEAR 2023 gives an
            // effective date of 31 Dec 2023.
            DateTime EffectiveDate = new DateTime(_payload.IRASYEAR, 12, 31);
            EmployeePersonalParticularDto dto = new EmployeePersonalParticularDto();

            Employee emp = await _IIrasRepositoryService.RepositoryEmployee.GetAsync<Ir8aParameter>(new Ir8aParameter { EmpNo = _payload.EmpNo });

            _Employee = emp;
            if (_Employee != null)
            {
                // A null CompanyCodes list is passed to the repository as an empty list.
                var EmpCareer = await _IIrasRepositoryService.RepositoryEmpCareer.GetAsync<Ir8aParameter>(new Ir8aParameter { EmpNo = _payload.EmpNo, EffectiveDate = EffectiveDate, CompanyCodes = payload.CompanyCodes ?? new List<string>() });
                var EmpAddresses = await _IIrasRepositoryService.RepositoryAddresses.GetsAsync<Ir8aParameter>(new Ir8aParameter { EmpNo = _payload.EmpNo });

                // A career row counts as found only when CAREERID is positive.
                if (EmpCareer != null && EmpCareer.CAREERID > 0)
                {  
                    // A company-code mismatch only records E101; the record is still built.
                    ValidateEmpRCBNO(EmpCareer);
                    _EmpNo = _Employee.EMP_NO.Alltrim();
                    _Gender = _Employee.SEX.Alltrim();
                    _OccupationDescription = await GetOccupation(EmpCareer.OCCUPATION.Alltrim());
                    // GetHiredDate throws when the payload has no registration number. .Value
                    // throws when neither a merge record nor the employee row has a hired date.
                    _HiredDate = (await GetHiredDate(_Employee.EMP_NO, _Employee.HIRED_DATE)).Value;
                    // Kept only when it falls in the return year.
                    _ResignationDt = GetTerminationDt(_Employee.TERMINATION_DATE);
                    _DOB = _Employee.DOB.HasValue ? _Employee.DOB.Value : DateTime.MinValue;
                    _BankCode = IrasUtils.ReturnBankID(_Employee.BANK_ID.Alltrim());

                    _CtryCode = string.Empty;
                    String addr1 = string.Empty;
                    String addr2 = string.Empty;
                    String addr3 = string.Empty;
                    String postal = string.Empty;

                    if (EmpAddresses != null && EmpAddresses.Count() > 0)
                    {
                        //By default we take the default address
                        var defaultAddr = EmpAddresses.FirstOrDefault(ea => ea.ISDEFAULT == "T");


                        // If address rows exist but none is flagged default, the address lines and
                        // country code stay empty.
                        if (defaultAddr != null)
                        {
                            _CtryCode = string.Empty;

                            // The type starts as local "L". Each test below can only switch it to
                            // foreign "F", so a single foreign indicator is enough; for example,
                            // Country "MALAYSIA" gives "F".
                            _AddressType = "L";
                            if (defaultAddr.AddressType.Alltrim() == "2")
                            {
                                _AddressType = "F";
                            }

                            //if the country is not Singapore, then we must change the value to Forign
                            if (!string.IsNullOrEmpty(defaultAddr.Country) && defaultAddr.Country.ToUpper().Alltrim() != "SINGAPORE")
                            {
                                _AddressType = "F";
                            }

                            //If the postal code has 5 characters or is 999999/000000 then we save it as Foreign Address
                            bool isCodeofLen6 = false;
                            // For example, Postal "12345" has five characters and makes the
                            // address foreign.
                            if (defaultAddr.Postal?.Alltrim() != string.Empty &&  defaultAddr.Postal?.Alltrim().Length == 5)
                            {
                                    isCodeofLen6 = true;
                            }
                            if (defaultAddr.Postal?.Alltrim() == "000000" || defaultAddr.Postal?.Alltrim() == "999999" || isCodeofLen6)
                            {
                                _AddressType = "F";
                            }

                            //If it is a formatted address without address lines, build the lines from its parts.
                            if (defaultAddr.AddressType.Alltrim() == "1")
                            {
                                // The rebuild runs only for type "1" rows with a blank Address1,
                                // and it overwrites the fetched row's Address1 to Address3.
                                if (string.IsNullOrEmpty(defaultAddr.Address1?.Alltrim()))
                                {
                                    defaultAddr = _convertFormatToUnFormatAddress(defaultAddr);
                                }
                            }

                            addr1 = defaultAddr.Address1.Alltrim();
                            addr2 = defaultAddr.Address2.Alltrim();
                            addr3 = defaultAddr.Address3.Alltrim();
                            // Only local addresses carry a postal code.
                            postal = _AddressType == "L" ? defaultAddr.Postal.Alltrim() : "";


                            // The country code first comes from the employee's national code. It
                            // is then replaced by the mapping of the address country when one
                            // exists.
                            if (_AddressType == "F")
                            {
                                string nationalCode = _Employee.NATIONAL_CODE.Alltrim();
                                // Permanent residents are looked up by citizen code; NATIONAL_CODE
                                // "PR" with CITIZEN_CODE "X" gives the key "SPR - X".
                                if (_Employee.NATIONAL_CODE.Alltrim() == "SPR" || _Employee.NATIONAL_CODE.Alltrim() == "PR")
                                {
                                    nationalCode = "SPR - " + _Employee.CITIZEN_CODE.Alltrim();
                                }

                                _CtryCode = await GetNationalCode(nationalCode);

                                var addressCty = defaultAddr.Country?.Trim().ToUpper();
                                if (!string.IsNullOrEmpty(addressCty))
                                {
                                    IRAS_NAT_2007 irasNat = await _IIrasRepositoryService.RepositoryIRASNATCODE.GetAsync<IRAS_NAT_2007>(new IRAS_NAT_2007 { COUNTRY = addressCty});
                                    if (irasNat!= null && !string.IsNullOrEmpty(irasNat.IRASCODE))
                                    {
                                        _CtryCode = irasNat.IRASCODE;
                                    } else
                                    {
                                        _errorMessageService.AddError(new ErrorMessage { Code = "Employee", Error_Code = "E100", Solution = "Ensure the Foreign Address Country Code exists in the Country Setup and is mapped correctly.", Error_Message = $"Employee: {_payload.EmpNo} - The Country Code : '{addressCty}' does not exist or is not mapped to a country Setup." });
                                        // The field then holds readable marker text in place of a
                                        // code, next to the E100 error, so the gap shows in the
                                        // output.
                                        _CtryCode = $"{addressCty} - unable to locate at IRASNATCODE Table";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no address rows, the employee's own address columns are used, and
                        // IrasUtils chooses the type from IS_EA_OLD and the joined local lines.
                        _AddressType = IrasUtils.ResolveAddressType(_Employee.IS_EA_OLD.Alltrim(), _Employee.ADDR1.Alltrim() + " " + _Employee.ADDR2.Alltrim() + " " + _Employee.ADDR3.Alltrim());

                        if (_AddressType == "F")
                        {
                            string nationalCode = _Employee.NATIONAL_CODE.Alltrim();
                            if (nationalCode == "SPR" || nationalCode == "PR")
                            {
                                nationalCode = "SPR - " + _Employee.CITIZEN_CODE.Alltrim();
                            }

                            _CtryCode = await GetNationalCode(nationalCode);

                            // In this branch an unmapped national code is reported. The
                            // address-row branch above reports only an unmapped address country.
                            if (string.IsNullOrEmpty(_CtryCode))
                            {
                                _errorMessageService.AddError(new ErrorMessage { Code = "Employee", Error_Code = "E100", Solution = "Ensure the IRAS National Code exists in the IRAS National Setup and is mapped correctly.", Error_Message = $"Employee: {_payload.EmpNo} - The IRAS National Code '{nationalCode}' does not exist or is not mapped to a country code." });
                            }
                        }
                        
                        // Local addresses use ADDR1-3 and the postal code; foreign ones use
                        // ADDRO1-3 with no postal code.
                        addr1 = _AddressType == "L" ? _Employee.ADDR1.Alltrim() : _Employee.ADDRO1.Alltrim();
                        addr2 = _AddressType == "L" ? _Employee.ADDR2.Alltrim() : _Employee.ADDRO2.Alltrim();
                        addr3 = _AddressType == "L" ? _Employee.ADDR3.Alltrim() : _Employee.ADDRO3.Alltrim();
                        postal = _AddressType == "L" ? _Employee.POSTAL_CODE.Alltrim() : "";

                    }

                    // The ID number and the ID type are derived from the same four identifiers, so
                    // they stay consistent.
                    _IdNumber = IrasUtils.GetIdNumber(_Employee.NEW_IC.Alltrim(), _Employee.INCOME_TAX_AC_NO.Alltrim(), _Employee.EMP_PASS_AC_NO.Alltrim(), _Employee.PASSPORT_NO.Alltrim());
                    _IdType = IrasUtils.GetIdType(_Employee.NEW_IC.Alltrim(), _Employee.INCOME_TAX_AC_NO.Alltrim(), _Employee.EMP_PASS_AC_NO.Alltrim(), _Employee.PASSPORT_NO.Alltrim());


                    dto = new EmployeePersonalParticularDto
                    {
                        IdNumber = _IdNumber,
                        Name = _Employee.EMP_NAME.Alltrim(),
                        AddressLine1 = addr1,
                        AddressLine2 = addr2,
                        AddressLine3 = addr3,
                        PostalCode = postal,
                        Sex = _Gender,
                        AddressType = _AddressType,
                        BankCode = _BankCode,
                        CessationDate = _ResignationDt,
                        CommencementDate = _HiredDate,
                        DateOfBirth = _DOB,
                        Designation = _OccupationDescription,
                        CountryCodeForForeignAddress = _CtryCode,
                        IdType = _IdType,
                        RecordId = _payload.RecordId,
                        EE_VOLNTRY_FUND = _Employee.EE_VOLNTRY_FUND,
                        ER_VOLNTRY_FUND = _Employee.ER_VOLNTRY_FUND,
                    };
                }
                else
                {
                   // The DTO stays default-constructed, so the caller gets an empty record along
                   // with this error.
                   _errorMessageService.AddError(new ErrorMessage { Code = "Employee", Error_Code = "E100", Solution = "", Error_Message = "Employee : " + _payload.EmpNo + " unable to locate at Career Record." });
                }
            }   
            return dto;
        }

        /// <summary>
        /// Adds E101 when the career's trimmed company code is not in the payload's CompanyCodes;
        /// for example, "ABC " becomes "ABC" and matches ["ABC"]. If the payload or its list is
        /// null, the null-conditional yields null, ?? false applies, and no error is added.
        /// </summary>
        private void ValidateEmpRCBNO(EMP_PROS? empCareer)
        {
            var empCompanyCode = empCareer?.COMPANYCODE?.Trim() ?? "";

            if (!_payload?.CompanyCodes?.Contains(empCompanyCode) ?? false)
            {
                _errorMessageService.AddError(new ErrorMessage { Code = "Employee", Error_Code = "E101", Solution = "", Error_Message = $"Employee# {_payload?.EmpNo} Company Code :  {empCareer?.COMPANYCODE?.Trim()} does not matches with RCBNO {_payload?.RegistrationNumber}." });
            }
        }

        private async Task<string> GetNationalCode(string NationalCode)
        {
            // Looks up by national code with an empty DESC and returns the trimmed IRAS code, or
            // an empty string when nothing matches.
            IR8ACODE ir8CODE = await _IIrasRepositoryService.RepositoryIR8ACODE.GetAsync<IR8ACODE>(new IR8ACODE { NATIONAL_CODE = NationalCode.Alltrim(), DESC = "" });
            return ir8CODE != null ? ir8CODE.IRASCODE.Alltrim() : string.Empty;
        }

        private async Task<string> GetNationalByDesc(string AddressDesc)
        {
            IR8ACODE ir8CODE = await _IIrasRepositoryService.RepositoryIR8ACODE.GetAsync<IR8ACODE>(new IR8ACODE { DESC = AddressDesc, CODE = "" });
            return ir8CODE != null ? ir8CODE.IRASCODE.Alltrim() : string.Empty;
        }

        private async Task<string> GetOccupation(string OccupationCode)
        {
            // Occupation codes are resolved against the "OCU" category; an unknown code gives an
            // empty designation.
            CODETABLE codetable = await _IIrasRepositoryService.RepositoryCodeTable.GetAsync<CODETABLE>(new CODETABLE { CODE = OccupationCode, CATEGORY = "OCU" });
            return codetable != null ? codetable.DESC.Alltrim() : string.Empty;
        }

        /// <summary>
        /// Keeps the termination date only when it falls in the return year. With IRASYEAR 2023, a
        /// date of 1 Mar 2024 or a null date returns DateTime.MinValue.
        /// </summary>
        private DateTime? GetTerminationDt(DateTime? ResignationDt)
        {
            if (ResignationDt.HasValue && ResignationDt.Value.Year == _payload?.IRASYEAR)
            {
                return ResignationDt;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Goes through the companies registered under the payload's registration number for the
        /// year. The first merge record with a hired date, in the order the companies are returned,
        /// replaces the employee's own hired date; if none has one, the passed-in date comes back
        /// unchanged.
        /// </summary>
        private async Task<DateTime?> GetHiredDate(string EmpNo, DateTime? HiredDate)
        {
            if (_payload?.RegistrationNumber == null || string.IsNullOrEmpty(_payload?.RegistrationNumber))
                throw new ArgumentNullException(nameof(_payload.RegistrationNumber));

            IEnumerable<Company> Companies = await _IIrasRepositoryService.RepositoryCompanies.GetsAsync<Ir8aParameter>(new Ir8aParameter { RegistrationNumber = _payload?.RegistrationNumber, IrasYear = _payload.IRASYEAR });
            foreach (var company in Companies)
            {
                if (company != null && !string.IsNullOrEmpty(company.CompanyCode))
                {
                    // The repository result is filtered again in memory on exact EmpNo and
                    // CompanyCode, and on Year as a string such as "2023".
                    var empMergeModel = (await _IIrasRepositoryService.RepositoryEmpMerge.GetsAsync<Ir8aParameter>(new Ir8aParameter { EmpNo = EmpNo, CompanyCode = company.CompanyCode, IrasYear = _payload.IRASYEAR })).FirstOrDefault(x => x.EmpNo == EmpNo && x.CompanyCode == company.CompanyCode && x.Year == _payload?.IRASYEAR.ToString());
                    if (empMergeModel != null)
                    {
                        if (empMergeModel.HiredDate.HasValue)
                        {
                            HiredDate = empMergeModel.HiredDate;
                            break;
                        }

                    }
                }
            }
            return HiredDate;
        }

        /// <summary>
        /// Builds the unformatted lines from their parts: Block "12", Street "MAIN ST", Level "03",
        /// Unit "45" and Building "TOWER" give "BLK 12, MAIN ST" and "#03 - 45, TOWER". The passed
        /// object is changed and returned.
        /// </summary>
        private Addresses _convertFormatToUnFormatAddress(Addresses obj)
        {
            string addr1 = string.Empty;
            string addr2 = string.Empty;

            if (obj.BlockNo?.Alltrim() != string.Empty)
            {
                addr1 = "BLK " + obj.BlockNo.Alltrim();
            }

            if (obj.StreetName?.Alltrim() != string.Empty)
            {
                addr1 = addr1 + ", " + obj.StreetName.Alltrim();
            }

            if (obj.Level?.Alltrim() != string.Empty)
            {
                addr2 = "#" + obj.Level.Alltrim();
            }

            if (obj.Unit?.Alltrim() != string.Empty)
            {
                addr2 = addr2 + " - " + obj.Unit.Alltrim();
            }

            if (obj.BUILDING?.Alltrim() != string.Empty)
            {
                addr2 = addr2 + ", " + obj.BUILDING.Alltrim();
            }

            if (addr1.Length > 40)
            {
                var tstr = addr1.Substring(0, 40);
                var ostr = addr1.Substring(40, addr1.Length - 40);
                addr1 = tstr;
                addr2 = ostr + " " + addr2;
            }

            obj.Address1 = addr1;
            obj.Address2 = addr2;
            obj.Address3 = obj.Country.Alltrim();

            return obj;
        }
    }
}
