/*
 * A query service contract made of one boolean flag check and two lookups, each taking an
 * EmployeePersonalPayLoad and returning EmpData rows.
 */
using System.Collections.Generic;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    public interface IAggregrateService
    {

        bool GetMCOversion();
        List<EmpData> GetIrasApiEmpDataAsync(EmployeePersonalPayLoad PayLoad);

        List<EmpData> GetShareOptionAsync(EmployeePersonalPayLoad PayLoad);
    }
}
