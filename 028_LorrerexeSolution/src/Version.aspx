<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Version" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litVersion" runat="server" />
</form>
</body>
</html>
