using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    public partial class CurrentApprovalFlow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidFilePath;
        protected ucPageNavigation ucPageNavigation1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected global::System.Web.UI.WebControls.DropDownList ddlFlowGroup;
        protected global::System.Web.UI.WebControls.DropDownList ddlQuery;
        protected global::System.Web.UI.WebControls.Button btnUpload;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAnchor;
        protected global::System.Web.UI.WebControls.CheckBox chkDuplicate;
        protected global::System.Web.UI.WebControls.TextBox txtFilter;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.GridView gvApproval;
        protected Pager custPager;
        protected global::Lorrerex.eSolution.Controls.TSButton btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBottom;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUploadData;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile UploadFile;
        protected global::System.Web.UI.WebControls.Button btnUploadFile;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Button btnPreviewData;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSaveData;
        protected global::Lorrerex.eSolution.Controls.TSButton btnSave;
        protected global::Lorrerex.eSolution.Controls.TSButton btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPreviewData;
        protected global::System.Web.UI.WebControls.DataGrid dtgPreview;
    }
}
