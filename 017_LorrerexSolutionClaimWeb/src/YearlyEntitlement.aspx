<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorrerex.Solution.Claim.Web.YearlyEntitlement" %>
<%@ Register TagPrefix="c1" Namespace="Lorrerex.Web.Controls" Assembly="052_LorrerexWebControls" %>
<%@ Register TagPrefix="uc" TagName="DataFilter" Src="~/Controls/DataFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="CustomPager" Src="~/Controls/CustomPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Yearly Entitlement</title>
</head>
<body>
<script type="text/javascript" src="<%= ResolveUrl("~/js/jquery.min.js") %>"></script>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:DataFilter ID="dfMapping" runat="server" />
        <asp:Label ID="lblClaimCode" runat="server" Text="Claim" />
        <c1:UiMultiSelect ID="ddlClaimCode" runat="server" OnSelectChanged="ddlClaimCode_SelectChanged" />
        <asp:Label ID="lblYear" runat="server" Text="Year" />
        <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
        <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
        <c1:CustomTextBox ID="txtFilter" runat="server" Visible="false" />
        <asp:GridView ID="gvEntitlement" runat="server" AutoGenerateColumns="false" AllowPaging="true" DataKeyNames="ID"
            OnRowCommand="gvEntitlement_RowCommand" OnRowDataBound="gvEntitlement_RowDataBound" OnRowEditing="gvEntitlement_RowEditing"
            OnRowCancelingEdit="gvEntitlement_RowCancelingEdit" OnRowUpdating="gvEntitlement_RowUpdating" OnRowDeleting="gvEntitlement_RowDeleting">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:ImageButton runat="server" CommandName="Edit" AlternateText="Edit" /></ItemTemplate><EditItemTemplate><asp:ImageButton runat="server" CommandName="Update" AlternateText="Update" /><asp:ImageButton runat="server" CommandName="Cancel" AlternateText="Cancel" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Emp No"><ItemTemplate><asp:Label ID="lblEmpNo" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblEmpName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Year"><ItemTemplate><asp:Label ID="lblYear" runat="server" /></ItemTemplate><EditItemTemplate><asp:TextBox ID="txtYear" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Claim"><ItemTemplate><asp:Label ID="lblClaimCode" runat="server" /><asp:DropDownList ID="ddlClaimCode" runat="server" Visible="false" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlClaimCode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClaimCode_SelectedIndexChanged" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Sub Claim"><ItemTemplate><asp:Label ID="lblSubClaim" runat="server" /></ItemTemplate><EditItemTemplate><asp:DropDownList ID="ddlSubClaim" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Brought Forward"><ItemTemplate><asp:Label ID="lblBringForward" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtBringForward" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Current"><ItemTemplate><asp:Label ID="lblCurrent" runat="server" /></ItemTemplate><EditItemTemplate><c1:CustomTextBox ID="txtCurrent" runat="server" /></EditItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Total"><ItemTemplate><asp:Label ID="lblTotal" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Taken"><ItemTemplate><asp:Label ID="lblTaken" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Balance"><ItemTemplate><asp:Label ID="lblBalance" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:CustomPager ID="pager" runat="server" OnPageChanged="pager_PageChanged" />
    </form>
</body>
</html>
