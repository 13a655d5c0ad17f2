<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.Migrate" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Button ID="btnCheckAttachment" runat="server" Text="Check Attachment" OnClick="btnCheckAttachment_Click" />
<asp:Label ID="lblAttachmentCount" runat="server" />
<asp:Button ID="btnMigrateAttachment" runat="server" Text="Migrate Attachment" OnClick="btnMigrateAttachment_Click" />
Records to migrate <asp:TextBox ID="txtAttachmentMigrateCount" runat="server" />
<asp:Label ID="lblMigrateAttachmentMsg" runat="server" />
</form>
</body>
</html>
