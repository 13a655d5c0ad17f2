<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Setup.QuerySetup" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="SiteMapBar1" runat="server" />
<asp:TextBox ID="txtFilter" runat="server" />
<lx:CustomGridView ID="clGridView" runat="server" OnRowDataBound="clGridView_RowDataBound" OnRowCommand="clGridView_RowCommand" OnRowDeleting="clGridView_RowDeleting" />
</form>
</body>
</html>
