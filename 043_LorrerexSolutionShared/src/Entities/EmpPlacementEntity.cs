using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of EMP_PLACEMENT.
    /// </summary>
    public class EmpPlacementEntity : BaseEntity
    {
        private const string _table = "EMP_PLACEMENT";
        private const string _key = "ID";

        public EmpPlacementEntity() : base(_table, _key) { }
    }
}
