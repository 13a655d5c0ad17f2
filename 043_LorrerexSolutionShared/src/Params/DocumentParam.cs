/*
 * Bundles the choices for a document query: a Fields, grouping and ordering selection, plus the
 * filter values held in Query.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
	public class DocumentParam
		: BaseParam
	{
		public DocumentParam.Fields Field;
		/// <summary>
		/// Query is created up front so callers can set its members directly; Field and OrderBy
		/// start at Default.
		/// </summary>
		public DocumentParam.Querys Query = new DocumentParam.Querys();

		public DocumentParam.GroupBys GroupBy;

		public DocumentParam.OrderBys OrderBy;

		public enum Fields
		{
			Default
		}

		public enum OrderBys
		{
			Default
		}

		public class Querys
		{
			public int? Id = null;

			public string Module = string.Empty;

			public string EmpNo = string.Empty;

			public string Flow = string.Empty;

			public int? Year = null;

			/// <summary>
			/// InEmpNos and MapFieldGrouping start null, while the string filters start empty.
			/// </summary>
			public List<string> InEmpNos = null;

			public List<MapFieldItem> MapFieldGrouping = null;
		}
	}
}
