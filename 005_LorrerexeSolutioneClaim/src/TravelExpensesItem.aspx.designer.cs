namespace Lorrerex.eSolution.eClaim
{
    public partial class AddTravelExpensesItem
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpensesCode;

        protected global::Lorrerex.eSolution.Controls.TSButton btnAdd;
    }
}
