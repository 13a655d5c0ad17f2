/*
 * Reads the access entities for one employee by putting the given id into an AccessParam query and
 * passing it to an AccessHandler that uses this manager's credential token.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Entities;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class AccessManager : BaseHandler
    {
        #region Constructor

        public AccessManager(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region Method

        public IEnumerable<AccessEntity> GetAccess(string empId)
        {
            var prm = new AccessParam();
            // The employee id is matched against the query's UserId field.
            prm.Query.UserId = empId;

            var ents = new AccessHandler(this.CredentialToken).GetEntities(prm);
            return ents;
        }

        #endregion
    }
}
