<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveCarryForward" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="HEAD1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblBody" runat="server"><tr><td>
Department <asp:DropDownList ID="ddlDept" runat="server" OnSelectedIndexChanged="ddlDept_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Carried Forward"><ItemTemplate><asp:Label ID="lblList" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Send Email"><ItemTemplate><asp:CheckBox ID="chkSentEmail" runat="server" /></ItemTemplate></asp:TemplateColumn>
</Columns></asp:DataGrid>
<asp:Button ID="btnSendEmail" runat="server" Text="Send Email" OnClick="btnSendEmail_Click" />
</td></tr></table>
</form>
</body>
</html>
