/*
 * Adds one active IRASApiDtl record per employee code, awaiting each add before starting the next.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class UpdateIR8AService
    {
        private readonly IIrasRepositoryService _irasRepositoryService;

        public UpdateIR8AService(IIrasRepositoryService irasRepositoryService)
        {
            this._irasRepositoryService = irasRepositoryService ?? throw new ArgumentNullException(nameof(irasRepositoryService));
        }

        public async Task UpdateIR8AAsync(List<string> Employees)
        {
            foreach (var EmpCode in Employees)
            {
                // Every record gets Id "0" and RecordId 0; an empty list adds nothing, and a null
                // list throws when enumerated.
                await this._irasRepositoryService.RepositoryIRASApiDtl.AddAsync(new IRASApiDtl() { EmpCode = EmpCode, Active = "Y",Id = "0",RecordId=0  });
            }
        }
    }
}
