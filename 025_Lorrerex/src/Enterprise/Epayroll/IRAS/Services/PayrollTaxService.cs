/*
 * Resolves a numeric tax line code to its tax line type through the injected provider and branches
 * on that type's Code among four names.
 */
using Lorrerex.Enterprise.Epayroll.IRAS.Tax;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class PayrollTaxService
    {

        private readonly ITaxLineTypeProvider _taxLineTypeProvider;

        /// <summary>
        /// The provider is stored as given; a null one fails only when ProcessTax runs.
        /// </summary>
        public PayrollTaxService(ITaxLineTypeProvider taxLineTypeProvider)
        {
            this._taxLineTypeProvider = taxLineTypeProvider;
        }

        public void ProcessTax(int taxLineCode)
        {
            var taxLine = this._taxLineTypeProvider
                .GetByValue(taxLineCode).Code;
            if (taxLine == "GROSS_WAGE")
            {
            }
            else if (taxLine == "BONUS_WAGES")
            {
            }
            else if (taxLine == "COMMISSION_WAGES")
            {
            }
            else if (taxLine == "NON_TAXABLE")
            {
            }

        }

    }
}
