<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.AddTravelExpensesItem" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div id="accordion" runat="server"></div>
Expenses <asp:DropDownList ID="ddlExpensesCode" runat="server" />
<lx:TSButton ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_OnClick" />
</form>
</body>
</html>
