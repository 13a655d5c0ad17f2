/*
 * An error record whose four text properties start as empty strings, so reads return empty text,
 * not null, unless null is assigned.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Data
{
    public class ErrorMessage
    {
        public string Error_Code { get; set; } = string.Empty;
        public string Error_Message { get; set; } = string.Empty;
        public string Solution { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
    }
}
