/*
 * Holds a CODE and DESC pair tied to a NATIONAL_CODE, all as nullable text.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IR8ACODE
    {
        public int ID { get; set; }
        public string? NATIONAL_CODE { get; set; }
        public string? CODE { get; set; }
        public string? DESC { get; set; }      
    }
}
