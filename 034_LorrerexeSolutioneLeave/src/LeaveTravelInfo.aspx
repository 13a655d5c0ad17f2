<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.LeaveTravelInfo" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Literal ID="litTravelInfo" runat="server" />
<asp:DataList ID="dlistTravelDtl" runat="server" />
</form>
</body>
</html>
