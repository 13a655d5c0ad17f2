<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.Submit" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Solution.Claim.Web.Controls" Assembly="Lorrerex.Solution.Claim.Web" %>
<%@ Register TagPrefix="c1" Namespace="System.Web.UI" Assembly="System.Web" %>
<%@ Register TagPrefix="c2" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataSelect" Src="~/Claim/Controls/DataSelect.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
    <script src="../../js/jquery.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server"></div>
        <asp:HiddenField ID="hidValue" runat="server" />
        <c0:EntryNavigation ID="ucEntryNavigation" runat="server" />
        <asp:Panel ID="pnlHeaderUserControl" runat="server" />
        <asp:Label ID="lblTransNo" runat="server" />
        <table><tr id="trEmp" runat="server"><td></td></tr></table>
        <asp:Label ID="lblEmp" runat="server" />
        <asp:Label ID="lblClaimCodeTitle" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" />
        <div id="divMainContent" runat="server"></div>
        <asp:Panel ID="pnlClaim" runat="server" />
        <asp:HiddenField ID="hidTotal" runat="server" />
        <asp:PlaceHolder ID="controlsPlaceHolder" runat="server" />
        <asp:Label ID="lblTotal" runat="server" />
        <div id="divSelfSelect" runat="server"><uc:DataSelect ID="dsSelfSelect" runat="server" /></div>
        <div id="divMainFooter" runat="server"></div>
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnConfirm_Click" />
        <%-- Submit opens the confirm dialog; its Confirm clicks btnConfirm, whose onclick (set by the page) posts it back. --%>
        <c2:UiDialog ID="btnConfirm" runat="server" OnClick="btnConfirm_Click" TriggerBy="#btnSubmit" Title="Submit Claim" HtmlContentFrom="#tplConfirm" DialogWidth="420" DialogHeight="200" />
        <script type="text/html" id="tplConfirm">Click [Confirm] to proceed or [Cancel] to review claim.<p><input type="button" value="Confirm" onclick="document.getElementById('btnConfirm').click();" /> <input type="button" id="btnClose" value="Cancel" onclick="$CloseDialog('btnConfirm');" /></p></script>
        <asp:Panel ID="pnlFooterUserControl" runat="server" />
        <asp:Panel ID="pnlUserControl" runat="server" />
    </form>
</body>
</html>
