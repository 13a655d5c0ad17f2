<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ErrorPage" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblMessage" runat="server" />
<asp:Label ID="lblUrl" runat="server" />
<asp:Label ID="lblSource" runat="server" />
<asp:Label ID="lblHelpLink" runat="server" />
<asp:Label ID="lblErrDetail" runat="server" />
</form>
</body>
</html>
