/*
 * Declares an Entity Framework Core value converter between TaxLineType and a nullable int column.
 */
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.ValueObjects;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Tax
{
    public class TaxLineTypeConverter : ValueConverter<TaxLineType, int?>
    {
      private static TaxLineType resolved;
    }
}
