namespace Lorrerex.eSolution.eCrew.UserControl
{
    public partial class CrewList
    {
        protected global::System.Web.UI.WebControls.TextBox txtCode;

        protected global::System.Web.UI.WebControls.TextBox txtValue;

        protected global::System.Web.UI.WebControls.HiddenField hidRig;

        protected global::System.Web.UI.WebControls.HiddenField hidShift;

        protected global::System.Web.UI.WebControls.HiddenField hidCrewGroup;

        protected global::System.Web.UI.WebControls.HiddenField hidParamStr;
    }
}
