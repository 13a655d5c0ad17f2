namespace Lorrerex.Solution.Web.m
{
	public partial class Home
	{
		protected global::System.Web.UI.WebControls.ListView lvModule;
	}
}
