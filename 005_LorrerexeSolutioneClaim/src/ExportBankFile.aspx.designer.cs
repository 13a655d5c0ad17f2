namespace Lorrerex.eSolution.eClaim
{
    public partial class ExportBankFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::Lorrerex.eSolution.eClaim.ucPageNavigation ucPageNavigation1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDateRange;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCompany;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;

        protected global::System.Web.UI.UserControl ucCompany;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEmployee;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;

        protected global::System.Web.UI.UserControl ucEmployee;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPaymentType;

        protected global::System.Web.UI.WebControls.DropDownList ddlPaymentType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCurrencyCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlCurrencyCode;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trTransDate;

        protected global::System.Web.UI.WebControls.Label lblTransDate;

        protected global::Lorrerex.eSolution.Controls.WebDateChooser wdcTransDate;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFileName;

        protected global::System.Web.UI.WebControls.TextBox txtFileName;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trReference;

        protected global::System.Web.UI.WebControls.TextBox txtReference;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPaymentDesc;

        protected global::System.Web.UI.WebControls.TextBox txtPaymentDesc;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSequenceNo;

        protected global::System.Web.UI.WebControls.TextBox txtSequenceNo;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trConvoyId;

        protected global::System.Web.UI.WebControls.TextBox txtConvoyId;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trSortBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trAlert;

        protected global::System.Web.UI.WebControls.CheckBox chkAlert;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLockPeriod;

        protected global::System.Web.UI.WebControls.CheckBox chkLockPeriod;

        protected global::Lorrerex.eSolution.Controls.TSButton btnGenerate;

        protected global::Lorrerex.eSolution.Controls.TSButton btnView;
    }
}
