<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveView" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// A row's check-leave button hands its employee, leave code and dates to the hidden fields btnCheckLeave_Click reads, then posts back.
function PassItem(empNo, leaveCode, startDate, endDate) {
  document.getElementById('lblChkLvEmpNo').value = empNo;
  document.getElementById('lblChkLvLeaveCode').value = leaveCode;
  document.getElementById('lblChkLvStartDate').value = startDate;
  document.getElementById('lblChkLvEndDate').value = endDate;
  return true;
}
// The check-leave result (btnCheckLeave_Click registers this call when it has filled it) is shown in its box.
function PromptAddValue() {
  document.getElementById('divCheckLeave').style.display = '';
}
// Approve2 and Reject2 (one leave) register this: the window that opened the page, if any, shows the new status.
function ReloadOpener() {
  if (window.opener) window.opener.location.reload();
}
</script>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trGrid" runat="server"><td></td></tr></table>
<table><tr id="trEmpInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlEmpInfo" runat="server" />
<asp:Label ID="lblViewBy" runat="server" />
<asp:DropDownList ID="ddlViewBy" runat="server" OnSelectedIndexChanged="ddlViewBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>0</asp:ListItem><asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem></asp:DropDownList>
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLeave" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblStatus" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>Approved</asp:ListItem><asp:ListItem>Rejected</asp:ListItem><asp:ListItem>Cancelled</asp:ListItem><asp:ListItem>SupInbox</asp:ListItem></asp:DropDownList>
<asp:Label ID="lblSort" runat="server" />
<asp:DropDownList ID="ddlSort" runat="server" OnSelectedIndexChanged="ddlSort_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<asp:Label ID="lblFullEntitle" runat="server" />
<asp:TextBox ID="txtFullEntitle" runat="server" />
<asp:Label ID="lblBF" runat="server" />
<asp:TextBox ID="txtBF" runat="server" />
<asp:Label ID="lblAdjust" runat="server" />
<asp:TextBox ID="txtAdjust" runat="server" />
<asp:Label ID="lblCurrentEntitle" runat="server" />
<asp:TextBox ID="txtCurrentEntitle" runat="server" />
<asp:Label ID="lblTaken" runat="server" />
<asp:TextBox ID="txtTaken" runat="server" />
<asp:Label ID="lblBalance" runat="server" />
<asp:TextBox ID="txtBalance" runat="server" />
<asp:Label ID="lblFullYear" runat="server" />
<asp:TextBox ID="txtFullYear" runat="server" />
<asp:Label ID="lblTotalTaken" runat="server" />
<asp:TextBox ID="txtTotalTaken" runat="server" />
<asp:Label ID="lblTotalBalance" runat="server" />
<asp:TextBox ID="txtTotalBalance" runat="server" />
<asp:Label ID="lblOIL" runat="server" />
<asp:TextBox ID="txtOIL" runat="server" />
<asp:Label ID="lblTotalEntitle" runat="server" />
<asp:TextBox ID="txtTotalEntitle" runat="server" />
<asp:TextBox ID="txtYtdAllocation" runat="server" />
<asp:TextBox ID="txtBfMinusTaken" runat="server" />
<asp:TextBox ID="txtBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtBfMinusTTakenAdju" runat="server" />
<asp:TextBox ID="txtForfeit" runat="server" />
<asp:TextBox ID="txtLoginPeriodEntitle" runat="server" />
<asp:TextBox ID="txtLoginPeriodBalInfo" runat="server" />
<asp:TextBox ID="txtLoginPeriodTakenInfo" runat="server" />
<asp:TextBox ID="txtTxBfMinusTotalTaken" runat="server" />
<asp:TextBox ID="txtToClear" runat="server" />
<asp:TextBox ID="txtFullBfMinusTaken" runat="server" />
<asp:TextBox ID="txtFullEmpEnt" runat="server" />
<table><tr id="trMsg" runat="server"><td></td></tr></table>
<asp:Label ID="lblMsg" runat="server" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.empleave %>'><Columns>
<igtbl:UltraGridColumn Key="CANNUID" />
<igtbl:UltraGridColumn Key="APRROVED" />
<igtbl:UltraGridColumn Key="LEAVE_CODE" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE5" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE4" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE3" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE2" />
<igtbl:UltraGridColumn Key="AUTOINC" />
<igtbl:TemplatedColumn Key="colSelect"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="EMPCODE" />
<igtbl:UltraGridColumn Key="MATE" />
<igtbl:UltraGridColumn Key="HR_RECOMMEND" />
<igtbl:UltraGridColumn Key="AUTHORISED" />
<igtbl:UltraGridColumn Key="CANCEL_FLAG" />
<igtbl:UltraGridColumn Key="STATUS" />
<igtbl:UltraGridColumn Key="LEAVE_DESC" />
<igtbl:UltraGridColumn Key="ISURGENT" />
<igtbl:UltraGridColumn Key="COUNTRY" />
<igtbl:UltraGridColumn Key="EMP_NAME" />
<igtbl:UltraGridColumn Key="DEPARTMENT_CODE" />
<igtbl:UltraGridColumn Key="REMARKS" />
<igtbl:UltraGridColumn Key="REFERENCE" />
<igtbl:UltraGridColumn Key="AUTHORISER" />
<igtbl:UltraGridColumn Key="AUTHORISER_NAME" />
<igtbl:UltraGridColumn Key="APPROVER1" />
<igtbl:UltraGridColumn Key="SUP1_NAME" />
<igtbl:UltraGridColumn Key="APPROVER2" />
<igtbl:UltraGridColumn Key="SUP2_NAME" />
<igtbl:UltraGridColumn Key="APPROVER3" />
<igtbl:UltraGridColumn Key="SUP3_NAME" />
<igtbl:UltraGridColumn Key="APPROVER4" />
<igtbl:UltraGridColumn Key="SUP4_NAME" />
<igtbl:UltraGridColumn Key="APPROVER5" />
<igtbl:UltraGridColumn Key="SUP5_NAME" />
<igtbl:UltraGridColumn Key="_APRROVED" />
<igtbl:UltraGridColumn Key="STIN" />
<igtbl:UltraGridColumn Key="STIN2" />
<igtbl:UltraGridColumn Key="STIN3" />
<igtbl:UltraGridColumn Key="STIN4" />
<igtbl:UltraGridColumn Key="STIN5" />
<igtbl:UltraGridColumn Key="STIN_2" />
<igtbl:UltraGridColumn Key="STIN2_2" />
<igtbl:UltraGridColumn Key="STIN3_2" />
<igtbl:UltraGridColumn Key="STIN4_2" />
<igtbl:UltraGridColumn Key="STIN5_2" />
<igtbl:UltraGridColumn Key="STIN_3" />
<igtbl:UltraGridColumn Key="STIN2_3" />
<igtbl:UltraGridColumn Key="STIN3_3" />
<igtbl:UltraGridColumn Key="STIN4_3" />
<igtbl:UltraGridColumn Key="STIN5_3" />
<igtbl:UltraGridColumn Key="ID" />
<igtbl:UltraGridColumn Key="VIEWATT" />
<igtbl:TemplatedColumn Key="VIEWATT2"><CellTemplate><a id="aAttach" runat="server">Attach</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:TemplatedColumn Key="VIEWFORM2"><CellTemplate><a id="aViewForm" runat="server">View Form</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:TemplatedColumn Key="CHECKLV2"><CellTemplate><asp:Button ID="btnCheckLeave" runat="server" Text="Check Leave" OnClick="btnCheckLeave_Click" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="START_DATE" />
<igtbl:UltraGridColumn Key="END_DATE" />
<igtbl:UltraGridColumn Key="_APRROVED_" />
<igtbl:UltraGridColumn Key="DATE" />
<igtbl:UltraGridColumn Key="AM_PM" />
<igtbl:UltraGridColumn Key="DAY" />
<igtbl:UltraGridColumn Key="HOUR" />
<igtbl:UltraGridColumn Key="VIEWTRAVEL" />
<igtbl:UltraGridColumn Key="VIEWFORM" />
<igtbl:UltraGridColumn Key="FAMILYACCOMPANIED" />
<igtbl:UltraGridColumn Key="CHECKLV" />
<igtbl:UltraGridColumn Key="SEND_DATE" />
<igtbl:UltraGridColumn Key="APPROVED_DATE" />
<igtbl:UltraGridColumn Key="REMARKS2" />
<igtbl:UltraGridColumn Key="AMPM" />
<igtbl:UltraGridColumn Key="OVERSEAS" />
<igtbl:UltraGridColumn Key="CTY_REMARKS" />
<igtbl:UltraGridColumn Key="HOSPITAL" />
<igtbl:UltraGridColumn Key="PATIENTS" />
</Columns>
<Bands><igtbl:UltraGridBand><Columns><igtbl:TemplatedColumn Key="colSelect"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn></Columns></igtbl:UltraGridBand></Bands></lx:UltraWebGrid>
<table><tr id="trAccessEmp" runat="server"><td></td></tr></table>
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnEditMain" runat="server" Text="Edit Main" OnClick="btnEditMain_Click" />
<asp:Button ID="btnEditDetails" runat="server" Text="Edit Details" OnClick="btnEditDetails_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<table><tr id="trAccessSup" runat="server"><td></td></tr></table>
<asp:CheckBox ID="chkAll" runat="server" />
<asp:Button ID="btnAuthorise" runat="server" Text="Authorise" OnClick="btnAuthorise_Click" />
<asp:Button ID="btnUnAuthorise" runat="server" Text="Un Authorise" OnClick="btnUnAuthorise_Click" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnEditMainbySup" runat="server" Text="Edit Mainby Sup" />
<asp:Button ID="btnEditDetailsBySup" runat="server" Text="Edit Details By Sup" />
<asp:Label ID="lblSortedBy" runat="server" />
<asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>LeaveCode</asp:ListItem><asp:ListItem>LeaveCodeD</asp:ListItem><asp:ListItem>LeaveDateA</asp:ListItem><asp:ListItem>LeaveDate</asp:ListItem><asp:ListItem>EmpName</asp:ListItem><asp:ListItem>EmpNameD</asp:ListItem><asp:ListItem>EmpCode</asp:ListItem><asp:ListItem>Department</asp:ListItem><asp:ListItem>DepartmentD</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trReason" runat="server"><td></td></tr></table>
<asp:Label ID="lblReason" runat="server" />
<asp:TextBox ID="txtReason" runat="server" />
<asp:CheckBox ID="chkRecommend" runat="server" OnCheckedChanged="chkRecommend_CheckedChanged" AutoPostBack="true" />
<table><tr id="trForm" runat="server"><td></td></tr></table>
<asp:Label ID="lblHeader" runat="server" />
<asp:Label ID="lblEmpName" runat="server" />
<asp:Label ID="valEmpName" runat="server" />
<asp:Label ID="lblLeave2" runat="server" />
<asp:Label ID="valLeaveCode" runat="server" />
<asp:Label ID="lblStartDate2" runat="server" />
<asp:Label ID="valStartDate" runat="server" />
<asp:Label ID="lblEndDate2" runat="server" />
<asp:Label ID="valEndDate" runat="server" />
<asp:Label ID="lblLeaveDetail" runat="server" />
<asp:GridView ID="GridView1" runat="server" />
<asp:Label ID="lblNoOfDay" runat="server" />
<asp:Label ID="valNoOfDay" runat="server" />
<asp:Label ID="lblAMPM" runat="server" />
<asp:Label ID="valAMPM" runat="server" />
<asp:Label ID="lblBalanceBefore" runat="server" />
<asp:Label ID="valBalanceBefore" runat="server" />
<asp:Label ID="lblBalanceAfter" runat="server" />
<asp:Label ID="valBalanceAfter" runat="server" />
<asp:Label ID="lblReference" runat="server" />
<asp:Label ID="valReference" runat="server" />
<asp:Label ID="lblRemarks" runat="server" />
<asp:Label ID="valRemarks" runat="server" />
<asp:Label ID="lblRemarks2" runat="server" />
<asp:TextBox ID="txtReason2" runat="server" />
<asp:Button ID="btnApprove2" runat="server" Text="Approve2" OnClick="btnApprove2_Click" />
<asp:Button ID="btnReject2" runat="server" Text="Reject2" OnClick="btnReject2_Click" />
<table><tr id="trLeaveInfoCheckLeave" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfoChkLv2" runat="server" />
<table><tr id="trCheckLeave" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblCheckLeave2" runat="server" Visible="false" />
<asp:DataGrid ID="DataGrid2" runat="server" Visible="false" />
<table><tr id="trLegend" runat="server"><td></td></tr></table>
<asp:Label ID="lblSex" runat="server" />
<asp:Label ID="lblCategory" runat="server" />
<asp:Label ID="lblLeaveScheme" runat="server" />
<asp:Label ID="lblHiredDate" runat="server" />
<asp:Label ID="lblOldScheme" runat="server" />
<asp:Label ID="lblConfirmationDate" runat="server" />
<asp:Label ID="lblChangeDate" runat="server" />
<asp:Label ID="lblTerminationDate" runat="server" />
<asp:Label ID="lblId" runat="server" />
<asp:Label ID="lblEmpNo" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" />
<asp:Label ID="lblStartDate" runat="server" />
<asp:Label ID="lblEndDate" runat="server" />
<asp:Label ID="lblApproveFlag" runat="server" />
<asp:Label ID="lblCancelFlag" runat="server" />
<asp:Label ID="lblSupervisorCode" runat="server" />
<asp:Label ID="lblSupervisorCode2" runat="server" />
<asp:Label ID="lblSupervisorCode3" runat="server" />
<asp:Label ID="lblSupervisorCode4" runat="server" />
<asp:Label ID="lblSupervisorCode5" runat="server" />
<asp:Label ID="lblReason_" runat="server" />
<asp:Label ID="lblStin1_1" runat="server" />
<asp:Label ID="lblStin2_1" runat="server" />
<asp:Label ID="lblStin3_1" runat="server" />
<asp:Label ID="lblStin4_1" runat="server" />
<asp:Label ID="lblStin5_1" runat="server" />
<asp:Label ID="lblStin1_2" runat="server" />
<asp:Label ID="lblStin2_2" runat="server" />
<asp:Label ID="lblStin3_2" runat="server" />
<asp:Label ID="lblStin4_2" runat="server" />
<asp:Label ID="lblStin5_2" runat="server" />
<asp:Label ID="lblStin1_3" runat="server" />
<asp:Label ID="lblStin2_3" runat="server" />
<asp:Label ID="lblStin3_3" runat="server" />
<asp:Label ID="lblStin4_3" runat="server" />
<asp:Label ID="lblStin5_3" runat="server" />
<asp:Label ID="lblEntpCategory1" runat="server" />
<asp:Label ID="lblEntpCategory2" runat="server" />
<asp:Label ID="lblApproved" runat="server" />
<asp:Label ID="lblHrRec" runat="server" />
<asp:Label ID="lblDecYtd" runat="server" />
<asp:Label ID="lblAdvEntLv" runat="server" />
<asp:Label ID="lblMethod" runat="server" />
<asp:HiddenField ID="lblChkLvEmpNo" runat="server" />
<asp:HiddenField ID="lblChkLvLeaveCode" runat="server" />
<asp:HiddenField ID="lblChkLvStartDate" runat="server" />
<asp:HiddenField ID="lblChkLvEndDate" runat="server" />
<div id="divCheckLeave" style="display:none">
<asp:Label ID="Label2" runat="server" Text="Leave Checking" />
<asp:Panel ID="pnlLeaveInfoChkLv" runat="server" />
<asp:Label ID="lblCheckLeave" runat="server" />
<asp:DataGrid ID="DataGrid1" runat="server" />
</div>
<asp:Panel ID="pnlGrid" runat="server" />
</form>
</body>
</html>
