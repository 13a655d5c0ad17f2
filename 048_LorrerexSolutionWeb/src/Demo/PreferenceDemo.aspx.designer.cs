namespace Lorrerex.Solution.Web.Demo {
    public partial class PreferenceDemo {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlDept;
        protected global::Lorrerex.Web.Controls.UiMultiSelect ddlEmp;
        protected global::Lorrerex.Web.Controls.UiDatePicker txtDate;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.CheckBox cb;
        protected global::System.Web.UI.WebControls.CheckBoxList cbl;
        protected global::System.Web.UI.WebControls.RadioButtonList rbl;
        protected global::Lorrerex.Solution.Web.Controls.DataFilter ddlGrouping;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
