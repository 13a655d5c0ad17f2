<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Apple" %>
<%-- The mail link's page (043 BaseNotify.GetApple): the app's picture links the address the query string holds. --%>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mobile App</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblOpenText" runat="server" Text="Open the mobile app" />
    <div id="dvLink" runat="server"></div>
</form>
</body>
</html>
