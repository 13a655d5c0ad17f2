<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseRedirect" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Solution</title>
</head>
<body>
    <form id="Form1" runat="server"></form>
</body>
</html>
