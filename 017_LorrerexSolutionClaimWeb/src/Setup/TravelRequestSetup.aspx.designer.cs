namespace Lorrerex.Solution.Claim.Web.Setup
{
    public partial class TravelRequestSetup
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hidIndex;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::System.Web.UI.WebControls.Label lblReqCode;

        protected global::System.Web.UI.WebControls.TextBox txtReqCode;

        protected global::System.Web.UI.WebControls.Label lblReqDescription;

        protected global::System.Web.UI.WebControls.TextBox txtReqDescription;

        protected global::System.Web.UI.WebControls.Label lblReqTemplateFile;

        protected global::System.Web.UI.WebControls.DropDownList ddlReqTemplateFile;

        protected global::System.Web.UI.WebControls.Button btnSaveRequest;

        protected global::System.Web.UI.WebControls.GridView gvRequest;

        protected global::System.Web.UI.WebControls.Label lblExpCode;

        protected global::System.Web.UI.WebControls.TextBox txtExpCode;

        protected global::System.Web.UI.WebControls.Label lblExpDescription;

        protected global::System.Web.UI.WebControls.TextBox txtExpDescription;

        protected global::System.Web.UI.WebControls.Label lblExpTemplateFile;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpTemplateFile;

        protected global::System.Web.UI.WebControls.Button btnSaveExpense;

        protected global::System.Web.UI.WebControls.GridView gvExpense;
    }
}
