<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseEntSignIn" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sign In</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
