/*
 * Holds one condition value produced by BaseQuerySelect.Itms: a field, an operator, a value, and
 * the relation and brackets that link it to the next item.
 */
namespace Lorrerex.Solution.Web.Base.Controls.QuerySelect
{
    using System;

    using Lorrerex.Misc;

    public class BaseQuerySelectItem
    {
        public int? Id { get; set; }

        public String Code { get; set; }

        public String Field { get; set; }

        public String Value { get; set; }

        public String Op { get; set; }

        public String Type { get; set; }

        public String Relation { get; set; }

        /// <summary>
        /// Status holds "(" on a row's first value, and Status2 holds ")" on its last value.
        /// </summary>
        public String Status { get; set; }

        public String Status2 { get; set; }
    }
}
