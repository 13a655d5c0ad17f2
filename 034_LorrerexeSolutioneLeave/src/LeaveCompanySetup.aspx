<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCompanySetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table><tr id="trCutOffDay" runat="server"><td></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Select"><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Code"><ItemTemplate><asp:TextBox ID="txtCode" runat="server" Text='<%# Eval("CODE") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Name"><ItemTemplate><asp:TextBox ID="txtCompName" runat="server" Text='<%# Eval("DESC") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="RCB No" Visible="false"><ItemTemplate><asp:TextBox ID="txtRcbNo" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="CPF Account" Visible="false"><ItemTemplate><asp:TextBox ID="txtCpfAcc" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Bank Account" Visible="false"><ItemTemplate><asp:TextBox ID="txtBankAcc" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Del" OnClick="btnDel_Click" />
</form>
</body>
</html>
