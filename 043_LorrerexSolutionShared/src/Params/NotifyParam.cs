/*
 * Describes notify lookups filtered by Id, Module and Value.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class NotifyParam : BaseParam
    {
        /// <summary>
        /// Value aliases DistinctValue (both 1), so either name gives the same setting.
        /// </summary>
        public enum Fields { Default, DistinctValue, Value = DistinctValue }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Module;
            public string Value;
        }
    }
}
