namespace Lorrerex.eSolution
{
    public partial class Indexer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblHeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPageTheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSwithSkin;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button3;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button4;
        protected global::System.Web.UI.WebControls.Literal litMenu;
        protected global::System.Web.UI.WebControls.Label lblEmpInfo;
        protected global::System.Web.UI.WebControls.Label lblLoginDateTime;
        protected global::System.Web.UI.WebControls.Label lblLoginPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTopFrame;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl topframe;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMobileTopHeader;
        protected global::System.Web.UI.WebControls.Literal litMobileMenu;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulTabWindowNav;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl leftframe;
        protected global::System.Web.UI.WebControls.Literal ltMenuScript;
    }
}
