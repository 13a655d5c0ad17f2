<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Web.Base.BaseNotificationDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Notification Detail</title></head>
<body>
<form id="form1" runat="server">
    <table>
        <tr><td>From</td><td><asp:Label ID="lblFrom" runat="server" /></td></tr>
        <tr><td>To</td><td><asp:Label ID="lblTo" runat="server" /></td></tr>
        <tr><td>Cc</td><td><asp:Label ID="lblCC" runat="server" /></td></tr>
        <tr><td>Bcc</td><td><asp:Label ID="lblBcc" runat="server" /></td></tr>
        <tr><td>Subject</td><td><asp:Label ID="lblSubject" runat="server" /></td></tr>
    </table>
    <asp:Literal ID="liBody" runat="server" />
</form>
</body>
</html>
