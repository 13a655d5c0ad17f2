/*
 * Reads CFG_QUERY rows by opening a new QueriesAdapter on DbPointer with the caller's
 * QueriesParam. It converts the result to QueriesEntity objects and adds no filter of its own.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Adapters;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Handlers
{
    public class QueriesHandler : BaseHandler
    {
        public QueriesHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public IEnumerable<QueriesEntity> GetEntities(QueriesParam param)
        {
            return new QueriesAdapter(DbPointer).Open(param).ToCollection<QueriesEntity>();
        }
    }
}
