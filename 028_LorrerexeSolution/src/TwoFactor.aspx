<%@ Page Language="C#" Inherits="Lorrerex.eSolution.TwoFactor" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div id="div2Fa" runat="server">
OTP <asp:TextBox ID="txtOTP" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
<asp:Timer ID="Timer1" runat="server" Interval="1000" OnTick="Timer1_Tick" />
<asp:Button ID="btnRequest" runat="server" Text="Request" OnClick="btnRequest_OnClick" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
</ContentTemplate><Triggers><asp:PostBackTrigger ControlID="btnRequest" /></Triggers></asp:UpdatePanel>
<asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_OnClick" />
</div>
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
<asp:Label ID="lblMsg" runat="server" />
</form>
</body>
</html>
