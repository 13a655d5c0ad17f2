/*
 * Bundles a Fields selection and ordering with Page and RunAt filters for a page setup query.
 */
using System.Runtime.CompilerServices;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
	public class PageSetupParam
		: BaseParam
	{
		public PageSetupParam.Fields Field;
		public PageSetupParam.Querys Query = new PageSetupParam.Querys();

		public PageSetupParam.GroupBys GroupBy;

		public PageSetupParam.OrderBys OrderBy;

		public enum Fields
		{
			Default
		}

		public class Querys
		{
			/// <summary>
			/// Page and RunAt start null, unlike the empty-string defaults in the other Querys
			/// classes.
			/// </summary>
			public string Page;

			public string RunAt;
		}
	}
}
