<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.Receipt" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Receipt</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <div id="divMain" runat="server">
            <asp:Label ID="lblTitle" runat="server" />
            <table>
                <tr><td>Transaction No</td><td><asp:Label ID="lblTransNo" runat="server" /></td><td>Creation Date</td><td><asp:Label ID="lblCreationDate" runat="server" /></td></tr>
                <tr><td>Employee</td><td><asp:Label ID="lblEmp" runat="server" /></td><td>Company</td><td><asp:Label ID="lblCompany" runat="server" /></td></tr>
                <tr><td>Department</td><td><asp:Label ID="lblDep" runat="server" /></td><td>Cost Centre</td><td><asp:Label ID="lblCostCentre" runat="server" /></td></tr>
                <tr><td>Designation</td><td><asp:Label ID="lblDesignation" runat="server" /></td><td>Division</td><td><asp:Label ID="lblDivision" runat="server" /></td></tr>
                <tr><td>Claim</td><td><asp:Label ID="lblClaimCode" runat="server" /></td><td>Status</td><td><asp:Label ID="lblStatus" runat="server" /></td></tr>
                <tr><td><asp:Label ID="lblPeriodTitle" runat="server" Text="Period" /></td><td><asp:Label ID="lblPeriod" runat="server" /></td></tr>
            </table>
            <div id="printable" runat="server"></div>
            <div id="nonprintable" runat="server">
                <asp:Button ID="btnPrint" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
                <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
            </div>
        </div>
        <div id="divFooter" runat="server"></div>
    </form>
</body>
</html>
