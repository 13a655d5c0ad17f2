<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ADMenu" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litTitle" runat="server" />
<asp:Label ID="lblErrMsg" runat="server" />
<asp:Literal ID="litADLink" runat="server" />
<asp:DropDownList ID="ddlYear" runat="server" />
<asp:DropDownList ID="ddlMonth" runat="server"><asp:ListItem Value="01" /><asp:ListItem Value="02" /><asp:ListItem Value="03" /><asp:ListItem Value="04" /><asp:ListItem Value="05" /><asp:ListItem Value="06" /><asp:ListItem Value="07" /><asp:ListItem Value="08" /><asp:ListItem Value="09" /><asp:ListItem Value="10" /><asp:ListItem Value="11" /><asp:ListItem Value="12" /></asp:DropDownList>
</form>
</body>
</html>
