<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseUISetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>UI Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblGreetingMsg" runat="server" Text="Greeting" /> <asp:TextBox ID="txtGreetingMsg" runat="server" /><br />
    <asp:Label ID="lblTop" runat="server" Text="Top" /> <asp:TextBox ID="txtTop1" runat="server" /> <asp:TextBox ID="txtTop2" runat="server" /><br />
    <asp:Label ID="lblMessage" runat="server" Text="Message" /> <asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" /><br />
    <asp:Label ID="lblBody" runat="server" Text="Body" /> <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /><br />
    <asp:Label ID="lblNews" runat="server" Text="News" /> <asp:TextBox ID="txtNews" runat="server" TextMode="MultiLine" /><br />
    <asp:Label ID="lblDashboardMsg" runat="server" Text="Dashboard" /> <asp:TextBox ID="txtDashboardMsg" runat="server" TextMode="MultiLine" /><br />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</form>
</body>
</html>
