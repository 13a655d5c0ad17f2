<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveViewSwapCal" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="Table1" runat="server"></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select" Visible="false"><ItemTemplate><asp:CheckBox ID="chkCheck" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Status"><ItemTemplate><asp:Label ID="lblStatus" runat="server" /><asp:HiddenField ID="txtStatus" runat="server" Value='<%# Eval("STATUS") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Employee" Visible="false"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /><asp:HiddenField ID="txtEmpNo" runat="server" Value='<%# Eval("EMP_NO") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Swap With"><ItemTemplate><asp:Label ID="lblSwapEmpName" runat="server" /><asp:HiddenField ID="txtSwapEmpNo" runat="server" Value='<%# Eval("SWAP_EMP_NO") %>' /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Date"><ItemTemplate><asp:Label ID="lblDate1" runat="server" Text='<%# Eval("DATE1") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Swap Date"><ItemTemplate><asp:Label ID="lblDate2" runat="server" Text='<%# Eval("DATE2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Remark"><ItemTemplate><asp:Label ID="lblRemark" runat="server" Text='<%# Eval("REMARK") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 1"><ItemTemplate><asp:Label ID="lblsup1" runat="server" /><asp:HiddenField ID="txtSup1" runat="server" Value='<%# Eval("SUPERVISOR_CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 2"><ItemTemplate><asp:Label ID="lblsup2" runat="server" /><asp:HiddenField ID="txtSup2" runat="server" Value='<%# Eval("SUPERVISOR_CODE2") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 3"><ItemTemplate><asp:Label ID="lblsup3" runat="server" /><asp:HiddenField ID="txtSup3" runat="server" Value='<%# Eval("SUPERVISOR_CODE3") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Supervisor 4"><ItemTemplate><asp:Label ID="lblsup4" runat="server" /><asp:HiddenField ID="txtSup4" runat="server" Value='<%# Eval("SUPERVISOR_CODE4") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<table><tr id="trBtnApprover" runat="server" visible="false"><td><asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" />
<asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" /></td></tr></table>
</form>
</body>
</html>
