<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseChangePassword2" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Change Password</title></head>
<body>
<form id="form1" runat="server">
    <img id="imgLogo" runat="server" alt="" src="~/Images/logo.png" />
    <h3><asp:Label ID="lblHeader" runat="server" Text="Change Password" /></h3>
    <asp:Label ID="lblMessage" runat="server" Text="Please enter your new password." /><br />
    <asp:Label ID="lblPwd" runat="server" Text="New Password" /> <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" /><br />
    <asp:Label ID="lblConfirmPwd" runat="server" Text="Confirm Password" /> <asp:TextBox ID="txtConfirmPwd" runat="server" TextMode="Password" /><br />
    <asp:Button ID="btnChange" runat="server" Text="Change" OnClick="btnChange_Click" />
    <asp:Label ID="lblResultMsg" runat="server" ForeColor="Red" />
</form>
</body>
</html>
