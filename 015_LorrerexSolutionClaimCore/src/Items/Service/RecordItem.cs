/*
 * Pairs one record's data items with its approvers as a plain container.
 */
using System.Collections.Generic;

using Lorrerex.Solution.Shared.Items.Service;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Claim.Core.Items.Service
{
    public class RecordItem
    {
        public List<DataItem> DataItems { get; set; }
        public List<Approver> Approvers { get; set; }
    }
}
