/*
 * Groups an event with its cost-centre code, its list of shift entities and the CC lists used when
 * applying and approving.
 */
using System.Collections.Generic;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class EventItem : BaseDataItem
    {
        public CodeEntity CostCentre;
        public EventEntity Event;
        public List<EventDetailEntity> Shifts;

        public List<string> ApplyCc;

        public List<string> ApproveCc;
    }
}
