namespace Lorrerex.eSolution.Setup
{
    public partial class EmpProfileEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar SiteMapBar1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtEmpName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtEmpAlias;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlOccuCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartmentCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDOB;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcDOB;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trHiredDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcHiredDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTerminationDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcTermination;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lblPassword;
        protected global::System.Web.UI.WebControls.TextBox txtNRIC;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator5;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntryOfTimesheet;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchNo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmailSignature;
        protected global::System.Web.UI.WebControls.TextBox txtEmailSignature;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidId;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
