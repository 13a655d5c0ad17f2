/*
 * Pairs an owning ShiftEntity with the RatioEntity list for total overtime. It has no
 * column-mapped properties and makes no Set calls.
 */
using Lorrerex.Solution.Shared.Entities;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class OvertimeTotalEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        public IEnumerable<RatioEntity> Ratios;

        public OvertimeTotalEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public OvertimeTotalEntity() : base("", "") { }
    }
}
