namespace Lorrerex.eSolution
{
    public partial class SummaryList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trDept;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow Tr1;
        protected global::System.Web.UI.WebControls.Label lblGreetingMsg;
        protected global::System.Web.UI.WebControls.Label lblDepartmentAnn;
        protected global::System.Web.UI.WebControls.Label lblDepartment;
        protected global::System.Web.UI.WebControls.Label lblTransferStaff;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trELeave;
        protected global::System.Web.UI.WebControls.Label lblELeave;
        protected global::System.Web.UI.WebControls.Label lblSelfLeave;
        protected global::System.Web.UI.WebControls.HyperLink lnkSelfLeave;
        protected global::System.Web.UI.WebControls.Label lblLeaveGroup;
        protected global::System.Web.UI.WebControls.ImageButton ibtnAddAsset;
        protected global::System.Web.UI.WebControls.HyperLink lnkLeave;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEAppraisal;
        protected global::System.Web.UI.WebControls.Label lblEAppraisal;
        protected global::System.Web.UI.WebControls.Label lblSelfAppraisal;
        protected global::System.Web.UI.WebControls.HyperLink lnkSelfAppraisal;
        protected global::System.Web.UI.WebControls.Label lblAppraisalGroup;
        protected global::System.Web.UI.WebControls.ImageButton ibtnAddAssetApp;
        protected global::System.Web.UI.WebControls.HyperLink lnkAppraisal;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEAttendance;
        protected global::System.Web.UI.WebControls.Label lblEAttendance;
        protected global::System.Web.UI.WebControls.Label lblSelfAttendance;
        protected global::System.Web.UI.WebControls.HyperLink lnkSelfAttendance;
        protected global::System.Web.UI.WebControls.Label lblAttendanceGroup;
        protected global::System.Web.UI.WebControls.ImageButton ibtnAddAssetAtt;
        protected global::System.Web.UI.WebControls.HyperLink lnkAttendance;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEClaim;
        protected global::System.Web.UI.WebControls.Label lblEClaim;
        protected global::System.Web.UI.WebControls.Label lblSelfClaim;
        protected global::System.Web.UI.WebControls.HyperLink lnkSelfClaim;
        protected global::System.Web.UI.WebControls.Label lblClaimGroup;
        protected global::System.Web.UI.WebControls.ImageButton ibtnAddAssetCl;
        protected global::System.Web.UI.WebControls.HyperLink lnkClaim;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlAppraisal;
        protected global::System.Web.UI.WebControls.BulletedList listLeaveStaff;
        protected global::System.Web.UI.WebControls.Button btnViewStaffLeave;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeave;
        protected global::System.Web.UI.WebControls.Button btnViewLeave;
        protected global::System.Web.UI.WebControls.Button btnViewStaffAppraisal;
        protected global::System.Web.UI.WebControls.DropDownList ddlAttendance;
        protected global::System.Web.UI.WebControls.Button btnViewAttendance;
        protected global::System.Web.UI.WebControls.Button btnViewAppraisal;
        protected global::System.Web.UI.WebControls.BulletedList listStaffAppraisal;
        protected global::System.Web.UI.WebControls.BulletedList listStaffAttendance;
        protected global::System.Web.UI.WebControls.Button btnViewStaffAttendance;
        protected global::System.Web.UI.WebControls.DropDownList ddlClaim;
        protected global::System.Web.UI.WebControls.DropDownList ddlHR;
        protected global::System.Web.UI.WebControls.Button btnViewClaim;
        protected global::System.Web.UI.WebControls.BulletedList listStaffClaim;
        protected global::System.Web.UI.WebControls.Button btnViewStaffClaim;
    }
}
