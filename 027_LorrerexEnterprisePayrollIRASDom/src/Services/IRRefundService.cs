/*
 * Computes an employee's refund-related interest total for a submission by reading Irrefund rows
 * through the shared repository service, and passes updates straight to that repository.
 */
using System;
using System.Linq;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
using Lorrerex.Enterprise.payroll.IRAS.Domain.Repository;
using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    using Utils;

    public class IRRefundService : IIrasRefundService
    {
        private IIrasRepositoryService _IrasRepositoryService;

        #region Constructor

        public IRRefundService(IIrasRepositoryService repositoryService)
        {
            if (repositoryService == null)
            {
                throw new ArgumentNullException(nameof(repositoryService));
            }

            _IrasRepositoryService = repositoryService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only IR8AType C queries refunds. Any other type, or a null result, returns 0.
        /// </summary>
        public decimal GetInterestAmount(EmployeePersonalPayLoad payLoad)
        {
            // Truncate Interest Amount
            double? interestAmount = 0;
            if (payLoad.IR8AType == "C")
            {
          
                var refunds = _IrasRepositoryService.RepositoryIRRefund.GetsAsync(new Ir8aParameter()
                {
                    IrasYear = payLoad.IRASYEAR,
                    EmpNo = payLoad.EmpNo,
                    Document = payLoad.Document,
                    Revision = payLoad.Revision,
                    CompanyCode = payLoad.CompanyCode,
                    IR8AType =payLoad.IR8AType
                });
                if (refunds != null)
                {
                    interestAmount = refunds.Sum(x => x.EeInt + x.EeRefund);
                    // Each row adds EeInt and EeRefund, and the total is truncated toward zero.
                    // For example, 12.75 plus 3.40 gives 16.15, which returns 16.
                    return interestAmount.HasValue ? (decimal)Math.Truncate(interestAmount.Value) : 0;
                }
            }
            return 0;
        }

        public void UpdateAsync(Irrefund entity)
        {
            _IrasRepositoryService.RepositoryIRRefund.UpdateAsync(entity);
        }

        #endregion
    }
}
