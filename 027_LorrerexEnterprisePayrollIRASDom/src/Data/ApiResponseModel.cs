/*
 * Response shape: ReturnCode is nullable, so an absent code stays null rather than reading as
 * zero. Info and Data hold the nested details.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Data
{
    public class ApiResponseModel
    {
        public int? ReturnCode { get; set; }
        public Info Info { get; set; }
        public Data Data { get; set; }
    }

    public class Data
    {
        public string AcknowledgementCode { get; set; }
    }
}
