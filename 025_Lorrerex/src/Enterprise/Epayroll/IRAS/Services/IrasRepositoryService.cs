/*
 * Gives services one object through which to reach every IRAS table. The constructor builds one
 * repository per entity, plus the aggregate service, and passes each the same IRASDbcontext
 * instance, so they all work against that one context. The properties have public setters, so a
 * caller can replace any repository after construction.
 */
using System;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class IrasRepositoryService : IIrasRepositoryService
    {
       /// <summary>
       /// Used only to hand to the repositories and the aggregate service built in the constructor;
       /// each receives this same instance.
       /// </summary>
       private readonly IRASDbcontext _Context;

        public IRepository<IR8ACODE> RepositoryIR8ACODE { get; set; }
        public IRepository<Company> RepositoryCompanies { get; set; }

        public IRepository<EmpMerge> RepositoryEmpMerge { get; set; }

        public IRepository<IR8AR> RepositoryIR8AR { get; set; }
        public IRepository<IR8AADJ> RepositoryIR8AADJ { get; set; }
        public IRepository<IR8APARA> RepositoryIR8APARA { get; set; }
        public IRepository<IRDX8A> RepositoryIRDX8A { get; set; }
        public IRepository<Appd8b> RepositoryAppendix8B { get; set; }
        public IRepository<EMP_PROS> RepositoryEmpCareer { get; set; }

        public IRepository<Employee> RepositoryEmployee { get; set; }

        public IRepository<IRASApiSetup> RepositoryIRASApiSetup { get; set; }

        public IRepository<CODETABLE> RepositoryCodeTable { get; set; }

        /// <summary>
        /// Backed by IrRefundDepository; IRRefundService reads refund interest rows through this
        /// property.
        /// </summary>
        public IRepository<Irrefund> RepositoryIRRefund { get; set; }

        public IRepository<IRASApiDtl> RepositoryIRASApiDtl { get; set; }
        public IRepository<IRASApi> RepositoryIrasApi { get; set; }
        public IRepository<IrasApiLog> RepositoryIrasApiLog { get; set; }

        public IRepository<Addresses> RepositoryAddresses { get; set; }

        public IRepository<IRAS_NAT_2007> RepositoryIRASNATCODE { get; set; }

        /// <summary>
        /// Built directly on the shared context rather than on any of the repositories above.
        /// </summary>
        public  IAggregrateService AggregrateService { get; set; }

        public IRepository<P_HTRX> RepositoryPHTRX { get; set; }




        /// <summary>
        /// A null context throws before any repository is created, so no instance exists with its
        /// repositories unset.
        /// </summary>
        public IrasRepositoryService(IRASDbcontext context)
        {

            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            _Context = context;
            // Assignment order does not matter here, since each repository takes only the context
            // and none is passed another.
            this.RepositoryEmpMerge = new EmpMergeRepository(_Context);
            this.RepositoryEmployee = new RepositoryEmployee(_Context);
            this.RepositoryIRASApiSetup = new IRASApiSetupRepository(_Context);
            this.RepositoryCodeTable = new CodeTableRepository(_Context);
            this.RepositoryEmpCareer = new CareerRepository(_Context);
            this.RepositoryIR8AADJ = new IR8AADJRepository(_Context);
            this.RepositoryIR8AR = new IR8ARRepository(_Context);
            this.RepositoryIR8APARA = new IR8PARArepository(_Context);
            this.RepositoryIRDX8A = new IRDX8ARepository(_Context);
            this.RepositoryAppendix8B = new Appendix8BRepository(_Context);
            this.RepositoryEmpMerge =new EmpMergeRepository(_Context);
            this.RepositoryCompanies = new CompanyRepository(_Context);
          
            this.RepositoryIRRefund = new IrRefundDepository(_Context);
            this.RepositoryIRASApiDtl = new IRASAPIDTLRepository(_Context);
            this.RepositoryIrasApi = new IRASAPIRepository(_Context);
            this.RepositoryIrasApiLog = new IrasApiLogRepository(_Context);
             this.AggregrateService = new AggregrateService(_Context );
            this.RepositoryIR8ACODE = new IR8ACodeRepository(_Context);
            this.RepositoryAddresses = new AddressesRepository(this._Context);
            this.RepositoryIRASNATCODE = new IRASNATCODERepository(_Context);
            this.RepositoryPHTRX = new RepositoryPHTRX(_Context);

        }
    }
}
