namespace Lorrerex.Solution.Shared.Managers.Approval
{
    /// <summary>The route columns a grid layout names with a '$' prefix ("$ROUTE", "$STATUS_TEXT" …).</summary>
    public static class BaseApprovalBizRefUtil
    {
        public struct Route
        {
            public const string ROUTE = "ROUTE";
            public const string ACTUAL_ROUTE = "ACTUAL_ROUTE";
            public const string STATUS = "STATUS";
            public const string STATUS_TEXT = "STATUS_TEXT";
        }
    }
}
