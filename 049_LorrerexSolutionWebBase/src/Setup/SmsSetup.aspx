<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseSmsSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>SMS Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblProvider" runat="server" Text="Provider" /> <asp:TextBox ID="txtProvider" runat="server" /><br />
    <asp:Label ID="lblProviderUrl" runat="server" Text="Provider URL" /> <asp:TextBox ID="txtProviderUrl" runat="server" /><br />
    <asp:Label ID="lblAuthId" runat="server" Text="User" /> <asp:TextBox ID="txtAuthId" runat="server" /><br />
    <asp:Label ID="lblAuthPassword" runat="server" Text="Password" /> <asp:TextBox ID="txtAuthPassword" runat="server" TextMode="Password" /><br />
    <asp:Label ID="lblSender" runat="server" Text="Sender" /> <asp:TextBox ID="txtSender" runat="server" /><br />
    <asp:Label ID="lblMessage" runat="server" Text="Message" /> <asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" /><br />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
