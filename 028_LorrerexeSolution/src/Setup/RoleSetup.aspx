<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.RoleSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:DropDownList ID="ddlModule" runat="server" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlType" runat="server" OnSelectedIndexChanged="ddlType_SelectedIndexChanged" AutoPostBack="true" />
<lx:CustomGridView ID="clGridView" runat="server" OnRowDataBound="clGridView_RowDataBound" OnRowCommand="clGridView_RowCommand" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowDeleting="clGridView_RowDeleting" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
