/*
 * Reads company records for the caller's credential: Get opens a CompaniesAdapter on the inherited
 * DbPointer with the given parameter, and GetEntities maps that same table into CompaniesEntity
 * objects.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class CompaniesHandler : BaseHandler
    {
        public CompaniesHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(CompaniesParam param)
        {
            var adapter = new CompaniesAdapter(this.DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }

        /// <summary>
        /// Runs exactly the query Get runs, so filtering and ordering come from the parameter
        /// alone.
        /// </summary>
        public IEnumerable<CompaniesEntity> GetEntities(CompaniesParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<CompaniesEntity>();
        }
    }
}
