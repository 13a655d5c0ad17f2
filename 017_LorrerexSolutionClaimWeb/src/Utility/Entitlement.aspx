<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Utility.Entitlement" %>
<%@ Register TagPrefix="c0" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Claim</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainHeader" runat="server"></div>
        <table><tr id="trEmp" runat="server"><td><asp:Label ID="lblEmployee" runat="server" Text="Employee" /></td>
        <td><c0:UiMultiSelect ID="ddlEmployee" runat="server" /></td></tr></table>
        <c0:CustomTextBox ID="txtFilter1" runat="server" Visible="false" />
        <table><tr id="trClaimCode" runat="server"><td><asp:Label ID="lblClaimCode" runat="server" Text="Claim" /></td>
        <td><asp:DropDownList ID="ddlClaimCode" runat="server" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" AutoPostBack="true" /></td></tr></table>
        <c0:CustomTextBox ID="txtFilter2" runat="server" Visible="false" />
        <asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowCommand="gvEntitlement_RowCommand" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing" OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting">
            <Columns>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblClaimDesc" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Dependant"><ItemTemplate><asp:Label ID="lblDependant" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Entitlement"><ItemTemplate><asp:Label ID="lblEntitlement" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalEntitle" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalTaken" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Current Month"><ItemTemplate><asp:Label ID="lblMonthlyTaken" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalMonthly" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalBalance" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Brought Forward"><ItemTemplate><asp:Label ID="lblBringForward" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Bonus"><ItemTemplate><asp:Label ID="lblBonus" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:GridView ID="gvSubEntitlement" runat="server" AutoGenerateColumns="false" ShowFooter="true" OnRowCommand="gvSubEntitlement_RowCommand" OnRowDataBound="gvSubEntitlement_RowDataBound" OnRowEditing="gvSubEntitlement_RowEditing" OnRowCancelingEdit="gvSubEntitlement_RowCancelingEdit" OnRowUpdating="gvSubEntitlement_RowUpdating" OnRowDeleting="gvSubEntitlement_RowDeleting">
            <Columns>
                <asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotal" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblSubClaimDesc" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Method"><ItemTemplate><asp:Label ID="lblMethod" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Limit"><ItemTemplate><asp:Label ID="lblLimit" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalLimit" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalTaken" runat="server" /></FooterTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" /></ItemTemplate><FooterTemplate><asp:Label ID="lblTotalBalance" runat="server" /></FooterTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
