<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveProrateAllocate" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form2" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup" runat="server"><td></td></tr></table>
<asp:Label ID="lblCompany" runat="server" />
<asp:DropDownList ID="ddlCompany" runat="server" OnSelectedIndexChanged="ddlCompany_SelectedIndexChanged" AutoPostBack="true" />
<table><tr id="trEntpSetup2" runat="server"><td></td></tr></table>
<asp:Label ID="lblLvSchm1" runat="server" />
<asp:DropDownList ID="ddlLvSchm" runat="server" OnSelectedIndexChanged="ddlLvSchm_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="Label2" runat="server" />
<asp:DropDownList ID="ddlLvCode" runat="server" OnSelectedIndexChanged="ddlLvCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowDeleting="clGridView_RowDeleting" OnRowDataBound="clGridView_RowDataBound" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnCopy" runat="server" Text="Copy" OnClick="btnCopy_Click" />
<asp:DropDownList ID="ddlNat" runat="server" />
</form>
</body>
</html>
