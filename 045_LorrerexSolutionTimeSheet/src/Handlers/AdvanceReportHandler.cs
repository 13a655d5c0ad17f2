/*
 * Fetches an advance report as a DataTable by handing the inherited DbPointer to a new
 * AdvanceReportAdapter and returning what its OpenReport produces.
 */
using System.Data;
using System.Data.SqlClient;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Adapters;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
	public class AdvanceReportHandler : BaseHandler
	{
		public AdvanceReportHandler(CredentialToken credentialToken) : base(credentialToken) {}

		public DataTable Get(AdvanceReportParam param, string tableName = null)
		{
			// Builds a new adapter on each call, and passes tableName through unchanged.
			return new AdvanceReportAdapter(DbPointer).OpenReport<AdvanceReportParam>(param, tableName);
		}
	}
}
