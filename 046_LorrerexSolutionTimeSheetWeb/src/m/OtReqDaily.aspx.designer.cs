namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class OtReqDaily
    {
        protected global::System.Web.UI.WebControls.LinkButton btnDay;
        protected global::System.Web.UI.WebControls.LinkButton btnList;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::Lorrerex.Web.Controls.UiDatePicker dpDate;
    }
}
