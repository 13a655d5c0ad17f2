/*
 * Ties PayPara1Entity to table PAYPARA1 with key column ID through the BaseEntity constructor and
 * declares no mapped properties of its own.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of PAYPARA1.
    /// </summary>
    public class PayPara1Entity : BaseEntity
    {
        private const string _table = "PAYPARA1";
        private const string _key = "ID";

        public PayPara1Entity() : base(_table, _key) { }
    }
}
