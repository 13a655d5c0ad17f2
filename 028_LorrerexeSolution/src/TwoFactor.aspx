<%@ Page Language="C#" Inherits="Lorrerex.eSolution.TwoFactor" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div id="div2Fa" runat="server"></div>
<asp:TextBox ID="txtOTP" runat="server" />
<asp:Timer ID="Timer1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server" />
<asp:Button ID="btnRequest" runat="server" Text="Request" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" />
<asp:Button ID="btnLogin" runat="server" Text="Login" />
<asp:Label ID="lblMsg" runat="server" />
</form>
</body>
</html>
