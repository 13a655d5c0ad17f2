/*
 * Bundles one leave entity with its list of detail entities. Both are null until assigned.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Items
{
    public class LeaveItem
    {
        public LeaveEntity Leave = null;
        public List<LeaveDetailsEntity> LeaveDetails = null;
    }
}
