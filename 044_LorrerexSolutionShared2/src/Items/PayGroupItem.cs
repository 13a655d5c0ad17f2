/*
 * Pairs one pay group entity with the list of its detail entities.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared2.Entities;

namespace Lorrerex.Solution.Shared2.Items
{
    public class PayGroupItem
    {
        public PayGroupEntity PayGroup;
        public List<PayGroupDetailEntity> PayGroupDetails;
    }
}
