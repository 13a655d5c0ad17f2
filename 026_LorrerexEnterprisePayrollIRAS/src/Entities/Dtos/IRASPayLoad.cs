/*
 * Describes the parameters of one IRAS request with defaults, so an unset payload means revision
 * 0, document "O", IR8A type "C" and year 0.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Dtos
{
    public class IRASPayLoad
    {
        public int Revision { get; set; } = 0;
        public string Document { get; set; } = "O";
        public int IRASYEAR { get; set; } = 0;
        public string RegistrationNumber { get; set; } = string.Empty;
        public string IR8AType { get; set; } = "C";
        public string UID { get; set; } = string.Empty;
    }
}
