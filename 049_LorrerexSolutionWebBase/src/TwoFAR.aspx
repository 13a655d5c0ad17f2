<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseTwoFAR" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Two-factor access</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="lblHeader" runat="server" Text="Two-factor access" /></h3>
    <p><asp:Label ID="lblMessage" runat="server" /></p>
</form>
</body>
</html>
