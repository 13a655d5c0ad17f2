/*
 * Pairs an owning ShiftEntity with a RatioEntity list and has no column-mapped properties, so
 * nothing here calls Set.
 */
using Lorrerex.Solution.Shared.Entities;
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class LieuEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        public IEnumerable<RatioEntity> Ratios;

        public LieuEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public LieuEntity() : base("", "") { }
    }
}
