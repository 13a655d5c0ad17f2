namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class DailyDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBody;

        protected global::System.Web.UI.WebControls.ListView lvTimesheet;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDate;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidApproved;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEditable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEnableAdd;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEnableAmend;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidHasRecord;
    }
}
