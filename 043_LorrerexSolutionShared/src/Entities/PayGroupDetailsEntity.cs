/*
 * Ties PayGroupDetailsEntity to table PGRP_TRX with key column ID by passing both constants to the
 * BaseEntity constructor; it declares no mapped properties.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of PGRP_TRX.
    /// </summary>
    public class PayGroupDetailsEntity : BaseEntity
    {
        private const string _table = "PGRP_TRX";
        private const string _key = "ID";

        public PayGroupDetailsEntity() : base(_table, _key) { }
    }
}
