/*
 * Declares lookups for drop-down data: self-selectable approvers for a claim code, parent-child
 * codes by category, and custom categories.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Interfaces
{
    public interface IDropDownListManager
    {
        /// <summary>
        /// Here empNo defaults to empty text, but in GetParentChildCode it defaults to null.
        /// </summary>
        List<DataSelectItem> GetSelfSelectApprovers(string claimCode, string empNo = "");
        DataTable GetParentChildCode(string category, string value = null, string empNo = null, bool isParent = false);
        DataTable GetCustomCategory(string claimCode = null, Dictionary<string, object> parameters = null);
    }
}
