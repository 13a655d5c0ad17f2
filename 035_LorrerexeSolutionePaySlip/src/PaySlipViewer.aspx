<%@ Page Language="C#" Inherits="Lorrerex.eSolution.ePaySlip.PaySlipViewer" %>
<html>
<head id="Head1" runat="server"><title>Payslip</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<iframe id="frPDF" runat="server" visible="false"></iframe>
<asp:Image ID="imgCompanyLogo" runat="server" />
<div><asp:Literal ID="litPaySlip" runat="server" /></div>
<input type="button" id="btnPrint" runat="server" value="Print" onclick="window.print();" />
<asp:Label ID="Label1" runat="server" />
</form>
</body>
</html>
