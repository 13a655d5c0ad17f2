namespace Lorrerex.eSolution.ePaySlip
{
    public partial class PaySlipLogin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UserControl SiteMapBar1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPassword;
        protected global::System.Web.UI.WebControls.Label lblPassword;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPassword;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Label lblPassValid;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCycle;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlYearMonthCycle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trComp;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trReportType;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trBtn;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnPaySlip;
        protected global::System.Web.UI.WebControls.HyperLink lnkForgotPwd;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDownload;
        protected global::System.Web.UI.WebControls.HyperLink hyDownload;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDisclaimer;
        protected global::System.Web.UI.WebControls.Label lblVal;
        protected global::System.Web.UI.WebControls.TextBox txtID;
        protected global::System.Web.UI.WebControls.Label lblDisclaimer;
        protected global::System.Web.UI.WebControls.Button btnAccept;
    }
}
