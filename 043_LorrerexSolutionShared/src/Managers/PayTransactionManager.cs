using System.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    /// <summary>
    /// Reads payroll transactions (PayTransactionSqlParam) for the reports that merge pay rates.
    /// </summary>
    public class PayTransactionManager : BaseHandler
    {
        public PayTransactionManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(PayTransactionSqlParam param)
        {
            return new PayTransactionSqlHandler(CredentialToken).Get(param);
        }
    }
}
