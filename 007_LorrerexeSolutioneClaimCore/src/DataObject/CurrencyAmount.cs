/*
 * Plain property bag for one amount line, keyed like AccountGl, holding a currency type, a
 * currency code and two double amounts, AmtDoccur and AmtBase.
 */
namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
    public class CurrencyAmount
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public int ItmNoAcc { get; set; }
        public int LinkId { get; set; }
        public string CurrType { get; set; }
        public string Currency { get; set; }
        public double AmtDoccur { get; set; }
        public double AmtBase { get; set; }

    }
}
