<%@ Page Language="C#" Inherits="Lorrerex.eSolution.eClaim.ClaimReceipt" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblClaimCode" runat="server" />
Trans No: <asp:Literal ID="litTrans_No" runat="server" />
Submission Date: <asp:Literal ID="litSubmission_Date_Time" runat="server" />
Requestor: <asp:Literal ID="litRequestor_Name" runat="server" />
Company: <asp:Literal ID="litCompany" runat="server" />
Department: <asp:Literal ID="litDepartment" runat="server" />
Cost Centre: <asp:Literal ID="litCostCentre" runat="server" />
Designation: <asp:Literal ID="litDesignation" runat="server" />
<table><tr id="trDivision" runat="server"><td>Division: <asp:Literal ID="litDivision" runat="server" /></td></tr></table>
Claim Status: <asp:Literal ID="litClaimStatus" runat="server" />
<asp:Literal ID="litClaimPeriod" runat="server" />
<asp:Label ID="lblClaimPeriod" runat="server" />
<asp:Literal ID="litClaimPeriodText" runat="server" />
<div id="printable" runat="server"></div>
<asp:Button ID="btnPrint" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
<asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
<div id="divFooter" runat="server"></div>
</form>
</body>
</html>
