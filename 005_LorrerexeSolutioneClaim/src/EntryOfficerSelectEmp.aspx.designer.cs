namespace Lorrerex.eSolution.eClaim
{
    public partial class EntryOfficerSelectEmp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlEntryEmpNo;

        protected global::Lorrerex.eSolution.Controls.TSButton btnProceedEntryOfficer;
    }
}
