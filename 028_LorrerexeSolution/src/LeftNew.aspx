<%@ Page Language="C#" Inherits="Lorrerex.eSolution.LeftNew" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<% if (ddlApplication.Visible) { %>Module<% } %> <asp:DropDownList ID="ddlApplication" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlModule_SelectedIndexChanged" />
<div id="dvMenu" runat="server"></div>
<asp:PlaceHolder ID="controlHolder" runat="server" />
<table><tr><td id="tdArrowLeft" runat="server"></td></tr></table>
</form>
</body>
</html>
