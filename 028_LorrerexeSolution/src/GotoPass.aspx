<%@ Page Language="C#" Inherits="Lorrerex.eSolution.GotoPass" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblErrMsg" runat="server" />
</form>
</body>
</html>
