using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Interfaces
{
	/// <summary>
	/// Checks applications before they are applied or added, returning the outcome as a ResultItem.
	/// </summary>
	public interface IValidateManager
	{
        /// <summary>
        /// Method for validating Event Application Detail
        /// </summary>
        ResultItem ValidateApply(CasualLabourItem itm);

        /// <summary>
        ///  Method for validating event 
        /// </summary>
        ResultItem ValidateApply(EventItem itm);

		/// <summary>
        ///  Method for validating Event Application Add Into Application Detail
        /// </summary>
        ResultItem ValidateAdd(RequisitionItem itm);
	}
}
