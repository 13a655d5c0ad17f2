namespace Lorrerex.eSolution.eLeave
{
	public partial class LeaveAdministration
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
		protected global::System.Web.UI.UserControl ucSiteMapBar;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
		protected global::System.Web.UI.WebControls.Label lblCompany;
		protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
		protected global::System.Web.UI.WebControls.Label lblLvSchm;
		protected global::System.Web.UI.WebControls.DropDownList ddlLvSchm;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode;
		protected global::System.Web.UI.WebControls.Label lblLvCode;
		protected global::System.Web.UI.WebControls.DropDownList ddlLvCode;
		protected global::System.Web.UI.WebControls.Button btnCopy;
		protected global::System.Web.UI.WebControls.Button btnDelete;
		protected global::System.Web.UI.WebControls.Label lblPeriod;
		protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
		protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
		protected global::System.Web.UI.WebControls.HiddenField hidDate1;
		protected global::System.Web.UI.WebControls.Label Label1;
		protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
		protected global::System.Web.UI.WebControls.HiddenField hidDate2;
		protected global::System.Web.UI.WebControls.Label lblProrateEnt;
		protected global::System.Web.UI.WebControls.DropDownList ddlProrateEnt;
		protected global::System.Web.UI.WebControls.HiddenField hidProrateEnt;
		protected global::System.Web.UI.WebControls.Label lblCurLv;
		protected global::System.Web.UI.WebControls.DropDownList ddlCurLv;
		protected global::System.Web.UI.WebControls.HiddenField hidCurLv;
		protected global::System.Web.UI.WebControls.Label lblLvCutOffDay;
		protected global::System.Web.UI.WebControls.TextBox txtLvCutOffDay;
		protected global::System.Web.UI.WebControls.DropDownList ddlCutOff;
		protected global::System.Web.UI.WebControls.HiddenField hidLvCutOffDay;
		protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr2;
		protected global::System.Web.UI.WebControls.Label lblEntBy;
		protected global::System.Web.UI.WebControls.DropDownList ddlEntBy;
		protected global::System.Web.UI.WebControls.HiddenField hidEntBy;
		protected global::System.Web.UI.WebControls.Label lblSatFull;
		protected global::System.Web.UI.WebControls.DropDownList ddlSatFull;
		protected global::System.Web.UI.WebControls.HiddenField hidSatFull;
		protected global::System.Web.UI.WebControls.Label lblLvBFMethod;
		protected global::System.Web.UI.WebControls.DropDownList ddlLvBFMethod;
		protected global::System.Web.UI.WebControls.HiddenField hidLvBFMethod;
		protected global::System.Web.UI.WebControls.Label lblProSickLv;
		protected global::System.Web.UI.WebControls.DropDownList ddlProSickLv;
		protected global::System.Web.UI.WebControls.HiddenField hidProSickLv;
		protected global::System.Web.UI.WebControls.CheckBox chkRecalculate;
		protected global::System.Web.UI.WebControls.Button btnSave;
		protected global::System.Web.UI.WebControls.Button btnCopySettings;
	}
}
