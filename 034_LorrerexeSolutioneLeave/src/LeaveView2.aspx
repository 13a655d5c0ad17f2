<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveView2" %>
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
</script>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trEmpInfo" runat="server"><td><asp:Panel ID="pnlEmpInfo" runat="server" />
<asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLeave" runat="server" Text="Leave" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblStatus" runat="server" Text="Status" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trLeaveInfo" runat="server"><td><asp:Panel ID="pnlLeaveInfo" runat="server" /></td></tr></table>
<table><tr id="trMsg" runat="server" visible="false"><td><asp:Label ID="lblMsg" runat="server" /></td></tr></table>
<table><tr id="trApproval" runat="server" visible="false"><td><asp:Panel ID="pnlApproval" runat="server" />
<asp:Label ID="lblStatusAppr" runat="server" Text="Status" />
<asp:DropDownList ID="ddlStatusAppr" runat="server" OnSelectedIndexChanged="ddlStatusAppr_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDept" runat="server" />
<asp:DropDownList ID="ddlDept" runat="server" Visible="false" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.empleave %>'><Columns>
<igtbl:UltraGridColumn Key="VIEWDET" HeaderText="Details" Hidden="true" />
<igtbl:TemplatedColumn Key="colSelect" HeaderText="Select"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="DEPARTMENT_CODE" HeaderText="Department" Hidden="true" />
<igtbl:UltraGridColumn Key="EMPCODE" HeaderText="Emp No" Hidden="true" />
<igtbl:UltraGridColumn Key="EMP_NAME" HeaderText="Employee Name" Hidden="true" />
<igtbl:UltraGridColumn Key="LEAVE_DESC" HeaderText="Leave Type" />
<igtbl:UltraGridColumn Key="START_DATE" HeaderText="Start Date" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="END_DATE" HeaderText="End Date" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="DAY" HeaderText="Day(s)" />
<igtbl:UltraGridColumn Key="HOUR" HeaderText="Hour" />
<igtbl:UltraGridColumn Key="AMPM" HeaderText="AM/PM" />
<igtbl:UltraGridColumn Key="STATUS" HeaderText="Status" />
<igtbl:TemplatedColumn Key="CHECKLV2" HeaderText="Check Leave" Hidden="true"><CellTemplate><asp:Button ID="btnCheckLeave" runat="server" Text="Check Leave" OnClick="btnCheckLeave_Click" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="REFERENCE" HeaderText="Reference" />
<igtbl:UltraGridColumn Key="REMARKS" HeaderText="Remarks" />
<igtbl:UltraGridColumn Key="VIEWATT" HeaderText="Attachment" />
<igtbl:TemplatedColumn Key="VIEWATT2" HeaderText="Attachment" Hidden="true"><CellTemplate><a id="aAttach" runat="server">Attach</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="VIEWTRAVEL" HeaderText="Travel" Hidden="true" />
<igtbl:UltraGridColumn Key="VIEWFORM" HeaderText="Form" Hidden="true" />
<igtbl:UltraGridColumn Key="FAMILYACCOMPANIED" HeaderText="Family Accompanied" Hidden="true" />
<igtbl:UltraGridColumn Key="MATE" HeaderText="Child/Relation" Hidden="true" />
<igtbl:UltraGridColumn Key="OVERSEAS" HeaderText="Overseas" Hidden="true" />
<igtbl:UltraGridColumn Key="COUNTRY" HeaderText="Country" Hidden="true" />
<igtbl:UltraGridColumn Key="CTY_REMARKS" HeaderText="Country Remarks" Hidden="true" />
<igtbl:UltraGridColumn Key="HOSPITAL" HeaderText="Hospital" Hidden="true" />
<igtbl:UltraGridColumn Key="PATIENTS" HeaderText="Patients" Hidden="true" />
<igtbl:UltraGridColumn Key="SUP1_NAME" HeaderText="Supervisor 1" />
<igtbl:UltraGridColumn Key="SUP2_NAME" HeaderText="Supervisor 2" />
<igtbl:UltraGridColumn Key="SUP3_NAME" HeaderText="Supervisor 3" />
<igtbl:UltraGridColumn Key="SUP4_NAME" HeaderText="Supervisor 4" />
<igtbl:UltraGridColumn Key="SUP5_NAME" HeaderText="Supervisor 5" />
<igtbl:UltraGridColumn Key="AUTHORISED" HeaderText="Authorised" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTHORISER_NAME" HeaderText="Authoriser" Hidden="true" />
<igtbl:UltraGridColumn Key="SEND_DATE" HeaderText="Applied On" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="APPROVED_DATE" HeaderText="Approved On" Format="dd/MM/yyyy" />
<igtbl:UltraGridColumn Key="REMARKS2" HeaderText="Supervisor Remarks" />
<igtbl:UltraGridColumn Key="_APRROVED" Hidden="true" />
<igtbl:UltraGridColumn Key="LEAVE_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTOINC" Hidden="true" />
<igtbl:UltraGridColumn Key="DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="AM_PM" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE2" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE3" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE4" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE5" Hidden="true" />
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
<igtbl:UltraGridColumn Key="CANNUID" Hidden="true" />
<igtbl:UltraGridColumn Key="HR_RECOMMEND" Hidden="true" />
<igtbl:UltraGridColumn Key="CANCEL_FLAG" Hidden="true" />
<igtbl:UltraGridColumn Key="_APRROVED_" Hidden="true" />
<igtbl:UltraGridColumn Key="APRROVED" Hidden="true" />
<igtbl:UltraGridColumn Key="ISURGENT" Hidden="true" />
<igtbl:UltraGridColumn Key="AUTHORISER" Hidden="true" />
<igtbl:UltraGridColumn Key="ATTACHMENT1" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER1" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER2" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER3" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER4" Hidden="true" />
<igtbl:UltraGridColumn Key="APPROVER5" Hidden="true" />
<igtbl:UltraGridColumn Key="ID" Hidden="true" />
<igtbl:UltraGridColumn Key="MODIFIED_DATE" Hidden="true" />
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
<igtbl:UltraGridColumn Key="TIMEOUT" Hidden="true" /><igtbl:UltraGridColumn Key="EMAIL_CC2" Hidden="true" />
<igtbl:UltraGridColumn Key="APPLY_DATE" Hidden="true" /><igtbl:UltraGridColumn Key="TRANS_NO" Hidden="true" />
<igtbl:UltraGridColumn Key="CLIENT_CODE" Hidden="true" /><igtbl:UltraGridColumn Key="COUNTRY_CODE" Hidden="true" />
<igtbl:UltraGridColumn Key="CASH_ADVANCE" Hidden="true" /><igtbl:UltraGridColumn Key="CO_ID" Hidden="true" />
<igtbl:UltraGridColumn Key="EMP_MODIFIED_DATE" Hidden="true" /><igtbl:UltraGridColumn Key="SUP_MODIFIED_DATE" Hidden="true" />
<igtbl:UltraGridColumn Key="TEMP4" Hidden="true" /><igtbl:UltraGridColumn Key="TEMP5" Hidden="true" />
<igtbl:UltraGridColumn Key="UNITS" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC2" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC2_SENDDATE" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC2_TOTALSEND" Hidden="true" />
<igtbl:UltraGridColumn Key="SUPPDOC2_DATE" Hidden="true" /><igtbl:UltraGridColumn Key="SUPPDOC2_NO" Hidden="true" />
</Columns>
<Bands><igtbl:UltraGridBand><Columns><igtbl:UltraGridColumn Key="colSelect" HeaderText="Select" Type="CheckBox" /></Columns></igtbl:UltraGridBand></Bands></lx:UltraWebGrid>
<table><tr id="trReason" runat="server"><td><asp:Label ID="lblReason" runat="server" Text="Reason:" />
<asp:TextBox ID="txtReason" runat="server" /></td></tr></table>
<table><tr id="trAccessEmp" runat="server"><td><asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnEditMain" runat="server" Text="Edit Main" OnClick="btnEditMain_Click" />
<asp:Button ID="btnEditDetails" runat="server" Text="Edit Details" OnClick="btnEditDetails_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></td></tr></table>
<asp:Button ID="btnAuthorise" runat="server" Text="Authorise" Visible="false" OnClick="btnAuthorise_Click" />
<asp:Button ID="btnUnAuthorise" runat="server" Text="Un Authorise" Visible="false" OnClick="btnUnAuthorise_Click" />
<table><tr id="trAccessSup" runat="server"><td><asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" />
<asp:Button ID="btnEditMainbySup" runat="server" Text="Edit Mainby Sup" />
<asp:Button ID="btnEditDetailsBySup" runat="server" Text="Edit Details By Sup" /></td></tr></table>
<table><tr id="trLegend" runat="server" visible="false"><td></td></tr></table>
<asp:HiddenField ID="lblChkLvEmpNo" runat="server" />
<asp:HiddenField ID="lblChkLvLeaveCode" runat="server" />
<asp:HiddenField ID="lblChkLvStartDate" runat="server" />
<asp:HiddenField ID="lblChkLvEndDate" runat="server" />
<div id="divCheckLeave" style="display:none">
<asp:Label ID="Label2" runat="server" Text="Leave Checking" />
<asp:ImageButton ID="imgClose" runat="server" ImageUrl="~/img/cancel.gif" AlternateText="Close" ToolTip="Close" />
<asp:Panel ID="pnlLeaveInfoChkLv" runat="server" />
<asp:Label ID="lblCheckLeave" runat="server" />
<asp:DataGrid ID="DataGrid1" runat="server" />
</div>
</form>
</body>
</html>
