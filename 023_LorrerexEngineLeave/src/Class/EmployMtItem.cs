/*
 * Maps only the STATE column of the EMPLOYMT table to a string.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("EMPLOYMT")]
    public class EmployMtItem
    {
        [Data.FieldAttribute("STATE", false)]
        public string State { get; set; }
    }
}
