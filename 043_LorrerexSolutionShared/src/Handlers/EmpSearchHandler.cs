/*
 * Runs an employee search described by an EmpSearchItem and returns EmpSearchAdapter's DataTable
 * as is, with no entity mapping or filtering here.
 */
using System.Data;
using System.Data.Common;
using System.ServiceModel;

using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using System.Data.Linq.Mapping;

using  Lorrerex.Misc;
namespace Lorrerex.Solution.Shared.Handlers
{
    public class EmpSearchHandler : BaseHandler
    {
        public EmpSearchHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(EmpSearchItem itm)
        {
            var adapter = new EmpSearchAdapter(this.DbPointer);
            DataTable dt = adapter.Open(itm);
            return dt;
        }

    }
}
