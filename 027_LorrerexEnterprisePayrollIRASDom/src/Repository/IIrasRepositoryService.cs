/*
 * Groups one IRepository per entity type behind a single service, so callers reach every table
 * through one object. The members only expose the repositories; their query and save behavior
 * belongs to the IRepository implementations.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Repository
{
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
    using Lorrerex.Enterprise1.IRAS.Interface;

    public interface IIrasRepositoryService
    {

        /// <summary>
        /// The first two repositories are get-only, so consumers cannot replace them. All the
        /// others also have setters, which let a caller swap in a different repository instance.
        /// </summary>
        IRepository<IR8ACODE> RepositoryIR8ACODE { get; }

        IRepository<IRASApiDtl> RepositoryIRASApiDtl { get; }
        IRepository<Irrefund> RepositoryIRRefund { get; set; }
        IRepository<Company> RepositoryCompanies { get; set; }

        IRepository<EMP_PROS> RepositoryEmpCareer { get; set; }

        IRepository<Employee> RepositoryEmployee { get; set; }

        IRepository<IRASApiSetup> RepositoryIRASApiSetup { get; set; }
        IRepository<CODETABLE> RepositoryCodeTable { get; set; }
        IRepository<IR8AR> RepositoryIR8AR { get; set; }
        IRepository<IR8AADJ> RepositoryIR8AADJ { get; set; }
        IRepository<IR8APARA> RepositoryIR8APARA { get; set; }
        IRepository<IRDX8A> RepositoryIRDX8A { get; set; }
        IRepository<Appd8b> RepositoryAppendix8B { get; set; }
        IRepository<EmpMerge> RepositoryEmpMerge { get; set; }
        IRepository<IRASApi> RepositoryIrasApi { get; set; }
    }

}
