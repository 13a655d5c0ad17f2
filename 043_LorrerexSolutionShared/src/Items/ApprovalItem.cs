/*
 * Serializable record of approval-flow settings held in public fields rather than properties. The
 * bool flags start false, RangeValue starts null and the strings start null.
 */
namespace Lorrerex.Solution.Shared.Items
{
    [System.Serializable()]
    public class ApprovalItem
    {
        public string Module;
        public string FlowType;
        public string Category;
        public string Query;
        public string Request;
        public string GroupCode;
        public string Range;
        public double? RangeValue;
        public bool CategoryOnly;
        public string ToFlowType;
        public string ToCategories;
        public bool DefaultFlow;
        public bool GlobalFlow;
        public bool Parallel;
        public bool NotStandIn;
        public bool Setup;
    }
}
