/*
 * Reads record detail rows, optionally from a merged company. The two-argument constructor looks
 * up the module's merged_company parameter. When that parameter holds a value, it replaces the
 * company on both CredentialToken and DbPointer, so every later Get on this instance reads that
 * company.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class RecordDetailHandler : BaseHandler
    {
        public RecordDetailHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }
        //This is overload of the main method
        //this is done to query data from merged companies
        public RecordDetailHandler(CredentialToken credentialToken, bool mergeCom) : base(credentialToken)
        {
            //find merged company profile
            var paramParam = new ParamParam();
            paramParam.Field = ParamParam.Fields.Token;
            paramParam.Query.Module = credentialToken.Module;
            paramParam.Query.Code = "merged_company";
            // Value1 of the parameter row is the company to switch to. A null or empty Value1
            // leaves the caller's company in place.
            var ep = new ParamHandler(credentialToken).GetEntity(paramParam);
            if (!string.IsNullOrEmpty(ep.Value1))
            {
                CredentialToken.Company = ep.Value1;
                DbPointer.Company = ep.Value1;
            }
        }

        public DataTable Get(RecordDetailParam param)
        {
            var adt = new RecordDetailAdapter(DbPointer);
            DataTable dt;
            // A set Child on the param selects OpenWithChild. Without it, the plain Open query
            // runs.
            if (param.Child == null)
                dt = adt.Open(param);
            else
                dt = adt.OpenWithChild(param);
            return dt;
        }
    }
}
