using System;
using System.Data.SqlClient;
using System.Collections;


namespace Lorrerex.DataUtil

{
	/// <summary>
	/// Serializing the list also serializes every AccessRightItem, so that type must be
	/// serializable too.
	/// </summary>
	[Serializable]
	public class AccessRightLst: System.Collections.CollectionBase
	{

		/// <summary>
		/// Add the element to the collection. 
		/// </summary>
		public void Add(AccessRightItem item)
		{
			// Duplicates are kept. A null item throws ArgumentNullException from the base class
			// validation.
			List.Add(item);
		}


		/// <summary>
		/// Get the element at the index.  
		/// </summary>
		public AccessRightItem Item(int index)

		{

			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
			return (AccessRightItem)List[index];

		}

		/// Add the item at the end of the collection
		public void Add(string sModuleID, string sSubModuleID, bool bCanEdit, bool bCanDelete)

		{

			AccessRightItem oItem = new AccessRightItem();
			oItem.ModuleID = sModuleID;
			oItem.SubModuleID= sSubModuleID;
			oItem.CanEdit = bCanEdit;
			oItem.CanDelete = bCanDelete;
			List.Add(oItem) ;

		}

		/// Add the item at the end of the collection
		public void Add(string sModuleID, string sSubModuleID)

		{

			// CanEdit and CanDelete are not set here, so they keep whatever a new AccessRightItem
			// starts with.
			AccessRightItem oItem = new AccessRightItem();
			oItem.ModuleID = sModuleID;
			oItem.SubModuleID= sSubModuleID;
			List.Add(oItem) ;
		}
	}
}
