/*
 * Plain property bag for one account line with no logic; its Id, Category, ItmNoAcc and LinkId
 * match those of AccountTax and CurrencyAmount, and GlAcc and TaxCode also appear in AccountTax.
 */
namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    public class AccountGl
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public int ItmNoAcc { get; set; }
        public int LinkId { get; set; }
        public string GlAcc { get; set; }
        public string ItmTxt { get; set; }
        public string CsrCtr { get; set; }
        public string ProfitCtr { get; set; }
        public string WbsElement { get; set; }
        public string TradeId { get; set; }
        public string AllocNo { get; set; }
        public string TaxCode { get; set; }
        
    }
}
