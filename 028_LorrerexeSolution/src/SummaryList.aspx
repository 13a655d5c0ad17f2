<%@ Page Language="C#" Inherits="Lorrerex.eSolution.SummaryList" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trDept" runat="server"><td></td></tr></table>
<table><tr id="Tr1" runat="server"><td></td></tr></table>
<asp:Label ID="lblGreetingMsg" runat="server" />
<asp:Label ID="lblDepartmentAnn" runat="server" />
<asp:Label ID="lblDepartment" runat="server" />
<asp:Label ID="lblTransferStaff" runat="server" />
<table><tr id="trELeave" runat="server" Visible="false"><td><asp:Label ID="lblELeave" runat="server" />
<asp:Label ID="lblSelfLeave" runat="server" />
<asp:HyperLink ID="lnkSelfLeave" runat="server" />
<asp:Label ID="lblLeaveGroup" runat="server" />
<asp:ImageButton ID="ibtnAddAsset" runat="server" Visible="false" />
<asp:HyperLink ID="lnkLeave" runat="server" />
<asp:BulletedList ID="listLeaveStaff" runat="server" />
<asp:Button ID="btnViewStaffLeave" runat="server" Text="View Staff Leave" OnClick="btnViewStaffLeave_Click" />
<asp:DropDownList ID="ddlLeave" runat="server" Style="display:none" />
<asp:Button ID="btnViewLeave" runat="server" Text="View Leave" OnClick="btnViewLeave_Click" /></td></tr></table>
<table><tr id="trEAppraisal" runat="server" Visible="false"><td><asp:Label ID="lblEAppraisal" runat="server" />
<asp:Label ID="lblSelfAppraisal" runat="server" />
<asp:HyperLink ID="lnkSelfAppraisal" runat="server" />
<asp:Label ID="lblAppraisalGroup" runat="server" />
<asp:ImageButton ID="ibtnAddAssetApp" runat="server" Visible="false" />
<asp:HyperLink ID="lnkAppraisal" runat="server" />
<asp:DropDownList ID="ddlAppraisal" runat="server" OnSelectedIndexChanged="ddlAppraisal_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnViewStaffAppraisal" runat="server" Text="View Staff Appraisal" OnClick="btnViewStaffAppraisal_Click" />
<asp:Button ID="btnViewAppraisal" runat="server" Text="View Appraisal" OnClick="btnViewAppraisal_Click" />
<asp:BulletedList ID="listStaffAppraisal" runat="server" /></td></tr></table>
<table><tr id="trEAttendance" runat="server" Visible="false"><td><asp:Label ID="lblEAttendance" runat="server" />
<asp:Label ID="lblSelfAttendance" runat="server" />
<asp:HyperLink ID="lnkSelfAttendance" runat="server" />
<asp:Label ID="lblAttendanceGroup" runat="server" />
<asp:ImageButton ID="ibtnAddAssetAtt" runat="server" Visible="false" />
<asp:HyperLink ID="lnkAttendance" runat="server" />
<asp:DropDownList ID="ddlAttendance" runat="server" Style="display:none" />
<asp:Button ID="btnViewAttendance" runat="server" Text="View Attendance" OnClick="btnViewAttendance_Click" />
<asp:BulletedList ID="listStaffAttendance" runat="server" />
<asp:Button ID="btnViewStaffAttendance" runat="server" Text="View Staff Attendance" OnClick="btnViewStaffAttendance_Click" /></td></tr></table>
<table><tr id="trEClaim" runat="server" Visible="false"><td><asp:Label ID="lblEClaim" runat="server" />
<asp:Label ID="lblSelfClaim" runat="server" />
<asp:HyperLink ID="lnkSelfClaim" runat="server" />
<asp:Label ID="lblClaimGroup" runat="server" />
<asp:ImageButton ID="ibtnAddAssetCl" runat="server" Visible="false" />
<asp:HyperLink ID="lnkClaim" runat="server" />
<asp:DropDownList ID="ddlClaim" runat="server" Style="display:none" />
<asp:Button ID="btnViewClaim" runat="server" Text="View Claim" OnClick="btnViewClaim_Click" />
<asp:BulletedList ID="listStaffClaim" runat="server" />
<asp:Button ID="btnViewStaffClaim" runat="server" Text="View Staff Claim" OnClick="btnViewStaffClaim_Click" /></td></tr></table>
<asp:Panel ID="Panel1" runat="server" />
<asp:DropDownList ID="ddlHR" runat="server" Style="display:none" />
</form>
<script type="text/javascript">
    // The "View Record" links (SummaryList.aspx.cs: javascript:Leave/LeaveGroup/Claim('<solution>')) open the screens
    // the page's View buttons open: the module's menu in the left frame, then (the module now the session's) its
    // screen in the main frame.
    function show(s, app, page) {
        var left = parent.document.getElementById('leftframe') || parent.document.getElementsByName('leftframe')[0];
        left.onload = function () { left.onload = null; parent.mainframe.location = '/' + s + page; };
        left.src = '/' + s + '/LeftNew.aspx?application=' + app;
    }
    function Leave(s) { show(s, 'eLeave', '/eLeave/LeaveView.aspx'); }
    function LeaveGroup(s) { show(s, 'eLeave', '/GoTo.aspx?system=eLeave&goto=Lv-ViewLeave&access=sup'); }
    function Claim(s) { show(s, 'eClaim', '/eClaim.New/Supervisor/ApproveGroup.aspx'); }
</script>
</body>
</html>
