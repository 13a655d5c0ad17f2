<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eLeave.Report.RPView" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
<flx:FlexCelAspViewer ID="FlexCelAspViewer1" runat="server" Visible="false" />
<input type="button" id="btnBack" runat="server" visible="false" />
</form>
</body>
</html>
