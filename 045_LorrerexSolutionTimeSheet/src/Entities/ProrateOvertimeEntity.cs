/*
 * Pairs an owning ShiftEntity with a RatioEntity list for prorated overtime. It maps no columns
 * and makes no Set calls.
 */
using Lorrerex.Solution.Shared.Entities;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class ProrateOvertimeEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;
        public IEnumerable<RatioEntity> Ratios;

        public ProrateOvertimeEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public ProrateOvertimeEntity() : base("", "") { }
    }
}
