<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ePaySlip.iframePaySlipViewer" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
