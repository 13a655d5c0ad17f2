<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Message" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Image ID="imgIcon" runat="server" />
<asp:Label ID="lblMessage" runat="server" />
<asp:Label ID="lblButton" runat="server" />
</form>
</body>
</html>
