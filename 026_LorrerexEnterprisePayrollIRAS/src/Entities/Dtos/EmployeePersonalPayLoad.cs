/*
 * Extends IRASPayLoad with employee and group selectors. EmpNo defaults to empty and the ids to
 * zero, while CompanyCode starts null and MCOVERSION false.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class EmployeePersonalPayLoad : IRASPayLoad
    {
        public bool MCOVERSION { get; set; } 
        public string CompanyCode { get;set; }     
        public string EmpNo { get; set; } = string.Empty;
        public int RecordId { get; set; } = 0;
        public int GrpId1 { get; set; } = 0;
        public int GrpId2 { get; set; } = 0;
    }
}
