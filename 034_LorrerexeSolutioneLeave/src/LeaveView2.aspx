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
<table><tr id="trEmpInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlEmpInfo" runat="server" />
<asp:Label ID="lblEmployee" runat="server" />
<asp:DropDownList ID="ddlEmployee" runat="server" OnSelectedIndexChanged="ddlEmployee_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlIndirect" runat="server" Visible="false" OnSelectedIndexChanged="ddlIndirect_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLeave" runat="server" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" OnSelectedIndexChanged="ddlLeaveCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblStatus" runat="server" />
<asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveInfo" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlLeaveInfo" runat="server" />
<table><tr id="trMsg" runat="server" visible="false"><td></td></tr></table>
<asp:Label ID="lblMsg" runat="server" />
<table><tr id="trApproval" runat="server"><td></td></tr></table>
<asp:Panel ID="pnlApproval" runat="server" />
<asp:Label ID="lblStatusAppr" runat="server" />
<asp:DropDownList ID="ddlStatusAppr" runat="server" OnSelectedIndexChanged="ddlStatusAppr_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblDept" runat="server" />
<asp:DropDownList ID="ddlDept" runat="server" Visible="false" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<lx:UltraWebGrid ID="UltraWebGrid1" runat="server" DataSource='<%# dataSet11.empleave %>'><Columns>
<igtbl:UltraGridColumn Key="REFERENCE" />
<igtbl:TemplatedColumn Key="CHECKLV2" Hidden="true"><CellTemplate><asp:Button ID="btnCheckLeave" runat="server" Text="Check Leave" OnClick="btnCheckLeave_Click" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="VIEWDET" />
<igtbl:TemplatedColumn Key="colSelect"><CellTemplate><asp:CheckBox ID="chkSelect" runat="server" /></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="DEPARTMENT_CODE" />
<igtbl:UltraGridColumn Key="EMPCODE" />
<igtbl:UltraGridColumn Key="EMP_NAME" />
<igtbl:UltraGridColumn Key="_APRROVED" />
<igtbl:UltraGridColumn Key="LEAVE_CODE" />
<igtbl:UltraGridColumn Key="AUTOINC" />
<igtbl:UltraGridColumn Key="DATE" />
<igtbl:UltraGridColumn Key="AM_PM" />
<igtbl:UltraGridColumn Key="DAY" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE2" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE3" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE4" />
<igtbl:UltraGridColumn Key="SUPERVISOR_CODE5" />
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
<igtbl:UltraGridColumn Key="CANNUID" />
<igtbl:UltraGridColumn Key="HR_RECOMMEND" />
<igtbl:UltraGridColumn Key="CANCEL_FLAG" />
<igtbl:UltraGridColumn Key="_APRROVED_" />
<igtbl:UltraGridColumn Key="APRROVED" />
<igtbl:UltraGridColumn Key="START_DATE" />
<igtbl:UltraGridColumn Key="END_DATE" />
<igtbl:UltraGridColumn Key="REMARKS" />
<igtbl:UltraGridColumn Key="VIEWATT" />
<igtbl:UltraGridColumn Key="VIEWTRAVEL" />
<igtbl:UltraGridColumn Key="VIEWFORM" />
<igtbl:UltraGridColumn Key="FAMILYACCOMPANIED" />
<igtbl:TemplatedColumn Key="VIEWATT2"><CellTemplate><a id="aAttach" runat="server">Attach</a></CellTemplate></igtbl:TemplatedColumn>
<igtbl:UltraGridColumn Key="SUP1_NAME" />
<igtbl:UltraGridColumn Key="SUP2_NAME" />
<igtbl:UltraGridColumn Key="SUP3_NAME" />
<igtbl:UltraGridColumn Key="SUP4_NAME" />
<igtbl:UltraGridColumn Key="SUP5_NAME" />
<igtbl:UltraGridColumn Key="SEND_DATE" />
<igtbl:UltraGridColumn Key="APPROVED_DATE" />
<igtbl:UltraGridColumn Key="REMARKS2" />
<igtbl:UltraGridColumn Key="AMPM" />
<igtbl:UltraGridColumn Key="AUTHORISED" />
<igtbl:UltraGridColumn Key="AUTHORISER_NAME" />
<igtbl:UltraGridColumn Key="MATE" />
<igtbl:UltraGridColumn Key="OVERSEAS" />
<igtbl:UltraGridColumn Key="COUNTRY" />
<igtbl:UltraGridColumn Key="CTY_REMARKS" />
<igtbl:UltraGridColumn Key="HOSPITAL" />
<igtbl:UltraGridColumn Key="PATIENTS" />
<igtbl:UltraGridColumn Key="HOUR" />
<igtbl:UltraGridColumn Key="STATUS" />
<igtbl:UltraGridColumn Key="LEAVE_DESC" />
<igtbl:UltraGridColumn Key="ISURGENT" />
<igtbl:UltraGridColumn Key="AUTHORISER" />
<igtbl:UltraGridColumn Key="ATTACHMENT1" />
<igtbl:UltraGridColumn Key="APPROVER1" />
<igtbl:UltraGridColumn Key="APPROVER2" />
<igtbl:UltraGridColumn Key="APPROVER3" />
<igtbl:UltraGridColumn Key="APPROVER4" />
<igtbl:UltraGridColumn Key="APPROVER5" />
<igtbl:UltraGridColumn Key="ID" />
</Columns>
<Bands><igtbl:UltraGridBand><Columns><igtbl:UltraGridColumn Key="colSelect" Type="CheckBox" /></Columns></igtbl:UltraGridBand></Bands></lx:UltraWebGrid>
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
<asp:ImageButton ID="imgClose" runat="server" AlternateText="Close" />
<asp:Panel ID="pnlLeaveInfoChkLv" runat="server" />
<asp:Label ID="lblCheckLeave" runat="server" />
<asp:DataGrid ID="DataGrid1" runat="server" />
</div>
</form>
</body>
</html>
