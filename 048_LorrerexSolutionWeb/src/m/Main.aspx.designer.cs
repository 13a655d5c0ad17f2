namespace Lorrerex.Solution.Web.m
{
	public partial class Main
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
