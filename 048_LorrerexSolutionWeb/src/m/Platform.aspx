<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.m.Platform" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Platform</title></head>
<body>
<form id="form1" runat="server">
    <asp:ImageButton ID="imgMobile" runat="server" AlternateText="Mobile" OnClick="imgMobile_Click" />
    <asp:ImageButton ID="imgWeb" runat="server" AlternateText="Web" OnClick="imgWeb_Click" />
    <input type="hidden" id="hidQs" runat="server" />
</form>
</body>
</html>
