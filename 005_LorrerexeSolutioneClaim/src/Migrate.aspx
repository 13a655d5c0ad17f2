<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.Migrate" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="btnMigrateAttachment" runat="server" Text="Migrate Attachments" OnClick="btnMigrateAttachment_Click" />
Number of records <asp:TextBox ID="txtAttachmentMigrateCount" runat="server" />
<asp:Label ID="lblMigrateAttachmentMsg" runat="server" />
</form>
</body>
</html>
