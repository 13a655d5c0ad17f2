<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveProrateAllocation" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Year" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup" runat="server"><td><asp:Label ID="lblCompany" runat="server" Text="Company" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<table><tr id="trEntpSetup2" runat="server"><td><asp:Label ID="lblLvSchm1" runat="server" Text="Leave Scheme" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<asp:Label ID="Label2" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblNat" runat="server" Text="Nationality" />
<asp:DropDownList ID="ddlNat" runat="server" OnSelectedIndexChanged="ddlNat_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblChildNat" runat="server" Text="Child Nationality" />
<asp:DropDownList ID="ddlChildNat" runat="server" OnSelectedIndexChanged="ddlChildNat_SelectedIndexChanged" AutoPostBack="true" />
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="Months"><ItemTemplate><asp:TextBox ID="txtMonth" runat="server" Text='<%# Eval("NO_OF_MONTHS") %>' /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entitlement"><ItemTemplate><asp:TextBox ID="txtEnt" runat="server" Text='<%# Eval("ENTITLEMENT") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Delete" OnClick="btnDel_Click" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
</form>
</body>
</html>
