namespace Lorrerex.eSolution
{
    public partial class Top
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlTableRow tdLoginInfo;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdLogo;
        protected System.Web.UI.WebControls.Image Image1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvPageTheme;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnSwithSkin;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button2;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button3;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdLogInfo;
        protected System.Web.UI.WebControls.Label lblLoginUserInfo;
        protected System.Web.UI.WebControls.Label lblLoginUserInfoVal;
        protected System.Web.UI.WebControls.Label lblLoginDateTime;
        protected System.Web.UI.WebControls.Label lblLoginDateTimeVal;
        protected System.Web.UI.HtmlControls.HtmlAnchor lnkLogout;
        protected System.Web.UI.WebControls.Label lblLastLoginDateTime;
        protected System.Web.UI.WebControls.Button btnIconMenu;
        protected System.Web.UI.WebControls.Label lblResolution;
        protected System.Web.UI.WebControls.Label lblLoginPeriod;
        protected System.Web.UI.WebControls.Label lblLoginPeriodVal;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdLanguage;
        protected System.Web.UI.WebControls.DropDownList ddlLanguage;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdCompany;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanSwitch;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdArrowTop;
        protected System.Web.UI.HtmlControls.HtmlAnchor aLink;
        protected System.Web.UI.WebControls.ImageButton imgLink;
        protected System.Web.UI.HtmlControls.HtmlImage imgArrowTop;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidPrompt;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidSwitch;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidThemeName;
    }
}
