/*
 * Supplies leave-detail SQL fragments to the base adapter: a sort clause picked from the param,
 * extra child columns, and a left join to EMPLEAVE.
 */
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Data.SqlClient;

namespace Lorrerex.Solution.Shared.Adapters
{
	public partial class LeaveDetailsAdapter : BaseAdapter
	{
		public override string GetOrderBy(IParam iparam)
		{
			var param = (LeaveDetailsParam)iparam;
			var retval = string.Empty;
			switch (param.OrderBy)
			{
				// Only EmpNoDate maps to a clause; any other value returns an empty string.
				case (LeaveDetailsParam.OrderBys.EmpNoDate): retval = "EMPCODE, [DATE]"; break;
			}
			return retval;
		}

		public override string JoinFieldWithChild(IParam iparam)
		{
			// Alias C only exists once JoinTableWithChild has added its join.
			return ", C.REFERENCE, C.REMARKS, C.REMARKS2, C.ISURGENT";
		}

		public override void JoinTableWithChild(IParam iparam)
		{
			// Appended with no leading space, so TableName must already end in whitespace; each
			// call appends another join.
			TableName = TableName + "left join EMPLEAVE C ON T.ID = C.AUTOINC";
		}
	}
}
