<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.StateCalendarSetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<asp:Label ID="lblStateCode" runat="server" Text="State" />
<asp:DropDownList ID="ddlStateCode" runat="server" OnSelectedIndexChanged="ddlStateCode_SelectedIndexChanged" AutoPostBack="true" />
<asp:GridView ID="clGridView" runat="server" OnRowCancelingEdit="clGridView_RowCancelingEdit" OnRowCommand="clGridView_RowCommand" OnRowDataBound="clGridView_RowDataBound" OnRowDeleting="clGridView_RowDeleting" OnRowEditing="clGridView_RowEditing" OnRowUpdating="clGridView_RowUpdating" />
<asp:Label ID="lblErrorMsg" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
</form>
</body>
</html>
