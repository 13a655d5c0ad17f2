<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Redirect" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="TextBox1" runat="server" Visible="false" />
</form>
</body>
</html>
