<%@ Page Language="C#" Inherits="Lorrerex.eSolution.GoTo" %>
<html>
<head runat="server"><title></title></head>
<body><form id="form1" runat="server"></form></body>
</html>
