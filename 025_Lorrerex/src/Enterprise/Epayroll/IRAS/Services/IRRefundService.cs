/*
 * Totals employee interest from refund records for one employee and IR8A document. Only IR8A types
 * "C" and "L" query the refund repository; every other type, and a null result from it, returns 0.
 */
using System.Linq;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class IRRefundService : IIrasRefundService
    {

        private IIrasRepositoryService _IrasRepositoryService;

        public IRRefundService(IIrasRepositoryService repositoryService)
        {

            if (repositoryService == null)
            {
                throw new System.ArgumentNullException(nameof(repositoryService));

            }

            this._IrasRepositoryService = repositoryService;

        }

        public async Task<decimal> GetInterestAmount(EmployeePersonalPayLoad payLoad)
        {
            if (payLoad.IR8AType == "C" || payLoad.IR8AType == "L")
            {
                // The parameter object doubles as the filter; a null CompanyCodes is sent as an
                // empty list.
                var details = await this._IrasRepositoryService.RepositoryIRRefund.GetsAsync<Ir8aParameter>(new Ir8aParameter()
                {
                    IR8AType = payLoad.IR8AType,
                    IrasYear = payLoad.IRASYEAR,
                    EmpNo = payLoad.EmpNo,
                    Document = payLoad.Document,
                    Revision = payLoad.Revision,
                     CompanyCodes = payLoad.CompanyCodes ??  (new System.Collections.Generic.List<string> ())  
                });
                if (details != null)
                {
                    double? intAmount = 0;
                    intAmount = details.Sum(x => x.EeInt);
                    // Sum over nullable doubles skips null values and gives 0 when there are no
                    // rows; Truncate cuts toward zero, so amounts of 12.9 and 0.4 total 13.3 and
                    // return 13.
                    return intAmount != null ? (decimal)System.Math.Truncate(intAmount.Value) : 0;
                }
            }
            return default;

        }
    }
}
