/*
 * Supplies a fixed catalogue of four tax line types for country code MY. The catalogue is built
 * once in the constructor and stored in a read-only dictionary keyed by each type's Value.
 * GetByValue throws for an unknown value, TryGetByValue reports a miss through its return value,
 * and GetAll hands back every stored type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Tax
{
    public class MalaysiaTaxLineTypeProvider : ITaxLineTypeProvider
    {
        private readonly IReadOnlyDictionary<int, TaxLineType> _types;
        public string CountryCode => "MY";

        public MalaysiaTaxLineTypeProvider()
        {
            var list = new List<TaxLineType>
            {
                new(0, "NON_TAXABLE", "Non-taxable income"),
                new(1, "GROSS_WAGE", "Gross wages"),
                new(2, "BONUS_WAGES", "Bonus wages"),
                new(3, "COMMISSION_WAGES", "Commission wages")
            };

            // ToDictionary throws ArgumentException if two entries share a Value, so each new
            // entry needs its own value.
            _types = new ReadOnlyDictionary<int, TaxLineType>(list.ToDictionary(t => t.Value, t => t));
        }

        // ----------- Implementation ---------------------

        public TaxLineType GetByValue(int value)
        {
            if (_types.TryGetValue(value, out var t))
                return t;

            throw new KeyNotFoundException($"Tax line type '{value}' is not defined for country {CountryCode}.");
        }

        public bool TryGetByValue(int value, out TaxLineType type)
            => _types.TryGetValue(value, out type);

        /// <summary>
        /// The cast succeeds because the runtime object behind _types.Values is
        /// ReadOnlyDictionary's value collection, which implements IReadOnlyCollection.
        /// </summary>
        public IReadOnlyCollection<TaxLineType> GetAll()
            => (IReadOnlyCollection<TaxLineType>)_types.Values;
    }
}
