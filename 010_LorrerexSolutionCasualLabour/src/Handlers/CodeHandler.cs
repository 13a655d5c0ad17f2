/*
 * Reads code records through CodeAdapter for the casual labour module, extending the shared
 * CodeHandler. Get returns the raw table, and GetEntity and GetEntities map that same table to
 * CodeEntity objects.
 */
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;
using System;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class CodeHandler : Shared.Handlers.CodeHandler
    {
        public CodeHandler(CredentialToken credentialToken)
            : base(credentialToken) { }

        public System.Data.DataTable Get(CodeParam param)
        {
            var codeAdapter = new CodeAdapter(this.DbPointer);

            try
            {
                return codeAdapter.Open(param, null);
            }
            catch (Exception ex)
            {
                // Any adapter error is stored on CustomException as a select failure and thrown,
                // so GetEntity and GetEntities never map a partial result.
                this.CustomException = new CustomException()
                {
                    Exception = ex,
                    ExceptionType = ExceptionType.Select
                };

                throw this.CustomException;
            }
        }

        public CodeEntity GetEntity(CodeParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToClass<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(CodeParam param)
        {
            var dataset = this.Get(param);
            return dataset.ToCollection<CodeEntity>();
        }
    }
}
