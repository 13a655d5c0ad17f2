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
<asp:Label ID="lblViewBy" runat="server" Text="View By" />
<asp:DropDownList ID="ddlViewBy" runat="server" OnSelectedIndexChanged="ddlViewBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0" Text="Division" /><asp:ListItem Value="1" Text="Department" /><asp:ListItem Value="2" Text="Team" /></asp:DropDownList>
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLeave" runat="server" Text="Leave" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblStatus" runat="server" Text="Status" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem>Approved</asp:ListItem><asp:ListItem>Rejected</asp:ListItem><asp:ListItem>Cancelled</asp:ListItem><asp:ListItem>SupInbox</asp:ListItem></asp:DropDownList>
<asp:Label ID="lblSort" runat="server" Text="Sort" />
<asp:DropDownList ID="ddlSort" runat="server" OnSelectedIndexChanged="ddlSort_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="START_DATE desc,LEAVE_CODE" Text="Leave Date (Descending)" /><asp:ListItem Value="START_DATE,LEAVE_CODE" Text="Leave Date" /><asp:ListItem Value="LEAVE_CODE,START_DATE desc" Text="Leave Code" /><asp:ListItem Value="LEAVE_CODE DESC,START_DATE desc" Text="Leave Code (Descending)" /></asp:DropDownList>
<table><tr id="trLeaveInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<asp:Label ID="lblFullEntitle" runat="server" Text="Full Entitlement" />
<asp:TextBox ID="txtFullEntitle" runat="server" />
<asp:Label ID="lblBF" runat="server" Text="B/F" />
<asp:TextBox ID="txtBF" runat="server" />
<asp:Label ID="lblAdjust" runat="server" Text="Adjustment" />
<asp:TextBox ID="txtAdjust" runat="server" />
<asp:Label ID="lblCurrentEntitle" runat="server" Text="Current Entitlement" />
<asp:TextBox ID="txtCurrentEntitle" runat="server" />
<asp:Label ID="lblTaken" runat="server" Text="Taken" />
<asp:TextBox ID="txtTaken" runat="server" />
<asp:Label ID="lblBalance" runat="server" Text="Balance" />
<asp:TextBox ID="txtBalance" runat="server" />
<asp:Label ID="lblFullYear" runat="server" Text="Full Year" />
<asp:TextBox ID="txtFullYear" runat="server" />
<asp:Label ID="lblTotalTaken" runat="server" Text="Total Taken" />
<asp:TextBox ID="txtTotalTaken" runat="server" />
<asp:Label ID="lblTotalBalance" runat="server" Text="Total Balance" />
<asp:TextBox ID="txtTotalBalance" runat="server" />
<asp:Label ID="lblOIL" runat="server" Text="Off in Lieu" />
<asp:TextBox ID="txtOIL" runat="server" />
<asp:Label ID="lblTotalEntitle" runat="server" Text="Total Entitlement" />
<asp:TextBox ID="txtTotalEntitle" runat="server" />
<div style="display:none">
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
</div>
<table><tr id="trMsg" runat="server"><td></td></tr></table>
<asp:Label ID="lblMsg" runat="server" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.empleave %>'><Columns>
<igtbl:UltraGridColumn Key="CANNUID" Hidden="true" />
<igtbl:UltraGridColumn Key="APRROVED" Hidden="true" />
<igtbl:UltraGridColumn Key="LEAVE_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE5" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE4" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE3" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE2" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTOINC" Hidden="true" />
<igtbl:TemplatedColumn Key="colSelect" HeaderText="Select"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="EMPCODE" HeaderText="Emp No" Hidden="true" />
<igtbl:UltraGridColumn Key="MATE" HeaderText="Child/Relation" Hidden="true" />
<igtbl:UltraGridColumn Key="HR_RECOMMEND" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTHORISED" HeaderText="Authorised" Hidden="true" />
<igtbl:UltraGridColumn Key="CANCEL_FLAG" Hidden="true" />
<igtbl:UltraGridColumn Key="STATUS" HeaderText="Status" />
<igtbl:UltraGridColumn Key="LEAVE_DESC" HeaderText="Leave Type" />
<igtbl:UltraGridColumn Key="ISURGENT" Hidden="true" />
<igtbl:UltraGridColumn Key="COUNTRY" HeaderText="Country" Hidden="true" />
<igtbl:UltraGridColumn Key="EMP_NAME" HeaderText="Employee Name" Hidden="true" />
<igtbl:UltraGridColumn Key="DEPARTMENT_CODE" HeaderText="Department" Hidden="true" />
<igtbl:UltraGridColumn Key="REMARKS" HeaderText="Remarks" />
<igtbl:UltraGridColumn Key="REFERENCE" HeaderText="Reference" />
<igtbl:UltraGridColumn Key="AUTHORISER" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTHORISER_NAME" HeaderText="Authoriser" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER1" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP1_NAME" HeaderText="Supervisor 1" />
<igtbl:UltraGridColumn Key="APPROVER2" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP2_NAME" HeaderText="Supervisor 2" />
<igtbl:UltraGridColumn Key="APPROVER3" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP3_NAME" HeaderText="Supervisor 3" />
<igtbl:UltraGridColumn Key="APPROVER4" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP4_NAME" HeaderText="Supervisor 4" />
<igtbl:UltraGridColumn Key="APPROVER5" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP5_NAME" HeaderText="Supervisor 5" />
<igtbl:UltraGridColumn Key="_APRROVED" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN3" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN4" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN5" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN_2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN2_2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN3_2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN4_2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN5_2" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN_3" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN2_3" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN3_3" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN4_3" Hidden="true" />
<igtbl:UltraGridColumn Key="STIN5_3" Hidden="true" />
<igtbl:UltraGridColumn Key="ID" Hidden="true" />
<igtbl:UltraGridColumn Key="VIEWATT" HeaderText="Attachment" />
<igtbl:TemplatedColumn Key="VIEWATT2" HeaderText="Attachment" Hidden="true"><CellTemplate><a id="aAttach" runat="server">Attach</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:TemplatedColumn Key="VIEWFORM2" HeaderText="Form" Hidden="true"><CellTemplate><a id="aViewForm" runat="server">View Form</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:TemplatedColumn Key="CHECKLV2" HeaderText="Check Leave"><CellTemplate><asp:Button ID="btnCheckLeave" runat="server" Text="Check Leave" OnClick="btnCheckLeave_Click" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="START_DATE" HeaderText="Start Date" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="END_DATE" HeaderText="End Date" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="_APRROVED_" Hidden="true" />
<igtbl:UltraGridColumn Key="DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="AM_PM" Hidden="true" />
<igtbl:UltraGridColumn Key="DAY" HeaderText="Day(s)" />
<igtbl:UltraGridColumn Key="HOUR" HeaderText="Hour" />
<igtbl:UltraGridColumn Key="VIEWTRAVEL" HeaderText="Travel" Hidden="true" />
<igtbl:UltraGridColumn Key="VIEWFORM" HeaderText="Form" Hidden="true" />
<igtbl:UltraGridColumn Key="FAMILYACCOMPANIED" HeaderText="Family Accompanied" Hidden="true" />
<igtbl:UltraGridColumn Key="CHECKLV" Hidden="true" />
<igtbl:UltraGridColumn Key="SEND_DATE" HeaderText="Applied On" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="APPROVED_DATE" HeaderText="Approved On" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="REMARKS2" HeaderText="Supervisor Remarks" />
<igtbl:UltraGridColumn Key="AMPM" HeaderText="AM/PM" />
<igtbl:UltraGridColumn Key="OVERSEAS" HeaderText="Overseas" Hidden="true" />
<igtbl:UltraGridColumn Key="CTY_REMARKS" HeaderText="Country Remarks" Hidden="true" />
<igtbl:UltraGridColumn Key="HOSPITAL" HeaderText="Hospital" Hidden="true" />
<igtbl:UltraGridColumn Key="PATIENTS" HeaderText="Patients" Hidden="true" />
<igtbl:UltraGridColumn Key="EMP_ALIAS" Hidden="true" /><igtbl:UltraGridColumn Key="MODIFIED_DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="PERIOD" Hidden="true" /><igtbl:UltraGridColumn Key="YEAR" Hidden="true" />
<igtbl:UltraGridColumn Key="MONTH" Hidden="true" /><igtbl:UltraGridColumn Key="CONFIRM" Hidden="true" />
<igtbl:UltraGridColumn Key="SEND_WHO" Hidden="true" /><igtbl:UltraGridColumn Key="WHICH_SENT" Hidden="true" />
<igtbl:UltraGridColumn Key="SEND_HOUR" Hidden="true" /><igtbl:UltraGridColumn Key="OFFDATE" Hidden="true" />
<igtbl:UltraGridColumn Key="APPLIER" Hidden="true" /><igtbl:UltraGridColumn Key="USERID" Hidden="true" />
<igtbl:UltraGridColumn Key="OFF_DAY" Hidden="true" /><igtbl:UltraGridColumn Key="BATCH" Hidden="true" />
<igtbl:UltraGridColumn Key="SENT" Hidden="true" /><igtbl:UltraGridColumn Key="MARRIAGE" Hidden="true" />
<igtbl:UltraGridColumn Key="CDOFF" Hidden="true" /><igtbl:UltraGridColumn Key="CRVR" Hidden="true" />
<igtbl:UltraGridColumn Key="MDFNO" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC_SENDDATE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC_SENDHR" Hidden="true" /><igtbl:UltraGridColumn Key="ETC_LINK" Hidden="true" />
<igtbl:UltraGridColumn Key="TRN_ID" Hidden="true" /><igtbl:UltraGridColumn Key="EMAIL_CC" Hidden="true" />
<igtbl:UltraGridColumn Key="COMP_PERSON" Hidden="true" /><igtbl:UltraGridColumn Key="TEMP1" Hidden="true" />
<igtbl:UltraGridColumn Key="TEMP2" Hidden="true" /><igtbl:UltraGridColumn Key="TEMP3" Hidden="true" />
<igtbl:UltraGridColumn Key="SHIFT" Hidden="true" /><igtbl:UltraGridColumn Key="TIMEIN" Hidden="true" />
<igtbl:UltraGridColumn Key="TIMEOUT" Hidden="true" /><igtbl:UltraGridColumn Key="ATTACHMENT1" Hidden="true" />
<igtbl:UltraGridColumn Key="EMAIL_CC2" Hidden="true" /><igtbl:UltraGridColumn Key="APPLY_DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="TRANS_NO" Hidden="true" /><igtbl:UltraGridColumn Key="CLIENT_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="COUNTRY_CODE" Hidden="true" /><igtbl:UltraGridColumn Key="CASH_ADVANCE" Hidden="true" />
<igtbl:UltraGridColumn Key="CO_ID" Hidden="true" /><igtbl:UltraGridColumn Key="EMP_MODIFIED_DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP_MODIFIED_DATE" Hidden="true" /><igtbl:UltraGridColumn Key="TEMP4" Hidden="true" />
<igtbl:UltraGridColumn Key="TEMP5" Hidden="true" /><igtbl:UltraGridColumn Key="UNITS" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC2" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC2_SENDDATE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC2_TOTALSEND" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC2_DATE" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC2_NO" Hidden="true" />
</Columns>
<Bands><igtbl:UltraGridBand><Columns><igtbl:TemplatedColumn Key="colSelect" HeaderText="Select"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn></Columns></igtbl:UltraGridBand></Bands></lx:UltraWebGrid>
<table><tr id="trAccessEmp" runat="server"><td><asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnEditMain" runat="server" Text="Edit Main" OnClick="btnEditMain_Click" />
<asp:Button ID="btnEditDetails" runat="server" Text="Edit Details" OnClick="btnEditDetails_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr></table>
<asp:Button ID="btnAuthorise" runat="server" Text="Authorise" Visible="false" OnClick="btnAuthorise_Click" />
<asp:Button ID="btnUnAuthorise" runat="server" Text="Un Authorise" Visible="false" OnClick="btnUnAuthorise_Click" />
<table><tr id="trAccessSup" runat="server"><td><asp:CheckBox ID="chkAll" runat="server" Text="Select All" OnCheckedChanged="chkAllsCheckedChanged" AutoPostBack="true" />
<asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnEditMainbySup" runat="server" Text="Edit Mainby Sup" Visible="false" />
<asp:Button ID="btnEditDetailsBySup" runat="server" Text="Edit Details By Sup" Visible="false" />
<asp:Label ID="lblSortedBy" runat="server" Text="Sort By" />
<asp:DropDownList ID="ddlSortBy" runat="server" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="LeaveCode" Text="Leave Code" /><asp:ListItem Value="LeaveCodeD" Text="Leave Code (Descending)" /><asp:ListItem Value="LeaveDateA" Text="Leave Date" /><asp:ListItem Value="LeaveDate" Text="Leave Date (Descending)" /><asp:ListItem Value="EmpName" Text="Employee Name" /><asp:ListItem Value="EmpNameD" Text="Employee Name (Descending)" /><asp:ListItem Value="EmpCode" Text="Employee No" /><asp:ListItem Value="Department" Text="Department" /><asp:ListItem Value="DepartmentD" Text="Department (Descending)" /></asp:DropDownList>
Department <asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<asp:CheckBox ID="chkRecommend" runat="server" Text="Recommended" OnCheckedChanged="chkRecommend_CheckedChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trReason" runat="server"><td><asp:Label ID="lblReason" runat="server" Text="Reason:" />
<asp:TextBox ID="txtReason" runat="server" /></td></tr></table>
<table><tr id="trForm" runat="server" visible="false"><td><asp:Label ID="lblHeader" runat="server" />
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
<asp:Button ID="btnReject2" runat="server" Text="Reject2" OnClick="btnReject2_Click" /></td></tr></table>
<table><tr id="trLeaveInfoCheckLeave" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfoChkLv2" runat="server" />
<table><tr id="trCheckLeave" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblCheckLeave2" runat="server" Visible="false" />
<asp:DataGrid ID="DataGrid2" runat="server" Visible="false" />
<table><tr id="trLegend" runat="server"><td></td></tr></table>
<div style="display:none"><asp:Label ID="lblSex" runat="server" />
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
<asp:Label ID="lblMethod" runat="server" /></div>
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
