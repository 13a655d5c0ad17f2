namespace Lorrerex.Solution.Web.Base.Setup
{
    public partial class BaseCcGroupSetup
    {
        protected global::System.Web.UI.WebControls.Label lblType;

        protected global::System.Web.UI.WebControls.RadioButtonList rbtnlType;

        protected global::Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;

        protected global::System.Web.UI.WebControls.Button btnExportAll;

        protected global::System.Web.UI.WebControls.Label lbl;

        protected global::System.Web.UI.WebControls.RadioButtonList rbtnTermination;

        protected global::System.Web.UI.WebControls.HiddenField hidMode;

        protected global::System.Web.UI.WebControls.HiddenField hidTempCompany;

        protected global::System.Web.UI.WebControls.HiddenField hidTempCcTo;

        protected global::System.Web.UI.WebControls.HiddenField hidTempCcOther;

        protected global::System.Web.UI.WebControls.HiddenField hidTempCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlCodeByEmp;

        protected global::System.Web.UI.WebControls.GridView gvccGroup;
    }
}
