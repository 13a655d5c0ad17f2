namespace Lorrerex.Solution.Web.Base.Tools {
    public partial class EmployeeDetailSearch2 {
        protected global::System.Web.UI.WebControls.HiddenField hidValCtrlName;
        protected global::System.Web.UI.WebControls.HiddenField hidTxtCtrlName;
        protected global::System.Web.UI.WebControls.HiddenField hidMultiCodes;
        protected global::System.Web.UI.WebControls.HiddenField hidMultiDescs;
        protected global::System.Web.UI.WebControls.HiddenField hidCallCodeControl;
        protected global::System.Web.UI.WebControls.Panel pnlSmartSearch;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWord;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnSelect;
        protected global::System.Web.UI.WebControls.Panel pnlAdvacedSearch;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl tdCompany;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl tdFilter;
        protected global::System.Web.UI.WebControls.Label lblFilter1;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilter1;
        protected global::System.Web.UI.WebControls.Label lblFilterBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilter;
        protected global::Lorrerex.Web.Controls.BaseCustomGridView gvData;
        protected global::Lorrerex.Web.Controls.BaseCustomGridView tempGV;
        protected global::Lorrerex.Web.Controls.BaseCustomPager custPager;
        protected global::System.Web.UI.WebControls.CheckBox chkCrossDb;
        protected global::System.Web.UI.HtmlControls.HtmlContainerControl divCrossDb;
    }
}
