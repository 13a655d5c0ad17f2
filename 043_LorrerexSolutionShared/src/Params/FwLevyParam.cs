/*
 * Bundles the choices for an FwLevy query: a field set that can ask for distinct descriptions, an
 * ordering, and Year and Category filters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
	public class FwLevyParam
		: BaseParam
	{
		public FwLevyParam.Fields Field;
		public FwLevyParam.Querys Query = new FwLevyParam.Querys();

		public FwLevyParam.GroupBys GroupBy;

		public FwLevyParam.OrderBys OrderBy;

		public enum Fields
		{
			Default,
			DistinctDescription
		}

		public enum OrderBys
		{
			Default,
			Description,
			Year_Description
		}

		public class Querys
		{
			/// <summary>
			/// Year has no initializer, so it starts null, while Category starts empty.
			/// </summary>
			public int? Year;

			public string Category = string.Empty;
		}
	}
}
