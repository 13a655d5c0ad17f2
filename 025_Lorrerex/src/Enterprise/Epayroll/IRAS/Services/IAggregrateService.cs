/*
 * Declares payroll queries that span tables: IR8A adjustments read with a caller-supplied SQL
 * string and parameters, employee data and share-option data for a payload, and a true or false
 * check for adjustment records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public interface IAggregrateService
    {
      Task<List<Ir8aAdjustment>> GetIr8aAdjumentAsync(string sql, object[] parameters);
      Task<List<EmpData>> GetIrasApiEmpDataAsync(EmployeePersonalPayLoad PayLoad);
      Task<List<EmpData>> GetShareOptionAsync(EmployeePersonalPayLoad PayLoad);
      Task<bool> IsAdjustmentRecord(EmployeePersonalPayLoad PayLoad);

    }
}
