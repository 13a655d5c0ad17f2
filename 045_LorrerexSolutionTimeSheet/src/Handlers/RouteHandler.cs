/*
 * Extends the shared RouteHandler, whose approval type is fixed through the base constructor, and
 * adds an update that takes a route id and a toSupNo value.
 */
using System.Transactions;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class RouteHandler : Solution.Shared.Handlers.RouteHandler
    {
        /// <summary>
        /// Fixes the approval type to "BRIRENEX_APPROVAL" for every route this handler reads or writes.
        /// </summary>
        public RouteHandler(CredentialToken credentialToken)
            : base(credentialToken, "BRIRENEX_APPROVAL")
        { }

        /// <summary>
        /// Passes id and toSupNo straight to a new RouteAdapter and returns its int result
        /// unchanged, with no checks in between.
        /// </summary>
        public int Update(int id, string toSupNo)
        {
            return new RouteAdapter(DbPointer).Update(id, toSupNo);
        }
    }
}
