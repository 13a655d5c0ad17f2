/*
 * Maps Singapore integer tax-line codes to TaxLineType entries through a fixed table that the
 * constructor builds once into a read-only dictionary. The integer code is the only key. Names
 * repeat across codes, such as "NA" and "COMMISSION_WAGES", so a name cannot be used to find a
 * single entry. The codes jump from 14 to 61 and from 75 to 97, so unlisted numbers in those gaps
 * have no entry. GetByValue throws for an unknown code, while TryGetByValue reports a miss by
 * returning false.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Tax
{
    public class SingaporeTaxLineTypeProvider : ITaxLineTypeProvider
    {
        public string CountryCode => "SG";

        private readonly IReadOnlyDictionary<int, TaxLineType> _types;

        public SingaporeTaxLineTypeProvider()
        {
            var list = new List<TaxLineType>
            {
                new TaxLineType(0, "NON_TAXABLE", "Non-taxable payment"),
                new TaxLineType(1, "GrossWage", "Gross wages (ordinary)"),
                new TaxLineType(2, "Bonus", "Bonus / variable wage"),
                new TaxLineType(3, "NA", "NA"),
                new TaxLineType(4, "CommissionAmt", "Commission / incentive wage"),
                new TaxLineType(5,"NA","NA"),
                new TaxLineType(6,"OtherAmt","OTHERAMT"),
                new TaxLineType(7,"NA","NA"),
                new TaxLineType(8,"NA","NA"),
                new TaxLineType(9,"GratuityAmt","GRATUITYAMT"),
                new TaxLineType(10,"NA","NA"),
                new TaxLineType(11,"lipd","Insurance Premium"),
                new TaxLineType(12,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(13,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(14,"COMMISSION_WAGES","Commission / incentive wage"),

                new TaxLineType(61,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(62,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(63,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(71,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(72,"COMMISSION_WAGES","Compensation for Loss Office"),

                new TaxLineType(73,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(74,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(75,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(97,"COMMISSION_WAGES","Commission / incentive wage"),
                new TaxLineType(98,"COMMISSION_WAGES","Commission / incentive wage"),

                new TaxLineType(99, "CpfEe", "CPF Employee")
               
            };

            // ToDictionary throws on a repeated Value, so each code may appear only once in the
            // list. Descriptions and names may repeat freely.
            _types = new ReadOnlyDictionary<int, TaxLineType>(
                list.ToDictionary(t => t.Value, t => t));
        }

        public TaxLineType GetByValue(int value)
        {
            if (_types.TryGetValue(value, out var t)) return t;
            // The message names the country, so code 15 gives "Tax line '15' not defined for
            // country SG."
            throw new KeyNotFoundException($"Tax line '{value}' not defined for country {CountryCode}.");
        }

        public bool TryGetByValue(int value, out TaxLineType type)
        {
            var found = _types.TryGetValue(value, out var t);
            // On a miss, type receives the default the lookup leaves in t, so callers must check
            // the return value before using type.
            type = t!;
            return found;
        }

        /// <summary>
        /// The values come in the dictionary's enumeration order, which is not defined to follow
        /// the list order or the code order.
        /// </summary>
        public IReadOnlyCollection<TaxLineType> GetAll() => (IReadOnlyCollection<TaxLineType>)_types.Values;
    }
}
