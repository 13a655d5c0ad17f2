/*
 * Declares a table lookup by employee number, with an optional claim code.
 */
using System.Data;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface IFamilyManager
    {
        DataTable Get(string empNo, string claimcode = null);
    }
}
