namespace eSolution.Tool
{
    public partial class CodeListSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManagerDtlSearch;
        protected global::System.Web.UI.UpdatePanel upnlGrid;
        protected global::System.Web.UI.WebControls.HiddenField hidActiveChkLocation;
        protected global::System.Web.UI.WebControls.MultiView mvCodeList;
        protected global::System.Web.UI.WebControls.View vCodeList;
        protected global::System.Web.UI.WebControls.Label lblSortBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.WebControls.Label lblSearchBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Label lblListTitle;
        protected global::System.Web.UI.WebControls.Label lblCodeCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodeCategory;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdSelectAll;
        protected global::System.Web.UI.WebControls.CheckBox chkSelectAll;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdSelect;
        protected global::System.Web.UI.WebControls.Label lblSelect;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdEdit;
        protected global::System.Web.UI.WebControls.Label lblEdit;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdCode;
        protected global::System.Web.UI.WebControls.Label lblCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdDesc;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdActiveAll;
        protected global::System.Web.UI.WebControls.CheckBox chkActiveAll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGridDetails;
        protected global::System.Web.UI.WebControls.GridView gvCodeList;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Button btnSaveActive;
        protected global::System.Web.UI.WebControls.View vCodeInput;
        protected global::System.Web.UI.WebControls.Label lblInputTitle;
        protected global::System.Web.UI.WebControls.Label lblMandatory;
        protected global::System.Web.UI.WebControls.Label lblInputCode;
        protected global::System.Web.UI.WebControls.TextBox txtInputCode;
        protected global::System.Web.UI.WebControls.HiddenField hidInputMCode;
        protected global::System.Web.UI.WebControls.HiddenField hidInputMapCode;
        protected global::System.Web.UI.WebControls.Label lblMandatory1;
        protected global::System.Web.UI.WebControls.Label lblInputDesc;
        protected global::System.Web.UI.WebControls.TextBox txtInputDesc;
        protected global::System.Web.UI.WebControls.Label lblActive;
        protected global::System.Web.UI.WebControls.RadioButtonList rblStatus;
        protected global::System.Web.UI.WebControls.Button btnSaveContinue;
        protected global::System.Web.UI.WebControls.Button btnSaveView;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
