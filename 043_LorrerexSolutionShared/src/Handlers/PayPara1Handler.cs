/*
 * Reads, inserts and updates payroll parameter rows through PayPara1Adapter, creating a new
 * adapter on the shared DbPointer for each call.
 */
using System.Data;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PayPara1Handler : BaseHandler
    {
        #region Contructor
        public PayPara1Handler(CredentialToken credentialToken) : base(credentialToken) { }
        #endregion

        #region Public Methods
        public DataTable Get(string year = "")
        {
            // The query sets only descending-year ordering, so the newest year comes first.
            var param = new PayPara1Param
            {
                OrderBy = PayPara1Param.OrderBys.YearDesc
            };
            var dt = new PayPara1Adapter(DbPointer).Open(param);
            return dt;
        }
        public DataTable Get(PayPara1Param param)
        {
            var dt = new PayPara1Adapter(DbPointer).Open(param);
            return dt;
        }

        public int Insert(PayPara1Entity ent, bool audit = false)
        {
            // The audit flag goes straight to the adapter, and no audit fields are prepared here.
            var result = new PayPara1Adapter(DbPointer).Insert(ent, audit);
            return result;
        }

        public int Update(string year, string pass)
        {
            var result = 0;
            // The adapter takes the pass value before the year, the reverse of this method's
            // parameter order.
            result = new PayPara1Adapter(DbPointer).Update(pass, year);
            return result;
        }
        #endregion
    }
}
