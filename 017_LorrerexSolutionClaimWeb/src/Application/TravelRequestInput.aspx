<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Application.TravelRequestInput" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Solution.Claim.Web.Controls" Assembly="Lorrerex.Solution.Claim.Web" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Travel Request</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server">
            <asp:HiddenField ID="hidReason" runat="server" />
            <asp:HiddenField ID="hidSubClaim" runat="server" />
            <asp:HiddenField ID="hidRejectReason" runat="server" />
        </div>
        <div id="divMainContent" runat="server">
            <div id="accordion" runat="server">
                <h3>Travel Request</h3>
                <div><c0:TravelHtmlTable ID="RequestTable" runat="server" /></div>
                <h3>Expense</h3>
                <div><c0:TravelPanel ID="ExpensePanel" runat="server" /></div>
            </div>
        </div>
        <div id="divMainFooter" runat="server">
            <asp:Button ID="btnAddRow" runat="server" Text="Add Expense" OnClick="btnAddRow_Click" />
            <asp:Button ID="btnConfirm" runat="server" Text="Submit" CommandName="SUBMIT" OnClick="btnConfirm_Click" />
            <asp:Button ID="btnApprove" runat="server" Text="Approve" Visible="false" OnClick="btnApprove_Click" />
            <asp:Button ID="btnReject" runat="server" Text="Reject" Visible="false" OnClick="btnReject_Click" />
            <asp:Label ID="lblRemind" runat="server" Visible="false" />
            <asp:Panel ID="pnlFooterUserControl" runat="server" />
        </div>
        <asp:Panel ID="pnlUserControl" runat="server" />
        <c1:UiDialog ID="udExpense" runat="server" />
        <asp:DropDownList ID="ddlExpenseCode" runat="server" />
        <asp:Button ID="btnAddNew" runat="server" Text="Add" OnClick="btnAddNew_Click" OnClientClick="document.getElementById('hidSubClaim').value = document.getElementById('ddlExpenseCode').value;" />
        <c1:UiDialog ID="udReason" runat="server" />
        <asp:TextBox ID="txtReason" runat="server" TextMode="MultiLine" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClientClick="document.getElementById('hidReason').value = document.getElementById('txtReason').value; document.getElementById('btnConfirm').click(); return false;" />
        <c1:UiDialog ID="udRejectReason" runat="server" />
        <asp:TextBox ID="txtRejectReason" runat="server" TextMode="MultiLine" />
        <asp:Button ID="btnConfirmReject" runat="server" Text="Confirm" OnClientClick="document.getElementById('hidRejectReason').value = document.getElementById('txtRejectReason').value;" OnClick="btnConfirmReject_Click" />
    </form>
</body>
</html>
