<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ClaimReceipt" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblClaimCode" runat="server" />
<asp:Literal ID="litTrans_No" runat="server" />
<asp:Literal ID="litSubmission_Date_Time" runat="server" />
<asp:Literal ID="litRequestor_Name" runat="server" />
<asp:Literal ID="litCompany" runat="server" />
<asp:Literal ID="litDepartment" runat="server" />
<asp:Literal ID="litCostCentre" runat="server" />
<table><tr id="trDivision" runat="server"><td></td></tr></table>
<asp:Literal ID="litDesignation" runat="server" />
<asp:Literal ID="litDivision" runat="server" />
<asp:Literal ID="litClaimStatus" runat="server" />
<asp:Literal ID="litClaimPeriod" runat="server" />
<asp:Label ID="lblClaimPeriod" runat="server" />
<asp:Literal ID="litClaimPeriodText" runat="server" />
<div id="printable" runat="server"></div>
<asp:Button ID="btnPrint" runat="server" />
<asp:Button ID="btnExport" runat="server" OnClick="btnExport_Click" />
<div id="divFooter" runat="server"></div>
</form>
</body>
</html>
