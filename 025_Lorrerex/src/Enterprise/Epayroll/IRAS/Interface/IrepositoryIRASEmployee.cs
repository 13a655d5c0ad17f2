/*
 * Declares employee lookups: a string for an occupation code, and personal particulars built from
 * an employee payload.
 */
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public interface IRepositoryIRASEmployee
    {
    
       Task<string> GetOccupation(string OccupationCode);

      Task<EmployeePersonalParticularDto> GetEmployeeAsync(EmployeePersonalPayLoad payLoad); 
   
    
    }
}
