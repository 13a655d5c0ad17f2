/*
 * Extends IRASPayLoad with employee filters; EmpNo defaults to empty, not null.
 */
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
public class EmployeePersonalPayLoad : IRASPayLoad
{
    public List<string> CompanyCodes { get; set; }
    public int RecordId { get; set; }
    public string EmpNo { get; set; } = string.Empty;
    public int GrpId1 { get; set; }
    public int GrpId2 { get; set; }
}
