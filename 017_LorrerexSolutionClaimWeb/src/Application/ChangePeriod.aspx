<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.ChangePeriod" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Change Period</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:DropDownList ID="ddlYear" runat="server" />
        <asp:DropDownList ID="ddlMonth" runat="server" />
        <asp:Button ID="btnChangePeriod" runat="server" Text="Change Period" OnClick="btnChangePeriod_OnClick" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
