<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseLogMailDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mail Details</title></head>
<body>
<form id="form1" runat="server">
    <div id="dvErr" runat="server"></div>
    <asp:Label ID="lblFrom" runat="server" Text="From" /> <asp:Label ID="valFrom" runat="server" /><br />
    <asp:Label ID="lblTo" runat="server" Text="To" /> <asp:Label ID="valTo" runat="server" /><br />
    <asp:Label ID="lblCc" runat="server" Text="Cc" /> <asp:Label ID="valCc" runat="server" /><br />
    <asp:Label ID="lblSubject" runat="server" Text="Subject" /> <asp:Label ID="valSubject" runat="server" /><br />
    <asp:Label ID="valBody" runat="server" /><asp:Label ID="hidBody" runat="server" Visible="false" />
    <asp:HiddenField ID="hidImageContent" runat="server" /><asp:HiddenField ID="hidImageId" runat="server" />
    <asp:Label ID="lblResendDate" runat="server" Text="Resent on" /> <asp:Label ID="valResendDate" runat="server" /><br />
    <asp:Button ID="btnReSend" runat="server" Text="Resend" OnClick="btnReSend_Click" />
</form>
</body>
</html>
