<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.m.Policy" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Policy</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="lblCode" runat="server" /></h3>
    <p><asp:Label ID="lblDesc" runat="server" /></p>
    <asp:Literal ID="litPolicy" runat="server" />
</form>
</body>
</html>
