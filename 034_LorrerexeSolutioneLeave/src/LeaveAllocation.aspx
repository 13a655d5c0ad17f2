<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveAllocation" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblLvSchm1" runat="server" Visible="false" />
<asp:DropDownList ID="ddlLvSchm" runat="server" Visible="false" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trLeaveCode" runat="server"><td><asp:Label ID="Label1" runat="server" Text="Leave Code" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' AutoGenerateColumns="false"><Columns>
<asp:TemplateColumn HeaderText="From - To"><ItemTemplate><asp:TextBox ID="txtFrom" runat="server" Text='<%# Eval("FROM") %>' /> - <asp:TextBox ID="txtTo" runat="server" Text='<%# Eval("TO") %>' /><asp:HiddenField ID="txtId" runat="server" Value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Entitlement"><ItemTemplate><asp:TextBox ID="txtEnt" runat="server" Text='<%# Eval("ENTILEMENT") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Current Year C/F"><ItemTemplate><asp:TextBox ID="txtCurrCF" runat="server" Text='<%# Eval("CURYR_BF") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Max B/F"><ItemTemplate><asp:TextBox ID="txtMaxBF" runat="server" Text='<%# Eval("BF") %>' /></ItemTemplate></asp:TemplateColumn>
</Columns></lx:CustomDataGrid>
<asp:TextBox ID="txtFrom" runat="server" Visible="false" />
<asp:TextBox ID="txtTo" runat="server" Visible="false" />
<asp:HiddenField ID="txtId" runat="server" />
<asp:TextBox ID="txtEnt" runat="server" Visible="false" />
<asp:TextBox ID="txtCurrCF" runat="server" Visible="false" />
<asp:TextBox ID="txtMaxBF" runat="server" Visible="false" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Delete" OnClick="btnDel_Click" />
</form>
</body>
</html>
