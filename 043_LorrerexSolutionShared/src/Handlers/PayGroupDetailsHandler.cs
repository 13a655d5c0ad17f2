/*
 * Reads pay group detail rows through PayGroupDetailsAdapter and can map them to
 * PayGroupDetailsEntity objects, with both methods going through Get for the query.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Shared.Handlers
{
    public class PayGroupDetailsHandler : BaseHandler
    {
        public PayGroupDetailsHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PayGroupDetailsParam param) => new PayGroupDetailsAdapter(DbPointer).Open(param);
        public IEnumerable<PayGroupDetailsEntity> GetEntities(PayGroupDetailsParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PayGroupDetailsEntity>();
        }
    }
}
