<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.Report.LeaveOutput" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:DataGrid ID="dgLeaveOutPut" runat="server" />
</form>
</body>
</html>
