/*
 * Shapes for building and sending a submission. IRASSubmission pairs one orgAndSubmissionInfo
 * header with the list of employeePersonalParticular records. IrasSubmissionInfo carries the
 * options of one request, IrasDataBatch groups employees with a submission, and EmpData identifies
 * one employee.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class IRASSubmission
{
    public orgAndSubmissionInfo OrgAndSubmissionInfo { get; set; }
    public List<employeePersonalParticular> EmployeePersonalParticulars { get; set; }
}
/// <summary>
/// bypassWarning is a plain bool here but nullable in orgAndSubmissionInfo, so a false here and an
/// unset value there are different cases.
/// </summary>
public class IrasSubmissionInfo
{
    public string tenantId { get; set; }
    public string dbInstance { get; set; }
    public bool validateOnly { get; set; }
    public bool bypassWarning { get; set; }
    public string submissionType { get; set; }
    public int incomeYear { get; set; }
    public string employerTaxRefNumber { get; set; }
    public int revision { get; set; }
    public string iR8AType { get; set; }
    public string uID { get; set; }
    public string token { get; set; }
    public bool initializeData { get; set; }
    public string companyCode { get; set; }
}
/// <summary>
/// The totals count the IR8A, Appendix 8A and Appendix 8B records and sum the IR8A income; nothing
/// here computes or checks them against the employee list.
/// </summary>
public class orgAndSubmissionInfo
{
    public bool validateOnly { get; set; }
    public bool? bypassWarning { get; set; }
    public int incomeYear { get; set; }
    public string employerTaxRefNumber { get; set; }
    public string authorisedPersonName { get; set; }
    public string contactNumber { get; set; }
    public string emailAddress { get; set; }
    public string submissionType { get; set; }
    public string softwareCompanyName { get; set; }
    public string softwareName { get; set; }
    public int totalNumberIR8A { get; set; }
    public decimal amountTotalIncomeOfIR8A { get; set; }
    public int totalNumberOfApp8A { get; set; }
    public int totalNumberOfApp8B { get; set; }

}
/// <summary>
/// Every member starts non-null, so callers can add employees or fill the submission without
/// creating them first.
/// </summary>
public class IrasDataBatch
{
    public string BatchId { get; set; } = string.Empty;
    public List<EmpData> EmpNos { get; set; } = new List<EmpData>();
    public string DocumentType { get; set; } = string.Empty;
    public IRASSubmission submission { get; set; } = new IRASSubmission();

}
public class EmpData
{
    public string EmpNo { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;

    public string CompanyCode { get; set; } = string.Empty;

    public int GrpId { get; set; }
}
/// <summary>
/// All criteria are strings; GROUPID defaults to "0", and ArgIndex stays null unless set.
/// </summary>
public class QueryParameterDto
{
    public string PreCondition { get; set; }
    public string OpenParentisis { get; set; }
    public string ABLENAME { get; set; }
    public string COLUMNNAME { get; set; }
    public string OPERATEFLAG { get; set; }
    public string FIELDTYPE { get; set; }
    public string FIELDVALUE { get; set; }
    public string ClosedParentisis { get; set; }
    public string RELTYPE { get; set; }
    public string GROUPID { get; set; } = "0";
    public int? ArgIndex { get; set; }
}
