namespace Lorrerex.eSolution.eClaim
{
    public partial class RGS_OFFSET
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField vSelectedControlId;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl accordion;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label lblExcess;

        protected global::System.Web.UI.WebControls.Label lblOutstandingAmt;

        protected global::System.Web.UI.WebControls.Label lblType;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trLDS;

        protected global::System.Web.UI.WebControls.Label lblLdsBalance;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFLEXI;

        protected global::System.Web.UI.WebControls.Label lblFlexiBalance;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFLEXI_SPECIAL;

        protected global::System.Web.UI.WebControls.Label lblFlexiSpecialBalance;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trChooseOption;

        protected global::System.Web.UI.WebControls.RadioButtonList rblOffset;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trOffsetNone;

        protected global::System.Web.UI.WebControls.Button btnProceed;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
