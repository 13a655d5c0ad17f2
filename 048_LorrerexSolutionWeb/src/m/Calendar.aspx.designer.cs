namespace Lorrerex.Solution.Web.m
{
    public partial class Calendar
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trField1;

        protected global::System.Web.UI.WebControls.Label lblField1;

        protected global::System.Web.UI.WebControls.DropDownList ddlField1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trField2;

        protected global::System.Web.UI.WebControls.Label lblField2;

        protected global::System.Web.UI.WebControls.DropDownList ddlField2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trPeriod;

        protected global::System.Web.UI.WebControls.Button btnPrevMonth;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.Button btnNextMonth;

        protected global::Lorrerex.Web.Controls.CustomCalendar dcCalendar;

        protected global::System.Web.UI.WebControls.GridView GridView2;

        protected global::System.Web.UI.WebControls.HiddenField hidDate;

        protected global::System.Web.UI.WebControls.HiddenField hidSelectedEmpNo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dataHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dataContainer;
    }
}
