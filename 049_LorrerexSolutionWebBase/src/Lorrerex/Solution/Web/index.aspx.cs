/*
 * Declares the server controls of the main index page. They include a header table with a logo
 * link and image, desktop and mobile menu literals, a menu script literal and an update panel.
 * Labels show the user, date and time, company, login period, login cycle and lock state, next to
 * a settings image button and a logout link button. A list item and a dropdown serve company
 * switching. Further containers hold temperature, an image and raw weather data, along with a
 * mobile top header, a tab navigation list and a main frame element.
 */
namespace Lorrerex.Solution.Web
{
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System;

    public class Index
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblHeader;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor idLogoLink;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::System.Web.UI.WebControls.Literal litMenu;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblUser;
        protected global::System.Web.UI.WebControls.ImageButton ibtnSetting;
        protected global::System.Web.UI.WebControls.Label lblDateTime;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblLoginPeriod;
        protected global::System.Web.UI.WebControls.Label lblLoginCycle;
        protected global::System.Web.UI.WebControls.Label lblLock;
        protected global::System.Web.UI.WebControls.LinkButton btnLogout;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liSwitchCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvTemperature;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvImag;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMobileTopHeader;
        protected global::System.Web.UI.WebControls.Literal litMobileMenu;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ulTabWindowNav;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainframe;
        protected global::System.Web.UI.WebControls.Literal ltMenuScript;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvWeatherRawData;
    }
}
