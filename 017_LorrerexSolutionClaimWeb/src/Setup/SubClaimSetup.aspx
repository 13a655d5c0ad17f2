<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Setup.SubClaimSetup" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sub Claim Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
        <asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" />
        <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        <asp:GridView ID="gvSubClaim" runat="server" AutoGenerateColumns="false" DataKeyNames="Id,Code" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvSubClaim_RowCommand" OnRowDataBound="gvSubClaim_RowDataBound" OnRowEditing="gvSubClaim_RowEditing"
            OnRowCancelingEdit="gvSubClaim_RowCancelingEdit" OnRowUpdating="gvSubClaim_RowUpdating" OnRowDeleting="gvSubClaim_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Benefit Scheme"><ItemTemplate><asp:Label ID="lblBenefitScheme" runat="server" /></ItemTemplate><EditItemTemplate><c1:UiMultiSelect ID="ddlBenefitScheme" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Allowance"><ItemTemplate><asp:Label ID="lblAllowanceCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlAllowanceCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Limit"><ItemTemplate><asp:Label ID="lblLimit" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtLimit" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Formula"><ItemTemplate><asp:Label ID="lblFormula" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtFormula" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Prorate Method"><ItemTemplate><asp:Label ID="lblMethod" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlMethod" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Block Year"><ItemTemplate><asp:Label ID="lblBlockYear" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtBlockYear" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Default Amount"><ItemTemplate><asp:Label ID="lblDefaultAmt" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtDefaultAmt" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Hidden"><ItemTemplate><asp:Label ID="lblIsHiddenClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkIsHiddenClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Negative"><ItemTemplate><asp:Label ID="lblIsNegativeClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlIsNegativeClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
