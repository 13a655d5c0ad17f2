/*
 * Bundles the entities for one casual-labour record: labour, event, shift, rate details and
 * requisition, plus two lists of CC addresses for the apply and approve steps.
 */
using System.Collections.Generic;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class CasualLabourItem : BaseDataItem
    {
        public CasualLabourEntity CasualLabour;
        public EventEntity Event;
        public EventDetailEntity Shift;
        public RateDetailEntity RateDetails;
        public RequisitionEntity Requestion;
        public List<string> ApplyCc;

        public List<string> ApproveCc;
    }
}
