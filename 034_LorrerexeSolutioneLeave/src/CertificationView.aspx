<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.CertificationView" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<script type="text/javascript">
// Reject (and a Reason without one) registers PromptAddValue: the reject-reason box is shown; Approve or Reason with
// rows that failed registers PromptResult: the result box (divResult) is shown. Close and Close2 post back, which hides them.
function PromptAddValue() {
  document.getElementById('divAddValue').style.display = '';
}
function PromptResult() {
  document.getElementById('divPromptResult').style.display = '';
}
</script>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<table><tr><td id="td0" runat="server"></td></tr></table>
<table><tr id="trFilter" runat="server"><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" />
<asp:DropDownList ID="ddlEmployee" runat="server" />
<asp:Label ID="lblLeaveCode" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLeaveCode" runat="server" /></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' OnItemDataBound="DataGrid1_ItemDataBound" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select" Visible="false"><ItemTemplate><asp:CheckBox ID="chkCheck" runat="server" /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" /><asp:HiddenField ID="txtStatus" runat="server" Value='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Leave Code"><ItemTemplate><asp:Label ID="lblLeaveCode" runat="server" /><asp:HiddenField ID="txtLeaveCode" runat="server" Value='<%# Eval("LEAVE_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Employee" Visible="false"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /><asp:HiddenField ID="txtEmpNo" runat="server" Value='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Valid From"><ItemTemplate><asp:Label ID="lblFromDate" runat="server" Text='<%# Eval("FROM_DATE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Valid To"><ItemTemplate><asp:Label ID="lblToDate" runat="server" Text='<%# Eval("TO_DATE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Remark"><ItemTemplate><asp:Label ID="lblRemark" runat="server" Text='<%# Eval("REMARK") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Attachment"><ItemTemplate><a id="aAttach" runat="server"><img id="imgAttach" runat="server" alt="Attachment" /></a><asp:HiddenField ID="txtAttach" runat="server" Value='<%# Eval("ATTACH1") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Applied Date"><ItemTemplate><asp:Label ID="lblAppliedDate" runat="server" Text='<%# Eval("APPLIED_DATE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Approved Date"><ItemTemplate><asp:Label ID="lblApprovedDate" runat="server" Text='<%# Eval("APPROVED_DATE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Applier"><ItemTemplate><asp:Label ID="lblApplier" runat="server" /><asp:HiddenField ID="txtApplier" runat="server" Value='<%# Eval("APPLIER") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Approver"><ItemTemplate><asp:Label ID="lblApprover" runat="server" /><asp:HiddenField ID="txtApprover" runat="server" Value='<%# Eval("APPROVER") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Reason" Visible="false"><ItemTemplate><asp:Label ID="lblReason" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<table><tr id="trBtnApprover" runat="server" visible="false"><td><asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" /></td></tr></table>
<div id="divAddValue" style="display:none">
<asp:TextBox ID="txtReason" runat="server" />
<asp:Button ID="btnReason" runat="server" Text="Reason" OnClick="btnReason_Click" />
<asp:Button ID="btnClose" runat="server" Text="Close" /></div>
<div id="divPromptResult" style="display:none">
<div id="divResult" runat="server"></div>
<asp:Button ID="btnClose2" runat="server" Text="Close" /></div>
</form>
</body>
</html>
