<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.Base.Setup.BaseGlAccountSetup" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>GL Account Setup</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblCompanyCode" runat="server" Text="Company" />
        <asp:DropDownList ID="ddlCompanyCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCompanyCode_SelectedIndexChanged" />
        <asp:Button ID="btnCreate" runat="server" Text="Create" OnClick="btnCreate_Click" />
        <asp:Label ID="lblSortBy" runat="server" Text="Sort By" />
        <asp:DropDownList ID="ddlSortBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSortBy_SelectedIndexChanged"><asp:ListItem Value="CLAIM_CODE" Text="Claim" /><asp:ListItem Value="ACCOUNT_CODE" Text="Account Code" /><asp:ListItem Value="ORDER_NO" Text="Order" /></asp:DropDownList>
        Search <asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="ACCOUNT_CODE" Text="Account Code" /><asp:ListItem Value="ACCOUNT_DESC" Text="Account Description" /><asp:ListItem Value="CLAIM_CODE" Text="Claim" /></asp:DropDownList>
        <asp:TextBox ID="txtSearch" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:GridView ID="gvAccount" runat="server" AutoGenerateColumns="false" AllowPaging="true" DataKeyNames="ID" ShowHeaderWhenEmpty="true"
            OnRowCommand="gvAccount_RowCommand" OnRowDataBound="gvAccount_RowDataBound" OnRowEditing="gvAccount_RowEditing"
            OnRowCancelingEdit="gvAccount_RowCancelingEdit" OnRowUpdating="gvAccount_RowUpdating" OnRowDeleting="gvAccount_RowDeleting">
            <Columns>
                <asp:TemplateField>
                    <HeaderTemplate><asp:Button ID="btnAddRow" runat="server" Text="Add" OnClick="btnAddRow_Click" /></HeaderTemplate>
                    <ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" /> <asp:LinkButton runat="server" CommandName="Delete" Text="Delete" OnClientClick="return confirm('Are you sure you want to delete?');" /></ItemTemplate>
                    <EditItemTemplate><asp:LinkButton runat="server" CommandName="Update" Text="Update" /> <asp:LinkButton runat="server" CommandName="Cancel" Text="Cancel" /></EditItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="Account Code"><ItemTemplate><asp:Label ID="lblAccCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAccCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Account Description"><ItemTemplate><asp:Label ID="lblAccDesc" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAccDesc" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSubClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Code"><ItemTemplate><asp:Label ID="lblCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Map Code"><ItemTemplate><asp:Label ID="lblMapCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtMapCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblField" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtField" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Additional Account Code"><ItemTemplate><asp:Label ID="lblAddAccCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtAddAccCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Taxable"><ItemTemplate><asp:Label ID="lblTaxable" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkTaxable" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cost Centre"><ItemTemplate><asp:Label ID="lblCostCentre" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkCostCentre" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Product Code"><ItemTemplate><asp:Label ID="lblProductCode" runat="server" /></ItemTemplate><EditItemTemplate><asp:CheckBox ID="chkProductCode" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Dr/Cr"><ItemTemplate><asp:Label ID="lblDrCr" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlDrCr" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Group"><ItemTemplate><asp:Label ID="lblGroup" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtGroup" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Order"><ItemTemplate><asp:Label ID="lblOrderNo" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtOrderNo" runat="server" /></EditItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
    </form>
</body>
</html>
