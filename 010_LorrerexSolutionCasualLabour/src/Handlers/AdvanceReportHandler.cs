/*
 * Fetches the advance report as a DataTable by passing the parameter object and optional table
 * name to an AdvanceReportAdapter bound to the handler's DbPointer. Any exception from the adapter
 * is wrapped as an AdapterError CustomException and rethrown.
 */
using System;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class AdvanceReportHandler : Shared.Handlers.BaseHandler
    {
        public AdvanceReportHandler(Shared.Tokens.CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public DataTable Get(AdvanceReportParam param, string tableName = null)
        {
            DataTable dt;
            try
            {
                AdvanceReportAdapter ada = new AdvanceReportAdapter(DbPointer);
                dt = ada.OpenReport<AdvanceReportParam>(param, tableName);
            }
            catch (Exception ex)
            {
                // The wrapper is stored on the handler's CustomException before it is thrown, so
                // the last failure can still be read from the handler after a caller catches it.
                CustomException = new CustomException
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.AdapterError
                };
                throw CustomException;
            }


            return dt;
        }

    }
}
