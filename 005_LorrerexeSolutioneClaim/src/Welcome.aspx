<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Welcome" %>
<%@ Register TagPrefix="uc" TagName="ucPageNavigation" Src="ucPageNavigation.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<uc:ucPageNavigation ID="ucPageNavigation1" runat="server" />
<asp:Label ID="lblHello" runat="server" />
<asp:Literal ID="ltrNews" runat="server" />
</form>
</body>
</html>
