/*
 * A refund contract that computes a decimal interest amount from an employee payload and saves an
 * Irrefund entity without returning anything.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Services
{
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos;
    using Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;
    public interface IIrasRefundService
    {
        decimal GetInterestAmount(EmployeePersonalPayLoad payLoad);
        void UpdateAsync(Irrefund entity);
    }
}
