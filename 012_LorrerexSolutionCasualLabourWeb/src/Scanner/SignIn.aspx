<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.CasualLabour.Web.Base.Scanner.BaseSignIn" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Scanner Sign In</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>Access</td><td><asp:DropDownList ID="ddlAccess" runat="server" /></td></tr>
<tr><td>Station</td><td><asp:DropDownList ID="ddlStation" runat="server" /></td></tr>
<tr><td>Card Action</td><td><asp:DropDownList ID="ddlCardAction" runat="server" /></td></tr>
<tr><td>Company</td><td><asp:TextBox ID="txtCompany" runat="server" /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<asp:Button ID="btnSignIn" runat="server" Text="Sign In" OnClick="btnSignIn_Click" />
<asp:Label ID="lblMessage" runat="server" />
</form>
</body>
</html>
