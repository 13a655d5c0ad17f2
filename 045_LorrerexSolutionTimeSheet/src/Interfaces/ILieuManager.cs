/*
 * Declares lieu actions: saving changes with a status and LieuItem, and approving, rejecting or
 * verifying by a nullable id, each returning an int.
 */
using Lorrerex.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.TimeSheet.Interfaces
{
    public interface ILieuManager
    {
        int UpdateChanges(int id, string status, LieuItem item, object obj = null);
        int Approve(int? id);
        int Reject(int? id);
        int Verify(int? id);
    }
}
