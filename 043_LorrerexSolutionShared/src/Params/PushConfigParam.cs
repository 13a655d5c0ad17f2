/*
 * Query holds the string filters Active, Flow, Module, Value and Value2, each null until set.
 * OrderBy adds Flow_Value beside Default, while Field has Default only.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class PushConfigParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, Flow_Value }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Active;
            public string Flow;
            public string Module;
            public string Value;
            public string Value2;
        }
    }
}
