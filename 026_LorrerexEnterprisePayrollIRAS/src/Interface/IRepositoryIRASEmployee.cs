/*
 * Declares asynchronous lookups of an occupation string by its code and of one employee's personal
 * particulars from a payload.
 */
using System.Threading.Tasks;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.Payroll.IRAS.Interface
{
    public interface IRepositoryIRASEmployee
    {
        Task<string> GetOccupation(string OccupationCode);
        Task<EmployeePersonalParticularDto> GetEmployeeAsync(EmployeePersonalPayLoad payLoad);
    }
}
