<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.TravelCalendarDetail" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Panel ID="pnlControl" runat="server" />
</form>
</body>
</html>
