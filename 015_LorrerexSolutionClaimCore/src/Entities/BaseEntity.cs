/*
 * Adapts the shared base entity for claim entities, passing table and key straight through.
 */
using System;

using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class BaseEntity : Shared.Entities.BaseEntity
    {
        public BaseEntity(String table, String key) : base(table, key)
        {
        }

        public BaseEntity()
        {
        }
    }
}
