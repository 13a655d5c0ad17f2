<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ADMenu" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litTitle" runat="server" />
<asp:Label ID="lblErrMsg" runat="server" />
<asp:Literal ID="litADLink" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server" />
</form>
</body>
</html>
