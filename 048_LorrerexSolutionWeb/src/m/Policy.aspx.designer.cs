namespace Lorrerex.Solution.Web.m
{
    public partial class Policy
    {
        protected global::System.Web.UI.WebControls.Label lblCode;

        protected global::System.Web.UI.WebControls.Label lblDesc;

        protected global::System.Web.UI.WebControls.Literal litPolicy;
    }
}
