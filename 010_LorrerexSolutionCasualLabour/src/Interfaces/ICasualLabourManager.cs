using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.CasualLabour.Entities;

namespace Lorrerex.Solution.CasualLabour.Interfaces
{
	/// <summary>
	/// Operations on a casual labour request: save, submit or resubmit, approve or reject, and
	/// costing.
	/// </summary>
	public interface ICasualLabourManager
	{
		/// <summary>
		///  Method for saving Casual Labour details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		ResultItem Save(CasualLabourItem itm);

		/// <summary>
		///  Method for submmtting Casual Labour details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="audit"> audit the submit action = true </param>
		ResultItem Submit(CasualLabourItem itm, bool audit = true);

		/// <summary>
		///  Method for resubmmtting Casual Labour details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="audit"> audit the resubmit action = true </param>
		ResultItem ReSubmit(CasualLabourItem itm, bool audit = true);

		/// <summary>
		///  Method for approving Casual Labour details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="remark"> remark for the approval </param>
		ResultItem Approve(CasualLabourItem itm, string remark = "");

		/// <summary>
		///  Method for rejecting Casual Labour details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="remark"> remark for the rejection </param>
		ResultItem Reject(CasualLabourItem itm, string remark = "");

		/// <summary>
		///  Method for calculating Casual Labour details with a rate
		/// </summary>
		/// <param name="casualLabour"> Casual Labour's detail </param>
		/// <param name="rate"> rate detail used for the calculation </param>
		ResultItem Calculate(CasualLabourEntity casualLabour, RateDetailEntity rate);
	}
}
