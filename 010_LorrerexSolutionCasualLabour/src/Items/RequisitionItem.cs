/*
 * Bundles the entities for one requisition: employee, code, event, shift, rate detail, requisition
 * and casual-labour record.
 */
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class RequisitionItem : BaseDataItem
    {
        public EmpEntity Emp;
        public CodeEntity Code;
        public EventEntity Event;
        public EventDetailEntity Shift;
        public RateDetailEntity RateDetail;
        public RequisitionEntity Requisition;
        public CasualLabourEntity CasualLabour;

    }
}
