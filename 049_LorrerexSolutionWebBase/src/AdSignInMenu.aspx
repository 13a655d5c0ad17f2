<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseAdSignInMenu" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sign In</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Literal ID="litTitle" runat="server" Text="Sign in with your Windows account" /></h3>
    Period <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" />
    <asp:DropDownList ID="ddlMonth" runat="server" AutoPostBack="true">
        <asp:ListItem>01</asp:ListItem><asp:ListItem>02</asp:ListItem><asp:ListItem>03</asp:ListItem><asp:ListItem>04</asp:ListItem>
        <asp:ListItem>05</asp:ListItem><asp:ListItem>06</asp:ListItem><asp:ListItem>07</asp:ListItem><asp:ListItem>08</asp:ListItem>
        <asp:ListItem>09</asp:ListItem><asp:ListItem>10</asp:ListItem><asp:ListItem>11</asp:ListItem><asp:ListItem>12</asp:ListItem>
    </asp:DropDownList><br />
    <asp:Literal ID="litADLink" runat="server" />
    <asp:Label ID="lblErrMsg" runat="server" ForeColor="Red" />
</form>
</body>
</html>
