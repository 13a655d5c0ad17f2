<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.GlAccessSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GL Access Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table><tr id="trRange" runat="server"><td>
            <asp:Label ID="lblRange" runat="server" Text="Date Range" />
            <c1:UiDatePicker ID="dpStartDate" runat="server" />
            <asp:Label ID="lblDateTo" runat="server" Text="To" />
            <c1:UiDatePicker ID="dpEndDate" runat="server" />
        </td></tr></table>
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    </form>
</body>
</html>
