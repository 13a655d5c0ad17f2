/*
 * Gathers the aggregate service and one IRepository per entity type behind a single interface, so
 * a consumer needs only one dependency to reach every table listed. The first four members are
 * get-only. The rest also have setters, so those repositories can be replaced after the object is
 * built.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Services;


namespace Lorrerex.Enterprise.Epayroll.IRAS.Repository
{
    public interface IIrasRepositoryService
    {
        /// <summary>
        /// Serves the cross-table queries declared in IAggregrateService, as opposed to the
        /// per-entity operations of the repositories below.
        /// </summary>
        IAggregrateService AggregrateService { get; }
        IRepository<P_HTRX> RepositoryPHTRX { get; }   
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
        IRepository<IrasApiLog> RepositoryIrasApiLog { get; set; }
        IRepository<IRAS_NAT_2007> RepositoryIRASNATCODE { get; set; }
        IRepository<Addresses> RepositoryAddresses { get; set; }

    }
}
