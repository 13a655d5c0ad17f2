/*
 * Looks up Employee rows by employee number (EMP_NO) through IRASDbcontext. Only the two GetAsync
 * lookups work; the other IRepository members throw NotSupportedException. A lookup with no match
 * returns a new empty Employee rather than null.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public class RepositoryEmployee : IRepository<Employee>
    {
        Employee _employee;
        private readonly IRASDbcontext _DbContext;

        public RepositoryEmployee(IRASDbcontext IRASDbcontext)
        {
            // The context is stored first, and the check below then throws ArgumentNullException
            // when it is null.
            _DbContext = IRASDbcontext;

            if (_DbContext == null)
            {
                throw new ArgumentNullException(nameof(_DbContext));
            }
        }

        public async Task<Employee> GetAsync(string empNo)
        {


            // No AsNoTracking here, so the returned employee stays tracked by the context, unlike
            // the generic overload.
            Employee employee = await _DbContext.Employees.Where(x => x.EMP_NO == empNo).FirstOrDefaultAsync();
            if (employee == null)
            {
                return new Employee();
            }
            return employee;


        }
        public async Task<Employee> GetAsync<TModel>(TModel Param) where TModel : class
        {

            // Only an Ir8aParameter argument triggers a query, matched on its EmpNo; other types
            // return the value left in _employee by an earlier call, or an empty Employee.
            if (Param is Dtos.Ir8aParameter)
            {
                Dtos.Ir8aParameter model = Param as Dtos.Ir8aParameter;


                if (model != null)
                {
                    _employee = await _DbContext.Employees.AsNoTracking().Where(x => x.EMP_NO == model.EmpNo).FirstOrDefaultAsync();
                }


            }

            return _employee ?? new Employee();

        }

        public Task<IEnumerable<Employee>> GetsAsync<TModel>(TModel Param) where TModel : class => throw new NotSupportedException();
        public Task<int> AddAsync(Employee entity) => throw new NotSupportedException();
        public Task<int> UpdateAsync(Employee entity) => throw new NotSupportedException();
        public Task DeleteAsync(int id) => throw new NotSupportedException();
        public Task<Employee> GetByIdAsync(int id) => throw new NotSupportedException();
    }
}
