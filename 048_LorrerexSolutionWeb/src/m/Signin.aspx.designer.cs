namespace Lorrerex.Solution.Web.m
{
    public partial class Signin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liProfile;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfile;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompany;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRetry;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNews;
    }
}
