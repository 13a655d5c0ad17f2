<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Feedback" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
<table id="tblLayout" runat="server"></table>
<asp:Label ID="lblMessage" runat="server" Text="Message" />
<asp:TextBox ID="txtMessage" runat="server" />
<asp:Button ID="btnSend" runat="server" Text="Send" OnClick="btnSend_Click" />
</form>
</body>
</html>
