/*
 * Declares one asynchronous lookup that returns a decimal interest amount for an employee payload.
 */
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Interface
{
    public  interface IIrasRefundService
    {
       Task<decimal> GetInterestAmount(EmployeePersonalPayLoad payLoad);
    }
}
