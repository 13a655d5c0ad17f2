<%@ Page Language="C#" Inherits="Lorrerex.eSolution.AccessDenied" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblMsg" runat="server" />
</form>
</body>
</html>
