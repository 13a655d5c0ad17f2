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
<table><tr id="trLeaveCode" runat="server"><td></td></tr></table>
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<lx:CustomDataGrid ID="DataGrid1" runat="server" DataSource='<%# dataSet11.code %>' />
<asp:TextBox ID="txtFrom" runat="server" />
<asp:TextBox ID="txtTo" runat="server" />
<asp:HiddenField ID="txtId" runat="server" />
<asp:TextBox ID="txtEnt" runat="server" />
<asp:TextBox ID="txtCurrCF" runat="server" />
<asp:TextBox ID="txtMaxBF" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnDel" runat="server" Text="Del" OnClick="btnDel_Click" />
</form>
</body>
</html>
