namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class ViewMap
    {
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.WebControls.Label lblTime;
        protected global::System.Web.UI.WebControls.Label lblLocation;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.WebControls.LinkButton btnBack;
    }
}
