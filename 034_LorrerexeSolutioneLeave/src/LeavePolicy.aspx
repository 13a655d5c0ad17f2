<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeavePolicy" %>
<%@ Register TagPrefix="uc" TagName="SiteMapBar" Src="~/Controls/SiteMapBar.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
Leave Policy<br />
<textarea id="policy" runat="server"></textarea>
<asp:Panel ID="pnlLocation" runat="server" />
<table id="Table1" runat="server"></table>
<uc:SiteMapBar ID="ucSiteMapBar" runat="server" />
</form>
</body>
</html>
