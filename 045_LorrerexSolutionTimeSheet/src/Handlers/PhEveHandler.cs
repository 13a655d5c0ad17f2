/*
 * Looks up PhEve records for one date and state through PhEveAdapter, packing both values into the
 * param's Query.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class PhEveHandler : BaseHandler
    {
        public PhEveHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        #region Handler

        public DataTable Get(DateTime date, string state)
        {
            var prm = new PhEveParam { Query = { Date = date, State = state } };

            return new PhEveAdapter(DbPointer).Open(prm);
        }

        public PhEveEntity GetEntities(DateTime date, string state)
        {
            var res = Get(date, state);

            // Returns null when no row matches; otherwise ToClass maps the table into a single
            // entity.
            return res.Rows.Count == 0 ? null : res.ToClass<PhEveEntity>();
        }

        #endregion Handler
    }
}
