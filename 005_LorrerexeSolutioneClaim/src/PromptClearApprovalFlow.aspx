<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.PromptClearApprovalFlow" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:Button ID="btnYes" runat="server" />
</form>
</body>
</html>
