using System;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Interfaces
{
	/// <summary>
	/// Operations on events: save, submit and the combined save-then-submit steps.
	/// </summary>
	public interface IEventManager
	{
		/// <summary>
		///  Method for saving event details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		ResultItem Save(EventItem itm);

		/// <summary>
		///  Method for submmtting event details
		/// </summary>
		/// <param name="id"> Event's id </param>
		/// <param name="audit"> audit the submit action = true </param>
		ResultItem Submit(Int32 id, bool audit = true);

		/// <summary>
		///  Method for submmtting event details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="audit"> audit the submit action = true </param>
		ResultItem Submit(EventItem itm, bool audit = true);

		/// <summary>
		///  Method for saving and submmtting event details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="audit"> audit the save_submit action = true </param>
		ResultItem SaveSubmit(EventItem itm, bool audit = true);

		/// <summary> 
		///  Method for saving and resubmmtting event details
		/// </summary>
		/// <param name="itm"> Event's detail </param>
		/// <param name="audit"> audit the save_resubmit action = true </param>
		ResultItem SaveReSubmit(EventItem itm, bool audit = true);
	}
}
