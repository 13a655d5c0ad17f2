namespace Lorrerex.eSolution.eLeave
{
    public partial class CertificationAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Label lblEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblLeaveCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trValidity;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAttachment;
        protected global::System.Web.UI.WebControls.Label lblAttachment;
        protected global::System.Web.UI.WebControls.FileUpload fuFile;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAttachInfo;
        protected global::System.Web.UI.WebControls.Label lblInfo;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRemarks;
        protected global::System.Web.UI.WebControls.Label lblRemarks;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtRemarks;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trApprovalFlow;
        protected global::System.Web.UI.WebControls.Label lblApprovalFlow;
        protected global::System.Web.UI.WebControls.Literal litApprovalFlow;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
