/*
 * Maps one row of BRIRENEX_INCENTIVE, keyed by ID, holding a code, a filter string, an amount from
 * the AMT column and a sort number. Id is a plain auto-property, while the other setters call Set
 * with their column names. Amount and SortNo stay null until assigned.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class IncentiveEntity : BaseEntity
    {
        const string _table = "BRIRENEX_INCENTIVE";
        const string _key = "ID";

        public IncentiveEntity() : base(_table, _key) { }

        [Field("ID", true)]
        public int? Id { get; set; }

        string _code = string.Empty;
        [Field("CODE", true)]
        public string Code { get { return _code; } set { Set("CODE"); _code = value; } }

        string _filter = string.Empty;
        [Field("FILTER", true)]
        public string Filter { get { return _filter; } set { Set("FILTER"); _filter = value; } }

        double? _amount = null;
        [Field("AMT", true)]
        public double? Amount { get { return _amount; } set { Set("AMT"); _amount = value; } }

        int? _sortNo = null;
        [Field("SORT_NO", true)]
        public int? SortNo { get { return _sortNo; } set { Set("SORT_NO"); _sortNo = value; } }
    }
}
