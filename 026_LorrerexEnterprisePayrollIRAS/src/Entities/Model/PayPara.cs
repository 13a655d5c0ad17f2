/*
 * Uses the same Code and Parameter shape as IRASApiSetup, but both fields are marked nullable.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class PayPara
    {
        public string? Code { get; set; }
        public string? Parameter { get; set; }
    }
}
