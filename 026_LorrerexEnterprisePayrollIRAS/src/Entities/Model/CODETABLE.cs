/*
 * Holds one row of code and description under a CATEGORY, with every text field allowed to be
 * null.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class CODETABLE
    {
        public int ID { get; set; }
        public string? CATEGORY { get; set; }
        public string? CODE { get; set; }
        public string? DESC { get; set; }
        public string? N1CLAIM { get; set; }        
    }
}
