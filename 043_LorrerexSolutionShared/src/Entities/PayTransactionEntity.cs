/*
 * Ties PayTransactionEntity to table P_HTRX with key column ID through the BaseEntity constructor
 * and declares no mapped properties of its own.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of P_HTRX.
    /// </summary>
    public class PayTransactionEntity : BaseEntity
    {
        private const string _table = "P_HTRX";
        private const string _key = "ID";

        public PayTransactionEntity() : base(_table, _key) { }
    }
}
