<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.Setup.BaseSmtpSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>SMTP Setup</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div id="smtpSetup" runat="server">
        <asp:HiddenField ID="hidIdIPAddress" runat="server" /><asp:Label ID="lblIPAddress" runat="server" Text="SMTP Server" /> <asp:TextBox ID="txtIPAddress" runat="server" /><br />
        <asp:HiddenField ID="hidIdPort" runat="server" /><asp:Label ID="lblPort" runat="server" Text="Port" /> <asp:TextBox ID="txtPort" runat="server" /><br />
        <asp:HiddenField ID="hidIdSSL" runat="server" /><asp:Label ID="lblSSL" runat="server" Text="SSL" /> <asp:CheckBox ID="chkSSL" runat="server" /><br />
        <asp:HiddenField ID="hidAuthentication" runat="server" /><asp:Label ID="lblAuthentication" runat="server" Text="Authentication" /> <asp:CheckBox ID="chkAuthentication" runat="server" /><br />
        <asp:HiddenField ID="hidAuthID" runat="server" /><asp:Label ID="lblAuthID" runat="server" Text="User" /> <asp:TextBox ID="txtAuthID" runat="server" /><br />
        <asp:HiddenField ID="hidAuthPs" runat="server" /><asp:Label ID="lblAuthPs" runat="server" Text="Password" /> <asp:TextBox ID="txtAuthPs" runat="server" /><br />
        <asp:HiddenField ID="hidMethod" runat="server" /><asp:Label ID="lblMethod" runat="server" Text="Method" /> <asp:DropDownList ID="ddlMethod" runat="server" /><br />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </div>
    <h3>Test mail</h3>
    <asp:Label ID="lblSender" runat="server" Text="From" /> <asp:TextBox ID="txtSender" runat="server" /><br />
    <asp:Label ID="lblReceiver" runat="server" Text="To" /> <asp:TextBox ID="txtReceiver" runat="server" /><br />
    <asp:Label ID="lblCc" runat="server" Text="Cc" /> <asp:TextBox ID="txtCc" runat="server" /><br />
    <asp:Label ID="lblSubject" runat="server" Text="Subject" /> <asp:TextBox ID="txtSubject" runat="server" /><br />
    <asp:Label ID="lblBody" runat="server" Text="Body" /> <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /><br />
    <asp:Button ID="btnSaveXml" runat="server" Text="Save as Template" OnClick="btnSaveXml_Click" />
    <asp:Button ID="btnSend" runat="server" Text="Send" OnClick="btnSend_Click" />
    <div id="dvMsg" runat="server"></div>
</form>
</body>
</html>
