/*
 * Bundles the choices for a sync calendar setup query: a Fields choice that can ask for distinct
 * actions or locations, an ordering, and Id, Module, Flow and Active filters.
 */
using System.Runtime.CompilerServices;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
	public class SyncCalendarSetupParam
		: BaseParam
	{
		public SyncCalendarSetupParam.Fields Field;
		public SyncCalendarSetupParam.Querys Query = new SyncCalendarSetupParam.Querys();

		public SyncCalendarSetupParam.GroupBys GroupBy;

		public SyncCalendarSetupParam.OrderBys OrderBy;

		public enum Fields
		{
			Default,
			DistinctAction,
			DistinctLocation
		}

		public enum OrderBys
		{
			Default
		}

		public class Querys
		{
			public int? Id = null;

			public string Module = string.Empty;

			public string Flow = string.Empty;

			/// <summary>
			/// Active is a string that starts empty like Module and Flow, while Id starts null.
			/// </summary>
			public string Active = string.Empty;
		}
	}
}
