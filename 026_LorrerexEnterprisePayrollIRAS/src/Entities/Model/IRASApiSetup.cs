/*
 * Holds a Code with its Parameter text, both plain strings.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IRASApiSetup
    {
        public string Code { get; set; }
        public string Parameter { get; set; }
    }
}
