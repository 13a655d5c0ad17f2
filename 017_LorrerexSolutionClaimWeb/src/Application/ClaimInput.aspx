<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.ClaimInput" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Solution.Claim.Web.Controls" Assembly="Lorrerex.Solution.Claim.Web" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="EntitlementBar" Src="~/Claim/Controls/EntitlementBar.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
    <script src="../../js/jquery.min.js"></script>
    <link rel="stylesheet" href="../../css/Claim.css" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server"></div>
        <asp:HiddenField ID="hidClaimCode" runat="server" />
        <asp:HiddenField ID="hidReason" runat="server" />
        <asp:HiddenField ID="hidValue" runat="server" />
        <asp:HiddenField ID="hidSubClaim" runat="server" />
        <asp:HiddenField ID="hidSubCategoryCode" runat="server" />
        <asp:HiddenField ID="hidParentChildCode" runat="server" />
        <asp:HiddenField ID="hidDropDownCode" runat="server" />
        <asp:HiddenField ID="hidRejectReason" runat="server" />
        <c0:EntryNavigation ID="ucEntryNavigation" runat="server" />
        <uc:EntitlementBar ID="ucEntitlementBar" runat="server" />
        <asp:Panel ID="pnlHeaderUserControl" runat="server" />
        <asp:Label ID="lblTransNo" runat="server" />
        <table><tr id="trEmp" runat="server"><td></td></tr></table>
        <asp:Label ID="lblEmp" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" />
        <div id="divMainContent" runat="server"></div>
        <c0:ClaimDataGrid ID="DataGrid" runat="server" />
        <div id="divMainFooter" runat="server"></div>
        <asp:Label ID="lblMessage" runat="server" Visible="false" />
        <asp:Button ID="btnAddRow" runat="server" Text="AddRow" OnClick="btnAddRow_Click" />
        <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
        <asp:Button ID="btnResubmit" runat="server" Text="Resubmit" OnClick="btnResubmit_Click" Visible="false" />
        <asp:Button ID="btnApprove" runat="server" Text="Approve" OnClick="btnApprove_Click" Visible="false" />
        <asp:Button ID="btnReject" runat="server" Text="Reject" OnClick="btnReject_Click" Visible="false" />
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
        <c0:IconLegend ID="legend" runat="server" />
        <c0:WebUserControl1 ID="ucInfoLegend" runat="server" />
        <asp:Panel ID="pnlFooterUserControl" runat="server" />
        <asp:Panel ID="pnlUserControl" runat="server" />
        <c1:UiDialog ID="udReason" runat="server" />
        <asp:TextBox ID="txtReason" runat="server" Visible="false" />
        <asp:Button ID="btnSave" runat="server" Text="Save" Visible="false" />
        <c1:UiDialog ID="udRejectReason" runat="server" />
        <%-- Reject asks for the reason here (PromptRejectReason); the page reads it from hidRejectReason. --%>
        <div id="divRejectReason" style="display:none"><asp:TextBox ID="txtRejectReason" runat="server" TextMode="MultiLine" />
        <asp:Button ID="btnConfirmReject" runat="server" Text="Confirm Reject" OnClick="btnConfirmReject_Click" OnClientClick="document.getElementById('hidRejectReason').value = document.getElementById('txtRejectReason').value;" /></div>
        <script>function PromptRejectReason() { document.getElementById('divRejectReason').style.display = ''; }</script>
        <%-- A SmartSearch field's magnifier (ClmEditSmartSearchTemplate) opens its list here; a row picked there (SmartSearch.aspx's SetCode) fills the field. --%>
        <c1:UiDialog ID="udSmartSearch" runat="server" Title="Smart Search" Url="SmartSearch.aspx" />
        <script>function ShowSmartSearch(url) { $OpenDialog('<%= udSmartSearch.ClientID %>', { url: url }); }</script>
    </form>
</body>
</html>
