<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.m.LoadDashBoard" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
<form id="form1" runat="server">
    <asp:PlaceHolder ID="moduleControl" runat="server" />
</form>
</body>
</html>
