/*
 * Two shapes for an employee's particulars. employeePersonalParticular uses camelCase member
 * names, keeps dates as strings and nests the ir8a, appendix8A and appendix8B records that
 * IRASSubmission carries. EmployeePersonalParticularDto holds typed values with DateTime dates and
 * two nullable fund amounts, which have no counterpart in the other class.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Linq.Expressions;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class employeePersonalParticular
{
    public int recordId { get; set; }

    public string idType { get; set; }

    public string idNumber { get; set; }

    public string name { get; set; }

    /// <summary>
    /// A string, unlike the DateTime in EmployeePersonalParticularDto, so any date format must be
    /// applied before this is set.
    /// </summary>
    public string dateOfBirth { get; set; }

    public string sex { get; set; }

    public string addressType { get; set; }

    public string addressLine1 { get; set; }

    public string addressLine2 { get; set; }

    public string addressLine3 { get; set; }

    public string postalCode { get; set; }

    public string countryCodeForForeignAddress { get; set; }

    public string designation { get; set; }

    public string bankCode { get; set; }

    public string commencementDate { get; set; }

    public string cessationDate { get; set; }

    /// <summary>
    /// The class name and the member name are the same, so inside this class "ir8a" refers to the
    /// property.
    /// </summary>
    public ir8a ir8a { get; set; }
    public appendix8A appendix8A { get; set; }
    public appendix8B appendix8B { get; set; }
}

public class EmployeePersonalParticularDto
{
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public string AddressLine3 { get; set; }
    public string PostalCode { get; set; }
    public string Sex { get; set; }
    public string AddressType { get; set; }
    /// <summary>
    /// Not nullable, so a missing birth date becomes DateTime.MinValue; the commencement and
    /// cessation dates below are nullable instead.
    /// </summary>
    public DateTime DateOfBirth { get; set; }
    public string BankCode { get; set; }
    public DateTime? CommencementDate { get; set; }
    public string Designation { get; set; }
    public string IdNumber { get; set; }
    public string IdType { get; set; }
    public string Name { get; set; }
    public int RecordId { get; set; }
    public string CountryCodeForForeignAddress { get; set; }
    public DateTime? CessationDate { get; set; }
    /// <summary>
    /// Nullable doubles, so a missing amount stays null rather than 0.
    /// </summary>
    public double? ER_VOLNTRY_FUND { get; set; }

    public double? EE_VOLNTRY_FUND { get; set; }

}
