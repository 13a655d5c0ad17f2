/*
 * Holds one string setting for a shift under the column name ALW_ON_LV, plus a sequence of
 * AllowanceEntity ratios. The setter passes the owning ShiftEntity and the column name to the
 * inherited Set before it stores the value.
 */
using Lorrerex.Misc.Attributes;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class AlwEntity : BaseEntity
    {
        public ShiftEntity ShiftEntity;

        private string _alwOnLv = string.Empty;
        public IEnumerable<AllowanceEntity> Ratios;


        [Field("ALW_ON_LV", true)]
        public string OnLeave
        {
            get { return _alwOnLv; }
            set
            {
                Set(ShiftEntity, "ALW_ON_LV");
                _alwOnLv = value;
            }
        }

        public AlwEntity(ShiftEntity shiftEntity) : base("", "")
        {
            ShiftEntity = shiftEntity;
        }

        public AlwEntity() : base("", "") { }
    }
}
