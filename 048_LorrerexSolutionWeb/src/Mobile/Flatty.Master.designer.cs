namespace Lorrerex.Solution.Web.Mobile {
    public partial class Flatty {
        protected global::System.Web.UI.HtmlControls.HtmlLink color_theme;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl navHeader;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::System.Web.UI.WebControls.Literal litModule;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl wrapper;
        protected global::System.Web.UI.WebControls.Literal litMenu;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContentPlaceHolder;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footerNav;
        protected global::System.Web.UI.WebControls.ListView lvFooterNav;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder2;
    }
}
