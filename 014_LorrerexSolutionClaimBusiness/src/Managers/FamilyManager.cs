/*
 * Looks up an employee's family members. Get builds a FamilyParam filtered by employee number,
 * names the columns to return, and hands it to the inherited generic Get, which returns the rows
 * as a DataTable.
 */
using System.Data;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{

    [Handler("FamilyManager")]
    public class FamilyManager : BaseManager, IFamilyManager
    {
        public FamilyManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public FamilyManager(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken, claimToken)
        {
        }

        public DataTable Get(string empNo, string claimCode = null)
        {
            FamilyParam param = new FamilyParam
            {
                Field = FamilyParam.Fields.Full,
                Query = {EmpNo = empNo}
            };
            // Asks for only three columns, given as a bracketed, comma-separated list, on top of
            // the Full field setting.
            param.Column.CustomField = "[IC_PASSPORT_NUM],[NAME],[RELATIONSHIP]";
            return Get<FamilyEntity>(param);
        }
    }
}
