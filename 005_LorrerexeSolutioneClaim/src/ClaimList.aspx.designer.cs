using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ClaimList
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel updatepanel1;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdEntryOfficer;
        protected System.Web.UI.WebControls.DropDownList ddlEmpNo;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlMonth;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.TextBox txtFilter;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected System.Web.UI.WebControls.TextBox txtSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView gvClaim;
        protected Pager custPager;
        protected Lorrerex.eSolution.Controls.TSButton btnEdit;
        protected Lorrerex.eSolution.Controls.TSButton btnDelete;
        protected Lorrerex.eSolution.Controls.TSButton btnSubmitDraft;
        protected Lorrerex.eSolution.Controls.TSButton btnReject;
        protected Lorrerex.eSolution.Controls.TSPopupPanel pPopup;
        protected System.Web.UI.WebControls.TextBox txtReason;
        protected System.Web.UI.WebControls.Button btnSubmit;
    }
}
