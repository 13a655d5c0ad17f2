namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class Daily
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSwitch;

        protected global::System.Web.UI.WebControls.LinkButton btnDay;

        protected global::System.Web.UI.WebControls.LinkButton btnList;

        protected global::System.Web.UI.WebControls.Label lblEmp;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvAdd;

        protected global::System.Web.UI.WebControls.LinkButton btnAdd;

        protected global::System.Web.UI.WebControls.HiddenField hidButtonClickId;

        protected global::System.Web.UI.WebControls.HiddenField hidClickedId;

        protected global::System.Web.UI.WebControls.HiddenField valId;
    }
}
