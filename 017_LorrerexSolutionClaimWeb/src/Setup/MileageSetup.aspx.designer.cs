namespace Lorrerex.Solution.Claim.Web.Setup
{
    // The control MileageSetup's code declares (its designer file is not in the first commit).
    public partial class MileageSetup
    {
        protected global::System.Web.UI.WebControls.GridView gvMileage;
    }
}
