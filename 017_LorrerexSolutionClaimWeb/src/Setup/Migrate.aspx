<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.Migrate" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Migrate</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.js") %>"></script>
<link rel="stylesheet" type="text/css" href="<%= ResolveUrl("~/js/jquery-ui/jquery-ui.min.css") %>" />
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HyperLink ID="hplCreateTable" runat="server" />
        <asp:HyperLink ID="hplFirstInstall" runat="server" />
        <asp:HyperLink ID="hplMigrate" runat="server" />
        <asp:Button ID="btnClaimCode" runat="server" Text="Claim Code" OnClick="btnClaimCode_Click" />
        <asp:Button ID="btnSubClaim" runat="server" Text="Sub Claim" OnClick="btnSubClaim_Click" />
        <asp:Button ID="btnGroupField" runat="server" Text="Group Field" OnClick="btnGroupField_Click" />
        <asp:Button ID="btnMailTemplate" runat="server" Text="Mail Template" OnClick="btnMailTemplate_Click" />
        <c1:UiMultiSelect ID="ddlTemplate" runat="server" />
        <asp:Button ID="btnTemplate" runat="server" Text="Template" OnClick="btnTemplate_Click" />
        <asp:Button ID="btnAttach" runat="server" Text="Attachment" OnClick="btnAttach_Click" />
    </form>
</body>
</html>
