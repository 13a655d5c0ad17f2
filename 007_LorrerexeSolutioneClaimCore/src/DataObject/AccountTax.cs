/*
 * Plain property bag holding the same key fields as AccountGl plus GlAcc and TaxCode, without the
 * text or allocation fields.
 */
namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    public class AccountTax
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public int ItmNoAcc { get; set; }
        public int LinkId { get; set; }
        public string GlAcc { get; set; }
        public string TaxCode { get; set; }

    }
}
