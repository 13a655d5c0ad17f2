/*
 * Gives read-only access to pay transaction rows and is registered under the name
 * "PayTransactionHandler" by the Handler attribute and exposed through IPayTransactionHandler.
 * GetEntity and GetEntities both call Get, so a subclass that overrides Get changes what they map.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    [Handler("PayTransactionHandler")]
    public class PayTransactionHandler : BaseHandler, IPayTransactionHandler
    {
        public PayTransactionHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public virtual DataTable Get(PayTransactionParam param) => new PayTransactionAdapter(DbPointer).Open(param);

        public PayTransactionEntity GetEntity(PayTransactionParam param)
        {
            var dt = Get(param);
            // ToClass maps the result table to one entity, while GetEntities below maps the same
            // table to a collection.
            return dt.ToClass<PayTransactionEntity>();
        }

        public IEnumerable<PayTransactionEntity> GetEntities(PayTransactionParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PayTransactionEntity>();
        }

    }
}
