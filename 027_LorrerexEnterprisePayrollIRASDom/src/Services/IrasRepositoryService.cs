/*
 * Holds one instance of each IRAS repository plus the aggregate service, all built over the single
 * DbConnect passed to the constructor. Services reach the data through these properties, so they
 * all share that connection object and its ErrMsg state.
 */
using Lorrerex.Enterprise1.IRAS.Interface;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.DbUtil;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    using Repository;

    public class IrasRepositoryService : IIrasRepositoryService
    {
        private readonly DbConnect _dbContext;
        /// <summary>
        /// The properties have public setters, so a caller can swap in another implementation after
        /// construction.
        /// </summary>
        public IAggregrateService AggregrateService { get; set; }
        
        public IRepository<IR8ACODE> RepositoryIR8ACODE { get; set; }
        public IRepository<IRASApiDtl> RepositoryIRASApiDtl { get; set; }    
      
        public IRepository<Irrefund> RepositoryIRRefund { get; set; }
        public IRepository<Company> RepositoryCompanies { get; set; }
        public IRepository<EMP_PROS> RepositoryEmpCareer { get; set; }
        public IRepository<Employee> RepositoryEmployee { get; set; }
        public IRepository<IRASApiSetup> RepositoryIRASApiSetup { get; set; }
        public IRepository<CODETABLE> RepositoryCodeTable { get; set; }
        public IRepository<IR8AR> RepositoryIR8AR { get; set; }
        public IRepository<IR8AADJ> RepositoryIR8AADJ { get; set; }
        public IRepository<IR8APARA> RepositoryIR8APARA { get; set; }
        public IRepository<IRDX8A> RepositoryIRDX8A { get; set; }
        public IRepository<Appd8b> RepositoryAppendix8B { get; set; }
        public IRepository<EmpMerge> RepositoryEmpMerge { get; set; }
        public IRepository<IRASApi> RepositoryIrasApi { get; set; }


        /// <summary>
        /// dbConnect is handed to every repository unchanged, so whatever it is, every repository
        /// built here depends on it.
        /// </summary>
        public IrasRepositoryService(DbConnect dbConnect)
        {
            _dbContext = dbConnect;

            RepositoryEmpMerge = new EmpMergeRepository(_dbContext);
            RepositoryEmployee = new RepositoryEmployee(_dbContext);
            RepositoryIRASApiSetup = new IRASApiSetupRepository(_dbContext);
            RepositoryCodeTable = new CodeTableRepository(_dbContext);
            RepositoryEmpCareer = new CareerRepository(_dbContext);
        
            RepositoryIR8AADJ = new IR8AADJRepository(_dbContext);
            RepositoryIR8AR = new IR8ARRepository(_dbContext);
            RepositoryIR8APARA = new IR8PARArepository(_dbContext);
            RepositoryIRDX8A = new Irdx8aRepository(_dbContext);
            RepositoryAppendix8B = new Appendix8BRepository(_dbContext);
            RepositoryEmpMerge = new EmpMergeRepository(_dbContext);
            RepositoryCompanies = new CompanyRepository(_dbContext);
            // The refund repository is taken from a different namespace than the others.
            RepositoryIRRefund = new Enterprise.Payroll.IRAS.Domain.Repository.IrRefundDepository(_dbContext);
            RepositoryIRASApiDtl = new IRASAPIDTLRepository(_dbContext);
            RepositoryIrasApi = new IRASAPIRepository(_dbContext);
            RepositoryIR8ACODE = new IR8ACodeRepository(_dbContext);
            AggregrateService = new AggregrateService(_dbContext);
        }
    }
}
