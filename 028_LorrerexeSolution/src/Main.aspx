<%@ Page Language="C#" Inherits="Lorrerex.eSolution.Main" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
