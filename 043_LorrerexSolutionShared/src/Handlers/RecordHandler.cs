/*
 * Reads generic record rows through RecordAdapter, and the target table can be chosen per request.
 * The two-argument constructor switches CredentialToken.Company and DbPointer.Company to the
 * company stored in the module's merged_company parameter. The switch happens only when that value
 * is non-empty and affects every later read by the instance.
 */
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class RecordHandler : BaseHandler
    {

        public RecordHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }
        //This is overload of the main method
        //this is done to query data from merged companies
        public RecordHandler(CredentialToken credentialToken,bool mergeCom) : base(credentialToken)
        {
            //find merged company profile
            var paramParam = new ParamParam();
            paramParam.Field = ParamParam.Fields.Token;
            paramParam.Query.Module = credentialToken.Module;
            paramParam.Query.Code = "merged_company";
            var ep = new ParamHandler(credentialToken).GetEntity(paramParam);
            if (!string.IsNullOrEmpty(ep.Value1))
            {
                //use the merged company
                CredentialToken.Company = ep.Value1;
                // Setting DbPointer.Company is what Get's adapter sees, since that adapter is
                // constructed from DbPointer.
                DbPointer.Company = ep.Value1;

            }
        }

        public DataTable Get(RecordParam param)
        {
            var adt = new RecordAdapter(DbPointer);
            // A non-empty param.Table overrides the adapter's table name. Null or empty keeps the
            // adapter's own name.
            if (!string.IsNullOrEmpty(param.Table))
                adt.TableName = param.Table;
            var dt = adt.Open(param);
            return dt;
        }

        public IEnumerable<RecordEntity> GetEntities(RecordParam param)
        {
            return Get(param).ToCollection<RecordEntity>();
        }


    }
}
