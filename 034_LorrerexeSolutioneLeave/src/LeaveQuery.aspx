<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveQuery" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblQuery" runat="server" />
<asp:DropDownList ID="ddlQuery" runat="server" />
<table><tr id="trCutOffDay" runat="server"><td></td></tr></table>
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="txtDesc" runat="server" />
<asp:Button ID="btnCutOffAdd" runat="server" Text="Cut Off Add" OnClick="btnCutOffAdd_Click" />
<asp:Label ID="Label2" runat="server" />
<asp:DropDownList ID="ddlCutOff" runat="server" OnSelectedIndexChanged="ddlCutOff_SelectedIndexChanged" AutoPostBack="true" />
<asp:Button ID="btnCutOffDel" runat="server" Text="Cut Off Del" OnClick="btnCutOffDel_Click" />
<asp:GridView ID="clGridView" runat="server" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" />
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
