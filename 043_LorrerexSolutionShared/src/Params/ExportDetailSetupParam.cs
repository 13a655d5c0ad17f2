/*
 * Describes export detail setup lookups, orderable by LinkIdAndSortNo; Query filters by Id or
 * LinkId, both nullable and null until assigned.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ExportDetailSetupParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, LinkIdAndSortNo }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public int? LinkId;
        }
    }
}
