/*
 * Declares a country-specific lookup of TaxLineType values by integer, with a direct form, a Try
 * form that reports success through its bool result, and a read-only list of all values.
 */
using System.Collections.Generic;
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Tax
{
    public interface ITaxLineTypeProvider
    {
        string CountryCode { get; }
        TaxLineType GetByValue(int value);
        bool TryGetByValue(int value, out TaxLineType type);
        IReadOnlyCollection<TaxLineType> GetAll();
    }
}
