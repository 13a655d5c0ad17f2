namespace Lorrerex.eSolution
{
    public partial class TopNew
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tdLoginInfo;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdHeader1;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPageTheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSwithSkin;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button3;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdHeader3;
        protected global::System.Web.UI.WebControls.Label lblLoginUserInfo;
        protected global::System.Web.UI.WebControls.Label lblLoginUserInfoVal;
        protected global::System.Web.UI.WebControls.Label lblLoginDateTime;
        protected global::System.Web.UI.WebControls.Label lblLoginDateTimeVal;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor lnkLogout;
        protected global::System.Web.UI.WebControls.Label lblLastLoginDateTime;
        protected global::System.Web.UI.WebControls.Button btnIconMenu;
        protected global::System.Web.UI.WebControls.Label lblResolution;
        protected global::System.Web.UI.WebControls.Label lblLoginPeriod;
        protected global::System.Web.UI.WebControls.Label lblLoginPeriodVal;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdHeader4;
        protected global::System.Web.UI.WebControls.DropDownList ddlLanguage;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdHeader5;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanSwitch;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdArrowTop;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor aLink;
        protected global::System.Web.UI.WebControls.ImageButton imgLink;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPrompt;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidSwitch;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidThemeName;
    }
}
