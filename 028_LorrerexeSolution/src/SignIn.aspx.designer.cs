namespace Lorrerex.eSolution
{
    public partial class SignIn
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal litTop1;
        protected global::System.Web.UI.WebControls.Literal litTop2;
        protected global::System.Web.UI.WebControls.Literal litMessage;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgMain;
        protected global::System.Web.UI.WebControls.Label lblGreetingMsg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liCountry;
        protected global::System.Web.UI.WebControls.Label lblCountry;
        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;
        protected global::System.Web.UI.WebControls.Label lblEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtPassword;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.TextBox txtCompany;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liProfile;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfile;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Label litSSLScript;
        protected global::System.Web.UI.WebControls.Button btnLogin;
        protected global::System.Web.UI.WebControls.HyperLink lnkForgotPwd;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liRegisterLink;
        protected global::System.Web.UI.WebControls.HyperLink lnkRegister;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liRecruitLink;
        protected global::System.Web.UI.WebControls.Button btnHome2;
        protected global::System.Web.UI.WebControls.Button btnJobListing;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidAppliedPost;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCompany;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEmpType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidRetry;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidPassword;
        protected global::System.Web.UI.WebControls.Label lblStopApplication;
        protected global::System.Web.UI.WebControls.Label lblStopApplicationMsg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNews;
        protected global::System.Web.UI.WebControls.Literal litNews;
    }
}
