/*
 * Filter for IR8A queries. Only UID and GrpId are non-nullable, with GrpId defaulting to 0; a
 * single EmpNo and CompanyCode can be given alongside a CompanyCodes list.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class Ir8aParameter
{
    public string UID { get; set; }

    public string? EmpNo { get; set; }

    public string? CompanyCode { get; set; }

    public List<string>? CompanyCodes { get; set; }

    public string? RegistrationNumber { get; set; }

    public int? IrasYear { get; set; }

    public string? Document { get; set; }

    public int? Revision { get; set; }

    public string? IR8AType { get; set; }

    public string? ShareType { get; set; }

    public DateTime? EffectiveDate { get; set; }

    public int GrpId { get; set; }

}
